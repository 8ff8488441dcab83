/*
 * Tests a menu built from an XML stream, where nested Items elements become child lists and
 * attributes become item properties, and a controller that listens to a client's ItemChecked event
 * and unchecks other radio items of the same group. The Client class keeps item state in arrays,
 * so each test can set up states and read the result after one check.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using DevExpress.AgMenu.Internal;
using Xunit;

// 004: loading a menu from XML, and radio items of a group unchecking each other.
public class MenuTests {
	[Fact]
	public void MenuLoadsFromXml() {
		const string xml = "<Menu>" +
			"<MenuItem Content=\"File\" Name=\"file\"><Items>" +
			"<MenuItem Content=\"Open\" Tag=\"open\"><Icon>iVBORw==</Icon></MenuItem>" +
			"<MenuItem IsSeparator=\"true\" />" +
			"<MenuItem Content=\"Wrap\" IsCheckable=\"true\" IsChecked=\"true\" IsRadioItem=\"true\" />" +
			"</Items></MenuItem>" +
			"<MenuItem Content=\"Help\" />" +
			"</Menu>";
		MenuItemSource source = MenuItemSource.DataSource(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
		Assert.Equal(2, source.Count);
		Assert.Equal("file", source[0].Name);
		List<MenuItem> items = source[0].Items;
		Assert.Equal(3, items.Count);
		Assert.Equal("open", items[0].Tag);
		// The Icon element's text is loaded as bytes rather than kept as a string.
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, items[0].Icon);
		Assert.True(items[1].IsSeparator);
		Assert.True(items[2].IsCheckable && items[2].IsChecked && items[2].IsRadioItem);
		// An item without an Items element gets an empty list, not null.
		Assert.Empty(source[1].Items);
	}

	/// <summary>
	/// Check mimics a user check: it sets the flag first, then raises ItemChecked so the controller
	/// sees the new state.
	/// </summary>
	class Client : IAgMenuCheckingControllerClient {
		public bool[] Checked, Radio;
		public string[] Groups;
		public event AgMenuCheckingControllerClientItemCheckedEventHandler ItemChecked;
		public void Check(int index) {
			Checked[index] = true;
			// Raising with no subscriber would throw, so each test creates the controller before
			// calling Check.
			ItemChecked(this, new AgMenuCheckingControllerClientItemCheckedEventArgs(index));
		}
		public int GetItemCount() { return Checked.Length; }
		public object GetItemGroup(int itemIndex) { return Groups[itemIndex]; }
		public bool IsItemChecked(int itemIndex) { return Checked[itemIndex]; }
		public bool IsRadioItem(int itemIndex) { return Radio[itemIndex]; }
		public void UncheckItem(int itemIndex) { Checked[itemIndex] = false; }
	}

	[Fact]
	public void CheckingARadioItemUnchecksTheOthersOfItsGroupOnly() {
		var client = new Client {
			Checked = new[] { true, false, true, true, true },
			Radio = new[] { true, true, true, false, true },
			Groups = new[] { "size", "size", "color", "size", null },
		};
		// The controller is not stored; its subscription to the client's event is what makes it
		// react.
		new AgMenuCheckingController(client);
		client.Check(1);
		// Item 0 is a radio item in the "size" group, so it is unchecked; item 2 is in another
		// group, item 3 is not a radio item and item 4 has no group, so all three stay checked.
		Assert.Equal(new[] { false, true, true, true, true }, client.Checked);
	}

	[Fact]
	public void CheckingAPlainCheckItemLeavesRadioItemsAlone() {
		var client = new Client {
			Checked = new[] { true, false },
			Radio = new[] { true, false },
			Groups = new string[] { null, null },
		};
		new AgMenuCheckingController(client);
		client.Check(1);
		// Checking a non-radio item unchecks nothing, even though both items share the null group.
		Assert.Equal(new[] { true, true }, client.Checked);
	}
}
