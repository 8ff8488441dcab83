/*
 * Contract that gets and sets one field's value on a given object.
 */
namespace DevExpress.Xpo.Metadata {
	public interface IFieldAccessor {
		void SetValue(object theObject, object value);
		object GetValue(object theObject);
	}
}
