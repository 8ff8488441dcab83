/*
 * Drives the ribbon UI module end to end. Most tests create the application with
 * RibbonUIWindowsFormsModule added, show a list in the main window, and check what the ribbon form
 * built from the model holds: pages and groups, the status bar, the navigation bar, the skin
 * gallery, the quick access toolbar and the saved form state. Two tests check only the model's
 * RibbonTemplates node or the schema. Show and Names are shared helpers, while ShownWhole and
 * ScreenPixel check what actually lands on screen. Tests that open windows call Exit in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.RibbonUI.Win;
using DevExpress.ExpressApp.RibbonUI.Win.Templates;
using DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers;
using DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers.Items;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Win;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using WinApp.BusinessObjects;
using Xunit;
using ListView = DevExpress.ExpressApp.ListView;

namespace Modules.Tests {
	public class RibbonTests {
		/// <summary>
		/// With the ribbon module loaded, the main window's template is a RibbonMainForm, so the
		/// cast holds.
		/// </summary>
		static RibbonMainForm Show(WinApplication application, string listViewId) {
			Window window = application.ShowMainWindow();
			window.SetView(application.ProcessShortcut(new ViewShortcut(listViewId, null)));
			return (RibbonMainForm)window.Template;
		}
		static List<string> Names(BarItemLinkCollection links) {
			List<string> result = new List<string>();
			foreach(BarItemLink link in links) {
				// Keeps the link order, so callers can compare the result with an expected array.
				result.Add(link.Item.Name);
			}
			return result;
		}
		[Fact]
		public void WindowsOpenAsRibbonFormsBuiltFromTheModel() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			ObjectSpace objectSpace = application.CreateObjectSpace();
			objectSpace.CreateObject<Contact>().Name = "Ann";
			objectSpace.CommitChanges();
			Frame detailWindow = null;
			// Keeps the frame of the latest shown view. After the process-current-object action,
			// that frame is the detail window.
			application.ViewShown += delegate(object sender, ViewShownEventArgs e) { detailWindow = e.TargetFrame; };
			try {
				RibbonMainForm form = Show(application, "Contact_ListView");
				List<string> pages = new List<string>();
				foreach(RibbonPage page in form.RibbonControl.DefaultPageCategory.Pages) {
					pages.Add(page.Name);
				}
				Assert.Equal(new[] { "Default", "Tools", "Diagnostic", "Help" }, pages);
				// The list editor's control is placed as the first child of the form's view site.
				Assert.Same(((ListView)application.MainWindow.View).Editor.Control, ((Control)form.ViewSiteControl).Controls[0]);
				Assert.Equal("Contact - WinApp", form.Text);
				// The first status bar item shows the record count: one committed contact gives
				// "Records: 1".
				Assert.Equal("Records: 1", form.StatusBar.ItemLinks[0].Item.Caption);
				Assert.Equal("TestField=Records", form.StatusBar.ItemLinks[0].Item.Tag);
				// The navigation action went to the navigation bar.
				Assert.Equal(4, form.NavBar.Groups[0].ItemLinks.Count);
				// Opens the focused contact, which raises ViewShown and sets detailWindow.
				application.MainWindow.GetController<ListViewProcessCurrentObjectController>().ProcessCurrentObjectAction.DoExecute();
				RibbonDetailViewForm detailForm = Assert.IsType<RibbonDetailViewForm>(detailWindow.Template);
				Assert.IsType<DetailView>(detailForm.View);
				Assert.True(detailForm.RibbonControl.GetGroupByName("Close").Visible);
				// The detail form's ribbon shows the groups of its page within the form.
				Assert.True(ShownWhole(detailForm.RibbonControl.Controls.Find("Objects", true)[0]));
				Assert.True(ShownWhole(detailForm.RibbonControl.Controls.Find("Close", true)[0]));
				((Window)detailWindow).Close();
			}
			finally {
				// Exit runs even when an assert fails, closing both forms.
				application.Exit();
			}
		}
		// Whether the control lies whole inside the tab page that shows it.
		static bool ShownWhole(Control control) {
			// Climbs the parents until the first TabPage. Both rectangles are converted to screen
			// coordinates, so the containment test compares them in one space.
			Control page = control;
			while(!(page is TabPage)) {
				page = page.Parent;
			}
			return page.RectangleToScreen(page.ClientRectangle).Contains(control.RectangleToScreen(control.ClientRectangle));
		}
		[Fact]
		public void GroupWidensWhenAnItemShowsLater() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			try {
				RibbonMainForm form = Show(application, "Contact_ListView");
				// Turning the action off and on again makes NextObject appear after the group was
				// first laid out. That is the case in which the group must grow to fit it.
				ActionBase next = application.MainWindow.FindAction("NextObject");
				next.Active["Test"] = false;
				next.Active["Test"] = true;
				Control strip = form.RibbonControl.Controls.Find("RecordsNavigation", true)[0].Controls[0];
				ToolStripItem item = ((ToolStrip)strip).Items["NextObject"];
				Assert.True(item.Available);
				// The item must sit in the strip's main area, not its overflow, inside the strip's
				// client area, and the strip itself must lie wholly on its page.
				Assert.True(item.Placement == ToolStripItemPlacement.Main && strip.ClientRectangle.Contains(item.Bounds) && ShownWhole(strip));
			}
			finally {
				application.Exit();
			}
		}
		[Fact]
		public void ModelGetsRibbonTemplatesAndSchema() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			// Wraps the model's RibbonTemplates node so templates can be searched by ID.
			RibbonTemplatesInfoNodeWrapper templates = new RibbonTemplatesInfoNodeWrapper(application.Model.RootNode.FindChildNode(RibbonTemplatesInfoNodeWrapper.NodeName));
			Assert.True(templates.FindTemplate("ApplicationWindowContext").HasAction("NavigationBar"));
			Assert.True(templates.FindTemplate("ViewContext").HasAction("Save"));
			Schema schema = new RibbonUIWindowsFormsModule().GetSchema();
			// Quick access toolbar items are keyed by ActionID.
			Assert.Equal("ActionID", schema.FindNodeSchema("Application/RibbonTemplates/Template/QuickAccessToolbar/Item").KeyAttribute);
		}
		[Fact]
		public void ActionsNotPlacedGoToTheirCategoryGroupOrToMiscellaneous() {
			// Four actions, each in a different category, are given to the generator.
			Dictionary model = new Dictionary(new DictionaryXmlReader().ReadFromString("<Application><ActionDesign><Actions>" +
				"<Action ID=\"MyTool\" Category=\"Tools\" /><Action ID=\"MyOption\" Category=\"Options\" /><Action ID=\"Hidden\" Category=\"Nowhere\" />" +
				"<Action ID=\"Close\" Category=\"Close\" /></Actions></ActionDesign></Application>"));
			// The generator adds ribbon templates to the model from the actions in ActionDesign.
			RibbonInfoGenerator.Instance.Generate(model);
			TemplateInfoNodeWrapper template = new RibbonTemplatesInfoNodeWrapper(model.RootNode.FindChildNode("RibbonTemplates")).FindTemplate("ApplicationWindowContext");
			PageCategoryInfoNodeWrapper category = template.FindPageCategory("Default");
			// A Tools action lands in the OtherTools group of the Tools page.
			Assert.Equal("MyTool", category.FindPage("Tools").FindPageGroup("OtherTools").Items[0].ActionId);
			PageGroupInfoNodeWrapper misc = category.FindPage("Miscellaneous").FindPageGroup("Miscellaneous");
			// The Options category has no group of its own, so its action goes alone into
			// Miscellaneous.
			Assert.Equal("MyOption", Assert.Single(misc.Items).ActionId);
			// An action of the Nowhere category is not placed in the template at all.
			Assert.False(template.HasAction("Hidden"));
			// The Close group holds exactly one item.
			Assert.Single(category.FindPage("Default").FindPageGroup("Close").Items);
		}
		[Fact]
		public void ItemsFollowIndexAndActiveState() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			try {
				RibbonMainForm form = Show(application, "Contact_ListView");
				RibbonPageGroup objects = form.RibbonControl.GetGroupByName("Objects");
				// The Objects group lists its items in this order.
				Assert.Equal(new[] { "New", "Save", "SaveAndClose", "Cancel", "Delete" }, Names(objects.ItemLinks));
				// Save is inactive on a list: its separator moves to Delete.
				Assert.False(objects.ItemLinks[1].BeginGroup);
				Assert.True(objects.ItemLinks[4].BeginGroup);
				RibbonPageGroup view = form.RibbonControl.GetGroupByName("View");
				Assert.True(view.Visible);
				// An action's exception goes to the thread exception handler.
				Exception error = null;
				// Captures the exception that reaches Application.ThreadException. The finally
				// block unhooks the handler, so it can't catch errors from later tests.
				System.Threading.ThreadExceptionEventHandler handler = delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { error = e.Exception; };
				Application.ThreadException += handler;
				try {
					// The variant points to a view ID that doesn't exist. The
					// ArgumentNullException goes to the thread exception handler instead of out of
					// DoExecute.
					application.MainWindow.GetController<DevExpress.ExpressApp.ViewVariantsModule.ChangeVariantController>().ChangeVariantAction.DoExecute(new ChoiceActionItem("Gone", "Gone", "Gone_ListView"));
				}
				finally {
					Application.ThreadException -= handler;
				}
				Assert.IsType<ArgumentNullException>(error);
				// A list with one variant: the View group's only action is inactive, so the group hides.
				application.MainWindow.SetView(application.ProcessShortcut(new ViewShortcut("Department_ListView", null)));
				Assert.False(view.Visible);
				// The page stays visible even though this group is hidden.
				Assert.True(view.Page.Visible);
			}
			finally {
				application.Exit();
			}
		}
		[Fact]
		public void NavigationBarCheckItemShowsAndHidesTheNavigationBar() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			try {
				RibbonMainForm form = Show(application, "Contact_ListView");
				// The Settings group's first item is a check item, checked while the navigation
				// bar is shown.
				BarCheckItem check = Assert.IsType<BarCheckItem>(form.RibbonControl.GetGroupByName("Settings").ItemLinks[0].Item);
				Assert.True(check.Checked);
				// Clicking it hides the bar and moves the controller's action to its second item.
				check.PerformClick();
				Assert.False(form.NavigationBarVisible);
				SingleChoiceAction action = application.MainWindow.GetController<NavBarVisibilityController>().Actions[0] as SingleChoiceAction;
				Assert.Same(action.Items[1], action.SelectedItem);
				// Running the action's first item shows the bar again, and the check item follows.
				action.DoExecute(action.Items[0]);
				Assert.True(form.NavigationBarVisible);
				Assert.True(check.Checked);
			}
			finally {
				application.Exit();
			}
		}
		static int ScreenPixel(Control control, Point point) {
			// A one-pixel bitmap receives the screen pixel.
			using(Bitmap pixel = new Bitmap(1, 1)) {
				using(Graphics graphics = Graphics.FromImage(pixel)) {
					// Copies from the screen, so the result is what is painted there, including
					// anything that covers the control.
					graphics.CopyFromScreen(control.PointToScreen(point), Point.Empty, pixel.Size);
				}
				// Returned as an ARGB integer, so it can be compared with Color.ToArgb.
				return pixel.GetPixel(0, 0).ToArgb();
			}
		}
		[Fact]
		public void SkinGalleryShowsPreviewsAndChoosesASkin() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			try {
				RibbonMainForm form = Show(application, "Contact_ListView");
				RibbonGalleryBarItem item = Assert.IsType<RibbonGalleryBarItem>(form.RibbonControl.GetGroupByName("Skin").ItemLinks[0].Item);
				GalleryItemCollection items = item.Gallery.Groups[0].Items;
				// Each gallery item carries a small preview bitmap; previews of different skins
				// differ at the same pixel.
				Bitmap blue = (Bitmap)items[0].Image;
				Assert.Equal("Blue", items[0].Caption);
				Assert.Equal(new Size(32, 17), blue.Size);
				Assert.Equal(Color.FromArgb(191, 219, 255).ToArgb(), blue.GetPixel(1, 1).ToArgb());
				Assert.NotEqual(blue.GetPixel(1, 1), ((Bitmap)items[1].Image).GetPixel(1, 1));
				// Adding the same item to a plain Bar shows its toolbar form, a drop-down button
				// with the larger previews.
				Bar bar = new Bar(new BarManager(), "Gallery");
				bar.ItemLinks.Add(item);
				ToolStripDropDownButton button = (ToolStripDropDownButton)bar.Control.Items[0];
				// The drop-down shows the large previews with captions.
				Assert.Equal("Black", button.DropDownItems[1].Text);
				Assert.Equal(70, button.DropDownItems[1].Image.Width);
				// Choosing Black stores the skin in the model's Options node and recolours the
				// ribbon.
				button.DropDownItems[1].PerformClick();
				Assert.Equal("Black", application.Info.FindChildNode("Options").GetAttributeValue("Skin"));
				Assert.Equal(Color.FromArgb(83, 83, 83), form.RibbonControl.BackColor);
				// The screen shows it on the page and in its groups' tool strips.
				Application.DoEvents();
				Control strip = form.RibbonControl.Controls.Find("Objects", true)[0].Controls[0];
				// Reads a pixel three in from the bottom right of the group's container, then a
				// pixel inside the group's tool strip.
				Assert.Equal(Color.FromArgb(83, 83, 83).ToArgb(), ScreenPixel(strip.Parent.Parent, new Point(strip.Parent.Parent.Width - 3, strip.Parent.Parent.Height - 3)));
				Assert.Equal(Color.FromArgb(83, 83, 83).ToArgb(), ScreenPixel(strip, new Point(2, strip.Height - 3)));
				ItemInfoNodeWrapper info = new ItemInfoNodeWrapper();
				info.ItemBuilderTypeName = typeof(object).FullName;
				// A builder type that isn't an IRibbonItemBuilder makes building the item's
				// control throw, and the message names the interface.
				Exception error = Assert.ThrowsAny<Exception>(() => new CustomRibbonActionItem(application.MainWindow.FindAction("ChooseSkin"), form.BarManager, info).Control);
				Assert.Contains("IRibbonItemBuilder", error.Message);
			}
			finally {
				// The default look and feel is shared by every test in the process, so the chosen
				// skin is reset.
				DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(null);
				application.Exit();
			}
		}
		[Fact]
		public void ActionErrorIsShownByTheApplicationAndTheWindowStays() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			string shown = null;
			bool stays = false;
			// A Windows Forms timer ticks on the UI thread while the message loop runs. It records
			// the caption of the first modal form it finds and closes that form, so the error box
			// can't block the test.
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				foreach(Form form in Application.OpenForms) {
					if(form.Modal) {
						shown = form.Text;
						form.Close();
						return;
					}
				}
			};
			EventHandler run = null;
			// The Idle handler removes itself first, so the steps run once after the message loop
			// has started.
			run = delegate {
				Application.Idle -= run;
				application.MainWindow.SetView(application.ProcessShortcut(new ViewShortcut("Contact_ListView", null)));
				// Switching to a missing view fails inside the running application, which shows
				// the error as a modal form captioned "WinApp".
				application.MainWindow.GetController<DevExpress.ExpressApp.ViewVariantsModule.ChangeVariantController>().ChangeVariantAction.DoExecute(new ChoiceActionItem("Gone", "Gone", "Gone_ListView"));
				// Records whether the main form survived the error.
				stays = application.MainForm.Visible;
				// Closing the main form ends the message loop, which returns control from Start.
				application.MainForm.Close();
			};
			Application.Idle += run;
			timer.Start();
			// Start blocks and runs the message loop until the Idle handler closes the main form.
			application.Start();
			timer.Dispose();
			Assert.Equal("WinApp", shown);
			Assert.True(stays);
		}
		[Fact]
		public void RecordsCountFollowsSavesAndDeletes() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			try {
				RibbonMainForm form = Show(application, "Contact_ListView");
				// The contact is saved through a separate object space after the list is shown,
				// and the open list's record count follows it.
				ObjectSpace objectSpace = application.CreateObjectSpace();
				objectSpace.CreateObject<Contact>().Name = "Ann";
				objectSpace.CommitChanges();
				Assert.Equal("Records: 1", form.StatusBar.ItemLinks[0].Item.Caption);
				// Deletes the list's current object, and the count drops to zero.
				application.MainWindow.GetController<DeleteObjectsViewController>().DeleteAction.DoExecute();
				Assert.Equal("Records: 0", form.StatusBar.ItemLinks[0].Item.Caption);
			}
			finally {
				application.Exit();
			}
		}
		[Fact]
		public void SettingsAreSavedToTheModelAndReadBack() {
			WinApplication application = WinApp.Program.CreateApplication(null, new RibbonUIWindowsFormsModule());
			try {
				RibbonMainForm form = Show(application, "Contact_ListView");
				// Changes the quick access toolbar and the bounds. Exit then saves these settings
				// to the model.
				form.QuickAccessToolbar.ItemLinks.Add(form.RibbonControl.Items.FindByName("Delete"));
				form.RibbonControl.GetGroupByName("View").AddGroupToToolbar();
				form.Bounds = new Rectangle(20, 30, 700, 500);
				application.Exit();
				// The form's size is stored under the ApplicationWindowContext template's
				// FormState node.
				DictionaryNode formState = application.Model.RootNode.GetChildNodeByPath(@"Templates\Template[@ID='ApplicationWindowContext']\FormState");
				Assert.Equal("700", formState.GetAttributeValue("Width"));
				// A new main window reads the saved settings back from the model.
				form = (RibbonMainForm)application.ShowMainWindow().Template;
				Assert.Equal(new[] { "Delete", "View" }, Names(form.QuickAccessToolbar.ItemLinks));
				// A group added to the toolbar shows as a link whose item's Tag is the group
				// itself.
				Assert.Same(form.RibbonControl.GetGroupByName("View"), form.QuickAccessToolbar.ItemLinks[1].Item.Tag);
				Assert.Equal(new Rectangle(20, 30, 700, 500), form.Bounds);
			}
			finally {
				application.Exit();
			}
		}
	}
}
