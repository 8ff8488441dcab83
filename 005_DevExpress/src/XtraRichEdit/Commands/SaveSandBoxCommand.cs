namespace DevExpress.XtraRichEdit.Commands {
    using System.IO;
    using System.IO.IsolatedStorage;
    using DevExpress.Utils.Commands;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.Commands.Internal;
    using DevExpress.XtraRichEdit.Internal;
    using DevExpress.XtraRichEdit.Localization;

    #region SaveSandBoxCommand
    public class SaveSandBoxCommand : RichEditMenuItemSimpleCommand {
        #region Properties
        public string FileName { get; set; }
#if !SL
[System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
#endif
#if DXPORTABLE
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandSaveDescription; } }
#else
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandSaveDescription; } }
#endif
#if !SL
[System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
#endif
#if DXPORTABLE
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.RichEditSave; } }
#else
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.RichEditSave; } }
#endif
        #endregion
        public SaveSandBoxCommand(RichEditControl control)
            : base(control) {
            FileName = LoadSandBoxCommand.DefaultFileName;
        }
        public override void UpdateUIStateCore(ICommandUIState state) {
        }
        #region Executable
        protected override void ExecuteCore() {
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication()) {
                if (isolatedStorage.FileExists(FileName)) {
                    isolatedStorage.DeleteFile(FileName);
                }
                using (IsolatedStorageFileStream isolatedStorageStream = new IsolatedStorageFileStream(FileName, FileMode.Create, isolatedStorage)) {
                    RichEditControl control = this.Control;
                    control.SaveDocument(isolatedStorageStream, DevExpress.XtraRichEdit.DocumentFormat.Rtf);
                }
            }
        }
        #endregion
    }
    #endregion
}
