/*
 * An ASP.NET data source control with a single view. Data-bound controls obtain it through
 * GetView, and its ExecuteSelect calls back into Select. Select resolves TypeName to a type,
 * parses Criteria and asks Session for the matching objects. Session and TypeName must be set
 * before a select runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
	/// <summary>
	/// An ASP.NET data source that selects the persistent objects of one class (TypeName, a full
	/// type name) from a session, filtered by Criteria (criteria language text).
	/// </summary>
	[ToolboxItem(false)]
	public class XpoDataSource : DataSourceControl {
		XpoDataSourceView view;
		public Session Session { get; set; }
		public string TypeName { get; set; }
		public string Criteria { get; set; }
		public bool ServerMode { get; set; }
		protected override DataSourceView GetView(string viewName) {
			// The view is created once, so GetView("A") followed by GetView("B") returns the same
			// view, named A, both times.
			if(view == null)
				view = new XpoDataSourceView(this, String.IsNullOrEmpty(viewName) ? "DefaultView" : viewName);
			return view;
		}
		protected override ICollection GetViewNames() {
			return new string[] { "DefaultView" };
		}
		internal Type ResolveType() {
			Type result = Type.GetType(TypeName, false);
			if(result != null)
				return result;
			// Only assemblies already loaded are searched, and the first match wins; a type in an
			// assembly not yet loaded reaches the exception.
			foreach(System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				result = assembly.GetType(TypeName, false);
				if(result != null)
					return result;
			}
			throw new InvalidOperationException("The type '" + TypeName + "' is not found.");
		}
		public ICollection Select() {
			if(Session == null)
				throw new InvalidOperationException("The data source has no session.");
			XPClassInfo classInfo = Session.GetClassInfo(ResolveType());
			// A null or empty Criteria gives a null criteria, so every object of the class is
			// selected.
			CriteriaOperator criteria = String.IsNullOrEmpty(Criteria) ? null : CriteriaOperator.Parse(Criteria);
			return Session.GetObjects(classInfo, criteria, null, 0, false, false);
		}
	}
	public class XpoDataSourceView : DataSourceView {
		readonly XpoDataSource owner;
		public XpoDataSourceView(XpoDataSource owner, string name) : base(owner, name) {
			this.owner = owner;
		}
		/// <summary>
		/// The select arguments are ignored; DataSourceView reports CanPage and CanSort as false by
		/// default, so bound controls do not ask it for paging or sorting.
		/// </summary>
		protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments) {
			return owner.Select();
		}
	}
}
