/*
 * Declares the contracts that web controls and templates implement, so the framework can ask a
 * control for its callback update script, pass it a parent paint style, subscribe to its selection
 * and callback events, give it the page, or read a list editor's data source.
 */
using System;
using System.Web.UI;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp.Web {
	/// <summary>
	/// SelectionChange is an alias with the same underlying value as SelectionChanged, so the two
	/// names compare equal.
	/// </summary>
	public enum ControlUpdateReason { Any, SelectionChanged, SelectionChange = SelectionChanged }
	/// <summary>
	/// A control that gives the client script updating it after a callback.
	/// </summary>
	public interface ISupportCallbackUpdate {
		string GetUpdateScript(ControlUpdateReason reason);
	}
	public interface ISupportInheritedPaintStyle {
		void SetParentPaintStyle(ActionItemPaintStyle parentPaintStyle);
	}
	public interface ISupportSelectionChangedCallback {
		event EventHandler<SelectionChangedCallbackEventArgs> SelectionChangedCallback;
	}
	public interface ISupportStateChangeOnCallback {
		event EventHandler<EventArgs> AfterPerformCallback;
	}
	public interface IPageTaker {
		void SetPage(Page page);
	}
	public interface IWebListEditorDataSourceProvider {
		object DataSource { get; }
	}
	public class ControlsCreatingEventArgs : EventArgs {
		public ControlsCreatingEventArgs(Page page) {
			Page = page;
		}
		public Page Page { get; private set; }
	}
}
