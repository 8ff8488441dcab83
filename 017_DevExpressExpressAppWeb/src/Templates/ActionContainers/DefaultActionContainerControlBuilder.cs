/*
 * Builds an HTML table that holds action controls and places each action's control according to
 * Orientation and Wrapped. In a horizontal, unwrapped container each control gets its own cell in
 * the first row. In a horizontal, wrapped container every control goes into a Panel inside one
 * shared cell. In a vertical container each control gets a new row. Item creation picks a concrete
 * ActionItem class for each action type, applying SkinID when it is set. During PreRender the
 * table hides cells that have no visible children, rows whose cells are all hidden, and itself
 * when every row is hidden. The PreRender handler detaches itself after its first run.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Templates;
using Table = System.Web.UI.WebControls.Table;
using WebControl = System.Web.UI.WebControls.WebControl;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers
{
    public class DefaultActionContainerControlBuilder : ActionContainerControlBuilderBase
    {
        private bool wrapped;
        private string skinID;
        /// <summary>
        /// Every item goes into row 0, which is created on the first call; later calls append cells
        /// to that same row.
        /// </summary>
        private void AddHorizontalItem(ControlActionItem actionItem)
        {
            if (Control.Rows.Count == 0)
            {
                Control.Rows.Add(new TableRow());
            }
            TableCell itemCell = new TableCell();
            itemCell.CssClass = "Item";
            itemCell.Controls.Add(actionItem.Control);
            Control.Rows[0].Cells.Add(itemCell);
        }
        /// <summary>
        /// The first call creates the single row and its one "Item MainCell" cell. Each later call
        /// only adds another "WrappedItem" panel inside that cell, so the table never grows beyond
        /// one cell.
        /// </summary>
        private void AddWrappedHorizontalItem(ControlActionItem actionItem)
        {
            if (Control.Rows.Count == 0)
            {
                Control.Rows.Add(new TableRow());
                TableCell mainCell = new TableCell();
                mainCell.CssClass = "Item MainCell";
                Control.Rows[0].Cells.Add(mainCell);
            }
            Panel wrapper = new Panel();
            wrapper.CssClass = "WrappedItem";
            wrapper.Controls.Add(actionItem.Control);
            Control.Rows[0].Cells[0].Controls.Add(wrapper);
        }
        private void AddVerticalItem(ControlActionItem actionItem)
        {
            Control.Rows.Add(new TableRow());
            // The row just added is the last one, so Count - 1 is its index.
            int rowIndex = Control.Rows.Count - 1;
            TableCell itemCell = new TableCell();
            itemCell.CssClass = "Item";
            itemCell.Controls.Add(actionItem.Control);
            Control.Rows[rowIndex].Cells.Add(itemCell);
        }
        /// <summary>
        /// Returns true when the control has no children, or when none of its children is visible.
        /// The loop stops at the first visible child.
        /// </summary>
        protected bool IsControlEmpty(Control control)
        {
            bool result = true;
            foreach (Control child in control.Controls)
            {
                if (child.Visible)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
        private void table_PreRender(object sender, EventArgs e)
        {
            Table table = sender as Table;
            // Unsubscribing makes the pass run only once per table, even if PreRender is raised
            // again.
            table.PreRender -= new EventHandler(table_PreRender);
            int emptyRowsCount = 0;
            foreach (TableRow row in table.Rows)
            {
                int emptyCellsCount = 0;
                foreach (TableCell cell in row.Cells)
                {
                    if (IsControlEmpty(cell))
                    {
                        cell.Visible = false;
                        emptyCellsCount++;
                    }
                    // This check sits inside the cell loop, but it can only be true at the last
                    // cell, and only when every cell was empty. That means each fully empty row is
                    // counted once. A row with no cells is never counted, so it keeps the table
                    // visible.
                    if (emptyCellsCount == row.Cells.Count)
                    {
                        row.Visible = false;
                        emptyRowsCount++;
                    }
                }
            }
            // When the table has no rows, 0 equals 0 and the table is hidden.
            if (emptyRowsCount == table.Rows.Count)
                table.Visible = false;
        }
        protected override Control CreateContainerControlCore()
        {
            Table result = RenderHelper.CreateTable();
            // For example, a horizontal wrapped container gets the class "ActionContainer
            // Horizontal Wrapped". Wrapped must therefore be set before the control is created.
            result.CssClass = "ActionContainer " + Orientation.ToString() + (Wrapped ? " Wrapped" : "");
            result.PreRender += new EventHandler(table_PreRender);
            return result;
        }
        protected override ActionItem CreateActionItemCore(IActionContainer container, ActionBase action)
        {
            // The base result is cast to ControlActionItem, so the base must return that type.
            // SkinID is applied only when it is neither null nor empty, and it affects only items
            // created after it is set.
            ControlActionItem result = (ControlActionItem)base.CreateActionItemCore(container, action);
            if (!String.IsNullOrEmpty(SkinID))
            {
                result.Control.SkinID = SkinID;
            }
            return result;
        }
        protected override ActionItem CreateSimpleActionItem(SimpleAction action)
        {
            return new SimpleActionItem(action);
        }
        protected override ActionItem CreatePopupWindowShowActionItem(PopupWindowShowAction action)
        {
            return new PopupWindowShowActionItem(action, (WebApplication)action.Application);
        }
        protected override ActionItem CreateDefaultActionItem(ActionBase action)
        {
            return new DefaultActionItem(action);
        }
        protected override ActionItem CreateActionUrlItem(ActionUrl action)
        {
            return new ActionUrlItem(action);
        }
        protected override ActionItem CreateSingleChoiceActionItem(SingleChoiceAction action)
        {
            // A flat, mode-type action gets the horizontal mode item when Orientation is
            // Horizontal, and the vertical item for any other orientation. Every other
            // single-choice action gets a tree item: the old-style tree when
            // WebApplication.OldStyleLayout is set, or otherwise an operation list when the model
            // attribute "ShowItemsOnClick" is true (it defaults to false).
            if ((action.ItemHierarchyType == ChoiceActionItemHierarchyType.Flat) && (action.ItemType == SingleChoiceActionItemType.ItemIsMode))
            {
                if (Orientation == ActionContainerOrientation.Horizontal)
                {
                    return new HorizontalSingleChoiceAsModeActionItem(action);
                }
                else
                {
                    return new VerticalSingleChoiceActionItem(action);
                }
            }
            else
            {
                if (WebApplication.OldStyleLayout)
                {
                    return new TreeSingleChoiceActionItemOld(action);
                }
                else
                {
                    if (action.Info.GetAttributeBoolValue("ShowItemsOnClick", false))
                    {
                        return new SingleChoiceActionItemAsOperationList(action);
                    }
                    return new TreeSingleChoiceActionItem(action);
                }
            }
        }
        protected override ActionItem CreateParametrizedActionItem(ParametrizedAction action)
        {
            return new ParametrizedActionItem(action);
        }
        protected override void AddActionItemControlToContainerControlCore(ActionItem actionItem)
        {
            // The cast requires items built by the Create* methods above. An orientation other
            // than the two cases handled here adds nothing.
            ControlActionItem controlActionItem = (ControlActionItem)actionItem;
            switch (Orientation)
            {
                case ActionContainerOrientation.Horizontal:
                    if (Wrapped)
                        AddWrappedHorizontalItem(controlActionItem);
                    else
                        AddHorizontalItem(controlActionItem);
                    break;
                case ActionContainerOrientation.Vertical:
                    AddVerticalItem(controlActionItem);
                    break;
            }
        }
        public new Table Control
        {
            // This hides the base property and casts to Table, which holds for controls made by
            // CreateContainerControlCore.
            get { return (Table)base.Control; }
        }
        public string SkinID
        {
            get { return skinID; }
            set { skinID = value; }
        }
        public bool Wrapped
        {
            get { return wrapped; }
            set { wrapped = value; }
        }
    }
}
