/*
 * Drives the example Windows application through its real forms, grid, bar items and controllers,
 * one scenario per test. Each test gets a fresh application whose ViewShown handler appends every
 * shown frame to shown, so the last entry is the window a step just opened. Dispose closes every
 * open form and then the application. Parallel runs are turned off for the assembly, since open
 * forms are tracked process-wide in Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Localization;
using DevExpress.ExpressApp.Objects;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Win;
using DevExpress.ExpressApp.Win.Editors;
using DevExpress.ExpressApp.Win.Templates;
using DevExpress.XtraBars;
using WinApp.BusinessObjects;
using Xunit;
using ListView = DevExpress.ExpressApp.ListView;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExpressApp.Tests {
	// The jobs, run in the example application as its Main starts it (without the message loop).
	public class WinAppJobsTests : IDisposable {
		readonly WinApplication application = WinApp.Program.CreateApplication();
		readonly List<Frame> shown = new List<Frame>();
		public WinAppJobsTests() {
			application.ViewShown += delegate(object sender, ViewShownEventArgs e) { shown.Add(e.TargetFrame); };
		}
		public void Dispose() {
			// Closing a form changes Application.OpenForms, so the loop walks a copy.
			foreach(Form form in new List<Form>(GetOpenForms())) {
				form.Close();
			}
			application.Dispose();
		}
		static IEnumerable<Form> GetOpenForms() {
			List<Form> result = new List<Form>();
			foreach(Form form in Application.OpenForms) {
				result.Add(form);
			}
			return result;
		}
		static BarItem Item(Frame frame, string actionId) {
			return ((IBarManagerHolder)frame.Template).BarManager.Items.FindByName(actionId);
		}
		static void Click(Frame frame, string actionId) {
			Item(frame, actionId).PerformClick();
			// Lets the messages a click queues run before the caller asserts.
			Application.DoEvents();
		}
		/// <summary>
		/// Adds one Department titled Sales along with the contacts; the contacts are not linked to
		/// it.
		/// </summary>
		void AddContacts(params string[] names) {
			ObjectSpace objectSpace = application.CreateObjectSpace();
			Department department = objectSpace.CreateObject<Department>();
			department.Title = "Sales";
			foreach(string name in names) {
				objectSpace.CreateObject<Contact>().Name = name;
			}
			objectSpace.CommitChanges();
		}
		Window ShowContacts() {
			Window main = application.ShowMainWindow();
			MainForm form = (MainForm)main.Template;
			ShowNavigationItemController navigation = main.GetController<ShowNavigationItemController>();
			// Clicks the navigation link captioned Contact the way a user would, then pumps
			// messages so the list view is in place.
			form.NavigationBar.PerformClick(form.NavigationBar.Groups[0].ItemLinks.Find(delegate(DevExpress.XtraNavBar.NavBarItem link) { return link.Caption == "Contact"; }));
			Application.DoEvents();
			return main;
		}
		static Control Editor(Frame frame, string id) {
			return WinLayoutManager.FindItemControl((Control)frame.View.Control, id);
		}
		static DataGridView Grid(Frame frame) {
			return ((GridListEditor)((ListView)frame.View).Editor).Grid;
		}
		[Fact]
		public void ModelAndMainWindowWithNavigationPerClass() {
			// The generated model has a class node for Contact, leaves Oid out of the list columns
			// and describes the Save action. The navigation bar lists each class in the order
			// asserted below, and the first class's list is the starting view.
			DictionaryNode boModel = application.Info.FindChildNode("BOModel");
			Assert.NotNull(boModel.FindChildNode("Class", "Name", typeof(Contact).FullName));
			DictionaryNode columns = application.FindViewInfo("Contact_ListView").FindChildNode("Columns");
			Assert.Null(columns.FindChildNode("ColumnInfo", "ID", "Oid"));
			Assert.NotNull(application.Info.FindChildNodeByPath(@"ActionDesign\Actions\Action[@ID='Save']"));
			Window main = application.ShowMainWindow();
			MainForm form = (MainForm)main.Template;
			List<string> captions = new List<string>();
			foreach(DevExpress.XtraNavBar.NavBarItem link in form.NavigationBar.Groups[0].ItemLinks) {
				captions.Add(link.Caption);
			}
			Assert.Equal(new string[] { "Department", "Contact", "Project", "Project Task" }, captions.ToArray());
			Assert.Equal("Department_ListView", main.View.Id);
		}
		[Fact]
		public void ListShowsObjectsAndOpensDetailView() {
			AddContacts("Ann", "Bob");
			Window main = ShowContacts();
			Assert.Equal("Contact_ListView", main.View.Id);
			DataGridView grid = Grid(main);
			Assert.Equal(2, grid.Rows.Count);
			// Moving the current cell makes Bob the view's current object.
			grid.CurrentCell = grid.Rows[1].Cells[0];
			Assert.Equal("Bob", ((Contact)main.View.CurrentObject).Name);
			Click(main, "ListViewShowObject");
			Frame detail = shown[shown.Count - 1];
			Assert.IsType<DetailViewForm>(detail.Template);
			Assert.Equal("Bob", ((Contact)detail.View.CurrentObject).Name);
			Assert.Equal("Contact - Bob", ((Form)detail.Template).Text);
			// Bob is the last row, so NextObject is off; one step back reaches Ann, the first row,
			// and PreviousObject then turns off.
			Assert.False(Item(detail, "NextObject").Enabled);
			Click(detail, "PreviousObject");
			Assert.Equal("Ann", Editor(detail, "Name").Text);
			Assert.False(Item(detail, "PreviousObject").Enabled);
		}
		[Fact]
		public void DetailViewEditsEachKindSavesAndListShowsIt() {
			AddContacts("Ann");
			Window main = ShowContacts();
			main.GetController<ListViewProcessCurrentObjectController>().ShowObject(main.View.CurrentObject);
			Frame detail = shown[shown.Count - 1];
			// Save stays disabled until an editor changes the object; the window title follows the
			// name as it is typed.
			Assert.False(Item(detail, "Save").Enabled);
			Editor(detail, "Name").Text = "Annie";
			Assert.Equal("Contact - Annie", ((Form)detail.Template).Text);
			Editor(detail, "Rank").Text = "7";
			((DateTimePicker)Editor(detail, "Birthday")).Value = new DateTime(1990, 5, 17);
			((CheckBox)Editor(detail, "Active")).Checked = true;
			((ComboBox)Editor(detail, "Kind")).SelectedItem = "Company";
			ComboBox department = (ComboBox)Editor(detail, "Department");
			// Index 1 selects the Sales department, which the assertion on saved.Department below
			// checks.
			department.SelectedIndex = 1;
			Assert.True(Item(detail, "Save").Enabled);
			Click(detail, "Save");
			Assert.False(detail.View.ObjectSpace.IsModified);
			// A new object space reads what was committed, not the detail view's in-memory object.
			Contact saved = (Contact)application.CreateObjectSpace().CreateCollection(typeof(Contact))[0];
			Assert.Equal("Annie", saved.Name);
			Assert.Equal(7, saved.Rank);
			Assert.Equal(new DateTime(1990, 5, 17), saved.Birthday);
			Assert.True(saved.Active);
			Assert.Equal(ContactKind.Company, saved.Kind);
			Assert.Equal("Sales", saved.Department.Title);
			Assert.Equal("Annie", Grid(main).Rows[0].Cells["Name"].Value);
		}
		[Fact]
		public void EmptyDateShowsBlankAndTheCalendarsFirstDayIsSaved() {
			AddContacts("Ann");
			Window main = ShowContacts();
			main.GetController<ListViewProcessCurrentObjectController>().ShowObject(main.View.CurrentObject);
			Frame detail = shown[shown.Count - 1];
			DateTimePicker birthday = (DateTimePicker)Editor(detail, "Birthday");
			Assert.Equal(string.Empty, birthday.Text.Trim());
			// OnDropDown is non-public, so it is called by reflection to open the calendar as a
			// user would. That fills in today's date, which Save then stores.
			typeof(DateTimePicker).GetMethod("OnDropDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(birthday, new object[] { EventArgs.Empty });
			Assert.Equal(DateTime.Today.ToShortDateString(), birthday.Text);
			Click(detail, "Save");
			Assert.Equal(DateTime.Today, ((Contact)application.CreateObjectSpace().CreateCollection(typeof(Contact))[0]).Birthday);
		}
		[Fact]
		public void DetailViewLaidOutByTheModelsGroupsAndTabs() {
			AddContacts("Ann");
			// Edits the Layout node before the detail view is built: Rank moves to a More page of
			// a new tabbed group, and Kind is taken out of Main. Rank's editor then sits two
			// levels under the More page, Kind sits directly in the control named layout, and Name
			// stays in Main.
			DictionaryNode layout = application.FindViewInfo("Contact_DetailView").FindChildNode("Layout");
			DictionaryNode main = layout.FindChildNode("LayoutGroup", "ID", "Main");
			main.RemoveChildNode(main.FindChildNode("LayoutItem", "ID", "Rank"));
			main.RemoveChildNode(main.FindChildNode("LayoutItem", "ID", "Kind"));
			DictionaryNode tabs = layout.AddChildNode("TabbedGroup");
			tabs.SetAttribute("ID", "Tabs");
			DictionaryNode page = tabs.AddChildNode("LayoutGroup");
			page.SetAttribute("Caption", "More");
			page.AddChildNode("LayoutItem").SetAttribute("ID", "Rank");
			Window list = ShowContacts();
			list.GetController<ListViewProcessCurrentObjectController>().ShowObject(list.View.CurrentObject);
			Frame detail = shown[shown.Count - 1];
			Assert.Equal("More", Editor(detail, "Rank").Parent.Parent.Text);
			Assert.Equal("layout", Editor(detail, "Kind").Parent.Name);
			Assert.Equal("Main", Editor(detail, "Name").Parent.Name);
		}
		[Fact]
		public void NewAndDeleteFromTheirActions() {
			AddContacts("Ann", "Bob");
			Window main = ShowContacts();
			SingleChoiceAction newAction = main.GetController<NewObjectViewController>().NewObjectAction;
			BarSubItem newItem = (BarSubItem)Item(main, "New");
			// The first link of the New submenu opens a new contact in a detail window;
			// SaveAndClose disposes that frame, and the list gains a third row.
			newItem.ItemLinks[0].Item.PerformClick();
			Frame detail = shown[shown.Count - 1];
			Editor(detail, "Name").Text = "Cid";
			Click(detail, "SaveAndClose");
			Assert.True(detail.IsDisposed);
			Assert.Equal(3, Grid(main).Rows.Count);
			DataGridView grid = Grid(main);
			grid.ClearSelection();
			grid.CurrentCell = grid.Rows[0].Cells[0];
			grid.Rows[0].Selected = true;
			// With only row 0 selected, the delete removes one contact from both the grid and the
			// stored data.
			main.GetController<DeleteObjectsViewController>().DeleteAction.DoExecute();
			Assert.Equal(2, Grid(main).Rows.Count);
			Assert.Equal(2, application.CreateObjectSpace().CreateCollection(typeof(Contact)).Count);
		}
		[Fact]
		public void DeletingTheLastRowLeavesTheRowAbove() {
			AddContacts("Ann", "Bob");
			Window main = ShowContacts();
			DataGridView grid = Grid(main);
			// Deleting Bob, the last row, leaves Ann, the row above, as the current object.
			grid.CurrentCell = grid.Rows[1].Cells[0];
			main.GetController<DeleteObjectsViewController>().DeleteAction.DoExecute();
			Assert.Equal(1, grid.Rows.Count);
			Assert.Equal("Ann", ((Contact)main.View.CurrentObject).Name);
		}
		[Fact]
		public void DeleteAsksAndNoKeepsTheObject() {
			AddContacts("Ann");
			Window main = ShowContacts();
			string asked = null;
			string answer = "No";
			// The confirmation runs a modal loop that blocks Click, but a Windows Forms timer
			// still ticks inside it. Each tick records the modal form's caption and clicks its
			// button whose text equals answer. The closure reads answer on every tick, so setting
			// it to Yes makes the second delete go through.
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				foreach(Form form in GetOpenForms()) {
					if(form.Modal) {
						asked = form.Text;
						foreach(Control control in form.Controls) {
							if(control.Text == answer) {
								((Button)control).PerformClick();
							}
						}
					}
				}
			};
			timer.Start();
			Click(main, "Delete");
			Assert.Equal("WinApp", asked);
			Assert.Equal(1, Grid(main).Rows.Count);
			answer = "Yes";
			Click(main, "Delete");
			timer.Dispose();
			Assert.Equal(0, Grid(main).Rows.Count);
		}
		[Fact]
		public void NestedListOfADetailViewAddsToTheMastersCollection() {
			AddContacts("Ann");
			// The starting view is the Department list, so this opens the Sales department. Its
			// Contacts editor holds a nested list frame, which is empty because AddContacts links
			// no contact.
			Window main = application.ShowMainWindow();
			main.GetController<ListViewProcessCurrentObjectController>().ShowObject(main.View.CurrentObject);
			Frame departmentFrame = shown[shown.Count - 1];
			Frame nested = ((ListPropertyEditor)((DetailView)departmentFrame.View).FindItem("Contacts")).Frame;
			Assert.Equal(0, Grid(nested).Rows.Count);
			Assert.False(nested.GetController<DetailViewController>().Active);
			((BarSubItem)Item(nested, "New")).ItemLinks[0].Item.PerformClick();
			Frame contact = shown[shown.Count - 1];
			Editor(contact, "Name").Text = "Dan";
			// The new contact shows in the nested list before anything is saved; saving the
			// department's frame then stores it linked to Sales.
			Assert.Equal(1, Grid(nested).Rows.Count);
			Click(departmentFrame, "Save");
			Contact saved = (Contact)application.CreateObjectSpace().FindObject(typeof(Contact), DevExpress.Data.Filtering.CriteriaOperator.Parse("Name = 'Dan'"));
			Assert.Equal("Sales", saved.Department.Title);
			Grid(nested).Rows[0].Selected = true;
			// Unlink takes the contact out of the collection and leaves the department's object
			// space modified.
			Click(nested, "Unlink");
			Assert.Equal(0, Grid(nested).Rows.Count);
			Assert.True(departmentFrame.View.ObjectSpace.IsModified);
		}
		[Fact]
		public void ContainersOfferOnlyActiveEnabledActionsAndControllersFollowViewType() {
			AddContacts("Ann");
			Window main = ShowContacts();
			// Controllers follow the view type: list-only ones are active here and detail-only
			// ones are not, and the reverse holds in the detail window. The grid's context menu
			// offers only the actions active for the list.
			Assert.True(main.GetController<ListViewProcessCurrentObjectController>().Active);
			Assert.False(main.GetController<DetailViewController>().Active);
			Assert.False(Item(main, "Save").IsVisible);
			Assert.True(Item(main, "ListViewShowObject").IsVisible);
			ContextMenuStrip menu = Grid(main).ContextMenuStrip;
			menu.Show(Grid(main), System.Drawing.Point.Empty);
			Assert.NotNull(menu.Items["ListViewShowObject"]);
			Assert.NotNull(menu.Items["Delete"]);
			Assert.Null(menu.Items["Save"]);
			menu.Close();
			main.GetController<ListViewProcessCurrentObjectController>().ShowObject(main.View.CurrentObject);
			Frame detail = shown[shown.Count - 1];
			Assert.True(detail.GetController<DetailViewController>().Active);
			Assert.False(detail.GetController<ListViewProcessCurrentObjectController>().Active);
			Assert.False(detail.GetController<ShowNavigationItemController>().Active);
			BarItem save = Item(detail, "Save");
			Assert.True(save.IsVisible);
			Assert.False(save.Enabled);
			bool executed = false;
			detail.GetController<DetailViewController>().SaveAction.Executed += delegate { executed = true; };
			// Clicking the disabled Save item does not run the action's Executed handlers.
			save.PerformClick();
			Assert.False(executed);
			Assert.False(Item(detail, "ListViewShowObject").IsVisible);
		}
		[Fact]
		public void PopupWindowActionRunsOnOkOfItsModalWindow() {
			AddContacts("Ann");
			Window main = ShowContacts();
			// ShowPopupWindow blocks in the popup's modal loop, so OK is pressed from a timer that
			// ViewShown starts once the popup appears. The tick stops the timer first so it clicks
			// only once. Execute reads the popup list's current object, which is Sales.
			PopupWindowShowAction action = new PopupWindowShowAction(main.GetController<ShowNavigationItemController>(), "PickDepartment", "Tools");
			action.CustomizePopupWindowParams += delegate(object sender, CustomizePopupWindowParamsEventArgs e) {
				e.View = application.CreateListView(application.CreateObjectSpace(), typeof(Department), true);
			};
			object picked = null;
			action.Execute += delegate(object sender, PopupWindowShowActionExecuteEventArgs e) { picked = e.PopupWindowView.CurrentObject; };
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				timer.Stop();
				Click(shown[shown.Count - 1], "DialogOK");
			};
			application.ViewShown += delegate(object sender, ViewShownEventArgs e) { timer.Start(); };
			action.ShowPopupWindow();
			Assert.Equal("Sales", ((Department)picked).Title);
			Assert.True(shown[shown.Count - 1].IsDisposed);
		}
		[Fact]
		public void FormStateKeptInUserModelDiffsBetweenRuns() {
			string file = System.IO.Path.GetTempFileName();
			// GetTempFileName creates the file; deleting it makes the first application start with
			// no stored user model.
			System.IO.File.Delete(file);
			WinApplication first = WinApp.Program.CreateApplication(file);
			Form form = (Form)first.ShowMainWindow().Template;
			form.Bounds = new System.Drawing.Rectangle(40, 30, 700, 500);
			form.Close();
			first.SaveModelChanges();
			DictionaryNode saved = new DictionaryXmlReader().ReadFromFile(file);
			// The saved file holds differences only, so the generated BOModel is absent, while the
			// window bounds come back in the second run.
			Assert.Null(saved.FindChildNode("BOModel"));
			WinApplication second = WinApp.Program.CreateApplication(file);
			Form again = (Form)second.ShowMainWindow().Template;
			Assert.Equal(new System.Drawing.Rectangle(40, 30, 700, 500), again.Bounds);
			again.Close();
			System.IO.File.Delete(file);
		}
		[Fact]
		public void BusinessClassLibraryModuleAddsItsAssemblyOrNothing() {
			Assert.NotNull(application.FindClassInfo(typeof(Department)));
			WinApplication empty = new WinApplication();
			// Without an assembly the module adds no classes and no views.
			empty.Modules.Add(new BusinessClassLibraryCustomizationModule());
			empty.Setup();
			Assert.Equal(0, empty.Info.FindChildNode("BOModel").ChildNodeCount);
			Assert.Equal(0, empty.Info.FindChildNode("Views").ChildNodeCount);
		}
		[Fact]
		public void DiffsOverTheGeneratedModel() {
			Dictionary original = application.Model.Clone();
			application.FindViewInfo("Contact_ListView").SetAttribute("Caption", "People");
			DictionaryNode shortView = application.Info.FindChildNode("Views").AddChildNode("ListView");
			shortView.SetAttribute("ID", "Contact_ListView_Short");
			shortView.SetAttribute("ClassName", typeof(Contact).FullName);
			Dictionary diffs = application.Model.GetDiffs(original);
			Assert.Null(diffs.RootNode.FindChildNode("BOModel"));
			// Diffs keep only changes: there is no BOModel, and the edited list view carries two
			// attributes, the ID that identifies it and the new Caption.
			Assert.Equal(2, diffs.GetNode(@"Views\ListView[@ID='Contact_ListView']").Attributes.Count);
			// Adds localization diffs: a Firm caption for the Company enum value and an exception
			// message with a {0} placeholder.
			diffs.RootNode.AddChildNode(new DictionaryXmlReader().ReadFromString("<Localization><LocalizationGroup Name='Enums'><LocalizationGroup Name='WinApp.BusinessObjects.ContactKind'>"
				+ "<LocalizationItem Name='Company' Value='Firm' /></LocalizationGroup></LocalizationGroup><LocalizationGroup Name='Exceptions'><LocalizationGroup Name='SystemExceptions'>"
				+ "<LocalizationItem Name='ViewNodeIsNull' Value='No view {0}' /></LocalizationGroup></LocalizationGroup></Localization>"));
			WinApplication next = new WinApplication();
			next.Modules.Add(new BusinessClassLibraryCustomizationModule(typeof(Contact).Assembly));
			// Passes the diffs through XML into a fresh application before Setup. Its model then
			// shows the edits on top of the generated content, with Name still the first column,
			// and uses the localized texts.
			next.ApplicationDiffs = new Dictionary(new DictionaryXmlReader().ReadFromString(diffs.RootNode.ToXml()));
			next.Setup();
			Assert.Equal("People", next.FindViewInfo("Contact_ListView").GetAttributeValue("Caption"));
			Assert.Equal("Name", next.FindViewInfo("Contact_ListView").FindChildNode("Columns").ChildNodes[0].GetAttributeValue("ID"));
			Assert.NotNull(next.FindViewInfo("Contact_ListView_Short"));
			Assert.Equal(new string[] { "Person", "Firm" }, new EnumDescriptor(typeof(ContactKind)).Captions);
			Assert.Equal("No view X", ExceptionLocalizerTemplate<SystemExceptionResourceLocalizer, ExceptionId>.GetExceptionMessage(ExceptionId.ViewNodeIsNull, "X"));
		}
	}
}
