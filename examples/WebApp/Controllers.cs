using System;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.Persistent.Base;
using WebApp.BusinessObjects;

namespace WebApp {
	/// <summary>
	/// The example's module: its controllers.
	/// </summary>
	public class WebAppModule : ModuleBase {
	}
	/// <summary>
	/// The contacts list's filters: a text box finding contacts by name (a parametrized action)
	/// and a choice of the kind shown (a mode single choice action).
	/// </summary>
	public class ContactFilterController : ViewController {
		readonly ParametrizedAction findAction;
		readonly SingleChoiceAction kindAction;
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
		}
		void SetCriteria(string key, CriteriaOperator criteria) {
			ListView listView = (ListView)View;
			listView.CollectionSource.Criteria[key] = criteria;
			listView.CollectionSource.Reload();
		}
	}
}
