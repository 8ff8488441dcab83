/*
 * Orders objects by the text that LookupEditorHelper.GetDisplayText returns for each, passing the
 * same empty-value text for both sides, and compares the strings with culture-sensitive CompareTo.
 */
using System.Collections;
using DevExpress.ExpressApp.Editors;
using DevExpress.Utils;

namespace DevExpress.ExpressApp.Web.Editors {
	internal class DisplayValueComparer : IComparer {
		private LookupEditorHelper helper;
		private string emptyValue;
		public DisplayValueComparer(LookupEditorHelper helper, string emptyValue) {
			this.emptyValue = emptyValue;
			this.helper = helper;
		}
		public int Compare(object x, object y) {
			string xValue = helper.GetDisplayText(x, emptyValue, null);
			string yValue = helper.GetDisplayText(y, emptyValue, null);
			return xValue.CompareTo(yValue);
		}
	}
}
