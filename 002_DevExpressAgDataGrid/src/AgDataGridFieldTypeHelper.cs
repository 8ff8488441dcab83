/*
 * Chooses default editor settings from a field type's TypeCode: Boolean gets a check editor,
 * DateTime a date editor.
 */
namespace DevExpress.AgDataGrid {
	using DevExpress.AgEditors.Settings;
	using System;
	public static class AgDataGridFieldTypeHelper {
		public static BaseEditSettings CreateDefaultEditSettings(Type type) {
			switch(Type.GetTypeCode(type)) {
				case TypeCode.Boolean:
					return new CheckEditSettings();
				case TypeCode.DateTime:
					return new DateEditSettings();
				// Other codes, including a null type's Empty, fall back to text.
				default:
					return new TextEditSettings();
			}
		}
	}
}
