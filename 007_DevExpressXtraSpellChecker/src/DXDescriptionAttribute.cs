using System;

namespace DevExpress.XtraSpellChecker {
	/// <summary>
	/// Names the localized description of a property by a "Type,Property" key.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DXDescriptionAttribute : Attribute {
		string descriptionKey;
		public DXDescriptionAttribute(string descriptionKey) {
			this.descriptionKey = descriptionKey;
		}
		public string DescriptionKey { get { return descriptionKey; } }
	}
}
