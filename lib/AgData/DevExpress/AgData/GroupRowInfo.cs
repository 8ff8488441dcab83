using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.AgData {
	/// <summary>
	/// A group row: its level, the value it groups by, the data rows under it (controller rows
	/// ChildControllerRow .. ChildControllerRow + ChildControllerRowCount - 1) and its summaries.
	/// </summary>
	public class GroupRowInfo {
		readonly Dictionary<SummaryItem, object> summary = new Dictionary<SummaryItem, object>();
		readonly List<GroupRowInfo> childGroups = new List<GroupRowInfo>();
		public GroupRowInfo(GroupRowInfo parentGroup, int level, object groupValue) {
			ParentGroup = parentGroup;
			Level = level;
			GroupValue = groupValue;
		}
		public GroupRowInfo ParentGroup { get; private set; }
		public int Level { get; private set; }
		public object GroupValue { get; private set; }
		public int Handle { get; internal set; }
		public bool Expanded { get; set; }
		public int ChildControllerRow { get; internal set; }
		public int ChildControllerRowCount { get; internal set; }
		public Dictionary<SummaryItem, object> Summary { get { return summary; } }
		internal List<GroupRowInfo> ChildGroups { get { return childGroups; } }
		internal List<int> ListRows { get; set; }
		internal bool IsVisible {
			get {
				for(GroupRowInfo parent = ParentGroup; parent != null; parent = parent.ParentGroup)
					if(!parent.Expanded) return false;
				return true;
			}
		}
		internal string Path {
			get { return (ParentGroup == null ? string.Empty : ParentGroup.Path + "\u0001") + Convert.ToString(GroupValue); }
		}
	}
	public class GroupRowInfoCollection : Collection<GroupRowInfo> {
		/// <summary>
		/// Group rows have the handles -1, -2, ... in the order they are shown; any other handle gives null.
		/// </summary>
		public GroupRowInfo GetGroupRowInfoByControllerRowHandle(int controllerRowHandle) {
			int index = -controllerRowHandle - 1;
			return index >= 0 && index < Count ? this[index] : null;
		}
	}
}
