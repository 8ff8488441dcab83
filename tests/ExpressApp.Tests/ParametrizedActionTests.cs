/*
 * Adds a search box to contact list views and checks that typed text reaches the action as its
 * declared int type and filters the grid. The controller's Execute handler replaces the
 * collection's Rank criterion and reloads. The test seeds two contacts, opens their list through
 * the navigation action, types into the bar edit item and clicks it.
 */
using System;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Objects;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Win;
using DevExpress.ExpressApp.Win.Editors;
using DevExpress.ExpressApp.Win.Templates;
using DevExpress.XtraBars;
using WinApp.BusinessObjects;
using Xunit;
using ListView = DevExpress.ExpressApp.ListView;

namespace ExpressApp.Tests {
	public class SearchModule : ModuleBase { }
	// A search box: the list shows the contacts whose rank is the number typed.
	public class RankSearchController : ViewController {
		public readonly ParametrizedAction Search;
		public RankSearchController() {
			// The controller is active only on Contact list views, which the test confirms after
			// navigating there.
			TargetViewType = ViewType.ListView;
			TargetObjectType = typeof(Contact);
			Search = new ParametrizedAction(this, "RankSearch", "Search", typeof(int));
			Search.Execute += delegate(object sender, ParametrizedActionExecuteEventArgs e) {
				((ListView)View).CollectionSource.Criteria["Rank"] = CriteriaOperator.Parse("Rank = ?", e.ParameterCurrentValue);
				((ListView)View).CollectionSource.Reload();
			};
		}
	}
	public class ParametrizedActionTests {
		[Fact]
		public void TypedTextIsConvertedAndRunsTheAction() {
			WinApplication application = new WinApplication();
			application.Modules.Add(new BusinessClassLibraryCustomizationModule(typeof(Contact).Assembly));
			application.Modules.Add(new SearchModule());
			application.Setup();
			ObjectSpace objectSpace = application.CreateObjectSpace();
			objectSpace.CreateObject<Contact>().Rank = 1;
			objectSpace.CreateObject<Contact>().Rank = 2;
			objectSpace.CommitChanges();
			Window main = application.ShowMainWindow();
			ShowNavigationItemController navigation = main.GetController<ShowNavigationItemController>();
			navigation.ShowNavigationItemAction.DoExecute(navigation.ShowNavigationItemAction.Items.FindItemByID("Contact"));
			Assert.True(main.GetController<RankSearchController>().Search.Active);
			BarEditItem item = (BarEditItem)((IBarManagerHolder)main.Template).BarManager.Items.FindByName("RankSearch");
			// The text '2' is converted to int before Execute, so only the contact with Rank 2
			// remains.
			item.EditValue = "2";
			item.PerformClick();
			DataGridView grid = ((GridListEditor)((ListView)main.View).Editor).Grid;
			Assert.Equal(1, grid.Rows.Count);
			Assert.Equal(2, ((Contact)grid.Rows[0].DataBoundItem).Rank);
			((Form)main.Template).Close();
		}
	}
}
