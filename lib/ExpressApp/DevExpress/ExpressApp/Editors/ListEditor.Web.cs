/*
 * Reads a list editor's name, business class and shown columns from its model node (Info),
 * building a new wrapper on each read, so every call sees the model's current state. It also keeps
 * the validation messages of the listed objects and raises ControlsCreated for subclasses that
 * build controls. The other virtual members are empty or fixed defaults for subclasses to replace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Templates;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.Editors {
	public abstract partial class ListEditor {
		readonly ErrorMessages errorMessages = new ErrorMessages();
		public event EventHandler ControlsCreated;
		protected void OnControlsCreated() {
			if(ControlsCreated != null) {
				ControlsCreated(this, EventArgs.Empty);
			}
		}
		public ListViewInfoNodeWrapper Model {
			get { return new ListViewInfoNodeWrapper(Info); }
		}
		public string Name {
			get { return Info.GetAttributeValue("ID"); }
		}
		public Type ObjectType {
			get { return Model.BusinessObjectType; }
		}
		public ErrorMessages ErrorMessages {
			get { return errorMessages; }
		}
		/// <summary>
		/// What a cell shows in place of a value the user may not read.
		/// </summary>
		public string ProtectedContentText {
			// The mask has a fixed length, so it tells nothing about the length of the hidden
			// value.
			get { return "*******"; }
		}
		/// <summary>
		/// The member shown for a reference: the referenced class's default member
		/// ("Owner.Name"); the member itself otherwise.
		/// </summary>
		protected string GetDisplayablePropertyName(string memberName) {
			IMemberInfo member = ReflectionHelper.FindDisplayableMemberDescriptor(Model.BusinessObjectTypeInfo, memberName);
			// Strings and arrays are not classes here, so they keep the plain name, as do members
			// that are not found or whose class has no default member.
			ITypeInfo memberType = member != null && SimpleTypes.IsClass(member.MemberType) ? member.MemberTypeInfo : null;
			IMemberInfo defaultMember = memberType != null ? memberType.DefaultMember : null;
			return defaultMember != null ? memberName + "." + defaultMember.Name : memberName;
		}
		public virtual string[] ShownProperties {
			get {
				List<string> result = new List<string>();
				// Columns come in SortedItems order, so the array follows that order.
				foreach(ColumnInfoNodeWrapper column in Model.Columns.SortedItems) {
					result.Add(column.PropertyName);
				}
				return result.ToArray();
			}
		}
		public virtual string[] RequiredProperties {
			get { return new string[0]; }
		}
		public virtual SelectionType SelectionType {
			get { return SelectionType.MultipleSelection; }
		}
		public virtual IContextMenuTemplate ContextMenuTemplate {
			get { return null; }
		}
		public virtual void SynchronizeInfo() {
		}
		public virtual void BreakLinksToControls() {
		}
	}
}
namespace DevExpress.ExpressApp.Editors {
	public abstract partial class DetailViewItem {
		/// <summary>
		/// Forgets the control, so that CreateControl makes a new one.
		/// </summary>
		protected void ClearControl() {
			control = null;
		}
	}
}
