/*
 * Enums for element visual states, layout item kinds and hit-test regions; aliases such as
 * TabbedGroup, DocumentGroup, Caption and Client share the values of the members they name.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
	using System.Windows;
	using DevExpress.Wpf.Layout.Core;
	using DevExpress.Wpf.Layout.Core.Platform;
	using DevExpress.Wpf.Layout.Core.VisualState;
	public enum VisualState {
		Normal,
		Hot,
		Pressed,
		Selected,
		Active
	}
	public enum LayoutItemType { Panel, Group, TabPanel, FloatGroup, Document, DocumentPanel, DocumentContainer, TabbedGroup = TabPanel, DocumentGroup = Document }
	public enum BaseSizeableElementHitTest {
		None,
		Bounds,
		Content,
		Header,
		Border,
		CloseButton,
		Caption = Header,
		CaptionButton = CloseButton,
		Client = Content
	}
}
