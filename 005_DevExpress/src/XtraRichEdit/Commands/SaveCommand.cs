namespace DevExpress.XtraRichEdit.Commands {
    using DevExpress.Utils.Commands;
    using DevExpress.XtraRichEdit.Commands.Internal;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraRichEdit.Localization;
    using DevExpress.XtraRichEdit;
    using System.IO.IsolatedStorage;
    using System.IO;
    using DevExpress.XtraRichEdit.Internal;

    #region SaveCommand
    public class SaveCommand : DeleteCommandBase  {
        public SaveCommand(RichEditControl control)
            : base(control) {
        }
        #region Properties
#if !SL
[System.ComponentModel.Browsable(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
#endif
#if DXPORTABLE
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.RichEditSave2; } }
#else
        protected override XtraRichEditStringId MenuCaptionStringId { get { return XtraRichEditStringId.RichEditSave2; } }
#endif
        #endregion
        protected override void ModifyModel() {
            using (var isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication()) {
                using (var isolatedStorageStream = new IsolatedStorageFileStream("AgRichEditSaveFile.rtf", FileMode.Create, isolatedStorage)) {
                    RichEditControl control = this.Control;
                    control.SaveDocument(isolatedStorageStream, DevExpress.XtraRichEdit.DocumentFormat.Rtf);
                }
            }
        }
#if DXPORTABLE
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandSaveDescription; } }
#else
        protected override XtraRichEditStringId DescriptionStringId { get { return XtraRichEditStringId.CommandSaveDescription; } }
#endif
    }
    #endregion
}
