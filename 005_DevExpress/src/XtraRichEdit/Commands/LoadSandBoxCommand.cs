namespace DevExpress.XtraRichEdit.Commands {
    using System.IO;
    using System.IO.IsolatedStorage;
    using DevExpress.Utils.Commands;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.Commands.Internal;
    using DevExpress.XtraRichEdit.Internal;
    using DevExpress.XtraRichEdit.Localization;

    #region LoadSandBoxCommand
    public class LoadSandBoxCommand : RichEditMenuItemSimpleCommand {
        public const string DefaultFileName = "AgRichEditSaveFile.rtf";
        public LoadSandBoxCommand(RichEditControl control)
            : base(control) {
            FileName = DefaultFileName;
        }
        #region Properties
#if !SL
[System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
#endif
#if DXPORTABLE
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.RichEditLoad; } }
#else
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.RichEditLoad; } }
#endif
        #endregion
        public override void UpdateUIStateCore(ICommandUIState state) {
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication()) {
                state.Enabled = isolatedStorage.FileExists(FileName);
            }
        }
        public string FileName {
            get;
            set;
        }
        MemoryStream CopyStream(Stream stream) {
            var data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            var memoryStream = new MemoryStream(data);
            return memoryStream;
        }
        protected override void ExecuteCore() {
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication()) {
                using (IsolatedStorageFileStream isolatedStorageStream = new IsolatedStorageFileStream(FileName, FileMode.Open, isolatedStorage)) {
                    using (var stream = CopyStream(isolatedStorageStream)) {
                        RichEditControl control = this.Control;
                        control.LoadDocument(stream, DevExpress.XtraRichEdit.DocumentFormat.Rtf);
                        this.Control.Redraw(RefreshAction.Layout);
                    }
                }
            }
        }
#if DXPORTABLE
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandLoadDescription; } }
#else
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandLoadDescription; } }
#endif
    }
    #endregion
}
