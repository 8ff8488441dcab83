/*
 * Checks the view variants module. Each list view's Variants node gets a generated Default
 * variant, plus any variants from the example's diffs. ChangeVariantAction switches the window to
 * the chosen variant's view and stores the choice as Current, while a variant with a missing view
 * throws and changes neither. The old _NODEVARIANTS layout is converted into a Variants node plus
 * one list view per variant. The assembly attribute below turns off parallel runs for every test
 * class in the assembly, so tests that create applications and windows run one at a time.
 */
using System;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.ViewVariantsModule;
using DevExpress.ExpressApp.Win;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Modules.Tests {
	public class ViewVariantsTests {
		/// <summary>
		/// Reads the node again on each call, so asserts see what the action has stored.
		/// </summary>
		static DictionaryNode ContactVariants(XafApplication application) {
			return application.FindViewInfo("Contact_ListView").FindChildNode("Variants");
		}
		[Fact]
		public void ModelGetsDefaultVariantsAndSchema() {
			WinApplication application = WinApp.Program.CreateApplication();
			DictionaryNode variants = application.FindViewInfo("Department_ListView").FindChildNode("Variants");
			// A list with no extra variants gets only Default, which points to the list's own
			// view.
			Assert.Equal("Default", variants.GetAttributeValue("Current"));
			Assert.Equal("Department_ListView", variants.ChildNodes[0].GetAttributeValue("ViewID"));
			// The example's diffs add a second variant beside the generated one, matched by the schema's key.
			Assert.Equal(new[] { "Default", "Ranks" }, new[] { ContactVariants(application).ChildNodes[0].GetAttributeValue("ID"), ContactVariants(application).ChildNodes[1].GetAttributeValue("ID") });
			Schema schema = new ViewVariantsModule().GetSchema();
			Assert.Equal("ID", schema.FindNodeSchema("Application/Views/ListView/Variants/Variant").KeyAttribute);
		}
		[Fact]
		public void ChangeVariantSwitchesTheViewAndStoresTheChoice() {
			WinApplication application = WinApp.Program.CreateApplication();
			Window window = application.ShowMainWindow();
			try {
				window.SetView(application.ProcessShortcut(new ViewShortcut("Contact_ListView", null)));
				SingleChoiceAction action = window.GetController<ChangeVariantController>().ChangeVariantAction;
				// Contact has two variants, so the action is active, and Default is selected
				// first.
				Assert.True(action.Active);
				Assert.Equal(2, action.Items.Count);
				Assert.Equal("Default", action.SelectedItem.Id);
				// Picking Ranks replaces the view with Contact_ListView_Ranks and stores "Ranks"
				// as Current.
				action.DoExecute(action.Items[1]);
				Assert.Equal("Contact_ListView_Ranks", window.View.Id);
				Assert.Equal("Ranks", ContactVariants(application).GetAttributeValue("Current"));
				Assert.True(action.Active);
				// A list of another class has one variant only: nothing to switch to.
				window.SetView(application.ProcessShortcut(new ViewShortcut("Department_ListView", null)));
				Assert.False(action.Active);
			}
			finally {
				application.Exit();
			}
		}
		[Fact]
		public void StartupListOffersItsVariants() {
			WinApplication application = WinApp.Program.CreateApplication();
			// Contact is made the startup item before the window opens, so the first view is the
			// contact list. The action must already be active for it.
			application.Info.FindChildNode("NavigationItems").SetAttribute("StartupNavigationItem", "Contact");
			Window window = application.ShowMainWindow();
			try {
				Assert.Equal("Contact_ListView", window.View.Id);
				SingleChoiceAction action = window.GetController<ChangeVariantController>().ChangeVariantAction;
				Assert.True(action.Active);
				Assert.Equal(2, action.Items.Count);
			}
			finally {
				application.Exit();
			}
		}
		[Fact]
		public void VariantOfAMissingViewFails() {
			WinApplication application = WinApp.Program.CreateApplication();
			Window window = application.ShowMainWindow();
			try {
				window.SetView(application.ProcessShortcut(new ViewShortcut("Contact_ListView", null)));
				SingleChoiceAction action = window.GetController<ChangeVariantController>().ChangeVariantAction;
				// The exception message names the missing view ID.
				ArgumentNullException e = Assert.Throws<ArgumentNullException>(() => action.DoExecute(new ChoiceActionItem("Gone", "Gone", "Contact_ListView_Gone")));
				Assert.Contains("Contact_ListView_Gone", e.Message);
				// The window keeps its view and the stored choice stays Default.
				Assert.Equal("Contact_ListView", window.View.Id);
				Assert.Equal("Default", ContactVariants(application).GetAttributeValue("Current"));
			}
			finally {
				application.Exit();
			}
		}
		[Fact]
		public void OldVariantsAreConverted() {
			Dictionary diffs = new Dictionary(new DictionaryXmlReader().ReadFromString(
				"<Application><Views><ListView ID=\"C_ListView\" ClassName=\"C\"><_NODEVARIANTS Current=\"Short\">" +
				"<Variant VariantID=\"Default\" VariantCaption=\"All\" />" +
				"<Variant VariantID=\"Short\" VariantCaption=\"Short list\" Caption=\"Short C\"><Columns /></Variant>" +
				"</_NODEVARIANTS></ListView></Views></Application>"));
			// Converts the old layout in place, with no application passed in.
			new ViewVariantsModule().ConvertDiffs(null, diffs, new Version(1, 0));
			DictionaryNode views = diffs.RootNode.FindChildNode("Views");
			DictionaryNode variants = views.FindChildNode("ListView", "ID", "C_ListView").FindChildNode("Variants");
			Assert.Equal("Short", variants.GetAttributeValue("Current"));
			// VariantCaption becomes the variant's Caption.
			Assert.Equal("All", variants.FindChildNode("Variant", "ID", "Default").GetAttributeValue("Caption"));
			// The view ID joins the list's ID and the variant's ID with an underscore: C_ListView
			// plus Short gives C_ListView_Short.
			Assert.Equal("C_ListView_Short", variants.FindChildNode("Variant", "ID", "Short").GetAttributeValue("ViewID"));
			// Each variant other than Default becomes its own list view of the same class. It
			// takes the variant's Caption and child nodes such as Columns.
			DictionaryNode shortView = views.FindChildNode("ListView", "ID", "C_ListView_Short");
			Assert.Equal("C", shortView.GetAttributeValue("ClassName"));
			Assert.Equal("Short C", shortView.GetAttributeValue("Caption"));
			Assert.NotNull(shortView.FindChildNode("Columns"));
			// The old node is removed once it has been converted.
			Assert.Null(views.FindChildNode("ListView", "ID", "C_ListView").FindChildNode("_NODEVARIANTS"));
		}
	}
}
