/*
 * Keeps radio groups exclusive. The controller listens to the client's ItemChecked event, and when
 * a radio item is checked it unchecks every other checked radio item in the same group.
 */
using System;

namespace DevExpress.AgMenu.Internal {
	public class AgMenuCheckingControllerClientItemCheckedEventArgs : EventArgs {
		int itemIndex;
		/// <summary>
		/// Index of the checked item, in the client's numbering.
		/// </summary>
		public int ItemIndex { get { return itemIndex; } }
		public AgMenuCheckingControllerClientItemCheckedEventArgs(int itemIndex) {
			this.itemIndex = itemIndex;
		}
	}
	public class AgMenuCheckingController {
		IAgMenuCheckingControllerClient client;
		protected IAgMenuCheckingControllerClient Client { get { return client; } }
		public AgMenuCheckingController(IAgMenuCheckingControllerClient client) {
			this.client = client;
			this.client.ItemChecked += ItemChecked;
		}
		protected virtual void DoItemChecked(int itemIndex) {
			if(Client.IsRadioItem(itemIndex)) {
				// Groups are compared with object.Equals, so two null groups count as the same
				// group.
				for(int i = 0; i < Client.GetItemCount(); i++)
					if(i != itemIndex && Client.IsItemChecked(i) && Client.IsRadioItem(i) && object.Equals(Client.GetItemGroup(i), Client.GetItemGroup(itemIndex)))
						Client.UncheckItem(i);
			}
		}
		void ItemChecked(object sender, AgMenuCheckingControllerClientItemCheckedEventArgs e) {
			DoItemChecked(e.ItemIndex);
		}
	}
}
