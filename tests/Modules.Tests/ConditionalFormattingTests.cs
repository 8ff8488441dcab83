/*
 * Checks conditional formatting of contacts. One test seeds three contacts, opens their list in
 * the main window and reads the cell styles the grid paints. The other tests build a
 * FormattingRuleManager straight from list view XML and query its colour sets, check the module's
 * schema, and parse colour strings. The windowed test calls Exit in a finally block, so a failing
 * assert still closes the application before the next test.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.ConditionalFormatting;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Win;
using DevExpress.ExpressApp.Win.Editors;
using ListView = DevExpress.ExpressApp.ListView;
using WinApp.BusinessObjects;
using Xunit;

namespace Modules.Tests {
	public class ConditionalFormattingTests {
		/// <summary>
		/// Only creates the object in the object space; the caller commits once, after all contacts
		/// are added.
		/// </summary>
		static void AddContact(ObjectSpace objectSpace, string name, int rank, bool active) {
			Contact contact = objectSpace.CreateObject<Contact>();
			contact.Name = name;
			contact.Rank = rank;
			contact.Active = active;
		}
		/// <summary>
		/// Ranks and active flags differ so that some rows fit the example's rules and others
		/// don't. The single commit stores all three before any list loads them.
		/// </summary>
		static WinApplication CreateApplicationWithContacts() {
			WinApplication application = WinApp.Program.CreateApplication();
			ObjectSpace objectSpace = application.CreateObjectSpace();
			AddContact(objectSpace, "Ann", 7, true);
			AddContact(objectSpace, "Bob", 2, false);
			AddContact(objectSpace, "Cid", 9, false);
			objectSpace.CommitChanges();
			return application;
		}
		// The cell style after the grid's formatting, as the cell paints it.
		static DataGridViewCellStyle GetStyle(DataGridView grid, string name, string column) {
			// Stays null when no row has the given name.
			DataGridViewCellStyle result = null;
			// Each raised event overwrites the result, so with duplicate names the last matching
			// row's style is returned.
			DataGridViewCellFormattingEventHandler handler = delegate(object sender, DataGridViewCellFormattingEventArgs e) { result = e.CellStyle; };
			grid.CellFormatting += handler;
			foreach(DataGridViewRow row in grid.Rows) {
				if(((Contact)row.DataBoundItem).Name == name) {
					// Reading FormattedValue raises CellFormatting for this one cell, which the
					// handler above catches. The value itself is not needed.
					object value = row.Cells[column].FormattedValue;
				}
			}
			// Unhooked so that later painting of other cells can't overwrite the captured style.
			grid.CellFormatting -= handler;
			return result;
		}
		[Fact]
		public void ListColoursRowsAndCellsThatFitTheRules() {
			WinApplication application = CreateApplicationWithContacts();
			Window window = application.ShowMainWindow();
			try {
				// Another list first: the controller then moves to the next view's editor.
				window.SetView(application.ProcessShortcut(new ViewShortcut("Department_ListView", null)));
				window.SetView(application.ProcessShortcut(new ViewShortcut("Contact_ListView", null)));
				DataGridView grid = ((GridListEditor)((ListView)window.View).Editor).Grid;
				// All three seeded contacts are listed.
				Assert.Equal(3, grid.Rows.Count);
				// Ann (rank 7, active) gets the green background and Bob (rank 2, inactive) does
				// not.
				Assert.Equal(Color.LightGreen, GetStyle(grid, "Ann", "Rank").BackColor);
				Assert.NotEqual(Color.LightGreen, GetStyle(grid, "Bob", "Rank").BackColor);
				// The column rule has the higher priority: on its column it wins over the view rule.
				Assert.Equal(Color.FromArgb(unchecked((int)0xFFFFC0C0)), GetStyle(grid, "Cid", "Name").BackColor);
				Assert.Equal(Color.FromArgb(unchecked((int)0xFFC00000)), GetStyle(grid, "Cid", "Name").ForeColor);
				// On Cid's other columns the view rule still applies, so the column rule's colours
				// stay on Name.
				Assert.Equal(Color.LightGreen, GetStyle(grid, "Cid", "Rank").BackColor);
				// Ann fits the view rule but not the column rule, so her Name cell stays green.
				Assert.Equal(Color.LightGreen, GetStyle(grid, "Ann", "Name").BackColor);
			}
			finally {
				// Exit runs even when an assert fails, so the next test can create its own
				// application.
				application.Exit();
			}
		}
		[Fact]
		public void SchemaDeclaresRulesOfViewsAndColumns() {
			// Checks that view rules are keyed by ID and that a column rule's Target takes a Color
			// attribute.
			Schema schema = new ConditionalFormattingModule().GetSchema();
			Assert.Equal("ID", schema.FindNodeSchema("Application/Views/ListView/ConditionalFormatting/Rule").KeyAttribute);
			Assert.NotNull(schema.FindNodeSchema("Application/Views/ListView/Columns/ColumnInfo/ConditionalFormatting/Rule/Target").FindAttributeSchema("Color"));
		}
		static FormattingRuleManager CreateManager(string viewRules, string nameColumnRules, out ObjectSpace objectSpace, out Contact contact) {
			WinApplication application = WinApp.Program.CreateApplication();
			// One Name column is declared so that column rules can be given. The contact starts at
			// rank 7, and the tests change the rank later to make rules fit or not.
			DictionaryNode info = new DictionaryXmlReader().ReadFromString("<ListView ID=\"L\" ClassName=\"WinApp.BusinessObjects.Contact\"><ConditionalFormatting>" + viewRules
				+ "</ConditionalFormatting><Columns><ColumnInfo ID=\"Name\" PropertyName=\"Name\"><ConditionalFormatting>" + nameColumnRules + "</ConditionalFormatting></ColumnInfo></Columns></ListView>");
			objectSpace = application.CreateObjectSpace();
			contact = objectSpace.CreateObject<Contact>();
			contact.Rank = 7;
			// The manager is built from the list view made from this XML, over a collection source
			// of contacts.
			return new FormattingRuleManager(application.CreateListView(info, application.CreateCollectionSource(objectSpace, typeof(Contact), "L"), true));
		}
		static Color Get(ColorSet set, string target) {
			Color result;
			// Color.Empty stands for a target the set has no colour for, so asserts can compare it
			// directly with real colours.
			return set.TryGetTargetColor(target, out result) ? result : Color.Empty;
		}
		[Fact]
		public void HigherPriorityWinsAndLowerFillsMissingTargets() {
			ObjectSpace objectSpace;
			Contact contact;
			// At rank 7, High (> 5) and Low (> 1) fit and NoFit (> 8) does not. Empty has the
			// highest priority, 9, so if it applied, BackColor would be Black.
			FormattingRuleManager manager = CreateManager(
				"<Rule ID=\"High\" Criteria=\"[Rank] &gt; 5\" Priority=\"2\"><Target Name=\"BackColor\" Color=\"Red\" /></Rule>" +
				"<Rule ID=\"Low\" Criteria=\"[Rank] &gt; 1\" Priority=\"1\"><Target Name=\"BackColor\" Color=\"Blue\" /><Target Name=\"FontColor\" Color=\"White\" /></Rule>" +
				"<Rule ID=\"NoFit\" Criteria=\"[Rank] &gt; 8\" Priority=\"3\"><Target Name=\"BackColor\" Color=\"Black\" /></Rule>" +
				"<Rule ID=\"Empty\" Criteria=\"\" Priority=\"9\"><Target Name=\"BackColor\" Color=\"Black\" /></Rule>",
				"<Rule ID=\"Col\" Criteria=\"[Rank] = 7\" Priority=\"5\"><Target Name=\"BackColor\" Color=\"Yellow\" /></Rule>" +
				"<Rule ID=\"ColLow\" Criteria=\"[Rank] = 7\" Priority=\"0\"><Target Name=\"FontColor\" Color=\"Gray\" /></Rule>",
				out objectSpace, out contact);
			ColorSet row = manager.GetColorSet(contact);
			// High's priority 2 beats Low's 1 on BackColor, giving Red. Only Low sets FontColor,
			// so it fills that target with White.
			Assert.Equal(Color.Red, Get(row, "BackColor"));
			Assert.Equal(Color.White, Get(row, "FontColor"));
			// A column rule is merged by priority with the view rules: it wins above them, loses below.
			ColorSet cell = manager.GetColorSet(contact, "Name");
			// Col (priority 5) beats High (2), giving Yellow. On FontColor, Low (1) beats ColLow
			// (0), so White stays.
			Assert.Equal(Color.Yellow, Get(cell, "BackColor"));
			Assert.Equal(Color.White, Get(cell, "FontColor"));
			contact.Rank = 9;
			// At rank 9, NoFit fits too. The Rank column has no column rules, so NoFit's priority
			// 3 beats High's 2, giving Black.
			Assert.Equal(Color.Black, Get(manager.GetColorSet(contact, "Rank"), "BackColor"));
			contact.Rank = 0;
			// At rank 0, no criteria fit, so no target has a colour.
			Assert.True(manager.GetColorSet(contact).IsEmpty);
		}
		[Fact]
		public void ColoursParseFromHexAndNames() {
			// Six hex digits get alpha 255. Eight digits, after either # or 0x, read as alpha
			// first and then red, green and blue.
			Assert.Equal(Color.FromArgb(255, 255, 0, 0), FormattingRule.ParseColor("#FF0000"));
			Assert.Equal(Color.FromArgb(0x80, 0, 0, 0xFF), FormattingRule.ParseColor("0x800000FF"));
			Assert.Equal(Color.FromArgb(255, 0, 0, 0x0F), FormattingRule.ParseColor("#00000F"));
			// An explicit zero alpha is kept, so eight digits don't fall back to opaque.
			Assert.Equal(Color.FromArgb(0, 255, 0, 0), FormattingRule.ParseColor("#00FF0000"));
			Assert.Equal(Color.Teal, FormattingRule.ParseColor("Teal"));
			// A character that isn't a hex digit throws FormatException.
			Assert.Throws<FormatException>(() => FormattingRule.ParseColor("#12345G"));
			// An unknown name doesn't throw; it yields a colour that isn't a known colour.
			Assert.False(FormattingRule.ParseColor("NoSuchColour").IsKnownColor);
		}
	}
}
