/*
 * Runs a spell check over the command's RichEditControl with one checker shared by every instance.
 * The static constructor registers the rich-edit spell-check controller, builds the en-US checker,
 * and adds an ISpell dictionary loaded from embedded resources plus a custom dictionary. It also
 * subscribes the handler that asks the user about each unknown word in a modal window. ExecuteCore
 * just starts the check on the shared checker.
 */
using System.Globalization;
using DevExpress.AgCore;
using DevExpress.AgRichEdit.Extensions.Forms;
using DevExpress.AgSpellChecker;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Localization;
using DevExpress.XtraRichEdit.SpellChecker;
using DevExpress.XtraSpellChecker;
using DevExpress.XtraSpellChecker.Native;
using System.IO;
using System.Windows.Threading;

namespace DevExpress.XtraRichEdit.Commands {
    public class SpellCheckCommand : RichEditMenuItemSimpleCommand {
        static AgSpellChecker.AgSpellChecker spellChecker;

        static SpellCheckCommand() {
            // Registers RichEditSpellCheckController as the text controller for RichEditControl,
            // the type that ExecuteCore passes to Check.
            SpellCheckTextControllersManager.Default.RegisterClass(typeof(RichEditControl), typeof(RichEditSpellCheckController));
            spellChecker = new AgSpellChecker.AgSpellChecker();
            // The culture is set before any dictionary is registered, because RegisterDictionary
            // and GetCustomDictionary copy it into each dictionary.
            spellChecker.Culture = new CultureInfo("en-US");
            RegisterDictionary(spellChecker, GetDefaultDictionary());
            RegisterDictionary(spellChecker, GetCustomDictionary());
            // The handler is subscribed once, in the static constructor, so one handler serves all
            // checks.
            spellChecker.NotInDictionaryWordFound += OnNotInDictionaryWordFound;
        }

        public SpellCheckCommand(RichEditControl control)
            : base(control) {
        }
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.CommandFilePrintMenuCaption; } }
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandFileExportCaption; } }
        public override void UpdateUIStateCore(ICommandUIState state) {
            state.Enabled = true;
        }

        static Stream GetResource(string name) {
            return typeof(SpellCheckCommand).Assembly.GetEmbeddedResource(name);
        }

        protected override void ExecuteCore() {
			spellChecker.Check(Control);
        }
        /// <summary>
        /// Each word not in the dictionaries is answered by the user in a window; the check goes on
        /// (the dispatcher runs here) once it closes. Closing it without an answer cancels the check.
        /// </summary>
        static void OnNotInDictionaryWordFound(object sender, NotInDictionaryWordFoundEventArgs e) {
            SpellingControl spelling = new SpellingControl(e);
            AgWindow window = new AgWindow { Title = "Spelling", Content = spelling, IsSizable = false };
            DispatcherFrame frame = new DispatcherFrame();
            spelling.Answered += (s, a) => window.Hide();
            window.Closed += (s, a) => frame.Continue = false;
            window.ShowDialog();
            // This call returns only after the Closed handler sets frame.Continue to false.
            Dispatcher.PushFrame(frame);
            if (!e.Handled) {
                e.Result = SpellCheckOperation.Cancel;
                e.Handled = true;
            }
        }
        static SpellCheckerDictionaryBase GetDefaultDictionary() {
            SpellCheckerISpellDictionary dic = new SpellCheckerISpellDictionary();
            // The three streams are the word list, the affix rules and the alphabet, all read from
            // resources embedded in this assembly.
            dic.LoadFromStream(GetResource("dictionaries/american.xlg"), GetResource("dictionaries/english.aff"), GetResource("dictionaries/englishalphabet.txt"));
            return dic;
        }
        static void RegisterDictionary(AgSpellChecker.AgSpellChecker dev, SpellCheckerDictionaryBase dic) {
            // The dictionary takes the checker's culture, overriding any culture it was created
            // with.
            dic.Culture = dev.Culture;
            dev.Dictionaries.Add(dic);
        }
        static SpellCheckerDictionaryBase GetCustomDictionary() {
            // This reads spellChecker.Culture, so it must be called after spellChecker has been
            // created and its culture set.
            SpellCheckerCustomDictionary dic = new SpellCheckerCustomDictionary("custom.dic", spellChecker.Culture);
            return dic;
        }
    }
}
