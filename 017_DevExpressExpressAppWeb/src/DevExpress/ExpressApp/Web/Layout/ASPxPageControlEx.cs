using System;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Web.ASPxTabControl;

namespace DevExpress.ExpressApp.Web.Layout {
	/// <summary>
	/// The tabbed group of a detail view's layout; Info is its model node.
	/// </summary>
	public class ASPxPageControlEx : ASPxPageControl, ITestable {
		public DictionaryNode Info { get; set; }
		public string TestCaption {
			get { return Info != null ? Info.GetAttributeValue("ID") : ID; }
		}
		public string ClientId {
			get { return ClientID; }
		}
		public IJScriptTestControl TestControl {
			get { return new ASPxTabTestControlScriptsDeclaration(); }
		}
	}
}
