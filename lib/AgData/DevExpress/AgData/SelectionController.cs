using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DevExpress.AgData {
	/// <summary>
	/// The selected controller rows, each with an object the caller keeps beside it. Every change
	/// of one row is told to the controller's visual client (Add, Remove, or Replace when a
	/// selected row gets a new object).
	/// </summary>
	public class SelectionController {
		readonly DataController controller;
		Dictionary<int, object> selected = new Dictionary<int, object>();
		public SelectionController(DataController controller) {
			this.controller = controller;
		}
		public int Count { get { return selected.Count; } }
		public bool GetSelected(int controllerRow) {
			return selected.ContainsKey(controllerRow);
		}
		public object GetSelectedObject(int controllerRow) {
			object result;
			return selected.TryGetValue(controllerRow, out result) ? result : null;
		}
		/// <summary>
		/// The selected rows in the order they are shown.
		/// </summary>
		public int[] GetSelectedRows() {
			List<int> rows = new List<int>(selected.Keys);
			rows.Sort((a, b) => controller.GetVisibleIndex(a).CompareTo(controller.GetVisibleIndex(b)));
			return rows.ToArray();
		}
		public void SetSelected(int controllerRow, bool select) {
			SetSelected(controllerRow, select, null);
		}
		public void SetSelected(int controllerRow, bool select, object selectedObject) {
			if(!controller.IsValidControllerRowHandle(controllerRow)) return;
			bool wasSelected = selected.ContainsKey(controllerRow);
			if(select) {
				selected[controllerRow] = selectedObject;
				OnChanged(wasSelected ? NotifyCollectionChangedAction.Replace : NotifyCollectionChangedAction.Add, controllerRow);
			} else if(wasSelected) {
				selected.Remove(controllerRow);
				OnChanged(NotifyCollectionChangedAction.Remove, controllerRow);
			}
		}
		public void Clear() {
			List<int> rows = new List<int>(selected.Keys);
			selected.Clear();
			foreach(int row in rows)
				OnChanged(NotifyCollectionChangedAction.Remove, row);
		}
		public void SelectAll() {
			for(int i = 0; i < controller.VisibleRowCount; i++)
				SelectIfNot(controller.GetControllerRowHandle(i));
		}
		/// <summary>
		/// Selects the rows shown from one row to the other, in either direction.
		/// </summary>
		public void SelectRange(int startControllerRow, int endControllerRow) {
			int start = controller.GetVisibleIndex(startControllerRow), end = controller.GetVisibleIndex(endControllerRow);
			if(start < 0 || end < 0) return;
			for(int i = Math.Min(start, end); i <= Math.Max(start, end); i++)
				SelectIfNot(controller.GetControllerRowHandle(i));
		}
		void SelectIfNot(int controllerRow) {
			if(!selected.ContainsKey(controllerRow))
				SetSelected(controllerRow, true, null);
		}
		/// <summary>
		/// After a refresh data rows keep their selection under their new handles; group rows lose it.
		/// </summary>
		internal void OnRowsMoved(Func<int, int> newHandleOfOld) {
			Dictionary<int, object> moved = new Dictionary<int, object>();
			foreach(KeyValuePair<int, object> pair in selected) {
				int handle = pair.Key >= 0 ? newHandleOfOld(pair.Key) : DataController.InvalidRow;
				if(handle != DataController.InvalidRow)
					moved[handle] = pair.Value;
			}
			selected = moved;
		}
		void OnChanged(NotifyCollectionChangedAction action, int controllerRow) {
			if(controller.VisualClient != null)
				controller.VisualClient.SelectionChanged(new SelectionChangedEventArgs(action, controllerRow));
		}
	}
}
