using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Templates;
using DevExpress.Xpo;

namespace DevExpress.ExpressApp {
	/// <summary>
	/// Makes detail view items for model nodes: the application's property editor for the node's
	/// member, set up with the object space when it needs one.
	/// </summary>
	public class DetailViewItemsFactory {
		public DetailViewItem CreateDetailViewItem(XafApplication application, DetailViewItemInfoNodeWrapper info, Type objectType, ObjectSpace objectSpace) {
			ITypeInfo typeInfo = XafTypesInfo.Instance.FindTypeInfo(objectType);
			IMemberInfo memberInfo = typeInfo != null ? typeInfo.FindMember(info.PropertyName) : null;
			if(memberInfo == null) {
				return null;
			}
			PropertyEditor result = application.CreatePropertyEditor(objectType, memberInfo, info.Node);
			IComplexPropertyEditor complex = result as IComplexPropertyEditor;
			if(complex != null) {
				complex.Setup(objectSpace, application);
			}
			return result;
		}
	}
	public abstract partial class XafApplication {
		readonly DetailViewItemsFactory detailViewItemsFactory = new DetailViewItemsFactory();
		public DetailViewItemsFactory DetailViewItemsFactory {
			get { return detailViewItemsFactory; }
		}
		internal PropertyEditor CreatePropertyEditor(Type objectType, IMemberInfo memberInfo, DictionaryNode itemInfo) {
			return CreatePropertyEditorCore(objectType, memberInfo, itemInfo);
		}
		void SetupComplexListEditor(ListView view) {
			IComplexListEditor editor = view.Editor as IComplexListEditor;
			if(editor != null) {
				editor.Setup(view.CollectionSource, this);
			}
		}
		void SetupComplexEditors(DetailView view, ObjectSpace objectSpace) {
			foreach(IComplexPropertyEditor editor in view.GetItems<IComplexPropertyEditor>()) {
				editor.Setup(objectSpace, this);
			}
		}
		public DetailView CreateDetailView(ObjectSpace objectSpace, object obj) {
			return CreateDetailView(objectSpace, obj, true);
		}
		public string FindDetailViewId(Type type) {
			return GetDetailViewId(type);
		}
		public string FindListViewId(Type type) {
			return GetListViewId(type);
		}
	}
	public abstract partial class View {
		/// <summary>
		/// Whether the view may be edited (AllowEdit says no).
		/// </summary>
		public bool ReadOnly {
			get { return !AllowEdit.ResultValue; }
		}
		/// <summary>
		/// Forgets the controls made for the view (and its editors), so that CreateControls makes
		/// new ones: a web page builds its controls again on every request.
		/// </summary>
		public void BreakLinksToControls() {
			BreakLinksToControlsCore();
			control = null;
		}
		protected virtual void BreakLinksToControlsCore() {
		}
	}
	public partial class ListView {
		protected override void BreakLinksToControlsCore() {
			if(editor != null) {
				editor.ResetControl();
			}
		}
	}
	public partial class DetailView {
		protected override void BreakLinksToControlsCore() {
			foreach(DetailViewItem item in items) {
				item.ResetControl();
			}
		}
	}
	public partial class ObjectSpace {
		/// <summary>
		/// The key of an object of the type, parsed from its text form.
		/// </summary>
		public object GetObjectKey(Type type, string key) {
			if(key == null) {
				return null;
			}
			Type keyType = session.GetClassInfo(type).KeyProperty.MemberType;
			return keyType == typeof(Guid) ? (object)new Guid(key) : Convert.ChangeType(key, keyType, System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// The criteria joined with And; null when there are none.
		/// </summary>
		public static CriteriaOperator CombineCriteria(params CriteriaOperator[] criteria) {
			List<CriteriaOperator> operands = new List<CriteriaOperator>();
			foreach(CriteriaOperator item in criteria) {
				if(!ReferenceEquals(item, null)) {
					operands.Add(item);
				}
			}
			return GroupOperator.Combine(GroupOperatorType.And, operands.ToArray());
		}
	}
	public static class CriteriaDictionaryExtensions {
		public static ICollection<CriteriaOperator> GetValues(this IDictionary<string, CriteriaOperator> criteria) {
			return criteria.Values;
		}
	}
	public abstract partial class CollectionSourceBase {
		/// <summary>
		/// True until the collection has been loaded once.
		/// </summary>
		public bool IsInitialization {
			get { return collection == null; }
		}
	}
	public partial class PropertyCollectionSource {
		/// <summary>
		/// For a many-to-many collection: the objects it holds, by key.
		/// </summary>
		public CriteriaOperator GetManyToManyCriteria() {
			if(masterObject == null) {
				return null;
			}
			IList items = memberInfo.GetValue(masterObject) as IList;
			List<object> keys = new List<object>();
			if(items != null) {
				foreach(object item in items) {
					keys.Add(ObjectSpace.GetKeyValue(item));
				}
			}
			string keyName = ObjectSpace.Session.GetClassInfo(memberInfo.ListElementType).KeyProperty.Name;
			return keys.Count == 0 ? CriteriaOperator.Parse("1 = 0") : new InOperator(keyName, keys);
		}
	}
}
namespace DevExpress.ExpressApp.DC {
	public partial class XafMemberInfo {
		/// <summary>
		/// A collection whose association's other end is a collection too.
		/// </summary>
		public bool IsManyToMany {
			get {
				AssociationAttribute association = FindAttribute<AssociationAttribute>();
				Type elementType = IsList ? ListElementType : null;
				if(association == null || elementType == null) {
					return false;
				}
				foreach(PropertyInfo other in elementType.GetProperties()) {
					AssociationAttribute otherAssociation = (AssociationAttribute)Attribute.GetCustomAttribute(other, typeof(AssociationAttribute));
					if(otherAssociation != null && otherAssociation.Name == association.Name && other.PropertyType != elementType && typeof(IEnumerable).IsAssignableFrom(other.PropertyType) && other.PropertyType != typeof(string)) {
						return true;
					}
				}
				return false;
			}
		}
	}
	public partial class XafTypesInfo {
	}
}
namespace DevExpress.ExpressApp.Editors {
	public abstract partial class ListEditor {
		/// <summary>
		/// Forgets the control, so that CreateControls makes a new one.
		/// </summary>
		public virtual void ResetControl() {
			BreakLinksToControls();
			Control = null;
		}
	}
	public abstract partial class DetailViewItem {
		public virtual void ResetControl() {
			ClearControl();
		}
	}
}
namespace DevExpress.ExpressApp {
	public abstract partial class XafApplication {
		protected virtual Window CreateWindowCore(TemplateContext context, ICollection<Controller> controllers, bool isMain) {
			return new Window(this, context, controllers, isMain);
		}
		protected void RaiseViewShowing(ViewShowingEventArgs e) {
			if(ViewShowing != null) {
				ViewShowing(this, e);
			}
		}
		protected void RaiseViewShown(ViewShownEventArgs e) {
			if(ViewShown != null) {
				ViewShown(this, e);
			}
		}
	}
}
namespace DevExpress.ExpressApp {
	public partial class PropertyCollectionSource {
		/// <summary>
		/// Forgets the loaded collection; it is read again from the master object when used.
		/// </summary>
		public void ResetCollection() {
			Reload();
		}
	}
}
namespace DevExpress.ExpressApp.Editors {
	public abstract partial class DetailViewItem {
	}
}
namespace DevExpress.ExpressApp.DC {
	public partial class TypeInfo {
		/// <summary>
		/// A member path ("Department.Title"): the members along it, each found in the type of
		/// the one before; null when one is missing.
		/// </summary>
		IMemberInfo FindMemberPath(string path) {
			List<IMemberInfo> members = new List<IMemberInfo>();
			ITypeInfo current = this;
			foreach(string part in path.Split('.')) {
				IMemberInfo member = current != null ? current.FindMember(part) : null;
				if(member == null) {
					return null;
				}
				members.Add(member);
				current = member.MemberTypeInfo;
			}
			return new MemberPathInfo(path, members);
		}
	}
	/// <summary>
	/// A member reached through references; its value is read along the path (null when a
	/// reference on the way is null) and written to the last member.
	/// </summary>
	public class MemberPathInfo : IMemberInfo {
		readonly string path;
		readonly List<IMemberInfo> members;
		public MemberPathInfo(string path, List<IMemberInfo> members) {
			this.path = path;
			this.members = members;
		}
		IMemberInfo Last {
			get { return members[members.Count - 1]; }
		}
		public string Name { get { return path; } }
		public string DisplayName { get { return Last.DisplayName; } }
		public Type MemberType { get { return Last.MemberType; } }
		public ITypeInfo MemberTypeInfo { get { return Last.MemberTypeInfo; } }
		public ITypeInfo Owner { get { return members[0].Owner; } }
		public bool IsVisible { get { return Last.IsVisible; } }
		public bool IsReadOnly { get { return Last.IsReadOnly; } }
		public bool IsPublic { get { return Last.IsPublic; } }
		public bool IsPersistent { get { return false; } }
		public bool IsAggregated { get { return false; } }
		public bool IsList { get { return Last.IsList; } }
		public Type ListElementType { get { return Last.ListElementType; } }
		public bool IsManyToMany { get { return Last.IsManyToMany; } }
		object GetOwner(object obj) {
			for(int i = 0; i < members.Count - 1 && obj != null; i++) {
				obj = members[i].GetValue(obj);
			}
			return obj;
		}
		public object GetValue(object obj) {
			object owner = GetOwner(obj);
			return owner == null ? null : Last.GetValue(owner);
		}
		public void SetValue(object obj, object value) {
			object owner = GetOwner(obj);
			if(owner != null) {
				Last.SetValue(owner, value);
			}
		}
		public T FindAttribute<T>() where T : Attribute {
			return Last.FindAttribute<T>();
		}
		public IEnumerable<T> FindAttributes<T>() where T : Attribute {
			return Last.FindAttributes<T>();
		}
	}
}
