/*
 * Limits the type choices of a type property editor to business classes that the application model
 * marks as visible in reports.
 */
using System;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Web.Templates;
using DevExpress.ExpressApp.Web.Controls;
using DevExpress.ExpressApp.DC;
using System.Web.UI;

namespace DevExpress.ExpressApp.Web.Editors.ASPx{
	public class ASPxVisibleInReportsTypePropertyEditor : ASPxTypePropertyEditor{
		public const string VisibleInReportsAttributeName = "VisibleInReports";
		private ApplicationNodeWrapper appModel;
		public ASPxVisibleInReportsTypePropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			appModel = new ApplicationNodeWrapper(info.GetRootNode());
		}
		/// <summary>
		/// A type qualifies only when the model has a class node with its full name and that node's
		/// VisibleInReports attribute is true; a missing class or a missing attribute counts as
		/// false.
		/// </summary>
		protected override bool IsSuitableType(Type type) {
			ClassInfoNodeWrapper currentClass = appModel.BOModel.FindClassByName(type.FullName);
			if(currentClass != null && currentClass.Node.GetAttributeBoolValue(VisibleInReportsAttributeName, false)) {
				return true;
			}
			return false;
		}
	}
}
