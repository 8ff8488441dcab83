// Stand-in for the Silverlight rich-text editor's document model: a named paragraph formatting
// (style) and the character properties of a selection.
namespace DevExpress.XtraRichEdit.Model {
	public interface IXtraRichEditFormatting {
		string Caption { get; }
	}
	public class RichEditFormatting : IXtraRichEditFormatting {
		public RichEditFormatting(string caption) {
			Caption = caption;
		}
		public string Caption { get; private set; }
	}
	public class MergedCharacterProperties {
	}
}
