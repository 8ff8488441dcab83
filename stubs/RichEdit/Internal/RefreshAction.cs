// Stand-in for the Silverlight rich-text editor: what RichEditControl.Redraw recomputes.
namespace DevExpress.XtraRichEdit.Internal {
	public enum RefreshAction { Layout }
}
