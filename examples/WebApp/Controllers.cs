using System;
using System.Web.Configuration;
using System.Globalization;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Web.Editors.ASPx;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.Persistent.Base;
using WebApp.BusinessObjects;

namespace WebApp {
	/// <summary>
	/// The example's module: its controllers.
	/// </summary>
	public class WebAppModule : ModuleBase {
		// The criteria parameter the filters may use; its value is the "Parameter.MinSalary" setting.
		static WebAppModule() {
			CriteriaParameterListProvider.RegisterParameter("MinSalary", typeof(decimal));
		}
	}
	/// <summary>
	/// Replaces each '@Name' value of a saved filter by the parameter's setting, as the criteria
	/// editor stores a parameter by its name.
	/// </summary>
	public class ParameterValueCriteriaProcessor : CriteriaToBasicStyleParameterlessProcessor {
		public override object Visit(OperandValue operand) {
			if(ValueWithParametersEdit.IsValueParametrized(operand.Value)) {
				operand.Value = Convert.ToDecimal(WebConfigurationManager.AppSettings["Parameter." + ((string)operand.Value).Substring(1)], CultureInfo.InvariantCulture);
			}
			return base.Visit(operand);
		}
	}
	/// <summary>
	/// The contacts list's filters: a text box finding contacts by name (a parametrized action)
	/// , a choice of the kind shown (a mode single choice action) and a saved ContactFilter to apply.
	/// </summary>
	public class ContactFilterController : ViewController {
		readonly ParametrizedAction findAction;
		readonly SingleChoiceAction kindAction;
		readonly SingleChoiceAction filterAction;
		public ContactFilterController() {
			TargetObjectType = typeof(Contact);
			TargetViewType = ViewType.ListView;
			findAction = new ParametrizedAction(this, "FindContact", PredefinedCategory.Search, typeof(string));
			findAction.Caption = "Find";
			findAction.ShortCaption = "Find";
			findAction.Execute += delegate(object sender, ParametrizedActionExecuteEventArgs e) {
				SetCriteria("Find", string.IsNullOrEmpty((string)e.ParameterCurrentValue) ? null : CriteriaOperator.Parse("Name like ?", "%" + e.ParameterCurrentValue + "%"));
			};
			kindAction = new SingleChoiceAction(this, "ContactKind", PredefinedCategory.Filters);
			kindAction.Caption = "Kind";
			kindAction.ItemType = SingleChoiceActionItemType.ItemIsMode;
			kindAction.Items.Add(new ChoiceActionItem("All", "All", null));
			foreach(ContactKind kind in Enum.GetValues(typeof(ContactKind))) {
				kindAction.Items.Add(new ChoiceActionItem(kind.ToString(), kind.ToString(), kind));
			}
			kindAction.SelectedItem = kindAction.Items[0];
			kindAction.Execute += delegate(object sender, SingleChoiceActionExecuteEventArgs e) {
				SetCriteria("Kind", e.SelectedChoiceActionItem.Data == null ? null : new BinaryOperator("Kind", e.SelectedChoiceActionItem.Data));
			};
			// Applies a saved ContactFilter, its parameters resolved.
			filterAction = new SingleChoiceAction(this, "ApplyContactFilter", PredefinedCategory.Filters);
			filterAction.Caption = "Filter";
			filterAction.Execute += delegate(object sender, SingleChoiceActionExecuteEventArgs e) {
				CriteriaOperator criteria = CriteriaOperator.Parse((string)e.SelectedChoiceActionItem.Data);
				new ParameterValueCriteriaProcessor().Process(criteria);
				SetCriteria("ContactFilter", criteria);
			};
		}
		protected override void OnActivated() {
			base.OnActivated();
			filterAction.Items.Clear();
			foreach(ContactFilter filter in View.ObjectSpace.CreateCollection(typeof(ContactFilter))) {
				filterAction.Items.Add(new ChoiceActionItem(filter.Name, filter.Name, filter.Criteria));
			}
		}
		void SetCriteria(string key, CriteriaOperator criteria) {
			ListView listView = (ListView)View;
			listView.CollectionSource.Criteria[key] = criteria;
			listView.CollectionSource.Reload();
		}
	}
}
