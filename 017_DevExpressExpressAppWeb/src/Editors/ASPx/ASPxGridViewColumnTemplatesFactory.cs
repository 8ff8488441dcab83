/*
 * Chooses the ASP.NET templates that render grid cells for one column. A caller holds the abstract
 * factory and asks it for a display template and an edit template. The default factory resolves
 * the column's property once, in its constructor, and then picks a display template by that
 * property's type. The protected-content factory returns a template showing fixed text for both
 * display and edit.
 */
using System;
using DevExpress.ExpressApp.Web.Editors.ASPx;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.Xpo;
using System.Web.UI;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.Editors.ASPx{
	public abstract class ASPxGridViewColumnTemplatesFactory{
		public abstract ITemplate CreateDataItemTemplate();
		public abstract ITemplate CreateEditItemTemplate();
	}

	/// <summary>
	/// Keeps the column, collection source and resolved member for its whole lifetime; the
	/// constructor throws rather than leave memberInfo null for the template methods.
	/// </summary>
	public class ASPxGridViewDefaultColumnTemplatesFactory : ASPxGridViewColumnTemplatesFactory {
		private IMemberInfo memberInfo;
		private CollectionSourceBase collectionSource;
		private ColumnInfoNodeWrapper columnInfo;
#pragma warning disable 1591
		protected IMemberInfo MemberInfo {
			get { return memberInfo; }
		}
		protected CollectionSourceBase CollectionSource {
			get { return collectionSource; }
		}
		protected ColumnInfoNodeWrapper ColumnInfo {
			get { return columnInfo; }
		}
#pragma warning restore 1591
		public ASPxGridViewDefaultColumnTemplatesFactory(ColumnInfoNodeWrapper columnInfo, CollectionSourceBase collectionSource) {
			this.columnInfo = columnInfo;
			this.collectionSource = collectionSource;
			// The lookup uses the column's property name on the collection's object type; a name
			// that type lacks ends construction with MemberNotFoundException.
			memberInfo = collectionSource.ObjectTypeInfo.FindMember(columnInfo.PropertyName);
			if(memberInfo == null) {
				throw new MemberNotFoundException(collectionSource.ObjectTypeInfo.Type, columnInfo.PropertyName);
			}
		}
		public override ITemplate CreateDataItemTemplate() {
			// Nullable types are unwrapped first, so a DateTime? or bool? property gets the same
			// template as DateTime or bool; the checks run in order and the first match wins.
			Type memberType = Nullable.GetUnderlyingType(memberInfo.MemberType) ?? memberInfo.MemberType;
			ITemplate template;
			if(memberType == typeof(DateTime)) {
				template = new DateTimeDataItemTemplate();
			}
			else if(memberType == typeof(bool)) {
				template = new BoolDataItemTemplate();
			}
			else if(memberType == typeof(Type)) {
				template = new TypeDataItemTemplate();
			}
			else if(memberType.IsEnum) {
				template = new EnumDataItemTemplate();
			}
			else if(memberType == typeof(System.Drawing.Color)) {
				template = new ColorDataItemTemplate();
			}
			else if(memberType == typeof(System.Drawing.Image)) {
				// Image columns read the ImageEditorMode attribute from the column's model node,
				// defaulting to PictureEdit; both drop-down modes share one template class, whose
				// flag is true only for the remote URL editor.
				ImageEditorMode imageEditorMode = ((NodeWrapper)columnInfo).Node.GetAttributeEnumValue<ImageEditorMode>("ImageEditorMode", ImageEditorMode.PictureEdit);
				switch(imageEditorMode) {
					case ImageEditorMode.PopupPictureEdit:
						template = new DropDownImageDataItemTemplate(false);
						break;
					case ImageEditorMode.RemoteImageUrlEditor:
						template = new DropDownImageDataItemTemplate(true);
						break;
					case ImageEditorMode.PictureEdit:
						template = new ImageDataItemTemplate();
						break;
					default:
						throw new ArgumentException(imageEditorMode.ToString(), "detailViewMode");
				}
			}
			else {
				// Any other type ends here, with its type info looked up through the object
				// space's types info.
				template = new DefaultDataItemTemplate(collectionSource.ObjectSpace.TypesInfo.FindTypeInfo(memberType));
			}
			return template;
		}
		public override ITemplate CreateEditItemTemplate() {
			return new DefaultEditItemTemplate(CollectionSource);
		}
	}

	public class ASPxGridViewProtectedContentColumnTemplatesFactory : ASPxGridViewColumnTemplatesFactory {
		private string protectedContentText;
#pragma warning disable 1591
		protected string ProtectedContentText {
			get { return protectedContentText; }
		}
#pragma warning restore 1591
		public ASPxGridViewProtectedContentColumnTemplatesFactory(string protectedContentText) {
			this.protectedContentText = protectedContentText;
		}
		public override ITemplate CreateDataItemTemplate() {
			return new ProtectedContentDataItemTemplate( protectedContentText );
		}
		public override ITemplate CreateEditItemTemplate() {
			return new ProtectedContentDataItemTemplate( protectedContentText );
		}
	}

}
