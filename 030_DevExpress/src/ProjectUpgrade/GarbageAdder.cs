/*
 * Adds XAF-related updaters to an updater collection, and prepares the main form after splitting
 * the forced public key token between a kept copy of the parameters and the ones handed to the
 * form.
 */
using System;
using System.Windows.Forms;

namespace DevExpress.ProjectUpgrade
{
    public static class GarbageAdder
    {
        /// <summary>
        /// Appends ten updaters in a fixed order; only XAFFileUpdaterLongReferences and
        /// XafWebConfigFilePatcher receive args.
        /// </summary>
        public static void Execute(FileUpdaterCollection fileUpdaters, ConversionParameters args)
        {
            fileUpdaters.AddFileUpdater(new XAFFileUpdater());
            fileUpdaters.AddFileUpdater(new XAFFileUpdaterLongReferences(args));
            fileUpdaters.AddFileUpdater(new XAFFileUpdaterHintPaths());
            fileUpdaters.AddFileUpdater(new RemovePersistentValidationReference());
            fileUpdaters.AddFileUpdater(new TestControlsAxdUpdater());
            fileUpdaters.AddFileUpdater(new XAFProjectWarningLevelUpdater());

            fileUpdaters.AddFileUpdater(new AddImageResourceAxdUpdater());
            fileUpdaters.AddFileUpdater(new XAFModelFileExtensionsUpdater());

            fileUpdaters.AddFileUpdater(new XafWebConfigFilePatcher(args));
            fileUpdaters.AddFileUpdater(new XAFRemoveASPxDataControlsReference());
        }

        /// <summary>
        /// Replaced with a fresh copy on every CreateForm call.
        /// </summary>
        private static ConversionParameters parameters;
        /// <summary>
        /// The older start: "a;b" keeps a in the parameters field and sends b to the main run.
        /// Without ';', the main run gets the older suite token. More than two parts throws. The
        /// updaters above take the main run's parameters.
        /// </summary>
        public static Form CreateForm(ConversionParameters p)
        {
            // Only Backup, the token, HintPathBehavior, Path, Recursion and StartAutomatically are
            // copied; other members keep their defaults.
            parameters = new ConversionParameters();
            parameters.Backup = p.Backup;

            if (p.ForcedPublicKeyToken.IndexOf(";") != -1)
            {
                string[] passedKeys = p.ForcedPublicKeyToken.Split(';');
                // With three or more parts, e.g. "a;b;c", the throw happens before p is changed;
                // "a;" leaves p with an empty token.
                if (passedKeys.Length > 2)
                    throw new Exception("Wrong public key.");

                parameters.ForcedPublicKeyToken = passedKeys[0];
                p.ForcedPublicKeyToken = passedKeys[1];

            }
            else
            {
                parameters.ForcedPublicKeyToken = p.ForcedPublicKeyToken;
                p.ForcedPublicKeyToken = "49d90c14d24271b5";
            }

            parameters.HintPathBehavior = p.HintPathBehavior;
            parameters.Path = p.Path;
            parameters.Recursion = p.Recursion;
            parameters.StartAutomatically = p.StartAutomatically;

            // Also applies after a split: when the token now in p equals the default, the fixed
            // token replaces it.
            if (p.ForcedPublicKeyToken == ConversionParameters.GetDefaultPublicKeyToken())
                p.ForcedPublicKeyToken = "49d90c14d24271b5";

            // The form receives p, not the copy held in the parameters field.
            return new frmMain(p);
        }
    }
}
