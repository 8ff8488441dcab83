/*
 * Renders a list of business objects in a paged, sortable web DataGrid whose columns come from the
 * view model's column nodes. CreateControlsCore builds the grid, wires its events and creates the
 * columns. CreateColumns records each column's model node and member info in dictionaries, and
 * grid_ItemDataBound uses them to format each cell through FormatItemValue and the
 * CustomFormatItem event. Validation messages found during binding are queued per cell and turned
 * into error icons at PreRender. The sort expression is kept in session state under the view id.
 * Setup must supply the collection source before columns are built, because read rights are
 * checked against it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using DevExpress.Web;
using DevExpress.Web.ASPxGridView;
using DevExpress.ExpressApp.Web.Utils;
using DevExpress.ExpressApp.Editors;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Templates;
using System.ComponentModel;
using DevExpress.ExpressApp.DC;
using DevExpress.Web.Data;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
    public class GridListEditor : ListEditor, ITestable, IComplexListEditor {
        /// <summary>
        /// Command name given to the grid's select command; OnGridItemCommand compares against it
        /// to tell the select action apart from other row commands.
        /// </summary>
        private const string ProcessSelectedItemActionCommandName = "SelectItem";
        private int pageSize = 25;
        private int maxCellTextLength = 1024;
        /// <summary>
        /// Data paths of the created columns, rebuilt by CreateColumns; ShownProperties and
        /// RequiredProperties return copies of it, so both are empty until controls exist.
        /// </summary>
        private List<string> visiblePropertyList = new List<string>();
        private int currentPageIndex;
        /// <summary>
        /// Current sort expression such as "Name Ascending"; empty means no sort has been chosen
        /// yet, which lets CreateColumns take the model's default.
        /// </summary>
        private string sorting = String.Empty;
        private GridControl grid;
        private object focusedObject;
        private DataGridContextMenu contextMenu;
        /// <summary>
        /// Maps each created grid column back to its model node; grid_ItemDataBound skips grid
        /// columns not found here.
        /// </summary>
        private Dictionary<DataGridColumn, ColumnInfoNodeWrapper> columns;
        private Dictionary<DataGridColumn, IMemberInfo> columnMemberDescriptors;
        /// <summary>
        /// Cells that received a validation message during binding, filled in grid_ItemDataBound
        /// and drained in grid_PreRender.
        /// </summary>
        private Dictionary<TableCell, String> cellsError;
        /// <summary>
        /// Cache of enum descriptors per enum type, so each descriptor is built once and reused for
        /// every row.
        /// </summary>
        private Dictionary<Type, EnumDescriptor> enumDescriptors;
        private event DataGridCommandEventHandler gridCommand;
        private event EventHandler<GridListEditorFormatItemEventArgs> customFormatItem;

        private string GridSessionStateKey {
            // Session key for the persisted sort order, taken from the view model id, so each view
            // keeps its own sort across requests within a session.
            get { return ((BaseViewInfoNodeWrapper)Model).Id; }
        }

        private void grid_PageIndexChanged(object source, DataGridPageChangedEventArgs e) {
            // The new page index is kept so a later CreateControlsCore starts on the same page.
            currentPageIndex = e.NewPageIndex;
            grid.DataBind();
        }

        private void grid_SortCommand(object source, DataGridSortCommandEventArgs e) {
            sorting = grid.Sorting;
            // Stores the sort in session so grid_Load can restore it when the grid is recreated on
            // a later request.
            grid.Page.Session[GridSessionStateKey] = sorting;
            grid.DataBind();
        }

        private void grid_Load(object sender, EventArgs e) {
            string sortCode = (string)grid.Page.Session[GridSessionStateKey];
            // Restores the session sort only when it is set and differs from the grid's current
            // sort.
            if(!String.IsNullOrEmpty(sortCode) && (grid.Sorting != sortCode)) {
                grid.Sorting = sortCode;
                sorting = sortCode;
            }
        }

        private void grid_PreRender(object sender, EventArgs e){
            // Error icons are added here rather than during binding, after all rows have been
            // bound and their cell texts set.
            if(cellsError.Count > 0) {
                ImageInfo errorImageinfo = ImageLoader.Instance.GetImageInfo("Error");
                foreach(KeyValuePair<TableCell, string> pair in cellsError) {
                    // An ASP.NET cell with child controls renders only those controls and not its
                    // Text, so the text is first moved into a Literal to keep it visible beside
                    // the icon.
                    if(pair.Key.Controls.Count == 0) {
                        Literal text = new Literal();
                        text.Text = pair.Key.Text;
                        pair.Key.Controls.Add(text);
                    }
                    Image errorImage = GetImageByImageInfo(errorImageinfo, pair.Value, "Error");
                    errorImage.Style["vertical-align"] = "middle";
                    errorImage.Style["margin"] = "5px";
                    // Inserting at index 0 puts the icon before the cell text.
                    pair.Key.Controls.AddAt(0, errorImage);
                }
                // Cleared so the same cells are not decorated again on a later render.
                cellsError.Clear();
            }
        }

        private void grid_ItemDataBound(object sender, DataGridItemEventArgs e) {
            object obj = e.Item.DataItem;
            // Header, footer and pager items carry no data item and are skipped.
            if(obj != null) {
                foreach(DataGridColumn column in grid.Columns) {
                    ColumnInfoNodeWrapper columnInfo;
                    if(columns.TryGetValue(column, out columnInfo)) {
                        IMemberInfo descriptor;
                        // Columns whose member path did not resolve have no descriptor and keep
                        // the grid's default text.
                        if(columnMemberDescriptors.TryGetValue(column, out descriptor)) {
                            // The cell index is the column's position in grid.Columns, which
                            // matches the order the columns were added in CreateColumns.
                            TableCell tableCell = e.Item.Cells[grid.Columns.IndexOf(column)];
                            FormatItemValue(obj, columnInfo, descriptor, tableCell);
                        }
                        if(!ErrorMessages.IsEmpty) {
                            string message = ErrorMessages.GetMessage(columnInfo.PropertyName, obj);
                            if(!String.IsNullOrEmpty(message)) {
                                // The message becomes the tooltip of the error icon added in
                                // grid_PreRender.
                                cellsError.Add(e.Item.Cells[grid.Columns.IndexOf(column)], message);
                            }
                        }
                    }
                }
            }
        }

        private void ProcessDateTimeValue(GridListEditorFormatItemEventArgs args) {
            object val = args.MemberDescriptor.GetValue(args.ItemValue);
            // A null value or DateTime.MinValue shows as an empty cell instead of a formatted
            // minimum date.
            if((val == null) || (((DateTime)val).Ticks == DateTime.MinValue.Ticks)) {
                args.TableCell.Text = string.Empty;
            }
        }

        private void ProcessBoolValue(GridListEditorFormatItemEventArgs args) {
            object val = args.MemberDescriptor.GetValue(args.ItemValue);
            if(val == null) return;
            bool boolVal = (bool)val;
            // Image mode wins over captions; if the configured image cannot be found, the cell
            // keeps its bound text.
            if(args.ColumnInfo.IsDefinedBoolImages) {
                string image = (boolVal) ? args.ColumnInfo.ImageForTrue : args.ColumnInfo.ImageForFalse;
                ImageInfo imageInfo = ImageLoader.Instance.GetImageInfo(image);
                if(!imageInfo.IsEmpty) {
                    Image webImage = GetImageByImageInfo(imageInfo, boolVal.ToString(), "Boolean Image");
                    // Text and existing controls are cleared so only the image renders in the
                    // cell.
                    args.TableCell.Text = null;
                    args.TableCell.Controls.Clear();
                    args.TableCell.HorizontalAlign = HorizontalAlign.Center;
                    args.TableCell.Controls.Add(webImage);
                }
            }
            else {
                if(args.ColumnInfo.IsDefinedBoolCaption) {
                    args.TableCell.Text = (boolVal) ? args.ColumnInfo.CaptionForTrue : args.ColumnInfo.CaptionForFalse;
                }
                else {
                    args.TableCell.Text = CaptionHelper.GetBoolText(boolVal);
                }
            }
        }

        private void ProcessEnumValue(GridListEditorFormatItemEventArgs args) {
            object val = args.MemberDescriptor.GetValue(args.ItemValue);
            if(val != null) {
                Type enumType = val.GetType();
                EnumDescriptor descriptor;
                // Descriptors are created lazily per enum type and cached in enumDescriptors.
                if(!enumDescriptors.TryGetValue(enumType, out descriptor)) {
                    descriptor = new EnumDescriptor(enumType);
                    enumDescriptors.Add(enumType, descriptor);
                }
                ImageInfo imageInfo = descriptor.GetImageInfo(val);
                // An enum value with an image is shown as a centered image with its caption as
                // tooltip; otherwise only the caption is shown.
                if(!imageInfo.IsEmpty) {
                    Image image = GetImageByImageInfo(imageInfo, descriptor.GetCaption(val), "Enum Image");
                    args.TableCell.Text = null;
                    args.TableCell.Controls.Clear();
                    args.TableCell.HorizontalAlign = HorizontalAlign.Center;
                    args.TableCell.Controls.Add(image);
                }
                else {
                    args.TableCell.Text = descriptor.GetCaption(val);
                }
            }
        }

        private int GetVisibleColumnsWidth() {
            int result = 0;
            // Sums widths over all model columns with a visible index of 0 or more; CreateColumns
            // divides by this to get percentages.
            foreach(ColumnInfoNodeWrapper columnInfoNode in Model.Columns.Items) {
                if(columnInfoNode.VisibleIndex >= 0) {
                    result += columnInfoNode.Width;
                }
            }
            // Returning 1 when no width is set keeps the division in CreateColumns from dividing
            // by zero.
            if(result <= 0) {
                return 1;
            }
            return result;
        }

        private DataGridColumn CreateColumn(ColumnInfoNodeWrapper columnInfo) {
            string propertyName;
            // With a lookup property the column binds to a nested path, for example "Customer"
            // plus "Name" gives "Customer.Name".
            if(!String.IsNullOrEmpty(columnInfo.LookupPropertyName)) {
                propertyName = columnInfo.PropertyName + "." + columnInfo.LookupPropertyName;
            }
            else {
                propertyName = GetDisplayablePropertyName(columnInfo.PropertyName);
            }
            string format = "";
            string navigateUrlField = "";
            // Without read rights the format string and link text become the protected
            // placeholder, so the real value is not shown.
            if(!DataManipulationRight.CanRead(ObjectType, columnInfo.PropertyName, null, collectionSource)) {
                format = ProtectedContentText;
                navigateUrlField = ProtectedContentText;
            }
            else {
                format = columnInfo.DisplayFormat;
            }
            if(!String.IsNullOrEmpty(propertyName)) {
                visiblePropertyList.Add(propertyName);
            }

            DataGridColumn dataGridColumn = null;
            ActionUrl linkAction = contextMenu.ProcessSelectedItemAction as ActionUrl;
            // When the select action is a URL action, each cell becomes a link built from the
            // action's URL field and format; otherwise a plain bound column is used.
            if(linkAction != null) {
                HyperLinkColumn dataLinkColumn = new HyperLinkColumn();
                if(linkAction.OpenInNewWindow) {
                    dataLinkColumn.Target = "_blank";
                }
                dataLinkColumn.DataTextField = propertyName;
                dataLinkColumn.DataTextFormatString = format;
                dataLinkColumn.DataNavigateUrlField = linkAction.UrlFieldName;
                dataLinkColumn.DataNavigateUrlFormatString = linkAction.UrlFormatString;
                dataLinkColumn.Text = navigateUrlField;
                dataGridColumn = dataLinkColumn;
            }
            else {
                BoundColumn boundColumn = new BoundColumn();
                boundColumn.DataField = propertyName;
                boundColumn.DataFormatString = format;
                // Only bound columns get a sort expression, equal to their data path, so only they
                // sort on header click.
                boundColumn.SortExpression = boundColumn.DataField;
                dataGridColumn = boundColumn;
            }
            // FindMember may return null for an unresolved path. Such a column is still added, but
            // gets no member descriptor, so FormatItemValue is not called for it.
            IMemberInfo memberInfo = ((BaseViewInfoNodeWrapper)Model).BusinessObjectTypeInfo.FindMember(propertyName);
            if(memberInfo != null) {
                columnMemberDescriptors.Add(dataGridColumn, memberInfo);
            }
            return dataGridColumn;
        }
        private void CreateColumns() {
            // Total width is computed once before the loop so every column's percentage uses the
            // same divisor.
            int visibleColumnsWidth = GetVisibleColumnsWidth();
            visiblePropertyList.Clear();
            // Columns are rebuilt from scratch each time, along with the visible property list.
            grid.Columns.Clear();
            foreach(ColumnInfoNodeWrapper columnInfo in Model.Columns.SortedItems) {
                if(columnInfo.VisibleIndex >= 0) {
                    int width = columnInfo.Width;
                    DataGridColumn column = CreateColumn(columnInfo);
                    if(width > 0) {
                        // Integer division: widths 1 and 2 (total 3) give 1*100/3 = 33% and
                        // 2*100/3 = 66%; columns with width 0 or less get no explicit width.
                        column.HeaderStyle.Width = Unit.Percentage(width * 100 / visibleColumnsWidth);
                        column.ItemStyle.Width = Unit.Percentage(width * 100 / visibleColumnsWidth);
                    }
                    column.HeaderText = columnInfo.Caption;
                    // Takes the model's default only when no sort has been chosen yet, and only
                    // from a column with sort index 0 or less, for example "Name Ascending".
                    if(String.IsNullOrEmpty(sorting) && columnInfo.SortOrder != ColumnSortOrder.None && columnInfo.SortIndex <= 0) {
                        sorting = columnInfo.PropertyName + " " + columnInfo.SortOrder.ToString();
                    }
                    column.HeaderStyle.CssClass = "GridHeaderItem";
                    column.ItemStyle.CssClass = "GridItem";
                    columns.Add(column, columnInfo);
                    grid.Columns.Add(column);
                }
            }
        }
        private Image GetImageByImageInfo(ImageInfo imageInfo, string toolTip, string alternativeText) {
            Image image = new Image();
            image.AlternateText = alternativeText;
            image.ImageUrl = imageInfo.ImageUrl;
            image.Width = imageInfo.Width;
            image.Height = imageInfo.Height;
            image.ToolTip = toolTip;
            return image;
        }
        protected override object CreateControlsCore() {
            grid = new GridControl();
            grid.ID = "Grid";
            grid.ShowHeader = true;
            grid.ShowFooter = false;
            // Errors queued for a previous grid instance are dropped.
            cellsError.Clear();
            grid.ItemCommand += OnGridItemCommand;
            grid.PageIndexChanged += grid_PageIndexChanged;
            grid.SortCommand += grid_SortCommand;
            grid.Load += grid_Load;
            grid.ItemDataBound += grid_ItemDataBound;
            grid.PreRender += grid_PreRender;
            // Columns are created before Initialize because CreateColumns may set sorting from the
            // model, and that value is passed on.
            CreateColumns();
            grid.PageSize = pageSize;
            grid.Initialize(DataSource, sorting, currentPageIndex);
            // URL actions are served by hyperlink columns, so only other actions need the grid's
            // select command.
            if(contextMenu.ProcessSelectedItemAction != null && 
               !(contextMenu.ProcessSelectedItemAction is ActionUrl)) {
                grid.SelectItemCommandName = ProcessSelectedItemActionCommandName;
            }
            return grid;
        }
        protected virtual void OnGridItemCommand(object sender, DataGridCommandEventArgs args) {
            // The clicked row is focused first so the select action and GridCommand handlers see
            // the right object.
            FocusObject(args.Item.ItemIndex);
            try {
                if(args.CommandName == ProcessSelectedItemActionCommandName) {
                    OnProcessSelectedItem();
                }
                else {
                    if(gridCommand != null) {
                        gridCommand(sender, args);
                    }

                }
            } catch(Exception e) {
                // Exceptions from the action or handlers are reported through the page error
                // mechanism rather than thrown out of the grid event.
                ErrorHandling.SetPageError(e);
            }

        }

        protected virtual void FormatItemValue(object listItem, ColumnInfoNodeWrapper columnInfo, IMemberInfo memberDescriptor, TableCell tableCell) {
            GridListEditorFormatItemEventArgs args = new GridListEditorFormatItemEventArgs(listItem, columnInfo, memberDescriptor, tableCell);
            // Subscribers may format the cell themselves and set Handled to skip all default
            // formatting below.
            if(customFormatItem != null) {
                customFormatItem(this, args);
            }
            if(!args.Handled) {

                ValueAlignment alignment = GetValueAlignment(memberDescriptor.MemberType);
                tableCell.HorizontalAlign = alignment.Horizontal;
                tableCell.VerticalAlign = alignment.Vertical;
                // Enum, DateTime and bool members get their own formatting; other values are
                // HTML-encoded from the grid's bound text.
                if(memberDescriptor.MemberType.IsEnum) {
                    ProcessEnumValue(args);
                }
                else if(typeof(DateTime).IsAssignableFrom(memberDescriptor.MemberType)) {
                    ProcessDateTimeValue(args);
                }
                else if(typeof(bool).IsAssignableFrom(memberDescriptor.MemberType)) {
                    ProcessBoolValue(args);
                }
                else if(tableCell.Text != "&nbsp;") {
                    string text = tableCell.Text;
                    if(columnInfo.IsPassword) {
                        // Passwords are masked one asterisk per character, so "abc" becomes "***".
                        text = new String('*', text.Length);
                    }
                    tableCell.Text = HttpUtility.HtmlEncode(text);
                }
                // Runs after encoding, so the limit counts encoded characters; with the default
                // 1024, a 1030-character text keeps 1024 characters plus "...".
                if(tableCell.Text != null && tableCell.Text.Length > maxCellTextLength) {
                    tableCell.Text = tableCell.Text.Substring(0, maxCellTextLength) + "...";
                }
            }
        }

        protected override void AssignDataSourceToControl(IList dataSource) {
            if(grid != null) {
                // Keeps the grid's current sort and page when the data source is replaced.
                grid.Initialize(dataSource, grid.Sorting, grid.CurrentPageIndex);
            }
        }

        public GridListEditor(DictionaryNode info)
            : base(info) {
            enumDescriptors = new Dictionary<Type, EnumDescriptor>();
            columns = new Dictionary<DataGridColumn, ColumnInfoNodeWrapper>();
            columnMemberDescriptors = new Dictionary<DataGridColumn, IMemberInfo>();
            contextMenu = new DataGridContextMenu(this);
            cellsError = new Dictionary<TableCell, String>();
        }
        /// <summary>
        /// Right-aligns the CLR numeric types and left-aligns everything else; vertical alignment
        /// is left unset.
        /// </summary>
        public virtual ValueAlignment GetValueAlignment(Type valueType) {
            string[] numericTypes = new string[] {
                "Byte", "Decimal", "Double", "Int16", 
                "Int32", "Int64", "SByte", "Single", 
                "UInt16", "UInt32", "UInt64"
            };
            ValueAlignment result = new ValueAlignment(HorizontalAlign.Left, VerticalAlign.NotSet);
            // Matching is by Type.Name, so a nullable numeric type, whose name is "Nullable`1",
            // stays left-aligned.
            if(valueType != null && Array.IndexOf(numericTypes, valueType.Name) != -1) {
                result.Horizontal = HorizontalAlign.Right;
            }
            return result;
        }
        public void FocusObject(int rowIndex) {
            if(rowIndex != -1) {
                // The row index is relative to the page, so the absolute index adds the rows of
                // earlier pages: page size 25, page 2, row 3 gives 53.
                int n = grid.PageSize * grid.CurrentPageIndex + rowIndex;
                FocusedObject = ((IList)grid.DataSource)[n];
            }
        }

        /// <summary>
        /// Clears per-control state and detaches from the grid so the editor no longer holds the
        /// old control; CreateControlsCore can build a fresh one.
        /// </summary>
        public override void BreakLinksToControls() {
            visiblePropertyList.Clear();
            columns.Clear();
            columnMemberDescriptors.Clear();
            cellsError.Clear();
            contextMenu.Dispose();
            if(grid != null) {
                grid.ItemCommand -= OnGridItemCommand;
                grid.PageIndexChanged -= grid_PageIndexChanged;
                grid.SortCommand -= grid_SortCommand;
                grid.Load -= grid_Load;
                grid.ItemDataBound -= grid_ItemDataBound;
                grid.PreRender -= grid_PreRender;
                grid = null;
            }
            base.BreakLinksToControls();
        }

        public override void Refresh() {
            if (grid != null && grid.WasBound) {
                grid.DataBind();
            }
        }

        public override void Dispose() {
            try {
				// Detaches from the collection source subscribed in Setup so its changes no longer
				// trigger Refresh.
				collectionSource.CollectionChanged -= new EventHandler(collectionSource_CollectionChanged);
                contextMenu.Dispose();
                DataSource = null;
            } finally {
                base.Dispose();
            }
        }

        /// <summary>
        /// Selection is the focused object alone, so the result has zero or one element.
        /// </summary>
        public override IList GetSelectedObjects() {
            IList result = new object[0];
            if(FocusedObject != null) {
                result = new object[] { FocusedObject };
            }
            return result;
        }

        public override void SynchronizeInfo() {
        }

        public override string[] ShownProperties {
            get { return visiblePropertyList.ToArray(); }
        }
        public override string[] RequiredProperties {
            get { return visiblePropertyList.ToArray(); }
        }
        public override IContextMenuTemplate ContextMenuTemplate {
            get { return contextMenu; }
        }
        public override object FocusedObject {
            get { return focusedObject; }
            set {
                // Object comparison here is by reference; events are raised only on a change,
                // focus first and then selection.
                if(focusedObject != value) {
                    focusedObject = value;
                    OnFocusedObjectChanged();
                    OnSelectionChanged();
                }
            }
        }
        public GridControl Grid {
            get { return grid; }
        }
        public int PageSize {
            get { return pageSize; }
            set { pageSize = value; }
        }
        public int MaxCellTextLength {
            get { return maxCellTextLength; }
            set { maxCellTextLength = value; }
        }
        public int CurrentPageIndex {
            get { return currentPageIndex; }
            set { currentPageIndex = value; }
        }
        public override SelectionType SelectionType {
            get { return SelectionType.None; }
        }
        public event DataGridCommandEventHandler GridCommand {
            add { gridCommand += value; }
            remove { gridCommand -= value; }
        }
        public event EventHandler<GridListEditorFormatItemEventArgs> CustomFormatItem {
            add { customFormatItem += value; }
            remove { customFormatItem -= value; }
        }

        #region ITestable Members
        public IJScriptTestControl TestControl { get { return new JSGridEditorTestControl(); } }
        public string TestCaption {
            get { return Name; }
        }
        public string ClientId {
            get { return grid == null ? "" : grid.ClientID; }
        }
        public bool Active {
            get { return true; }
        }
        #endregion

        #region IComplexListEditor Members

        private CollectionSourceBase collectionSource;

        /// <summary>
        /// Must run before controls are created, because CreateColumn checks read rights against
        /// this collection source.
        /// </summary>
        public void Setup(CollectionSourceBase collectionSource, XafApplication application) {
            this.collectionSource = collectionSource;
			this.collectionSource.CollectionChanged += new EventHandler(collectionSource_CollectionChanged);
        }
        void collectionSource_CollectionChanged(object sender, EventArgs e) {
            // Any change in the collection rebinds the grid if it has been bound before.
            Refresh();
        }

        #endregion
    }

    /// <summary>
    /// Passed to CustomFormatItem handlers with the row object, column node, member info and target
    /// cell; setting Handled stops the editor's default formatting.
    /// </summary>
    public sealed class GridListEditorFormatItemEventArgs : HandledEventArgs {
        private object itemValue;
        private ColumnInfoNodeWrapper columnInfo;
        private IMemberInfo memberDescriptor;
        private TableCell tableCell;
        public GridListEditorFormatItemEventArgs(object itemValue, ColumnInfoNodeWrapper columnInfo, IMemberInfo memberDescriptor, TableCell tableCell) {
            this.itemValue = itemValue;
            this.columnInfo = columnInfo;
            this.memberDescriptor = memberDescriptor;
            this.tableCell = tableCell;
        }
        public object ItemValue {
            get { return itemValue; }
        }
        public ColumnInfoNodeWrapper ColumnInfo {
            get { return columnInfo; }
        }
        public IMemberInfo MemberDescriptor {
            get { return memberDescriptor; }
        }
        public TableCell TableCell {
            get { return tableCell; }
        }
    }

    /// <summary>
    /// Mutable horizontal and vertical alignment pair returned by GetValueAlignment and applied to
    /// each formatted cell.
    /// </summary>
    public sealed class ValueAlignment {
        HorizontalAlign horizontal;
        VerticalAlign vertical;
        public ValueAlignment(HorizontalAlign horizontal, VerticalAlign vertical) {
            this.horizontal = horizontal;
            this.vertical = vertical;
        }
        public HorizontalAlign Horizontal {
            get { return horizontal; }
            set { horizontal = value; }
        }
        public VerticalAlign Vertical {
            get { return vertical; }
            set { vertical = value; }
        }
    }

}
