/*
 * Holds an immutable record of one docking action: its type, the target item, and the root group
 * that the target had when the record was made.
 */
using DevExpress.Wpf.Layout.Core;
using System;
namespace DevExpress.Wpf.Docking
{
	public class DockSituation
	{
		public DockSituation(DockType type, BaseLayoutItem target)
		{
			this.Type = type;
			this.DockTarget = target;
			// The root is resolved once, here. A null target gives a null Root.
			this.Root = LayoutItemsHelper.GetRoot(target);
		}

		public DockType Type
		{
			get;
			private set;
		}

		public BaseLayoutItem DockTarget
		{
			get;
			private set;
		}

		public LayoutGroup Root
		{
			get;
			private set;
		}
	}
}
