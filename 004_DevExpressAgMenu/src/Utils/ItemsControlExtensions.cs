namespace DevExpress.AgMenu.Utils {
	using System.Windows.Controls;

	/// <summary>
	/// Defines an ItemsControl extension method.
	/// </summary>
	public static class ItemsControlExtensions {
		/// <summary>
		/// Moves the collection of child items from one ItemsControl to another.
		/// </summary>
		/// <param name="from">An existent ItemsControl.</param>
		/// <param name="to">An existent ItemsControl.</param>
		public static void MoveItemsTo(this ItemsControl from, ItemsControl to) {
			// A bound source moves whole and is cleared on from, so the two controls do not share
			// it.
			if(from.ItemsSource != null) {
				to.ItemsSource = from.ItemsSource;
				from.ItemsSource = null;
			} else if(from.Items.Count > 0) {
				// Walking backward and inserting at index 0 keeps the original order, ahead of any
				// items already in to. Each item is removed before insertion so it is never in
				// both collections.
				for(int i = from.Items.Count - 1; i >= 0; i--) {
					object childItem = from.Items[i];
					from.Items.RemoveAt(i);
					to.Items.Insert(0, childItem);
				}
			}
		}
	}
}
