/*
 * Customizes how the web filter control changes a clause value: a value starting with "@", or one
 * for an enum-typed property, is stored as the raw string, while other values go through the base
 * conversion. Private helpers parse a fixed-format date string and format a value with a column's
 * property editor display format.
 */
using System;
using System.Web;
using System.Web.UI;
using DevExpress.Persistent.Base;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Web.ASPxEditors.FilterControl;
using System.Globalization;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	public class ParametrizedWebFilterControlOperations : WebFilterOperations {
		public ParametrizedWebFilterControlOperations(IFilterControlOwner filterOwner, string criteria)
			: base(filterOwner, criteria) {
		}
		private DateTime GetDateFormInvariantString(string date) {
			DateTime result;
			// The parse result is ignored, so a string that does not match the pattern yields
			// DateTime.MinValue.
			DateTime.TryParseExact(date, "MM\\/dd\\/yyyy hh:mm:ss", null, DateTimeStyles.None, out result);
			return result;
		}
		private string GetFormattedValueString(string propertyName, object value) {
			FilterControlPropertyEditorColumn column = GetColumnByPropertyName(propertyName) as FilterControlPropertyEditorColumn;
			ASPxPropertyEditor propertyEditor = column != null ? column.PropertiesASPxPropertyEditor.ASPxPropertyEditor : null;
			if(propertyEditor == null || string.IsNullOrEmpty(propertyEditor.DisplayFormat)) {
				return value.ToString();
			}
			return string.Format(propertyEditor.DisplayFormat, value);
		}
		protected override void ChangeValue(WebFilterClauseNode node, string[] parameters) {
			int index;
			string propertyName = node.FirstOperand.PropertyName;
			// parameters[0] is the value slot index; a non-numeric or out-of-range index leaves
			// the node unchanged.
			if(int.TryParse(parameters[0], out index) && index >= 0 && index < node.ValueCount) {
				if(parameters[1].StartsWith("@") || GetTypeByPropertyName(propertyName).IsEnum) {
					node.SetValue(index, parameters[1]);
				} else {
					base.ChangeValue(node, parameters);
				}
			}
		}
	}
}
