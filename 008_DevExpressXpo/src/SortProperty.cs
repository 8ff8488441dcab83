/*
 * Describes one sort column as a criteria expression plus a direction. PropertyName is a string
 * view of that same expression: reading it formats the expression, and writing it parses the text.
 */
using System.ComponentModel;
using DevExpress.Xpo.Metadata.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
namespace DevExpress.Xpo {
	[TypeConverter(typeof(SortPropertyConverter))]
	public sealed class SortProperty {
		[DefaultValue(""), Browsable(false)]
		public string PropertyName {
			get {
				// A missing expression reads as an empty string, which matches the DefaultValue.
				if(property == null) return string.Empty;
				return property.ToString();
			}
			set {
				// Null or empty text clears the expression; any other text is parsed into a new
				// one.
				property = string.IsNullOrEmpty(value) ? null : CriteriaOperator.Parse(value);
			}
		}
		CriteriaOperator property;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CriteriaOperator Property {
			get { return property; }
			set { property = value; }
		}
		SortingDirection direction;
		[DefaultValue(SortingDirection.Ascending)]
		public SortingDirection Direction {
			get { return direction; }
			set { direction = value; }
		}
		public SortProperty(CriteriaOperator property, SortingDirection direction) {
			this.property = property;
			this.direction = direction;
		}
		public SortProperty(string propertyName, SortingDirection sorting) : this(CriteriaOperator.Parse(propertyName), sorting) { }
		/// <summary>
		/// Creates a column with no expression that sorts ascending.
		/// </summary>
		public SortProperty() : this(null, SortingDirection.Ascending) { }
		internal class SortPropertyConverter : TypeConverter {
		}
	}
}
