/*
 * Builds an ASP.NET control tree for a detail view from a layout tree of DictionaryNode groups and
 * items. LayoutControls starts at the root node and walks it recursively: ProcessItemVertically,
 * ProcessGroup and the horizontal, vertical and tabbed item processors each nest web tables (and a
 * page control for horizontal tab groups) and place each DetailViewItem's control into a labelled
 * cell. The headerRows and additionalTestControls lists are filled during that walk and are reset
 * by BreakLinksToControls. A PreRender hook on the root table hides tables, rows and cells that
 * ended up with no visible content. ViewEditMode must be set before LayoutControls, because it
 * changes the root table ID, group captions and which tabs are built.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Core.DictionaryHelpers;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Layout;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxPopupControl;
using DevExpress.Web.ASPxTabControl;

namespace DevExpress.ExpressApp.Web.Layout {
    public class WebLayoutManagerOld : LayoutManager, ISupportViewEditMode {
        /// <summary>
        /// Group caption rows created by CreateGroupHeader; UpdateTableVisibility skips them, so a
        /// caption alone never keeps a group table visible.
        /// </summary>
        private List<TableRow> headerRows = new List<TableRow>();
        private List<WebControl> labelCells = new List<WebControl>();
        private bool isSimpleLayout;
        private ViewEditMode viewEditMode;
        private Control container;
        /// <summary>
        /// Created fresh by each LayoutControls call and set to null by BreakLinksToControls; the
        /// tab page controls are added to it while the layout is built.
        /// </summary>
        private List<ITestable> additionalTestControls;
        /// <summary>
        /// Returns null before the first LayoutControls call and after BreakLinksToControls.
        /// </summary>
        internal List<ITestable> GetTestableControls() {
            return additionalTestControls;
        }
        private int CalculateColumnWidth(int tableWidth, int columnsCount) {
            return tableWidth / columnsCount;
        }
        /// <summary>
        /// Adds a header row only when the node's ShowCaption attribute is true, and returns
        /// whether it did, so ProcessGroup can move its content row below the header. A columnCount
        /// of 0 is passed for vertical and tabbed groups.
        /// </summary>
        private bool CreateGroupHeader(DictionaryNode info, Table table, int columnCount) {
            if(info.GetAttributeBoolValue("ShowCaption")) {
                TableHeaderRow tableRow = new TableHeaderRow();
                tableRow.CssClass = "LayoutGroupHeader";
                table.Rows.Add(tableRow);
                TableHeaderCell tableCell = new TableHeaderCell();
                tableCell.ColumnSpan = columnCount;
                tableCell.CssClass = "LayoutGroupHeaderLabel";
                tableRow.Cells.Add(tableCell);
                Literal literal = new Literal();
                literal.Text = info.GetAttributeValue("Caption");
                tableCell.Controls.Add(literal);
                headerRows.Add(tableRow);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds one row to controlTable. With a visible caption, the row cell holds a nested
        /// two-cell table: a label cell and an editor cell. Without one, the editor goes straight
        /// into the row cell, so that cell's class becomes "LayoutRowCell LayoutEditor".
        /// </summary>
        private void LayoutItem(DetailViewItem detailViewItem, DictionaryNode layoutItemInfo, Table controlTable) {
            TableRow tableRow = new TableRow();
            controlTable.Rows.Add(tableRow);
            TableCell tableCell = new TableCell();
            tableCell.CssClass = "LayoutRowCell";
            tableRow.Cells.Add(tableCell);
            if(detailViewItem.IsCaptionVisible) {
                Table table = RenderHelper.CreateTable();
                table.ID = WebIdHelper.GetCorrectedLayoutItemId(layoutItemInfo, "", "_ctbl");
                table.CellPadding = 0;
                table.CellSpacing = 0;
                table.Width = Unit.Percentage(100);
                tableCell.Controls.Add(table);
                table.Rows.Add(new TableRow());
                TableCell labelParentCell = new TableCell();
                table.Rows[0].Cells.Add(labelParentCell);
                Literal literalLabel = new Literal();
                labelParentCell.CssClass = "LayoutLabel";
                // When the item hides its caption, a single space fills the label cell, so the
                // label column is kept.
                if(layoutItemInfo.GetAttributeBoolValue("ShowCaption", true))
                    literalLabel.Text = detailViewItem.Caption;
                else
                    literalLabel.Text = " ";
                labelParentCell.Controls.Add(literalLabel);
                // tableCell is reassigned here, so the editor code below targets the second cell
                // of the nested table rather than the outer row cell.
                tableCell = new TableCell();
                table.Rows[0].Cells.Add(tableCell);
            }
            Control editorControl = (Control)detailViewItem.Control;
            string editorCssClassName = "LayoutEditor";
            // Appends the editor class instead of replacing it, keeping "LayoutRowCell" when no
            // caption table was created.
            tableCell.CssClass = string.IsNullOrEmpty(tableCell.CssClass) ? editorCssClassName : (tableCell.CssClass + string.Format(" {0}", editorCssClassName));
            Panel panel = new Panel();
            panel.CssClass = "LayoutEditorContent";
            panel.Controls.Add(editorControl);
            tableCell.Controls.Add(panel);
        }
        /// <summary>
        /// Builds two tables for a group: an outer one that may carry a caption header, and an
        /// inner one holding the items. The inner table is then placed in a single content row of
        /// the outer table, below the header if there is one.
        /// </summary>
        private Table ProcessGroup(DetailViewItemsCollection layoutingControls, DictionaryNode groupNode) {
            Table layoutTable = RenderHelper.CreateTable();
            layoutTable.ID = WebIdHelper.GetCorrectedLayoutItemId(groupNode, "grp", "_tbl");
            layoutTable.CellPadding = 0;
            layoutTable.CellSpacing = 0;
            layoutTable.CssClass = "LayoutGroup";
            Table innerTable = RenderHelper.CreateTable();
            innerTable.CellPadding = 0;
            innerTable.CellSpacing = 0;
            innerTable.CssClass = "LayoutGroup";
            bool hasHeader = false;
            if(groupNode.Name == "TabbedGroup") {
                layoutTable.CssClass += " TabbedLayoutGroup";
                // Tabbed groups treat a missing Direction as horizontal, which renders them as a
                // page control, while ordinary groups below compare the raw attribute text and
                // fall back to vertical.
                hasHeader = CreateGroupHeader(groupNode, layoutTable, 0);
                if(groupNode.GetAttributeEnumValue<FlowDirection>("Direction", FlowDirection.Horizontal) == FlowDirection.Horizontal) {
                    ProcessTabGroupItemsHorizontally(innerTable, layoutingControls, groupNode);
                }
                else {
                    ProcessTabGroupItemsVertically(innerTable, layoutingControls, groupNode);
                }
            }
            else {
                bool showCaption = true;
                // A group whose only child is a ListPropertyEditor shows its caption in View mode
                // only.
                if(groupNode.ChildNodes.Count == 1) {
                    ListPropertyEditor listPropertyEditor = layoutingControls[groupNode.ChildNodes[0].GetAttributeValue("ID")] as ListPropertyEditor;
                    if(listPropertyEditor != null) {
                        showCaption = (ViewEditMode == ViewEditMode.View);
                    }
                }
                if(groupNode.GetAttributeValue("Direction") == FlowDirection.Horizontal.ToString()) {
                    if(showCaption) {
                        // A horizontal header spans one column per child node, matching the one
                        // cell per child that ProcessGroupItemsHorizontally creates.
                        hasHeader = CreateGroupHeader(groupNode, layoutTable, groupNode.ChildNodes.Count);
                    }
                    ProcessGroupItemsHorizontally(innerTable, layoutingControls, groupNode);
                }
                else {
                    if(showCaption) {
                        hasHeader = CreateGroupHeader(groupNode, layoutTable, 0);
                    }
                    ProcessGroupItemsVertically(innerTable, layoutingControls, groupNode);
                }
            }
            int rowIndex = 0;
            TableCell cell = new TableCell();
            cell.CssClass = "LayoutInnerGroupCell";
            if(hasHeader) {
                layoutTable.CssClass += " HeadedLayoutGroup";
                cell.CssClass = "HeadedLayoutInnerGroupCell";
                rowIndex = 1;
            }
            // AddAt puts the content row after the header row when hasHeader is true (index 1), or
            // first when there is no header (index 0).
            layoutTable.Rows.AddAt(rowIndex, new TableRow());
            layoutTable.Rows[rowIndex].Cells.Add(cell);
            layoutTable.Rows[rowIndex].Cells[0].Controls.Add(innerTable);
            return layoutTable;
        }
        /// <summary>
        /// A cell that has child controls counts as visible if any child is still visible, after
        /// nested tables are updated first, and it is hidden otherwise. A cell with no controls
        /// counts as visible only if its Text is non-empty, and its Visible flag is left unchanged.
        /// </summary>
        private bool UpdateCellVisibility(TableCell cell) {
            bool result = false;
            if(cell.Visible) {
                if(cell.Controls.Count > 0) {
                    foreach(Control editorControl in cell.Controls) {
                        Table editorTable = editorControl as Table;
                        if(editorTable != null) {
                            UpdateTableVisibility(editorTable);
                        }
                        result |= editorControl.Visible;
                    }
                   cell.Visible = result;
                }
                else {
                    result = !string.IsNullOrEmpty(cell.Text);
                }
            }
            return result;
        }
        private bool UpdateRowVisibility(TableRow row) {
            bool result = false;
            if(row.Visible) {
                foreach(TableCell rowCell in row.Cells) {
                    result |= UpdateCellVisibility(rowCell);
                }
            }
            return result;
        }
        /// <summary>
        /// Hides the table when none of its non-header rows has visible content and returns the
        /// resulting flag. A table that is already hidden is not walked.
        /// </summary>
        private bool UpdateTableVisibility(Table table) {
            if(table.Visible) {
                bool result = false;
                foreach(TableRow tableRow in table.Rows) {
                    if(!headerRows.Contains(tableRow)) {
                        result |= UpdateRowVisibility(tableRow);
                    }
                }
                table.Visible = result;
            }
            return table.Visible; 
        }
        /// <summary>
        /// Splits 100 percent of the width among the child columns. For example, RelativeSize
        /// values 30, 0 and 0 give a specified total of 30 and two auto columns, each at (100-30)/2
        /// = 35%. Values 60 and 90 add up to 150, so they are scaled by 100/150 to 40% and 60%;
        /// when the total is over 100, columnWithAuto stays 0 and zero-size columns get 0%.
        /// </summary>
        private void ProcessGroupItemsHorizontally(Table parentTable, DetailViewItemsCollection detailViewItems, DictionaryNode layoutingInfo) {
            int specifiedColumnWidths = 0;
            int columnsWidthAuto = 0;
            foreach(DictionaryNode itemInfo in layoutingInfo.ChildNodes.GetOrderedByIndex()) {
                int relativeSize = itemInfo.GetAttributeIntValue("RelativeSize");
                if(relativeSize == 0) {
                    columnsWidthAuto ++;
                }
                specifiedColumnWidths += relativeSize;
            }
            double relativeSizeCoefficient = 1;
            double columnWith;
            double columnWithAuto = 0;
            if(specifiedColumnWidths > 100) {
                relativeSizeCoefficient = 100.0 / specifiedColumnWidths;
            }
            else {
                if(columnsWidthAuto > 0) {
                    columnWithAuto = (100.0 - specifiedColumnWidths) / columnsWidthAuto;
                }
            }
            // All children share this single top-aligned row, one cell per child node, including
            // children whose editor is not found.
            TableRow headerRow = new TableRow();
            headerRow.VerticalAlign = VerticalAlign.Top;
            parentTable.Rows.Add(headerRow);
            foreach(DictionaryNode itemInfo in layoutingInfo.ChildNodes.GetOrderedByIndex()) {
                TableCell tableCell = new TableCell();
                columnWith = (itemInfo.GetAttributeIntValue("RelativeSize") * relativeSizeCoefficient);
                if(columnWith == 0) {
                    columnWith = columnWithAuto;
                }
                tableCell.Width = Unit.Percentage(columnWith);
                headerRow.Cells.Add(tableCell);
                if(itemInfo.Name == "LayoutItem") {
                    // An item whose ID has no matching editor leaves its sized cell empty; the
                    // visibility pass later hides that cell.
                    DetailViewItem editor = detailViewItems[itemInfo.GetAttributeValue("ID")];
                    if(editor != null) {
                        Table editorTable = RenderHelper.CreateTable();
                        editorTable.ID = WebIdHelper.GetCorrectedLayoutItemId(itemInfo, "", "_tbl");
                        tableCell.Controls.Add(editorTable);
                        editorTable.Width = Unit.Percentage(100);
                        editorTable.CellPadding = 0;
                        editorTable.CellSpacing = 0;
                        LayoutItem(editor, itemInfo, editorTable);
                    }
                }
                else if(itemInfo.Name == "LayoutGroup" || itemInfo.Name == "TabbedGroup") {
                    Table editorTable = ProcessGroup(detailViewItems, itemInfo);
                    tableCell.Controls.Add(editorTable);
                    tableCell.Width = Unit.Percentage(columnWith);
                }
            }
        }
        /// <summary>
        /// Stacks every tab as its own row with its content laid out vertically, instead of
        /// building a page control.
        /// </summary>
        private void ProcessTabGroupItemsVertically(Table tabsTable, DetailViewItemsCollection detailViewItems, DictionaryNode layoutingInfo) {
            foreach(DictionaryNode tabItemInfo in layoutingInfo.ChildNodes.GetOrderedByIndex()) {
                TableRow tabParentRow = new TableRow();
                tabsTable.Rows.Add(tabParentRow);
                TableCell tableCell = new TableCell();
                tableCell.CssClass = "LayoutTab";
                tabParentRow.Cells.Add(tableCell);
                Table tabContainerTable = RenderHelper.CreateTable();
                tabContainerTable.CellPadding = 0;
                tabContainerTable.CellSpacing = 0;
                tabContainerTable.CssClass = "LayoutTabContent";
                tableCell.Controls.Add(tabContainerTable);
                ProcessItemVertically(tabContainerTable, detailViewItems, tabItemInfo);
            }
        }
        /// <summary>
        /// Puts an ASPx page control in a single cell and adds one tab page per child node. The
        /// page control is registered in additionalTestControls, so this runs only after
        /// LayoutControls has created that list.
        /// </summary>
        private void ProcessTabGroupItemsHorizontally(Table tabsTable, DetailViewItemsCollection detailViewItems, DictionaryNode layoutingInfo) {
            TableRow tabParentRow = new TableRow();
            tabsTable.Rows.Add(tabParentRow);
            TableCell tableCell = new TableCell();
            tableCell.CssClass = "LayoutTab";
            tabParentRow.Cells.Add(tableCell);
            ASPxPageControlEx pageControl = RenderHelper.CreateASPxPageControl();
            pageControl.Info = layoutingInfo;
            additionalTestControls.Add(pageControl);
            pageControl.ID = WebIdHelper.GetCorrectedLayoutItemId(layoutingInfo, "", "_pg");
            pageControl.SaveStateToCookies = true;
            pageControl.Width = Unit.Percentage(100);
            pageControl.ContentStyle.Paddings.Padding = Unit.Pixel(0);
            pageControl.ContentStyle.CssClass = "TabControlContent";
            pageControl.TabTemplate = new NavigationTabTemplate(null);
            pageControl.ActiveTabTemplate = new NavigationActiveTabTemplate(null);
            tableCell.Controls.Add(pageControl);
            foreach(DictionaryNode tabItemInfo in layoutingInfo.ChildNodes.GetOrderedByIndex()) {
                // In Edit mode, a tab whose node ID maps to a ListPropertyEditor gets no page at
                // all.
                if(!(detailViewItems[tabItemInfo.GetAttributeValue("ID")] is ListPropertyEditor && ViewEditMode == ViewEditMode.Edit)) {
                    DevExpress.Web.ASPxTabControl.TabPage page = pageControl.TabPages.Add(tabItemInfo.GetAttributeValue("Caption"));
                    Panel pageContentsPanel = new Panel();
                    pageContentsPanel.CssClass = "LayoutTabContainer";
                    Table tabContainerTable = RenderHelper.CreateTable();
                    tabContainerTable.CellPadding = 0;
                    tabContainerTable.CellSpacing = 0;
                    tabContainerTable.CssClass = "LayoutTabContent";
                    pageContentsPanel.Controls.Add(tabContainerTable);
                    page.Controls.Add(pageContentsPanel);
                    ProcessItemVertically(tabContainerTable, detailViewItems, tabItemInfo);
                }
            }
         }
        private void ProcessGroupItemsVertically(Table parentTable, DetailViewItemsCollection detailViewItems, DictionaryNode layoutingInfo) {
            foreach(DictionaryNode itemInfo in layoutingInfo.ChildNodes.GetOrderedByIndex()) {
                ProcessItemVertically(parentTable, detailViewItems, itemInfo);
            }
        }
        /// <summary>
        /// A LayoutItem node becomes a row through LayoutItem; the row is skipped when no editor
        /// matches its ID. A group node becomes a top-aligned row with one cell spanning two
        /// columns that holds the group's own table from ProcessGroup. Other node names add
        /// nothing.
        /// </summary>
        private void ProcessItemVertically(Table parentTable, DetailViewItemsCollection detailViewItems, DictionaryNode itemInfo) {
            if(itemInfo.Name == "LayoutItem") {
                DetailViewItem detailViewItem = detailViewItems[itemInfo.GetAttributeValue("ID")];
                if(detailViewItem != null) {
                    LayoutItem(detailViewItem, itemInfo, parentTable);
                }
            }
            else if(itemInfo.Name == "LayoutGroup" || itemInfo.Name == "TabbedGroup") {
                TableRow cellRow = new TableRow();
                cellRow.VerticalAlign = VerticalAlign.Top;
                parentTable.Rows.Add(cellRow);
                TableCell cell = new TableCell();
                // The group with ID "Main" gets its own cell class so it can be styled apart from
                // nested groups.
                if(itemInfo.GetAttributeValue("ID") != "Main") {
                    cell.CssClass = "LayoutGroupCell";
                }
                else {
                    cell.CssClass = "LayoutMainGroupCell";
                }
                cellRow.Cells.Add(cell);
                cell.ColumnSpan = 2;
                Table editorTable = ProcessGroup(detailViewItems, itemInfo);
                cell.Controls.Add(editorTable);
            }
        }
        /// <summary>
        /// Unsubscribes before working, so the visibility pass runs once per layout, at pre-render,
        /// after other code has had the chance to change control Visible flags.
        /// </summary>
        private void containerTable_PreRender(object sender, EventArgs e) {
            Table containerTable = (Table)sender;
            containerTable.PreRender -= new EventHandler(containerTable_PreRender);
            UpdateTableVisibility(containerTable);
        }
        protected override object GetContainerCore() {
            // The PlaceHolder built by LayoutControls, or null before layout and after
            // BreakLinksToControls.
            return container;
        }
        /// <summary>
        /// With simple set to true, the base layout step is skipped, and a single-item view is
        /// rendered as its bare control without a table.
        /// </summary>
        public WebLayoutManagerOld(bool simple) {
            this.isSimpleLayout = simple;
        }
        public WebLayoutManagerOld()
            : this(false) { }
        /// <summary>
        /// Disposes the built control tree and then clears the cached references. base.Dispose runs
        /// in finally so it happens even if disposing the controls throws.
        /// </summary>
        public override void Dispose() {
            try {
                if(container != null) {
                    container.Dispose();
                    BreakLinksToControls();
                }
            }
            finally {
                base.Dispose();
            }
        }
        /// <summary>
        /// Drops every reference to the generated controls so they can be collected;
        /// GetContainerCore and GetTestableControls return null afterwards until the next
        /// LayoutControls call.
        /// </summary>
        public override void BreakLinksToControls() {
            container = null;
            headerRows.Clear();
            labelCells.Clear();
            if(additionalTestControls != null) {
                additionalTestControls.Clear();
            }
            additionalTestControls = null;
            base.BreakLinksToControls();
        }
        /// <summary>
        /// Replaces any earlier container with a new PlaceHolder on every call. A null layoutInfo
        /// or an empty item collection leaves that PlaceHolder empty.
        /// </summary>
        public override void LayoutControls(DictionaryNode layoutInfo, DetailViewItemsCollection detailViewItems) {
            additionalTestControls = new List<ITestable>();
            if(!isSimpleLayout) {
                base.LayoutControls(layoutInfo, detailViewItems);
            }
            container = new PlaceHolder();
            if(layoutInfo != null && detailViewItems.Count > 0) {
                // In simple mode a lone item's control is added directly, with no table, caption
                // or visibility pass.
                if(isSimpleLayout && detailViewItems.Count == 1) {
                    container.Controls.Add((Control)detailViewItems[0].Control);
                    return;
                }
                Table containerTable = RenderHelper.CreateTable();
                containerTable.CssClass = "Layout";
                // The root table ID and class depend on the edit mode, so ViewEditMode must be set
                // before this call.
                if(viewEditMode == ViewEditMode.View) {
                    containerTable.ID = "MainLayoutView";
                    containerTable.CssClass += " LayoutViewMode";
                }
                else {
                    containerTable.ID = "MainLayoutEdit";
                }
                containerTable.CellPadding = 0;
                containerTable.CellSpacing = 0;
                // The root node is treated as a vertical group, so its direct children stack as
                // rows of the container table.
                ProcessGroupItemsVertically(containerTable, detailViewItems, layoutInfo);
                containerTable.PreRender += new EventHandler(containerTable_PreRender);
                container.Controls.Add(containerTable);
            }
        }
        /// <summary>
        /// Read while building the layout, so changing it afterwards has no effect until
        /// LayoutControls runs again.
        /// </summary>
        public ViewEditMode ViewEditMode {
            get { return viewEditMode; }
            set { viewEditMode = value; }
        }
    }
}
