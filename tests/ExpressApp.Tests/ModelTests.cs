/*
 * Exercises the model dictionary: XML reading and writing with path lookups, and schema merging
 * where each node kind's key attribute decides which nodes of two models match. Further tests
 * cover BoolList results under And and Or, and bar customizations that store only what changed and
 * reapply it to a fresh bar manager.
 */
using System;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.SystemModule;
using Xunit;

namespace ExpressApp.Tests {
	public class ModelTests {
		const string ModelXml = "<Application Title=\"T\"><Views><ListView ID=\"A_ListView\" Caption=\"A &amp; B\"><Columns><ColumnInfo ID=\"Name\" Index=\"0\" /></Columns></ListView></Views></Application>";
		[Fact]
		public void XmlRoundTripKeepsNodesAttributesAndOrder() {
			// Read, write, read, write: the second output must equal the first, so writing is
			// stable, and the escaped ampersand decodes back to 'A & B'.
			DictionaryNode node = new DictionaryXmlReader().ReadFromString(ModelXml);
			string xml = node.ToXml();
			DictionaryNode again = new DictionaryXmlReader().ReadFromString(xml);
			Assert.Equal(xml, again.ToXml());
			// Paths may be backslash-relative with an [@ID=...] filter or slash-absolute from the
			// root; a path ending in @Index returns the attribute node itself.
			DictionaryNode listView = (DictionaryNode)again.FindChildNodeByPath(@"Views\ListView[@ID='A_ListView']");
			Assert.Equal("A & B", listView.GetAttributeValue("Caption"));
			Assert.Equal("0", ((DictionaryAttribute)again.FindChildNodeByPath("/Application/Views/ListView/Columns/ColumnInfo/@Index")).Value);
			Assert.Null(again.FindChildNodeByPath(@"Views\DetailView"));
		}
		[Fact]
		public void SchemaMergeAddsElementsAndKeysDiffs() {
			Schema schema = new SystemModule().GetSchema();
			schema.CombineWith(new Schema(new DictionaryXmlReader().ReadFromString(
				"<Element Name=\"Application\"><Element Name=\"Views\"><Element Name=\"ListView\"><Element Name=\"Variants\"><Attribute Name=\"Current\" DefaultValueExpr=\"SourceNode=Views\\ListView; SourceAttribute=@ID\" />"
				+ "<Element Name=\"Variant\" KeyAttribute=\"ViewID\" Multiple=\"True\"><Attribute Name=\"Caption\" DefaultValue=\"Default\" /></Element></Element></Element></Element></Element>")));
			NodeSchema listView = schema.FindNodeSchema("Application/Views/ListView");
			Assert.Equal("ID", listView.KeyAttribute);
			Assert.NotNull(listView.GetChildNodeSchema("Columns"));
			Assert.Equal("ViewID", schema.FindNodeSchema("Application/Views/ListView/Variants/Variant").KeyAttribute);
			// The schema's key (ViewID) tells variants apart although each also has an ID.
			Dictionary model = new Dictionary(new DictionaryXmlReader().ReadFromString(
				"<Application><Views><ListView ID=\"L\"><Variants><Variant ID=\"X\" ViewID=\"V1\" /></Variants></ListView></Views></Application>"), schema);
			Dictionary diffs = new Dictionary(new DictionaryXmlReader().ReadFromString(
				"<Application><Views><ListView ID=\"L\"><Variants><Variant ID=\"X\" ViewID=\"V2\" /></Variants></ListView></Views></Application>"), schema);
			// Both variants have ID X but differ in ViewID, the schema's key, so merging adds a
			// second variant instead of overwriting the first.
			model.CombineWith(diffs);
			DictionaryNode variants = model.GetNode(@"Views\ListView\Variants");
			Assert.Equal(2, variants.ChildNodeCount);
			// Missing attributes take the schema's defaults.
			Assert.Equal("Default", variants.ChildNodes[1].GetAttributeValue("Caption"));
			// Current is set in neither model, so it takes its DefaultValueExpr, the ID of the
			// ListView found at Views\ListView.
			Assert.Equal("L", variants.GetAttributeValue("Current"));
			// Other is set in neither model and reads as an empty string rather than null.
			Assert.Equal("", variants.ChildNodes[1].GetAttributeValue("Other"));
		}
	}
	public class BoolListTests {
		[Fact]
		public void AndOrAndEmptyResults() {
			BoolList and = new BoolList(true, BoolListOperatorType.And);
			int changes = 0;
			// Counts result changes: one when b = false makes the result false, and one when
			// removing b makes it true again, two in all.
			and.ResultValueChanged += delegate { changes++; };
			Assert.True(and);
			and.SetItemValue("a", true);
			and["b"] = false;
			Assert.False(and);
			// 'b' is the only key holding false.
			Assert.Equal("b", and.GetLocalizedString());
			and.RemoveItem("b");
			Assert.True(and);
			Assert.Equal(2, changes);
			BoolList or = new BoolList(false, BoolListOperatorType.Or);
			Assert.False(or);
			or["a"] = false;
			Assert.False(or);
			or["b"] = true;
			Assert.True(or);
			// Between BeginUpdate and EndUpdate, b turns false and c turns true; c alone keeps the
			// Or result true.
			or.BeginUpdate();
			or["b"] = false;
			or["c"] = true;
			or.EndUpdate();
			Assert.True(or.ResultValue);
		}
	}
}
namespace ExpressApp.Tests {
	using DevExpress.ExpressApp.Win.Core;
	using DevExpress.XtraBars;
	public class SettingsTests {
		/// <summary>
		/// Builds a fresh manager with one Tools bar holding Save and Close, so the stored
		/// customization can be applied to an untouched copy.
		/// </summary>
		static BarManager CreateBars() {
			BarManager manager = new BarManager();
			Bar bar = new Bar(manager, "Tools");
			bar.AddItem(new BarButtonItem(manager, "Save") { Name = "Save" });
			bar.AddItem(new BarButtonItem(manager, "Close") { Name = "Close" });
			return manager;
		}
		[Fact]
		public void BarsCustomizationKeepsOnlyChangesAndAppliesThem() {
			BarManager manager = CreateBars();
			DictionaryNode initial = XtraBarsHelper.Serialize(manager);
			manager.Bars[0].Visible = false;
			manager.Bars[0].ItemLinks[1].BeginGroup = true;
			DictionaryNode stored = new DictionaryNode("XtraBarsCustomization");
			// Compares the snapshot taken before the changes with the current state and writes the
			// difference into stored; the unchanged Save link is left out.
			XtraBarsHelper.WriteCustomization(initial, XtraBarsHelper.Serialize(manager), stored);
			DictionaryNode bar = stored.FindChildNode("Bar");
			Assert.Null(bar.FindChildNode("Link", "Name", "Save"));
			BarManager again = CreateBars();
			XtraBarsHelper.ApplyCustomization(again, stored);
			Assert.False(again.Bars[0].Visible);
			Assert.True(again.Bars[0].ItemLinks[1].BeginGroup);
			Assert.False(again.Bars[0].ItemLinks[0].BeginGroup);
		}
	}
}
