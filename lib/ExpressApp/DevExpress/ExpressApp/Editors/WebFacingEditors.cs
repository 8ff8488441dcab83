using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Utils;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp {
}
namespace DevExpress.ExpressApp.Editors {
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class DetailViewItemNameAttribute : Attribute {
		public DetailViewItemNameAttribute(string name) {
			Name = name;
		}
		public string Name { get; private set; }
	}
	public enum StaticHorizontalAlign { Default, Left, Center, Right }
	public enum StaticVerticalAlign { Default, Top, Middle, Bottom }
	/// <summary>
	/// A detail view item showing a fixed text from its model node.
	/// </summary>
	public abstract class StaticText : DetailViewItem {
		protected StaticText(Type objectType, DictionaryNode info) : base(info) {
			ObjectType = objectType;
		}
		public Type ObjectType { get; private set; }
		public string Text {
			get { return Info.GetAttributeValue("Text"); }
		}
	}
	/// <summary>
	/// A detail view item showing a fixed image from its model node.
	/// </summary>
	public abstract class StaticImage : DetailViewItem {
		protected StaticImage(Type objectType, DictionaryNode info) : base(info) {
			ObjectType = objectType;
		}
		public Type ObjectType { get; private set; }
		public string ImageName {
			get { return Info.GetAttributeValue("ImageName"); }
		}
	}
	public interface IComplexPropertyEditor {
		void Setup(ObjectSpace objectSpace, XafApplication application);
	}
	public interface IDependentPropertyEditor {
		IList<string> MasterProperties { get; }
	}
	public interface IProtectedContentEditor {
	}
	public interface IComplexListEditor {
		void Setup(CollectionSourceBase collectionSource, XafApplication application);
	}
	public enum Alignment { Left, Center, Right, Justify }
	public static class AlignmentProvider {
		/// <summary>
		/// Numbers and dates stand right, booleans centred, everything else left.
		/// </summary>
		public static Alignment GetAlignment(Type type) {
			Type underlying = Nullable.GetUnderlyingType(type) ?? type;
			if(underlying == typeof(bool)) {
				return Alignment.Center;
			}
			if(underlying.IsPrimitive || underlying == typeof(decimal) || underlying == typeof(DateTime) || underlying == typeof(TimeSpan)) {
				return Alignment.Right;
			}
			return Alignment.Left;
		}
	}
	/// <summary>
	/// The validation messages of the objects a list shows, by object and property.
	/// </summary>
	public class ErrorMessages {
		readonly Dictionary<object, Dictionary<string, string>> messages = new Dictionary<object, Dictionary<string, string>>();
		public bool IsEmpty {
			get { return messages.Count == 0; }
		}
		public void AddMessage(string propertyName, object obj, string message) {
			Dictionary<string, string> objectMessages;
			if(!messages.TryGetValue(obj, out objectMessages)) {
				objectMessages = new Dictionary<string, string>();
				messages.Add(obj, objectMessages);
			}
			objectMessages[propertyName ?? ""] = message;
		}
		public string GetMessage(string propertyName, object obj) {
			Dictionary<string, string> objectMessages;
			string result;
			return obj != null && messages.TryGetValue(obj, out objectMessages) && objectMessages.TryGetValue(propertyName ?? "", out result) ? result : null;
		}
		public void Clear() {
			messages.Clear();
		}
	}
	/// <summary>
	/// What a lookup editor offers: the objects of the lookup class (filtered by the member's
	/// DataSourceProperty when it has one), their display texts and the views to pick or edit them.
	/// </summary>
	public class LookupEditorHelper {
		readonly XafApplication application;
		readonly ObjectSpace objectSpace;
		readonly ITypeInfo lookupObjectTypeInfo;
		readonly IMemberInfo displayMember;
		readonly string dataSourceProperty;
		public LookupEditorHelper(XafApplication application, ObjectSpace objectSpace, ITypeInfo lookupObjectTypeInfo, DictionaryNode info)
			: this(application, objectSpace, lookupObjectTypeInfo, FindDisplayMember(lookupObjectTypeInfo, info), info != null ? info.GetAttributeValue("DataSourceProperty") : null) {
			isSearchMode = info != null && info.GetAttributeValue("LookupEditorMode") == "Search";
		}
		readonly bool isSearchMode;
		public LookupEditorHelper(XafApplication application, ObjectSpace objectSpace, ITypeInfo lookupObjectTypeInfo, IMemberInfo displayMember, string dataSourceProperty) {
			this.application = application;
			this.objectSpace = objectSpace;
			this.lookupObjectTypeInfo = lookupObjectTypeInfo;
			this.displayMember = displayMember;
			this.dataSourceProperty = dataSourceProperty;
		}
		static IMemberInfo FindDisplayMember(ITypeInfo typeInfo, DictionaryNode info) {
			string name = info != null ? info.GetAttributeValue("LookupProperty") : null;
			IMemberInfo result = !string.IsNullOrEmpty(name) ? typeInfo.FindMember(name) : null;
			return result ?? typeInfo.DefaultMember;
		}
		public XafApplication Application {
			get { return application; }
		}
		public ObjectSpace ObjectSpace {
			get { return objectSpace; }
		}
		public Type LookupObjectType {
			get { return lookupObjectTypeInfo.Type; }
		}
		public ITypeInfo LookupObjectTypeInfo {
			get { return lookupObjectTypeInfo; }
		}
		public IMemberInfo DisplayMember {
			get { return displayMember; }
		}
		public IList<string> MasterProperties {
			get {
				List<string> result = new List<string>();
				if(!string.IsNullOrEmpty(dataSourceProperty)) {
					result.Add(dataSourceProperty.Split('.')[0]);
				}
				return result;
			}
		}
		/// <summary>
		/// Whether the objects are picked by searching in a popup list (the model's
		/// LookupEditorMode is Search) rather than from a drop-down of all of them.
		/// </summary>
		public bool CanFilterDataSource(object currentObject) {
			return isSearchMode;
		}
		/// <summary>
		/// The objects to choose from: the DataSourceProperty collection of the current object, or
		/// all objects of the lookup class.
		/// </summary>
		public CollectionSourceBase CreateCollectionSource(object currentObject) {
			if(!string.IsNullOrEmpty(dataSourceProperty) && currentObject != null) {
				ITypeInfo ownerInfo = XafTypesInfo.Instance.FindTypeInfo(currentObject.GetType());
				IMemberInfo source = ownerInfo != null ? ownerInfo.FindMember(dataSourceProperty) : null;
				if(source != null && source.IsList) {
					return new PropertyCollectionSource(objectSpace, currentObject.GetType(), currentObject, source);
				}
			}
			return new CollectionSource(objectSpace, LookupObjectType);
		}
		public ListView CreateListView(object currentObject) {
			CollectionSourceBase collectionSource = CreateCollectionSource(currentObject);
			return application.CreateListView(application.FindViewInfo(application.GetListViewId(LookupObjectType)), collectionSource, false);
		}
		protected virtual string Escape(string text) {
			return text;
		}
		public string GetDisplayText(object obj, string nullText, string format) {
			if(obj == null) {
				return nullText;
			}
			object value = displayMember != null ? displayMember.GetValue(obj) : obj;
			if(value == null) {
				return nullText;
			}
			return string.IsNullOrEmpty(format) ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, format, value);
		}
		public string GetEscapedDisplayText(object obj, string nullText, string format) {
			return Escape(GetDisplayText(obj, nullText, format));
		}
	}
	public class ObjectEditorHelper {
		/// <summary>
		/// The detail view of an aggregated or referenced object, in view mode when read-only.
		/// </summary>
		public DetailView CreateDetailView(XafApplication application, ObjectSpace objectSpace, object obj, Type objectType, bool readOnly) {
			if(obj == null) {
				obj = objectSpace.CreateObject(objectType);
			}
			DetailView result = application.CreateDetailView(objectSpace, application.FindViewInfo(application.GetDetailViewId(objectType)), obj, false);
			if(readOnly) {
				result.ViewEditMode = ViewEditMode.View;
			}
			return result;
		}
	}
	/// <summary>
	/// The data a criteria editor filters: the members of the filtered class as columns.
	/// </summary>
	public class CriteriaEditorHelper {
		public CriteriaEditorHelper(XafApplication application, ObjectSpace objectSpace, ITypeInfo filteredTypeInfo) {
			Application = application;
			ObjectSpace = objectSpace;
			FilteredTypeInfo = filteredTypeInfo;
		}
		public XafApplication Application { get; private set; }
		public ObjectSpace ObjectSpace { get; private set; }
		public ITypeInfo FilteredTypeInfo { get; private set; }
		public IList<DataColumnInfo> GetDataColumnInfos() {
			List<DataColumnInfo> result = new List<DataColumnInfo>();
			foreach(IMemberInfo member in DevExpress.ExpressApp.Model.NodeGenerators.ModelGenerator.GetVisibleMembers(FilteredTypeInfo)) {
				if(!member.IsList) {
					result.Add(new DataColumnInfo(member.Name, member.MemberType));
				}
			}
			return result;
		}
		/// <summary>
		/// The model node describing the member: its node in the class's default detail view, or a
		/// detached node naming the property.
		/// </summary>
		public DictionaryNode GetColumnInfoNode(string memberName) {
			DictionaryNode view = Application.FindViewInfo(Application.GetDetailViewId(FilteredTypeInfo.Type));
			DictionaryNode items = view != null ? view.FindChildNode("Items") : null;
			DictionaryNode result = items != null ? items.FindChildNode("PropertyName", memberName) : null;
			if(result == null) {
				result = new DictionaryNode("PropertyEditor");
				result.SetAttribute("ID", memberName);
				result.SetAttribute("PropertyName", memberName);
			}
			return result;
		}
	}
	/// <summary>
	/// The criteria parameters (@CurrentUserID, ...) a value of a data type can be compared with.
	/// </summary>
	public class CriteriaParameterListProvider {
		static readonly Dictionary<string, Type> parameters = new Dictionary<string, Type>();
		public static void RegisterParameter(string name, Type type) {
			parameters[name] = type;
		}
		public IList<string> GetParameterNamesByDataType(Type dataType) {
			List<string> result = new List<string>();
			foreach(KeyValuePair<string, Type> parameter in parameters) {
				if(dataType != null && dataType.IsAssignableFrom(parameter.Value)) {
					result.Add(parameter.Key);
				}
			}
			return result;
		}
	}
	/// <summary>
	/// Sets the property editor type of every member carrying attribute T, in the class model and
	/// the detail views.
	/// </summary>
	public class PropertyEditorForPropertyWithAttribute<T> where T : Attribute {
		Type propertyEditorType;
		public void SetPropertyEditorType(Type type) {
			propertyEditorType = type;
		}
		public void Customize(Dictionary model) {
			DictionaryNode boModel = model.RootNode.FindChildNode("BOModel");
			if(boModel == null || propertyEditorType == null) {
				return;
			}
			foreach(DictionaryNode classNode in boModel.ChildNodes) {
				ITypeInfo typeInfo = XafTypesInfo.Instance.FindTypeInfo(classNode.GetAttributeValue("Name"));
				if(typeInfo == null) {
					continue;
				}
				foreach(DictionaryNode memberNode in classNode.ChildNodes) {
					IMemberInfo member = typeInfo.FindMember(memberNode.GetAttributeValue("Name"));
					if(member != null && member.FindAttribute<T>() != null) {
						memberNode.SetAttribute("PropertyEditorType", propertyEditorType.FullName);
					}
				}
			}
		}
	}
}
namespace DevExpress.ExpressApp.Utils {
	public interface IDisposableExt : IDisposable {
		bool IsDisposed { get; }
	}
	public class DisposeIndicator : IDisposableExt {
		public bool IsDisposed { get; private set; }
		public void Dispose() {
			IsDisposed = true;
		}
	}
	/// <summary>
	/// Tells when a collection source gets another collection.
	/// </summary>
	public class CollectionSourceObserver : IDisposable {
		CollectionSourceBase collectionSource;
		public CollectionSourceObserver(CollectionSourceBase collectionSource) {
			this.collectionSource = collectionSource;
			collectionSource.CollectionChanged += CollectionSource_CollectionChanged;
		}
		public event EventHandler<EventArgs> DataSourceChanged;
		void CollectionSource_CollectionChanged(object sender, EventArgs e) {
			if(DataSourceChanged != null) {
				DataSourceChanged(this, EventArgs.Empty);
			}
		}
		public void Dispose() {
			if(collectionSource != null) {
				collectionSource.CollectionChanged -= CollectionSource_CollectionChanged;
				collectionSource = null;
			}
		}
	}
}
namespace DevExpress.ExpressApp.Editors {
	/// <summary>
	/// Marks a property editor as the one for properties of a type (the default one unless
	/// isDefaultEditor is false); without a type, the editor for any type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class PropertyEditorAttribute : Attribute {
		public PropertyEditorAttribute() : this(null, true) { }
		public PropertyEditorAttribute(Type propertyType) : this(propertyType, true) { }
		public PropertyEditorAttribute(Type propertyType, bool isDefaultEditor) {
			PropertyType = propertyType;
			IsDefaultEditor = isDefaultEditor;
		}
		public Type PropertyType { get; private set; }
		public bool IsDefaultEditor { get; private set; }
	}
}
