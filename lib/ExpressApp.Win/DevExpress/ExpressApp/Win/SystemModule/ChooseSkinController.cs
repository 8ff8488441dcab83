/*
 * Main-window controller whose mode action lists every name in SkinPalette.SkinNames, with the
 * skin name as both id and data. Executing it writes the Skin attribute, then sets the default
 * look and feel; OnActivated reads the attribute back.
 */
using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.LookAndFeel;

namespace DevExpress.ExpressApp.Win.SystemModule {
	// The skin of the application's forms, one choice per skin; the choice is kept in the model's
	// Options node and applied again when the main window opens.
	public class ChooseSkinController : WindowController {
		public const string SkinAttribute = "Skin";
		private readonly SingleChoiceAction chooseSkinAction;
		public ChooseSkinController() {
			TargetWindowType = WindowType.Main;
			chooseSkinAction = new SingleChoiceAction(this, "ChooseSkin", "Appearance");
			chooseSkinAction.Caption = "Choose Skin";
			// As a mode action, its selected item shows checked in the bar's drop-down.
			chooseSkinAction.ItemType = SingleChoiceActionItemType.ItemIsMode;
			foreach(string skinName in SkinPalette.SkinNames) {
				chooseSkinAction.Items.Add(new ChoiceActionItem(skinName, skinName));
			}
			chooseSkinAction.Execute += delegate(object sender, SingleChoiceActionExecuteEventArgs e) {
				string skinName = (string)e.SelectedChoiceActionItem.Data;
				Application.Info.GetChildNode("Options").SetAttribute(SkinAttribute, skinName);
				UserLookAndFeel.Default.SetSkinStyle(skinName);
			};
		}
		protected override void OnActivated() {
			base.OnActivated();
			// A stored name that matches no item, or no stored name at all, leaves the selection
			// and the look and feel unchanged.
			ChoiceActionItem item = chooseSkinAction.Items.FindItemByID(Application.Info.GetChildNode("Options").GetAttributeValue(SkinAttribute));
			if(item != null) {
				chooseSkinAction.SelectedItem = item;
				UserLookAndFeel.Default.SetSkinStyle((string)item.Data);
			}
		}
		public SingleChoiceAction ChooseSkinAction {
			get { return chooseSkinAction; }
		}
	}
}
