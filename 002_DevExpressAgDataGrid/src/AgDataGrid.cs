/*
 * Hosts a data grid control that shows the rows of a bound data source under columns and supports
 * sorting, grouping, totals, group summaries, auto filtering, focus, multi-selection and in-place
 * editing. A DataController holds the data, sort info, grouping, summaries, filter and focused
 * row. The grid is its visual client: before each refresh it pushes its summaries and sort order
 * into the controller, and it reacts when the controller reports focus, edit and delete changes. A
 * RowsController creates and lays out the visible row elements through CreateVisibleRow, two
 * scroll controllers move the view, and mouse and keyboard input reach handlers through services
 * looked up by type. Nothing visual is built until OnApplyTemplate has fetched the named template
 * parts. Work is batched by update, layout and refresh counters: UpdateChildren rebuilds the
 * header, total and group panels and then PerformLayout lays out headers first and rows second.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.ComponentModel.Design;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using System.Text;
using DevExpress.AgData;
using DevExpress.AgData.Helpers;
using DevExpress.AgEditors;
using DevExpress.AgDataGrid.Commands;
using DevExpress.AgDataGrid.Internal;
using DevExpress.Utils;
using DevExpress.AgDataGrid.UIAutomation;
using System.Windows.Automation.Peers;
using DevExpress.AgCore;
using DevExpress.Services;
using DevExpress.Services.Implementation;
using DevExpress.Services.Internal;
using System.Collections;
using System.Collections.Specialized;
using DevExpress.Data;
using SelectionChangedEventArgs = DevExpress.AgData.SelectionChangedEventArgs;
using SelectionChangedEventHandler = DevExpress.AgData.SelectionChangedEventHandler;
using DevExpress.Data.Filtering;

namespace DevExpress.AgDataGrid {
    /// <summary>
    /// These attributes declare the named parts the control template is expected to provide. The
    /// Get* methods below fetch them with direct casts, so a missing part comes back as null, but a
    /// part of a different type throws InvalidCastException while the template is applied.
    /// </summary>
    [TemplatePart(Name = DATAGRID_elementRootName, Type = typeof(Grid))]
    [TemplatePart(Name = DATAGRID_elementColumnHeadersName, Type = typeof(Panel))]
    [TemplatePart(Name = DATAGRID_elementTotalPanelName, Type = typeof(Panel))]
    [TemplatePart(Name = DATAGRID_elementGroupPanelName, Type = typeof(Panel))]
    [TemplatePart(Name = DATAGRID_elementCellsName, Type = typeof(Panel))]
    [TemplatePart(Name = DATAGRID_elementCellsClipperName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = DATAGRID_elementCellsBorderName, Type = typeof(UIElement))]
    [TemplatePart(Name = DATAGRID_elementVerticalScrollbarName, Type = typeof(ScrollBar))]
    [TemplatePart(Name = DATAGRID_elementHorizontalScrollbarName, Type = typeof(ScrollBar))]
    public class AgDataGrid : Control, IAgDataGridRowOwner, IGroupPanelDropElementOwner, DevExpress.AgDataGrid.IAgDataGridColumnOwner,
        IAgDataGridSummaryOwner, IDataControllerVisualClient, IScrollOnDragging, IColumnsAutoWidth,
        IRowsControllerOwner, ISelectionOwner, IServiceContainer {
        #region const
        /// <summary>
        /// Each name must match an x:Name in the control template, because GetTemplateChild looks
        /// the parts up by these exact strings.
        /// </summary>
        private const string DATAGRID_elementRootName = "RootElement";
        private const string DATAGRID_elementCellsName = "CellsPresenterElement";
        private const string DATAGRID_elementCellsClipperName = "CellsClipperElement";
        private const string DATAGRID_elementCellsBorderName = "CellsBorder";
        private const string DATAGRID_elementColumnHeadersName = "ColumnHeadersPresenterElement";
        private const string DATAGRID_elementTotalPanelName = "TotalPanelPresenterElement";
        private const string DATAGRID_elementGroupPanelName = "GroupPanelPresenterElement";
        private const string DATAGRID_elementVerticalScrollbarName = "VerticalScrollbarElement";
        private const string DATAGRID_elementHorizontalScrollbarName = "HorizontalScrollbarElement";
        private const string DATAGRID_elementHeaderDraggingThumb = "HeaderDraggingThumb";
        private const string DATAGRID_elementLeftBorderName = "LeftBorder";
        private const string DATAGRID_elementClearAutoFilterButton = "ClearAutoFilterButton";
        /// <summary>
        /// Besides the default column width, this value is the default of ScrollDelayProperty,
        /// where TimeSpan.FromMilliseconds reads it as 100 milliseconds, so changing it changes
        /// both.
        /// </summary>
        public const double DefaultColumnWidth = 100.0;
        public const double DefaultRowHeight = 29.0;
        public const double DefaultColumnMinWidth = 19.0;
        public const double DefaultStartDragShift = 3.0;
        public const int HorisontalScrollSpeed = 100;
        public const double HorisontalScrollStartShift = 22.0;
        /// <summary>
        /// Horizontal indent per grouping level. ColumnIndent multiplies it by GroupedColumnCount
        /// for the first visible column only, so two grouped columns give 2 × 19 = 38.
        /// </summary>
        public const double DefaultLevelIndent = 19;
        public const double DefaultWidth = 400;
        public const double DefaultHeight = 300;
        public const double ScrollAreaSegmentCount = 5;
        /// <summary>
        /// Used with ScrollAreaWidth by IsInScrollArea. Measured from the header panel's left edge,
        /// the left zone runs from 10 − 30 = −20 to +10. The right zone starts 10 pixels inside the
        /// right edge and reaches 20 pixels beyond it.
        /// </summary>
        public const double ScrollAreaOffset = 10;
        public const double ScrollAreaWidth = 30;
        /// <summary>
        /// Multiplier in GetScrollDelta. Each started 6-pixel step into a scroll zone adds this
        /// many pixels to the drag-scroll step.
        /// </summary>
        public const double ScrollFactor = 4;
        public const int DefaultScrollDelay = 100;
        private const string CurrentCellFocusVisualNormalName = "Normal State";
        private const string CurrentCellFocusVisualUnfocusedName = "Unfocused State";
        /// <summary>
        /// Marks "no row". MouseOverRowHandle is reset to it, GetControllerColumnHandle returns it
        /// when no field matches, and SelectedRowsCount and GetSelectedRows compare
        /// FocusedRowHandle with it.
        /// </summary>
        private const int InvalidControllerRowHandle = -2147483647;
        #endregion
        /// <summary>
        /// Public events are raised by the Raise* methods further down. The cancelable ones turn
        /// Cancel into a boolean the data controller gets back, and each event treats a missing
        /// handler as "go ahead".
        /// </summary>
        public event PreviewStatusEventHandler PreviewStatus;
        public event CustomSummaryEventHandler CustomSummary;
        public event CustomSummaryExistEventHandler CustomSummaryExists;
        public event RowDeletingEventHandler RowDeleting;
        public event RowDeletedEventHandler RowDeleted;
        public event RowEditingEventHandler RowEditing;
        public event RowEditedEventHandler RowEdited;
        public event SelectionChangedEventHandler SelectionChanged;
        public event FocusedRowChangingEventHandler FocusedRowChanging;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event MouseOverRowEventHandler MouseOverRowChanged;
        public event SortGroupPropertiesChangedEventHandler SortGroupPropertiesChanged;
        /// <summary>
        /// Unlike most property callbacks here, this one does not check IsHandlerSuspended. Every
        /// change of the value rebuilds the children through PropertyChangedAutoFilterRowCellStyle.
        /// </summary>
        public static readonly DependencyProperty AutoFilterRowCellStyleProperty = DependencyProperty.Register("AutoFilterRowCellStyle",
                typeof(Style), typeof(AgDataGrid), new PropertyMetadata((d, e) => {
                    ((AgDataGrid)d).PropertyChangedAutoFilterRowCellStyle();
                }));

        public Style AutoFilterRowCellStyle {
            get { return (Style)GetValue(AutoFilterRowCellStyleProperty); }
            set { SetValue(AutoFilterRowCellStyleProperty, value); }
        }
        /// <summary>
        /// Owned column collection. Its CollectionChanged and BeforeCollectionChanged handlers are
        /// wired in the constructor, and they keep sorting, grouping and the AutoGenerateColumns
        /// flag consistent with its contents.
        /// </summary>
        private AgDataGridColumnCollection columns;
        /// <summary>
        /// Ordered list of every column that is sorted or grouped. UpdateGroupSortIndexes keeps
        /// grouped columns first, in GroupIndex order, followed by sort-only columns, and each
        /// column's SortIndex equals its position here.
        /// </summary>
        private List<AgDataGridColumn> sortedColumns;
        /// <summary>
        /// Cached result of BuildVisibleColumns. ResetVisibleColumns sets it to null, and the next
        /// read of VisibleColumns rebuilds it.
        /// </summary>
        private ReadOnlyCollection<AgDataGridColumn> visibleColumns;
        private AgDataGridSummaryItemsList totals;
        private AgDataGridSummaryItemsList groupSummaries;
        private ObservableCollection<AgDataGridGroupSummarySortInfo> groupSummarySortInfos;
        /// <summary>
        /// Column whose Visible state last changed. BuildVisibleColumns puts it at its requested
        /// VisibleIndex instead of sorting it in with the others. It is cleared only when that
        /// column is removed from Columns.
        /// </summary>
        private AgDataGridColumn changedVisibilityColumn;
        private Grid root;
        private Panel headersPanel;
        private Panel totalPanel;
        private Panel groupPanel;
        private AgDataGridHeightMeasurerControl dataPanelClipper;
        private Panel dataPanel;
        private VerticalScrollController verticalScrollController;
        private HorizontalScrollController horizontalScrollController;
        private Selection selection;
        private FrameworkElement dragArrows;
        private DataController dataController;
        private RowsController rowsController;
        /// <summary>
        /// Index into VisibleColumns. The value −1 means none, and the FocusedColumnIndex getter
        /// replaces any out-of-range value with 0 when columns exist.
        /// </summary>
        private int focusedColumnIndex;
        /// <summary>
        /// Handle of the row under the mouse, or InvalidControllerRowHandle. Rows read it through
        /// IAgDataGridRowOwner.IsMouseOver.
        /// </summary>
        private int mouseOverRowHandle;
        private bool isTemplateLoaded;
        private bool isLoaded;
        private bool columnsAutoWidth;
        private FilterHelper filterHelper;
        private bool isMouseInControl;
        private ServiceManager serviceManager;
        private AgDataGridMouseHandler mouseHandler;
        private NormalKeyboardHandler keyboardHandler;
        /// <summary>
        /// Set in OnMouseLeftButtonDown and cleared in OnMouseLeftButtonUp. Mouse move and wheel
        /// events report it as the pressed button to the mouse handler service.
        /// </summary>
        private bool LeftButtonPressed;
        private bool allowColumnSorting;
        private bool allowColumnGrouping;
        private bool allowColumnResizing;
        private bool allowColumnMoving;
        private bool allowColumnFiltering;
        private bool allowEditing;
        private bool allowDeleting;
        /// <summary>
        /// Nesting depth of BeginUpdate/EndUpdate. UpdateChildren does nothing while it is above
        /// zero.
        /// </summary>
        private int updateChildrenCounter;
        private int performLayoutCounter;
        /// <summary>
        /// Nesting depth of BeginRefresh/EndRefresh. Refresh does nothing while it is above zero.
        /// </summary>
        private int refreshCounter;
        /// <summary>
        /// While non-zero, changes to Columns do not switch AutoGenerateColumns off; see
        /// ClearAutoGeneratedColumnsProperty.
        /// </summary>
        private int resetAutoGenerateColumnsLockCount;
        /// <summary>
        /// Row that last had its cells animated for focus. UpdateFocusedCell compares it with the
        /// new focused row to animate the one losing focus.
        /// </summary>
        private AgDataGridRowBase focusedRow;
        private AgDataGridCell focusedCell;
        /// <summary>
        /// Cell and row state captured when an editor opens. HideEditor restores the state of that
        /// same cell, even if FocusedCell has changed by then.
        /// </summary>
        private AgDataGridCell cachedFocusedCell;
        private AgRowsControllerRowState cachedFocusedRow;
        /// <summary>
        /// Written by IsInScrollArea and consumed by IScrollOnDragging.DoScroll. It is negative in
        /// the left zone, positive in the right zone and 0 outside both.
        /// </summary>
        protected double ScrollDelta { get; set; }

        /// <summary>
        /// Runs once per type, before any grid is created, and registers this assembly's CLR
        /// namespace with XamlHelper as the local XAML namespace.
        /// </summary>
        static AgDataGrid() {
            XamlHelper.SetLocalNamespace("clr-namespace:DevExpress.AgDataGrid;assembly=DevExpress.AgDataGrid.v9.1");
        }

        /// <summary>
        /// Static property callbacks like this one first skip the change when it was made through
        /// SetValueNoCallback, which suspends the handler. They then forward the change to the
        /// instance method.
        /// </summary>
        private static void OnFilterCriteriaPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d.IsHandlerSuspended(FilterCriteriaProperty))
                return;
            var grid = d as AgDataGrid;
            if (grid != null) grid.OnFilterCriteriaChanged();
        }
        private static void OnFilterStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d.IsHandlerSuspended(FilterStringProperty))
                return;
            var grid = d as AgDataGrid;
            if (grid != null) grid.OnFilterStringChanged();
        }
        private static void OnDelayScrollingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d.IsHandlerSuspended(DelayScrollingProperty)) return;
            var grid = d as AgDataGrid;
            if (grid != null) grid.OnDelayScrollingChanged();
        }
        /// <summary>
        /// Passes both the new and old handles, so OnFocusedRowHandleChanged can update the visual
        /// state of the row gaining focus and the row losing it.
        /// </summary>
        private static void OnFocusedRowHandlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if(DependencyPropertyExtension.IsHandlerSuspended(d, FocusedRowHandleProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid == null) return;
            grid.OnFocusedRowHandleChanged((int)e.NewValue, (int)e.OldValue);
        }

        /// <summary>
        /// The order matters. The data controller is created and given this grid as its visual
        /// client before the rows and scroll controllers that depend on it. Collections are hooked
        /// before the defaults are written. The mouse and keyboard handlers exist before
        /// AddServices wraps them into services. The Create* factories are virtual calls made from
        /// the constructor, so overrides run before any derived constructor body.
        /// </summary>
        public AgDataGrid() {
            allowColumnSorting = true;
            allowColumnGrouping = true;
            allowColumnResizing = true;
            allowColumnMoving = true;
            allowColumnFiltering = true;
            allowEditing = true;
            allowDeleting = true;

            DefaultStyleKey = typeof(AgDataGrid);
            // Loaded arrives after the template is applied, so OnLoaded can lay out the parts
            // fetched in OnApplyTemplate.
            this.Loaded += (d, e) => OnLoaded();
            this.dataController = this.CreateDataController();
            this.DataController.VisualClient = this;
            this.rowsController = this.CreateRowsController();
            this.verticalScrollController = this.CreateVerticalScrollController();
            this.horizontalScrollController = this.CreateHorizontalScrollController();
            this.columns = new AgDataGridColumnCollection();
            this.Columns.CollectionChanged += OnColumnsCollectionChanged;
            this.Columns.BeforeCollectionChanged += OnColumnsBeforeCollectionChanged;
            this.sortedColumns = new List<AgDataGridColumn>();
            // SetValueNoCallback writes the starting focus without running
            // OnFocusedRowHandleChanged, which would scroll and lay out rows that do not exist
            // yet. This keeps the property equal to the controller's index from the start.
            this.SetValueNoCallback(FocusedRowHandleProperty, this.DataController.FocusedControllerRowIndex);
            this.SetValueNoCallback(AutoGenerateColumnsProperty, true);
            this.SetValueNoCallback(ShowHorizontalLinesProperty, true);
            this.SetValueNoCallback(ShowVerticalLinesProperty, true);
            this.focusedColumnIndex = -1;
            // Starting at the "no row" value means no row reports mouse-over until the pointer
            // actually moves over one.
            this.mouseOverRowHandle = InvalidControllerRowHandle;
            this.selection = new Selection(this);
            // A single tab stop for the whole grid lets it receive the KeyDown and KeyUp events
            // that drive keyboard navigation.
            this.TabNavigation = KeyboardNavigationMode.Once;
            this.IsTabStop = true;
            this.KeyDown += new KeyEventHandler(OnKeyDown);
            this.KeyUp += new KeyEventHandler(OnKeyUp);
            this.GotFocus += new RoutedEventHandler(OnGotFocus);
            this.LostFocus += new RoutedEventHandler(OnLostFocus);
            this.LayoutUpdated += new EventHandler(OnLayoutUpdated);
            // Leaving or entering the control goes through the IsMouseInControl setter, which
            // clears the mouse-over row so no row stays highlighted after the pointer leaves.
            this.MouseLeave += (d, e) => IsMouseInControl = false;
            this.MouseEnter += (d, e) => IsMouseInControl = true;
            // Reading Totals, GroupSummaries and GroupSummarySortInfos here creates the lazy
            // collections, so the change handlers are attached before any item can be added.
            Totals.CollectionChanged += Totals_CollectionChanged;
            GroupSummaries.CollectionChanged += GroupSummaries_CollectionChanged;
            GroupSummarySortInfos.CollectionChanged += (d, e) => OnGroupSummarySortInfosCollectionChanged();
            this.SetValueNoCallback(VerticalLinesThicknessProperty, 1d);
            this.SetValueNoCallback(HorizontalLinesThicknessProperty, 1d);
            this.SetValueNoCallback(ShowTotalsProperty, Visibility.Collapsed);
            this.SetValueNoCallback(ShowGroupPanelProperty, Visibility.Collapsed);
            this.SetValueNoCallback(ShowAutoFilterRowProperty, Visibility.Collapsed);
            this.SetValueNoCallback(ShowColumnHeadersProperty, Visibility.Visible);
            this.SetValueNoCallback(PreviewVisibilityProperty, DataPreviewVisibility.ForFocusedRow);
            // The handler gets Initialize before it is registered as a service in AddServices
            // below.
            this.mouseHandler = this.CreateMouseHandler();
            this.mouseHandler.Initialize();
            this.keyboardHandler = CreateKeyboardHandler();
            this.InitializeKeyboardHandler();
            // The service manager is created after both handlers, because AddServices registers
            // services that wrap them. The AddService overloads do nothing while the manager is
            // null.
            this.serviceManager = CreateServiceManager();
            AddServices();
        }
        /// <summary>
        /// Maps key and modifier pairs to command types. A plain arrow, PageUp or PageDown moves
        /// focus, Shift extends the selection, Control moves without changing the selection, and
        /// Shift+Control adds an anchor. Each registration gets its own AgDataGridKeyHashProvider
        /// instance. Being virtual, the table can be changed in a derived class, but it runs from
        /// the constructor.
        /// </summary>
        protected virtual void InitializeKeyboardHandler() {
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.A, Data.Keys.Control, typeof(SelectAllCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Left, Data.Keys.None, typeof(LeftNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Left, Data.Keys.Shift, typeof(LeftExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Right, Data.Keys.None, typeof(RightNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Right, Data.Keys.Shift, typeof(RightExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Up, Data.Keys.None, typeof(RowUpNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Up, Data.Keys.Shift, typeof(RowUpExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Down, Data.Keys.None, typeof(RowDownNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Down, Data.Keys.Shift, typeof(RowDownExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.PageUp, Data.Keys.None, typeof(PageUpNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.PageUp, Data.Keys.Shift, typeof(PageUpExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.PageDown, Data.Keys.None, typeof(PageDownNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.PageDown, Data.Keys.Shift, typeof(PageDownExtendSelectionNavigationCommand));
            // Home and End with Control move to the first or last row. Without a modifier they
            // move to the first or last column, as registered further below.
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Home, Data.Keys.Control, typeof(FirstRowNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Home, Data.Keys.Shift | Data.Keys.Control, typeof(FirstRowExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.End, Data.Keys.Control, typeof(LastRowNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.End, Data.Keys.Shift | Data.Keys.Control, typeof(LastRowExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Home, Data.Keys.None, typeof(FirstColumnNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.End, Data.Keys.None, typeof(LastColumnNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Home, Data.Keys.Shift, typeof(FirstColumnExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.End, Data.Keys.Shift, typeof(LastColumnExtendSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Left, Data.Keys.Control, typeof(LeftWithoutSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Right, Data.Keys.Control, typeof(RightWithoutSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Up, Data.Keys.Control, typeof(UpWithoutSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Down, Data.Keys.Control, typeof(DownWithoutSelectionNavigationCommand));
            // Control+Space toggles the selection of the current cell or row instead of moving
            // focus.
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Space, Data.Keys.Control, typeof(InvertCellRowSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Left, Data.Keys.Shift | Data.Keys.Control, typeof(LeftAddAnchorSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Right, Data.Keys.Shift | Data.Keys.Control, typeof(RightAddAnchorSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Up, Data.Keys.Shift | Data.Keys.Control, typeof(RowUpAddAnchorSelectionNavigationCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Down, Data.Keys.Shift | Data.Keys.Control, typeof(RowDownAddAnchorSelectionNavigationCommand));
            // Add and Subtract expand and collapse the focused group row. Enter, F2 and Escape
            // drive in-place editing through their commands.
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Add, Data.Keys.None, typeof(ExpandFocusedRowCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Subtract, Data.Keys.None, typeof(CollapseFocusedRowCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Enter, Data.Keys.None, typeof(EditCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.F2, Data.Keys.None, typeof(BeginEditCommand));
            KeyboardHandler.RegisterKeyHandler(new AgDataGridKeyHashProvider(), Data.Keys.Escape, Data.Keys.None, typeof(CancelEditCommand));
        }
        /// <summary>
        /// Input reaches the handlers only through these services: OnKeyDown, OnKeyUp and the mouse
        /// overrides call GetService by type. Replacing a service with RemoveService followed by
        /// AddService therefore redirects input without touching the handler fields.
        /// </summary>
        protected virtual void AddServices() {
            AddService(typeof(IKeyboardHandlerService), new AgDataGridKeyboardHandlerService(KeyboardHandler));
            AddService(typeof(IMouseHandlerService), new MouseHandlerService(MouseHandler));
        }
        /// <summary>
        /// Each overload forwards to the service manager and quietly ignores the call while no
        /// manager exists.
        /// </summary>
        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) {
            if(serviceManager != null) serviceManager.AddService(serviceType, callback, promote);
        }
        public void AddService(Type serviceType, ServiceCreatorCallback callback) {
            if(serviceManager != null) serviceManager.AddService(serviceType, callback);
        }
        public void AddService(Type serviceType, object serviceInstance, bool promote) {
            if(serviceManager != null) serviceManager.AddService(serviceType, serviceInstance, promote);
        }
        public void AddService(Type serviceType, object serviceInstance) {
            if(serviceManager != null) serviceManager.AddService(serviceType, serviceInstance);
        }
        public void RemoveService(Type serviceType, bool promote) {
            if(serviceManager != null) serviceManager.RemoveService(serviceType, promote);
        }
        public void RemoveService(Type serviceType) {
            if(serviceManager != null) serviceManager.RemoveService(serviceType);
        }
        /// <summary>
        /// Returns null when no manager exists. Every input path checks the result for null before
        /// using it.
        /// </summary>
        public virtual object GetService(Type serviceType) {
            if(serviceManager == null) return null;
            return serviceManager.GetService(serviceType);
        }
        /// <summary>
        /// These factories are virtual so a derived grid can supply its own handlers, controllers
        /// or manager. All of them are called from the constructor.
        /// </summary>
        protected internal virtual AgDataGridMouseHandler CreateMouseHandler() {
            return new AgDataGridMouseHandler(this);
        }
        protected internal virtual NormalKeyboardHandler CreateKeyboardHandler() {
            return new NormalKeyboardHandler(this);
        }
        protected virtual ServiceManager CreateServiceManager() {
            return new ServiceManager();
        }
        protected virtual VerticalScrollController CreateVerticalScrollController() {
            return new VerticalScrollController(this);
        }
        protected virtual HorizontalScrollController CreateHorizontalScrollController() {
            return new HorizontalScrollController(this);
        }
        protected virtual RowsController CreateRowsController() {
            return new RowsController(this);
        }
        /// <summary>
        /// Creates the helper lazily. The base CreateFilterHelper stores the instance in the field,
        /// so an override that does not assign filterHelper is called again on every access.
        /// </summary>
        public FilterHelper FilterHelper { get { return filterHelper ?? CreateFilterHelper(); } }
        protected virtual FilterHelper CreateFilterHelper() {
            return filterHelper = new FilterHelper(this);
        }
        /// <summary>
        /// AllowColumnSorting, AllowColumnGrouping, AllowColumnMoving, AllowEditing and
        /// AllowDeleting only store a flag, with no relayout. Filtering and resizing below do
        /// refresh the headers when they change.
        /// </summary>
        public bool AllowColumnSorting {
            get { return allowColumnSorting; }
            set { allowColumnSorting = value; }
        }
        public bool AllowColumnGrouping {
            get { return allowColumnGrouping; }
            set { allowColumnGrouping = value; }
        }
        public bool AllowColumnMoving {
            get { return allowColumnMoving; }
            set { allowColumnMoving = value; }
        }
        /// <summary>
        /// PerformLayout reaches PerformColumnHeadersLayout, where each header refreshes its
        /// filtering state from this flag.
        /// </summary>
        public bool AllowColumnFiltering {
            get { return allowColumnFiltering; }
            set {
                if (AllowColumnFiltering == value) return;
                allowColumnFiltering = value;
                PerformLayout();
            }
        }
        /// <summary>
        /// A full UpdateChildren rebuild is used here, and it ends by calling UpdateAllowResizing
        /// on every visible header.
        /// </summary>
        public bool AllowColumnResizing {
            get { return allowColumnResizing; }
            set {
                if (allowColumnResizing == value) return;
                allowColumnResizing = value;
                UpdateChildren();
            }
        }
        public bool AllowEditing {
            get { return allowEditing; }
            set { allowEditing = value; }
        }
        public bool AllowDeleting {
            get { return allowDeleting; }
            set { allowDeleting = value; }
        }
        protected ServiceManager ServiceManager { get { return serviceManager; } }
        protected DevExpress.Utils.MouseHandler MouseHandler { get { return mouseHandler; } }
        protected NormalKeyboardHandler KeyboardHandler { get { return keyboardHandler; } }
        /// <summary>
        /// FilterCriteria and FilterString mirror each other. See OnFilterCriteriaChanged and
        /// OnFilterStringChanged for how one update of either settles both without looping.
        /// </summary>
        public static readonly DependencyProperty FilterCriteriaProperty = DependencyProperty.Register(
            "FilterCriteria", typeof(CriteriaOperator), typeof(AgDataGrid), new PropertyMetadata(OnFilterCriteriaPropertyChanged));
        public CriteriaOperator FilterCriteria {
            get { return (CriteriaOperator)GetValue(FilterCriteriaProperty); }
            set { SetValue(FilterCriteriaProperty, value); }
        }
        public static readonly DependencyProperty FilterStringProperty = DependencyProperty.Register(
            "FilterString", typeof(string), typeof(AgDataGrid), new PropertyMetadata(OnFilterStringPropertyChanged));
        public string FilterString {
            get { return (string)GetValue(FilterStringProperty); }
            set { SetValue(FilterStringProperty, value); }
        }
        public RowsController RowsController { get { return this.rowsController; } }
        /// <summary>
        /// A change is routed through OnPreviewTemplateChanged, like PreviewTemplate: children are
        /// rebuilt, the focused row's state is recalculated and the row is scrolled into view. New
        /// data rows take the template in CreateGridDataRowCore.
        /// </summary>
        public static readonly DependencyProperty DataRowTemplateProperty = DependencyProperty.Register(
            "DataRowTemplate", typeof(ControlTemplate), typeof(AgDataGrid), new PropertyMetadata(OnDataRowTemplatePropertyChanged));
        public ControlTemplate DataRowTemplate { get { return (ControlTemplate)GetValue(DataRowTemplateProperty); } set { SetValue(DataRowTemplateProperty, value); } }
        /// <summary>
        /// Shares the show-lines callback, so a new brush rebuilds the children. CreateGridDataRow
        /// copies it onto every new data row.
        /// </summary>
        public static readonly DependencyProperty RowVerticalLinesBrushProperty = DependencyProperty.Register(
            "RowVerticalLinesBrush", typeof(Brush), typeof(AgDataGrid), new PropertyMetadata(OnShowLinesPropertyChanged));
        public Brush RowVerticalLinesBrush {
            get { return (Brush)GetValue(RowVerticalLinesBrushProperty); }
            set { SetValue(RowVerticalLinesBrushProperty, value); }
        }
        /// <summary>
        /// Both thickness properties share one callback that rebuilds the children.
        /// VerticalLinesThickness is also subtracted once per visible column in GetAutoColumnWidth.
        /// </summary>
        public static readonly DependencyProperty VerticalLinesThicknessProperty = DependencyProperty.Register(
            "VerticalLinesThickness", typeof(double), typeof(AgDataGrid),
            new System.Windows.PropertyMetadata(OnLinesThicknessPropertyChanged));
        public double VerticalLinesThickness {
            get { return (double)GetValue(VerticalLinesThicknessProperty); }
            set { SetValue(VerticalLinesThicknessProperty, value); }
        }
        public static readonly DependencyProperty HorizontalLinesThicknessProperty = DependencyProperty.Register(
            "HorizontalLinesThickness", typeof(double), typeof(AgDataGrid),
            new System.Windows.PropertyMetadata(OnLinesThicknessPropertyChanged));
        public double HorizontalLinesThickness {
            get { return (double)GetValue(HorizontalLinesThicknessProperty); }
            set { SetValue(HorizontalLinesThicknessProperty, value); }
        }
        /// <summary>
        /// All nine cell style properties share OnCellStylePropertyChanged and rebuild the
        /// children. ApplyCellStyle layers them: the grid CellStyle first, then the column's
        /// CellStyle, then at most one of the state-specific styles.
        /// </summary>
        public static readonly DependencyProperty CellStyleProperty = DependencyProperty.Register(
            "CellStyle", typeof(AgStyle), typeof(AgDataGrid), new System.Windows.PropertyMetadata(OnCellStylePropertyChanged));
        public static readonly DependencyProperty SelectedFocusedRowFocusedCellStyleProperty = DependencyProperty.Register(
            "SelectedFocusedRowFocusedCellStyle", typeof(AgStyle), typeof(AgDataGrid),
            new System.Windows.PropertyMetadata(OnCellStylePropertyChanged));
        public static readonly DependencyProperty EditCellStyleProperty = DependencyProperty.Register(
            "EditCellStyle", typeof(AgStyle), typeof(AgDataGrid), new System.Windows.PropertyMetadata(OnCellStylePropertyChanged));
        public static readonly DependencyProperty SelectedFocusedRowCellStyleProperty = DependencyProperty.Register(
            "SelectedFocusedRowCellStyle", typeof(AgStyle), typeof(AgDataGrid), new PropertyMetadata(OnCellStylePropertyChanged));
        public static readonly DependencyProperty FocusedRowCellStyleProperty = DependencyProperty.Register(
            "FocusedRowCellStyle", typeof(AgStyle), typeof(AgDataGrid), new PropertyMetadata(OnCellStylePropertyChanged));
        public static readonly DependencyProperty SelectedCellStyleProperty = DependencyProperty.Register(
            "SelectedCellStyle", typeof(AgStyle), typeof(AgDataGrid), new PropertyMetadata(OnCellStylePropertyChanged));
        public static readonly DependencyProperty SelectedFocusedCellStyleProperty = DependencyProperty.Register(
            "SelectedFocusedCellStyle", typeof(AgStyle), typeof(AgDataGrid),
            new System.Windows.PropertyMetadata(OnCellStylePropertyChanged));
        public static readonly DependencyProperty FocusedCellStyleProperty = DependencyProperty.Register(
            "FocusedCellStyle", typeof(AgStyle), typeof(AgDataGrid), new System.Windows.PropertyMetadata(OnCellStylePropertyChanged));
        public static readonly DependencyProperty FocusedRowFocusedCellStyleProperty = DependencyProperty.Register(
            "FocusedRowFocusedCellStyle", typeof(AgStyle), typeof(AgDataGrid), new System.Windows.PropertyMetadata(OnCellStylePropertyChanged));
        public AgStyle CellStyle {
            get { return (AgStyle)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }
        public AgStyle SelectedFocusedRowFocusedCellStyle {
            get { return (AgStyle)GetValue(SelectedFocusedRowFocusedCellStyleProperty); }
            set { SetValue(SelectedFocusedRowFocusedCellStyleProperty, value); }
        }
        public AgStyle EditCellStyle {
            get { return (AgStyle)GetValue(EditCellStyleProperty); }
            set { SetValue(EditCellStyleProperty, value); }
        }
        public AgStyle SelectedFocusedRowCellStyle {
            get { return (AgStyle)GetValue(SelectedFocusedRowCellStyleProperty); }
            set { SetValue(SelectedFocusedRowCellStyleProperty, value); }
        }
        public AgStyle FocusedRowCellStyle {
            get { return (AgStyle)GetValue(FocusedRowCellStyleProperty); }
            set { SetValue(FocusedRowCellStyleProperty, value); }
        }
        public AgStyle SelectedCellStyle {
            get { return (AgStyle)GetValue(SelectedCellStyleProperty); }
            set { SetValue(SelectedCellStyleProperty, value); }
        }
        public AgStyle SelectedFocusedCellStyle {
            get { return (AgStyle)GetValue(SelectedFocusedCellStyleProperty); }
            set { SetValue(SelectedFocusedCellStyleProperty, value); }
        }
        public AgStyle FocusedCellStyle {
            get { return (AgStyle)GetValue(FocusedCellStyleProperty); }
            set { SetValue(FocusedCellStyleProperty, value); }
        }
        public AgStyle FocusedRowFocusedCellStyle {
            get { return (AgStyle)GetValue(FocusedRowFocusedCellStyleProperty); }
            set { SetValue(FocusedRowFocusedCellStyleProperty, value); }
        }
        /// <summary>
        /// GetColumnHeaderStyle returns one of these three header styles from the header's state.
        /// Any state other than MouseOver and Pressed gets ColumnHeaderStyle.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderStyleProperty = DependencyProperty.Register(
            "ColumnHeaderStyle", typeof(Style), typeof(AgDataGrid),
            new PropertyMetadata(OnColumnHeaderStylePropertyChanged));
        public Style ColumnHeaderStyle {
            get { return (Style)GetValue(ColumnHeaderStyleProperty); }
            set { SetValue(ColumnHeaderStyleProperty, value); }
        }
        public static readonly DependencyProperty MouseOverColumnHeaderStyleProperty = DependencyProperty.Register(
            "MouseOverColumnHeaderStyle", typeof(Style), typeof(AgDataGrid),
            new PropertyMetadata(OnColumnHeaderStylePropertyChanged));
        public Style MouseOverColumnHeaderStyle {
            get { return (Style)GetValue(MouseOverColumnHeaderStyleProperty); }
            set { SetValue(MouseOverColumnHeaderStyleProperty, value); }
        }
        public static readonly DependencyProperty PressedColumnHeaderStyleProperty = DependencyProperty.Register(
            "PressedColumnHeaderStyle", typeof(Style), typeof(AgDataGrid),
            new PropertyMetadata(OnColumnHeaderStylePropertyChanged));
        public Style PressedColumnHeaderStyle {
            get { return (Style)GetValue(PressedColumnHeaderStyleProperty); }
            set { SetValue(PressedColumnHeaderStyleProperty, value); }
        }
        /// <summary>
        /// The template is loaded once by the DragArrows property. OnDragArrowsTemplateChanged
        /// clears that cached element, so a new template takes effect on the next read.
        /// </summary>
        public static readonly DependencyProperty DragArrowsTemplateProperty = DependencyProperty.Register(
            "DragArrowsTemplate", typeof(DataTemplate), typeof(AgDataGrid),
            new PropertyMetadata(OnDragArrowsTemplatePropertyChanged));
        /// <summary>
        /// The constructor sets it to ForFocusedRow. IAgDataGridRowOwner.IsPreviewRow combines it
        /// with PreviewTemplate to decide which rows show a preview.
        /// </summary>
        public static readonly DependencyProperty PreviewVisibilityProperty = DependencyProperty.Register("PreviewVisibility", typeof(DataPreviewVisibility), typeof(AgDataGrid),
            new PropertyMetadata(OnPreviewTemplatePropertyChanged));
        public DataPreviewVisibility PreviewVisibility {
            get { return (DataPreviewVisibility)GetValue(PreviewVisibilityProperty); }
            set { SetValue(PreviewVisibilityProperty, value); }
        }
        /// <summary>
        /// Only used when no column is grouped: BuildGroupHeadersPanelControls then loads it as a
        /// placeholder inside the group panel.
        /// </summary>
        public static readonly DependencyProperty EmptyGroupPanelTemplateProperty = DependencyProperty.Register(
            "EmptyGroupPanelTemplate", typeof(DataTemplate), typeof(AgDataGrid),
            new System.Windows.PropertyMetadata(OnEmptyGroupPanelTemplatePropertyChanged));
        public DataTemplate EmptyGroupPanelTemplate {
            get { return (DataTemplate)GetValue(EmptyGroupPanelTemplateProperty); }
            set { SetValue(EmptyGroupPanelTemplateProperty, value); }
        }

        /// <summary>
        /// Each column is notified first so it can restyle its total cell, and then the children
        /// are rebuilt. Both steps are skipped while the handler is suspended.
        /// </summary>
        public static readonly DependencyProperty TotalCellStyleProperty = DependencyProperty.Register(
                "TotalCellStyle", typeof(Style), typeof(AgDataGrid), new PropertyMetadata((d, e) => {
                    ((AgDataGrid)d).PropertyChangedTotalCellStyle();
                }));
        protected virtual void PropertyChangedTotalCellStyle() {
            if(!DependencyPropertyExtension.IsHandlerSuspended(this, TotalCellStyleProperty)) {
                foreach(var column in Columns) {
                    column.TotalCellStyleChanged();
                }
                UpdateChildren();
            }
        }
        /// <summary>
        /// Any change, whether entering or leaving, resets MouseOverRowHandle. That triggers
        /// OnMouseOverRowIndexChanged, a relayout of visible rows and the MouseOverRowChanged
        /// event.
        /// </summary>
        protected internal bool IsMouseInControl {
            get { return isMouseInControl; }
            set {
                if (isMouseInControl == value) return;
                isMouseInControl = value;
                MouseOverRowHandle = InvalidControllerRowHandle;
            }
        }
        /// <summary>
        /// True from KeyDown until KeyUp. Rows read it through IAgDataGridRowOwner, and OnKeyUp
        /// plays the focused row's preview once the key is released.
        /// </summary>
        protected bool IsPreviewAnimationBlocked { get; set; }
        protected Size DefaultSize { get { return new Size(DefaultWidth, DefaultHeight); } }
        /// <summary>
        /// Only the change to true calls OnTemplateLoaded, which activates the data source.
        /// OnApplyTemplate sets this before fetching the parts, so that activation suppresses the
        /// rebuild and OnApplyTemplate rebuilds the children itself at the end.
        /// </summary>
        protected virtual bool IsTemplateLoaded {
            get { return isTemplateLoaded; }
            set {
                if (isTemplateLoaded == value) return;
                isTemplateLoaded = value;
                if (value) OnTemplateLoaded();
            }
        }
        public bool IsLoaded { get { return isLoaded; } }
        /// <summary>
        /// A new source is applied through ActivateDataSource(true). Before the template is loaded
        /// that call returns at once, and OnTemplateLoaded activates the source later.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            "DataSource", typeof(object), typeof(AgDataGrid), new PropertyMetadata(OnDataSourcePropertyChanged));
        public object DataSource { get { return GetValue(DataSourceProperty); } set { SetValue(DataSourceProperty, value); } }

        /// <summary>
        /// The base OnDelayScrollingChanged is empty, so this property only has an effect where a
        /// derived class overrides that method.
        /// </summary>
        public static readonly DependencyProperty DelayScrollingProperty = DependencyProperty.Register("DelayScrolling",
            typeof(bool), typeof(AgDataGrid), new System.Windows.PropertyMetadata(OnDelayScrollingPropertyChanged));
        public bool DelayScrolling {
            get { return (bool)GetValue(DelayScrollingProperty); }
            set { SetValue(DelayScrollingProperty, value); }
        }

        /// <summary>
        /// Its default comes from DefaultColumnWidth, read as 100 milliseconds.
        /// </summary>
        public static readonly DependencyProperty ScrollDelayProperty = DependencyProperty.Register("ScrollDelay",
            typeof(TimeSpan), typeof(AgDataGrid), new PropertyMetadata(TimeSpan.FromMilliseconds(DefaultColumnWidth)));
        public TimeSpan ScrollDelay {
            get { return (TimeSpan)GetValue(ScrollDelayProperty); }
            set { SetValue(ScrollDelayProperty, value); }
        }
        /// <summary>
        /// The four Show* visibility properties share one callback that calls OnShowHideChanged.
        /// That method is empty in the base class.
        /// </summary>
        public static readonly DependencyProperty ShowTotalsProperty = DependencyProperty.Register("ShowTotals",
            typeof(Visibility), typeof(AgDataGrid), new PropertyMetadata(OnShowHidePropertyChanged));
        public Visibility ShowTotals {
            get { return (Visibility)GetValue(ShowTotalsProperty); }
            set { SetValue(ShowTotalsProperty, value); }
        }
        public static readonly DependencyProperty ShowGroupPanelProperty = DependencyProperty.Register(
            "ShowGroupPanel", typeof(Visibility), typeof(AgDataGrid), new PropertyMetadata(OnShowHidePropertyChanged));
        public Visibility ShowGroupPanel {
            get { return (Visibility)GetValue(ShowGroupPanelProperty); }
            set { SetValue(ShowGroupPanelProperty, value); }
        }
        public static readonly DependencyProperty ShowColumnHeadersProperty = DependencyProperty.Register(
            "ShowColumnHeaders", typeof(Visibility), typeof(AgDataGrid), new PropertyMetadata(OnShowHidePropertyChanged));
        public Visibility ShowColumnHeaders {
            get { return (Visibility)GetValue(ShowColumnHeadersProperty); }
            set { SetValue(ShowColumnHeadersProperty, value); }
        }
        public static readonly DependencyProperty ShowAutoFilterRowProperty = DependencyProperty.Register(
            "ShowAutoFilterRow", typeof(Visibility), typeof(AgDataGrid), new PropertyMetadata(OnShowHidePropertyChanged));
        public Visibility ShowAutoFilterRow {
            get { return (Visibility)GetValue(ShowAutoFilterRowProperty); }
            set { SetValue(ShowAutoFilterRowProperty, value); }
        }
        /// <summary>
        /// Its default of true is set in the constructor. When true, GetAutoColumnWidth reserves
        /// VerticalLinesThickness per visible column, and CreateGridDataRow copies the value onto
        /// each data row.
        /// </summary>
        public static readonly DependencyProperty ShowVerticalLinesProperty = DependencyProperty.Register(
            "ShowVerticalLines", typeof(bool), typeof(AgDataGrid), new System.Windows.PropertyMetadata(OnShowLinesPropertyChanged));
        public bool ShowVerticalLines {
            get { return (bool)GetValue(ShowVerticalLinesProperty); }
            set { SetValue(ShowVerticalLinesProperty, value); }
        }
        public static readonly DependencyProperty ShowHorizontalLinesProperty = DependencyProperty.Register(
            "ShowHorizontalLines", typeof(bool), typeof(AgDataGrid),
            new System.Windows.PropertyMetadata(OnShowLinesPropertyChanged));
        public bool ShowHorizontalLines {
            get { return (bool)GetValue(ShowHorizontalLinesProperty); }
            set { SetValue(ShowHorizontalLinesProperty, value); }
        }
        public static readonly DependencyProperty ChangeOddRowsAppearanceProperty = DependencyProperty.Register(
            "ChangeOddRowsAppearance", typeof(bool), typeof(AgDataGrid), new PropertyMetadata(false,
                (d, e) => { ((AgDataGrid)d).OnChangeOddRowsAppearanceChanged(); }));
        public bool ChangeOddRowsAppearance {
            get { return (bool)GetValue(ChangeOddRowsAppearanceProperty); }
            set { SetValue(ChangeOddRowsAppearanceProperty, value); }
        }
        /// <summary>
        /// Default RowAndCell. FocusedCellVisible, FocusedRowVisible, SelectedRowsVisible,
        /// HotTrackRow and MultiSelectMode are all derived from this value, and any change relays
        /// out the grid.
        /// </summary>
        public static readonly DependencyProperty FocusModeProperty = DependencyProperty.Register(
            "FocusMode", typeof(DataGridFocusMode), typeof(AgDataGrid), new PropertyMetadata(DataGridFocusMode.RowAndCell,
                (d, e) => { ((AgDataGrid)d).OnFocusModeChanged(); }));
        /// <summary>
        /// Turning multi-select off clears the current selection before the relayout, so no rows
        /// stay selected that single-select mode could not show.
        /// </summary>
        public static readonly DependencyProperty IsMultiSelectProperty = DependencyProperty.Register(
            "IsMultiSelect", typeof(bool), typeof(AgDataGrid),
            new PropertyMetadata(false, (d, e) => { ((AgDataGrid)d).OnIsMultiSelectChanged(); }));
        protected virtual void OnIsMultiSelectChanged() {
            if(!IsMultiSelect)
                Selection.ClearSelected();
            PerformLayout();
        }
        void OnFocusModeChanged() {
            PerformLayout();
        }
        public DataGridFocusMode FocusMode {
            get { return (DataGridFocusMode)GetValue(FocusModeProperty); }
            set { SetValue(FocusModeProperty, value); }
        }
        /// <summary>
        /// Cell mode shows only the focused cell, Row mode only the focused row, and RowAndCell
        /// both. Selected rows are drawn only with multi-select plus row focus. Hot tracking
        /// follows row focus.
        /// </summary>
        internal bool FocusedCellVisible { get { return FocusMode == DataGridFocusMode.Cell || FocusMode == DataGridFocusMode.RowAndCell; } }
        internal bool FocusedRowVisible { get { return FocusMode == DataGridFocusMode.Row || FocusMode == DataGridFocusMode.RowAndCell; } }
        internal bool SelectedRowsVisible { get { return IsMultiSelect && FocusedRowVisible; } }
        internal bool HotTrackRow { get { return FocusedRowVisible; } }

        public bool IsMultiSelect {
            get { return (bool)GetValue(IsMultiSelectProperty); }
            set { SetValue(IsMultiSelectProperty, value); }
        }

        /// <summary>
        /// Cell focus selects cells. Every other focus mode selects whole rows.
        /// IAgDataGridRowOwner.IsSelected checks this mode before asking Selection.
        /// </summary>
        internal SelectMode MultiSelectMode {
            get {
                if(FocusMode == DataGridFocusMode.Cell)
                    return SelectMode.CellSelect;
                if(FocusMode == DataGridFocusMode.Row || FocusMode == DataGridFocusMode.RowAndCell)
                    return SelectMode.RowSelect;
                return SelectMode.RowSelect;
            }
        }
        /// <summary>
        /// Linear search of the controller's columns by name. It returns InvalidControllerRowHandle
        /// when the column's FieldName matches no data column.
        /// </summary>
        internal int GetControllerColumnHandle(AgDataGridColumn column) {
            int columnHandle = InvalidControllerRowHandle;
            foreach(var dataColumn in DataController.Columns) {
                if(dataColumn.Name == column.FieldName) {
                    columnHandle = DataController.Columns.IndexOf(dataColumn);
                    break;
                }
            }
            return columnHandle;
        }
        /// <summary>
        /// Maps a controller column index back to the VisibleIndex of the grid column with the same
        /// field name. It returns −1 when that field has no visible column.
        /// </summary>
        internal int GetColumnVisibleIndex(int columnHandle) {
            int index = -1;
            var dataColumn = DataController.Columns[columnHandle];
            foreach(var column in VisibleColumns) {
                if(dataColumn.Name == column.FieldName) {
                    index = column.VisibleIndex;
                    break;
                }
            }
            return index;
        }
        /// <summary>
        /// ISelectionOwner bridge. A hidden column gives −1 from VisibleColumns.IndexOf.
        /// </summary>
        int ISelectionOwner.GetControllerRowHandle(int visibleIndex) { return DataController.GetControllerRowHandle(visibleIndex); }
        int ISelectionOwner.GetColumnVisibleIndex(AgDataGridColumn column) { return VisibleColumns.IndexOf(column); }

        DevExpress.AgData.SelectionController ISelectionOwner.SelectionController {
            get { return DataController.SelectionController; }
        }
        /// <summary>
        /// Returns null for any index outside 0..Count−1 instead of throwing.
        /// </summary>
        internal AgDataGridColumn GetVisibleColumn(int visibleIndex) {
            if(visibleIndex < 0 || VisibleColumns.Count <= visibleIndex) return null;
            return VisibleColumns[visibleIndex];
        }
        AgDataGridColumn ISelectionOwner.GetVisibleColumn(int visibleIndex) { return GetVisibleColumn(visibleIndex); }
        /// <summary>
        /// The public event is raised first. Only Add, Remove and Replace then recalculate the
        /// affected row's state, because those actions name a single ControllerRow.
        /// </summary>
        void ISelectionOwner.SelectionChanged(SelectionChangedEventArgs e) {
            RaiseSelectionChanged(e);
            if(e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove
                || e.Action == NotifyCollectionChangedAction.Replace)
                DoCalcRowState(RowsController.GetRowState(e.ControllerRow));
        }
        internal Selection Selection { get { return selection; } }
        public AgDataGridColumnCollection Columns { get { return columns; } }

        public DataTemplate DragArrowsTemplate {
            get { return (DataTemplate)GetValue(DragArrowsTemplateProperty); }
            set { SetValue(DragArrowsTemplateProperty, value); }
        }
        /// <summary>
        /// Both group row templates apply only when rows are recreated, so any change rebuilds the
        /// children.
        /// </summary>
        public static readonly DependencyProperty GroupValueTemplateProperty = DependencyProperty.Register("GroupValueTemplate", typeof(DataTemplate), typeof(AgDataGrid), 
            new PropertyMetadata((d, e) => {
                ((AgDataGrid)d).OnGroupValueTemplateChanged();
            }));
        public DataTemplate GroupValueTemplate { get { return (DataTemplate)GetValue(GroupValueTemplateProperty); } set { SetValue(GroupValueTemplateProperty, value); } }
        public static readonly DependencyProperty GroupSummaryTemplateProperty = DependencyProperty.Register("GroupSummaryTemplate", typeof(DataTemplate), typeof(AgDataGrid),
            new PropertyMetadata((d, e) => {
                ((AgDataGrid)d).OnGroupSummaryTemplateChanged();
            }));
        public DataTemplate GroupSummaryTemplate { get { return (DataTemplate)GetValue(GroupSummaryTemplateProperty); } set { SetValue(GroupSummaryTemplateProperty, value); } }
        protected virtual void OnGroupSummaryTemplateChanged() { UpdateChildren(); }
        void OnGroupValueTemplateChanged() { UpdateChildren(); }

        /// <summary>
        /// Returns null without a template. Otherwise it builds the element once and caches it, and
        /// throws ArgumentException if the template's root is not a FrameworkElement.
        /// </summary>
        protected FrameworkElement DragArrows {
            get {
                if(DragArrowsTemplate == null) return null;
                if(dragArrows == null) {
                    dragArrows = DragArrowsTemplate.LoadContent() as FrameworkElement;
                    if(dragArrows == null)
                        throw new ArgumentException("The DragArrowsTemplate should return a FrameworkElement object!");
                }
                return dragArrows;
            }
        }
        /// <summary>
        /// Rebuilt on first read after ResetVisibleColumns, which UpdateChildren and
        /// ActivateDataSource call.
        /// </summary>
        public ReadOnlyCollection<AgDataGridColumn> VisibleColumns {
            get {
                if(visibleColumns == null) BuildVisibleColumns();
                return visibleColumns;
            }
        }
        /// <summary>
        /// Lazy creation with ??= semantics. The virtual CreateTotalsList and
        /// CreateGroupSummariesList let a derived grid supply its own list type.
        /// </summary>
        public AgDataGridSummaryItemsList Totals { get { return totals ?? (totals = CreateTotalsList()); } }
        public AgDataGridSummaryItemsList GroupSummaries { get { return groupSummaries ?? (groupSummaries = CreateGroupSummariesList()); } }
        public ObservableCollection<AgDataGridGroupSummarySortInfo> GroupSummarySortInfos { get { return groupSummarySortInfos ?? (groupSummarySortInfos = CreateGroupSummarySortInfos()); } }
        ObservableCollection<AgDataGridGroupSummarySortInfo> CreateGroupSummarySortInfos() {
            return new ObservableCollection<AgDataGridGroupSummarySortInfo>();
        }
        protected virtual AgDataGridSummaryItemsList CreateTotalsList() {
            return new AgDataGridSummaryItemsList();
        }
        protected virtual AgDataGridSummaryItemsList CreateGroupSummariesList() {
            return new AgDataGridSummaryItemsList();
        }

        public static readonly DependencyProperty PreviewTemplateProperty = DependencyProperty.Register(
            "PreviewTemplate", typeof(DataTemplate), typeof(AgDataGrid), new PropertyMetadata(OnPreviewTemplatePropertyChanged));
        public DataTemplate PreviewTemplate { get { return GetValue(PreviewTemplateProperty) as DataTemplate; } set { SetValue(PreviewTemplateProperty, value); } }
        public AgDataGridCell FocusedCell { get { return focusedCell; } }

        protected List<AgDataGridColumn> SortedColumnsCore { get { return sortedColumns; } }
        public int SortedColumnCount { get { return SortedColumnsCore.Count; } }
        /// <summary>
        /// Counts the leading run of grouped columns, relying on grouped columns coming first. For
        /// [A(group 0), B(group 1), C(sort only)] it returns 2; for an empty list, 0.
        /// </summary>
        public int GroupedColumnCount {
            get {
                for(int i = 0; i < SortedColumnsCore.Count; i++) {
                    if(SortedColumnsCore[i].GroupIndex < 0) return i;
                }
                return SortedColumnsCore.Count;
            }
        }
        /// <summary>
        /// ReadOnlyCollection wraps the live list rather than copying it, so later sort changes
        /// show through the returned object.
        /// </summary>
        public ReadOnlyCollection<AgDataGridColumn> SortedColumns {
            get { return new ReadOnlyCollection<AgDataGridColumn>(SortedColumnsCore); }
        }
        /// <summary>
        /// Unlike SortedColumns, this copies the grouped prefix into a new list, so the result does
        /// not follow later changes.
        /// </summary>
        public ReadOnlyCollection<AgDataGridColumn> GroupedColumns {
            get {
                var result = new List<AgDataGridColumn>();
                var count = GroupedColumnCount;
                for(int i = 0; i < count; i++)
                    result.Add(SortedColumnsCore[i]);
                return new ReadOnlyCollection<AgDataGridColumn>(result);
            }
        }
        public bool ColumnsAutoWidth {
            get { return columnsAutoWidth; }
            set {
                if(ColumnsAutoWidth == value) return;
                columnsAutoWidth = value;
                OnColumnsAutoWidthChanged();
            }
        }

        /// <summary>
        /// The calculator prepares or restores column widths for the new mode before the relayout,
        /// and during layout PerformColumnHeadersLayout runs it while the mode is on.
        /// </summary>
        protected virtual void OnColumnsAutoWidthChanged() {
            if(!ColumnsAutoWidth)
                new ColumnsAutoWidthCalculator(this).Unprepare();
            else
                new ColumnsAutoWidthCalculator(this).Prepare();
            PerformLayout();
        }
        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register("AutoGenerateColumns", typeof(bool), typeof(AgDataGrid), new PropertyMetadata(OnAutoGenerateColumnsPropertyChanged));
        public bool AutoGenerateColumns {
            get { return (bool)GetValue(AutoGenerateColumnsProperty); }
            set { SetValue(AutoGenerateColumnsProperty, value); }
        }
        /// <summary>
        /// Turning the property on regenerates columns from the current data. Turning it off leaves
        /// the existing columns in place.
        /// </summary>
        static void OnAutoGenerateColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if(DependencyPropertyExtension.IsHandlerSuspended(d, AutoGenerateColumnsProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid != null)
                grid.OnAutoGenerateColumnsChanged(true);
        }
        /// <summary>
        /// The lock stops Columns.Clear from switching AutoGenerateColumns off through
        /// OnColumnsChanged. EndCancelUpdate(false) leaves the batch without rebuilding the
        /// children.
        /// </summary>
        protected virtual void ClearAutoGeneratedColumns() {
            LockResetAutoGenerateColumns(true);
            BeginUpdate();
            Columns.Clear();
            EndCancelUpdate(false);
            LockResetAutoGenerateColumns(false);
        }
        /// <summary>
        /// RebuildColumns runs only when AutoGenerateColumns is true; otherwise nothing happens.
        /// </summary>
        protected virtual void OnAutoGenerateColumnsChanged(bool doColumnsChanged) {
            if(AutoGenerateColumns)
                RebuildColumns();
        }
        protected virtual void OnPreviewTemplateChanged() {
            OnPreviewChanged();
        }
        /// <summary>
        /// The returned value tells the data controller whether it may delete the row. It is false
        /// when a RowDeleting handler set Cancel.
        /// </summary>
        protected virtual bool OnRowDeleting(int listSourceRow) {
            return RaiseRowDeleting(listSourceRow);
        }
        protected virtual void OnRowDeleted(int listSourceRow) {
            UpdateChildren();
            RaiseRowDeleted(listSourceRow);
        }
        protected virtual void OnShowLinesChanged() {
            UpdateChildren();
        }
        protected virtual void OnLinesThicknessChanged() {
            UpdateChildren();
        }

        protected virtual void PropertyChangedAutoFilterRowCellStyle() {
            UpdateChildren();
        }
        protected virtual void OnCellStyleChanged() {
            UpdateChildren();
        }
        protected virtual void OnColumnHeaderStyleChanged() {
            UpdateChildren();
        }
        protected virtual void OnDelayScrollingChanged() { }
        /// <summary>
        /// The order matters. Rows are recreated with the new template, the focused row's state is
        /// recalculated, the row is scrolled into view, the vertical scrollbar is updated for the
        /// new row heights, and finally previews are shown without animation.
        /// </summary>
        protected virtual void OnPreviewChanged() {
            UpdateChildren();
            DoCalcRowState(FocusedRow);
            MakeRowVisible(FocusedRowHandle);
            VerticalScrollController.PerformLayout();
            UpdatePreviewRows();
        }
        /// <summary>
        /// Any change to Columns made outside the lock turns auto-generation off, so columns a user
        /// adds or removes by hand are not regenerated away on the next data source change.
        /// </summary>
        protected void ClearAutoGeneratedColumnsProperty() {
            if (!IsResetAutoGenerateColumnsLocked) AutoGenerateColumns = false;
        }
        /// <summary>
        /// The row state is looked up by visible index rather than handle. DoCalcRowState accepts a
        /// null result.
        /// </summary>
        protected internal AgRowsControllerRowState FocusedRow {
            get { return RowsController.GetRowState(FocusedRowVisibleIndex); }
        }


        /// <summary>
        /// Refresh runs only when the counter is zero. Begin, Begin, End leaves it at 1 with no
        /// refresh; the second End brings it to 0 and refreshes. An End at 0 stays at 0 and
        /// refreshes.
        /// </summary>
        public void BeginRefresh() {
            this.refreshCounter++;
        }

        public void EndRefresh() {
            EndCancelRefresh(true);
        }
        public void CancelRefresh() {
            EndCancelRefresh(false);
        }
        /// <summary>
        /// Decrements without going below zero. CancelRefresh only decrements; EndRefresh also
        /// attempts a refresh.
        /// </summary>
        protected void EndCancelRefresh(bool doRefresh) {
            if(this.refreshCounter > 0)
                this.refreshCounter--;
            if(doRefresh) this.Refresh();
        }
        /// <summary>
        /// Re-reads the data through the controller and rebuilds the rows, unless a BeginRefresh is
        /// still open. Collection changes in the data source also arrive here.
        /// </summary>
        public void Refresh() {
            if(this.refreshCounter == 0) {
                this.DataController.DoRefresh();
                UpdateChildren();
            }
        }
        /// <summary>
        /// Same pattern as the refresh counter, but for rebuilding visuals. CanUpdateChildren also
        /// requires the template to be loaded.
        /// </summary>
        public void BeginUpdate() {
            this.updateChildrenCounter++;
        }

        public void EndUpdate() {
            EndCancelUpdate(true);
        }
        public void CancelUpdate() {
            EndCancelUpdate(false);
        }
        /// <summary>
        /// Even when the counter reaches zero, the rebuild happens only if doUpdate is true and the
        /// template is loaded.
        /// </summary>
        protected void EndCancelUpdate(bool doUpdate) {
            if(this.updateChildrenCounter > 0)
                this.updateChildrenCounter--;
            if(CanUpdateChildren) {
                if(doUpdate) UpdateChildren();
            }
        }
        /// <summary>
        /// False before OnApplyTemplate and inside any update batch. UpdateChildren,
        /// EndCancelUpdate and, through CanPerformLayout, the layout methods all check it.
        /// </summary>
        protected bool CanUpdateChildren {
            get { return this.updateChildrenCounter == 0 && IsTemplateLoaded; }
        }

        /// <summary>
        /// PerformLayout(Size) and PerformRowsLayout raise this counter around their own work, so a
        /// layout call triggered from inside them, for example by a column width change, returns at
        /// once instead of recursing.
        /// </summary>
        protected void BeginPeformLayout() {
            this.performLayoutCounter++;
        }
        /// <summary>
        /// Leaves the batch and runs one full PerformLayout if nothing else still blocks layout.
        /// SetColumnsWidthOnResize and OnFocusedRowHandleChanged use it to merge many changes into
        /// one pass.
        /// </summary>
        protected void EndPerformLayout() {
            CancelPerformLayout();
            if(CanPerformLayout)
                PerformLayout();
        }
        protected void CancelPerformLayout() {
            if(this.performLayoutCounter > 0)
                this.performLayoutCounter--;
        }

        /// <summary>
        /// Requires no open layout batch, no open update batch and a loaded template.
        /// </summary>
        protected bool CanPerformLayout {
            get { return this.performLayoutCounter == 0 && CanUpdateChildren; }
        }

        /// <summary>
        /// Locks and unlocks must pair. Unlocking at zero throws a plain Exception.
        /// </summary>
        protected void LockResetAutoGenerateColumns(bool isLock) {
            if(isLock) resetAutoGenerateColumnsLockCount++;
            else {
                if(resetAutoGenerateColumnsLockCount == 0) throw new Exception();
                resetAutoGenerateColumnsLockCount--;
            }
        }
        private bool IsResetAutoGenerateColumnsLocked {
            get { return resetAutoGenerateColumnsLockCount != 0; }
        }

        /// <summary>
        /// Drops the grouping of every column, clears Columns, then adds one column per data
        /// controller column with FieldName set to the column name. The lock keeps
        /// AutoGenerateColumns true through these changes. In the finally block EndUpdate rebuilds
        /// the children once, and then the lock is released.
        /// </summary>
        protected void RebuildColumns() {
            BeginUpdate();
            LockResetAutoGenerateColumns(true);
            try {
                foreach(var column in Columns)
                    UngroupBy(column);
                Columns.Clear();
                for(int i = 0; i < DataController.Columns.Count; i++) {
                    var dataColumn = DataController.Columns[i];
                    // The virtual CreateAutoGeneratedColumn lets a derived grid produce its own
                    // column type during generation.
                    var column = CreateAutoGeneratedColumn();
                    column.FieldName = dataColumn.Name;
                    Columns.Add(column);
                }
            } finally {
                EndUpdate();
                LockResetAutoGenerateColumns(false);
            }
        }
        protected virtual AgDataGridColumn CreateAutoGeneratedColumn() {
            return new AgDataGridColumn();
        }

        /// <summary>
        /// These helpers translate between visible indexes, controller row handles and list source
        /// indexes, all through the data controller.
        /// </summary>
        public int GetRowHandleByVisibleIndex(int visibleIndex) {
            return this.DataController.GetControllerRowHandle(visibleIndex); 
        }
        public int GetVisibleIndex(int rowHandle) { 
            return this.DataController.GetVisibleIndex(rowHandle); 
        }
        public int GetListIndex(int rowHandle) {
            return this.DataController.GetListSourceRowIndex(rowHandle); 
        }
        public int GetRowHandleByListIndex(int listIndex) {
            return this.DataController.GetControllerRow(listIndex);
        }
        public bool IsGroupRowHandle(int rowHandle) { return this.DataController.IsGroupRowHandle(rowHandle); }
        public bool IsValidRowHandle(int rowHandle) { return this.DataController.IsValidControllerRowHandle(rowHandle); }
        public object GetDataRow(int rowHandle) { return this.DataController.GetRowValue(rowHandle); }
        public object GetCellValue(int rowHandle, AgDataGridColumn column) { return GetCellValue(rowHandle, column.FieldName); }
        public object GetCellValue(int rowHandle, string fieldName) { return this.DataController.GetRowValue(rowHandle, fieldName); }

        /// <summary>
        /// With updateVisuals the whole controller is refreshed, which pushes summary definitions
        /// again through OnBeforeRefresh and rebuilds the children. Without it only the summary
        /// values are recalculated.
        /// </summary>
        public void RefreshSummaries(bool updateVisuals) {
            if(updateVisuals) {
                OnTotalCollectionChanged();
            } else {
                DataController.RefreshSummaryValues();
            }
        }

        /// <summary>
        /// A column that is not sorted yet gets Ascending. A column that is already sorted keeps
        /// its direction.
        /// </summary>
        protected ColumnSortOrder GetDefaultSortOrder(AgDataGridColumn column) {
            return column.SortOrder == ColumnSortOrder.None ? DevExpress.AgData.ColumnSortOrder.Ascending : column.SortOrder;
        }
        /// <summary>
        /// With no index given, sorting appends after the last sorted column, grouping appends
        /// after the last grouped column, and UngroupBy passes −1 to remove the column.
        /// </summary>
        public void SortBy(AgDataGridColumn column) {
            SortBy(column, GetDefaultSortOrder(column));
        }
        public void SortBy(AgDataGridColumn column, ColumnSortOrder sortedOrder) {
            SortBy(column, sortedOrder, SortedColumnCount);
        }
        public void SortBy(AgDataGridColumn column, int sortedIndex) {
            SortBy(column, GetDefaultSortOrder(column), sortedIndex);
        }
        public void GroupBy(string fieldName) {
            GroupBy(this.Columns[fieldName]);
        }
        public void GroupBy(AgDataGridColumn column) {
            GroupBy(column, GetDefaultSortOrder(column));
        }
        public void UngroupBy(AgDataGridColumn column) {
            GroupBy(column, -1);
        }
        public void GroupBy(AgDataGridColumn column, int groupedIndex) {
            GroupBy(column, GetDefaultSortOrder(column), groupedIndex);
        }
        public void GroupBy(AgDataGridColumn column, ColumnSortOrder sortedOrder) {
            GroupBy(column, sortedOrder, GroupedColumnCount);
        }
        public void SortBy(AgDataGridColumn column, ColumnSortOrder sortedOrder, int sortedIndex) {
            SortGroupColumnPropertiesChanged(column, sortedOrder, sortedIndex, false);
        }
        public void GroupBy(AgDataGridColumn column, ColumnSortOrder sortedOrder, int groupedIndex) {
            SortGroupColumnPropertiesChanged(column, sortedOrder, groupedIndex, true);
        }
        /// <summary>
        /// Clicking a column that is not grouped removes every sort-only column, walking from the
        /// end down to the grouped prefix, and resets their directions except the clicked one's.
        /// Grouping is kept. The clicked column then reverses its own sort. A grouped column skips
        /// the removal and only reverses.
        /// </summary>
        protected internal void ChangeSortOnClick(AgDataGridColumn column) {
            if(column.GroupIndex < 0) {
                for(int i = SortedColumnsCore.Count - 1; i >= GroupedColumnCount; i--) {
                    SortedColumnsCore[i].SetSortIndex(-1);
                    if(SortedColumnsCore[i] != column)
                        SortedColumnsCore[i].SetSortOrder(ColumnSortOrder.None);
                    SortedColumnsCore.RemoveAt(i);
                }
            }
            column.ReverseSort();
        }
        /// <summary>
        /// Negative positions collapse to −1, meaning remove. The column is first taken out of
        /// grouping (when grouping changes or it is being removed) and out of sorting, then
        /// reinserted. For example, with [A(group 0), B(sort)], GroupBy(C, Ascending, 1) gives [A,
        /// C, B]: C takes GroupIndex 1 and B SortIndex 2.
        /// </summary>
        protected void SortGroupColumnPropertiesChanged(AgDataGridColumn column, ColumnSortOrder sortOrder, int value, bool changeGrouping) {
            if(value < 0) value = -1;
            if(changeGrouping || value == -1) {
                column.SetGroupIndex(-1);
            }
            column.SetSortIndex(-1);
            column.SetSortOrder(ColumnSortOrder.None);
            // After this call, IndexOf yields the column's real position, which is −1 if it was
            // removed. A requested index past the end becomes Count.
            UpdateColumnIndexInSortedColumns(column, sortOrder, value);
            // A removed column gets GroupIndex −1 on the next line, and the event reports −1.
            value = this.SortedColumnsCore.IndexOf(column);
            if(changeGrouping) column.SetGroupIndex(value);
            UpdateGroupSortIndexes();
            DoDataControllerRefresh();
            UpdatePreviewRows();
            RaiseSortGroupPropertiesChanged(column, sortOrder, value, changeGrouping);
        }
        protected internal virtual void RaiseSortGroupPropertiesChanged(AgDataGridColumn column, ColumnSortOrder sortOrder,
            int value, bool changeGrouping) {
            if(this.SortGroupPropertiesChanged != null)
                this.SortGroupPropertiesChanged(this,
                    new SortGroupPropertiesChangedEventArgs(column, sortOrder, value, changeGrouping));
        }
        /// <summary>
        /// An index at or past the end appends. Only a column that stays in the list gets the new
        /// sort direction, so a removed column keeps SortOrder None.
        /// </summary>
        private void UpdateColumnIndexInSortedColumns(AgDataGridColumn column, ColumnSortOrder sortOrder, int value) {
            SortedColumnsCore.Remove(column);
            if(value > -1) {
                if(value >= SortedColumnsCore.Count) SortedColumnsCore.Add(column);
                else SortedColumnsCore.Insert(value, column);
                column.SetSortOrder(sortOrder);
            }
        }
        /// <summary>
        /// The first pass writes each column's current position into SortIndex, so the comparer's
        /// tie-break keeps the existing order; List.Sort on its own is not stable. For example,
        /// group indexes [3, −1, 1] sort to [1, 3, −1] and are renumbered to groups 0 and 1, while
        /// the sort-only column gets SortIndex 2.
        /// </summary>
        private void UpdateGroupSortIndexes() {
            for(int i = 0; i < SortedColumnsCore.Count; i++) {
                SortedColumnsCore[i].SetSortIndex(i);
            }
            // Grouped columns move ahead of sort-only ones, and the renumbering below closes any
            // gaps in GroupIndex.
            SortedColumnsCore.Sort(CompareColumnsByGroupIndex);
            var groupedCount = GroupedColumnCount;
            for(int i = 0; i < SortedColumnsCore.Count; i++) {
                if(i < groupedCount)
                    SortedColumnsCore[i].SetGroupIndex(i);
                SortedColumnsCore[i].SetSortIndex(i);
            }
        }
        /// <summary>
        /// Ungrouped columns (GroupIndex &lt; 0) order after every grouped one. Columns with equal
        /// group values, including two ungrouped ones, keep their SortIndex order.
        /// </summary>
        private int CompareColumnsByGroupIndex(AgDataGridColumn col1, AgDataGridColumn col2) {
            if(col1.GroupIndex == col2.GroupIndex)
                return Comparer<int>.Default.Compare(col1.SortIndex, col2.SortIndex);
            if(col1.GroupIndex < 0) return 1;
            if(col2.GroupIndex < 0) return -1;
            return Comparer<int>.Default.Compare(col1.GroupIndex, col2.GroupIndex);
        }
        /// <summary>
        /// Adding to Columns outside the lock switches AutoGenerateColumns off through
        /// OnColumnsChanged.
        /// </summary>
        public AgDataGridColumn AddColumn(string fieldName) {
            var result = new AgDataGridColumn();
            result.FieldName = fieldName;
            Columns.Add(result);
            return result;
        }
        /// <summary>
        /// The setter converts the visible index to a controller handle and goes through
        /// FocusedRowHandle, so all of the focus-change work runs.
        /// </summary>
        public int FocusedRowVisibleIndex {
            get { return this.DataController.FocusedRowVisibleIndex; }
            set { this.FocusedRowHandle = this.DataController.GetControllerRowHandle(value); }
        }
        public static readonly DependencyProperty FocusedRowHandleProperty = DependencyProperty.Register(
            "FocusedRowHandle", typeof(int), typeof(AgDataGrid), new PropertyMetadata(OnFocusedRowHandlePropertyChanged));
        public int FocusedRowHandle { get { return (int)GetValue(FocusedRowHandleProperty); } set { SetValue(FocusedRowHandleProperty, value); } }

        /// <summary>
        /// Returns null instead of asking the controller when the focused handle is not valid.
        /// </summary>
        public object FocusedDataRow {
            get {
                if(!IsValidRowHandle(FocusedRowHandle)) return null;
                return GetDataRow(FocusedRowHandle);
            }
        }
        /// <summary>
        /// The getter returns −1 only when no column is visible. A stale stored index is silently
        /// reset to 0, which writes the field.
        /// </summary>
        public int FocusedColumnIndex {
            get {
                if(VisibleColumns.Count <= 0) return -1;
                if(focusedColumnIndex < 0 || focusedColumnIndex >= VisibleColumns.Count)
                    focusedColumnIndex = 0;
                return focusedColumnIndex;
            }
            // Out-of-range values are clamped: −5 becomes 0, and 10 with four visible columns
            // becomes 3. With no visible columns the value becomes −1, equals the getter's result,
            // and nothing happens.
            set {
                if(value < 0) value = 0;
                if(value >= VisibleColumns.Count) value = VisibleColumns.Count - 1;
                if(FocusedColumnIndex == value) return;
                OnFocusedColumnChanging(value);
                this.focusedColumnIndex = value;
                OnFocusedColumnChanged();
            }
        }
        /// <summary>
        /// Returns null only when no column is visible, because the index getter otherwise yields a
        /// valid index.
        /// </summary>
        public AgDataGridColumn FocusedColumn {
            get {
                if(FocusedColumnIndex < 0 || FocusedColumnIndex >= VisibleColumns.Count)
                    return null;
                return VisibleColumns[FocusedColumnIndex];
            }
            // Ignores null, columns owned by another grid and hidden columns, instead of throwing.
            set {
                if(value == null || value.Owner != this || value.VisibleIndex < 0)
                    return;
                FocusedColumnIndex = value.VisibleIndex;
            }
        }
        /// <summary>
        /// Any open edit is committed before focus leaves the cell, and the target column is
        /// scrolled into view before the index changes.
        /// </summary>
        protected virtual void OnFocusedColumnChanging(int newValue) {
            this.EndEditCore();
            this.MakeColumnVisible(newValue);
        }
        public void MakeColumnVisible(int newValue) {
            new MakeColumnVisibleCommand(this) { ColumnIndex = newValue }.Execute();
        }
        protected virtual void OnFocusedColumnChanged() {
            UpdateFocusedCell();
        }
        /// <summary>
        /// The row elements for the new and old handles are captured before any state changes, the
        /// old row's preview is hidden, and any open edit is committed. Layout stays suppressed
        /// while the controller takes the new focus and both rows recalculate their state, so
        /// EndPerformLayout lays out once.
        /// </summary>
        protected virtual void OnFocusedRowHandleChanged(int newValue, int oldValue) {
            this.MakeRowVisible(FocusedRowHandle);
            var row = GetDataRowByHandle(newValue);
            var prevRow = GetDataRowByHandle(oldValue);
            PreviewLayout(prevRow);
            this.EndEditCore();
            BeginPeformLayout();
            try {
                // The controller may end up on a different row than requested. The next lines copy
                // its actual index back into the property without callback, so both stay equal.
                this.DataController.FocusedControllerRowIndex = newValue;
                if(newValue != this.DataController.FocusedControllerRowIndex) {
                    this.SetValueNoCallback(FocusedRowHandleProperty, this.DataController.FocusedControllerRowIndex);
                }
                // Either row may be null when its handle has no visible row element, and then it
                // is skipped.
                if(row != null) DoCalcRowState(RowsController.GetRowState(row.Handle));
                if(prevRow != null) DoCalcRowState(RowsController.GetRowState(prevRow.Handle));
            } finally {
                EndPerformLayout();
            }
            UpdateFocusedCell();
        }
        protected virtual void OnEmptyGroupPanelTemplateChanged(DataTemplate dataTemplate, DataTemplate dataTemplate_2) {
            this.UpdateChildren();
        }
        protected virtual void OnShowHideChanged() { }

        /// <summary>
        /// Nothing is raised without a PreviewStatus handler or when the row has no preview
        /// content. Checking for content calls BuildPreview as a side effect.
        /// </summary>
        protected void RaisePreviewNewRowEvents(AgDataGridRow row, int newRow) {
            if (this.PreviewStatus == null)
                return;
            if (GetPreviewPresenter(row) != null)
            {
                PreviewStatus(this, CalculatePreviewEventArgs(row, newRow, true));
            }
        }
        protected void RaisePreviewOldRowEvents(AgDataGridRow row, int oldRow) {
            if (this.PreviewStatus == null)
                return;
            if (GetPreviewPresenter(row) != null)
            {
                PreviewStatus(this, CalculatePreviewEventArgs(row, oldRow, false));
            }
        }
        protected PreviewStatusEventArgs CalculatePreviewEventArgs(AgDataGridRow row, int rowHandle, bool opening) {
            return new PreviewStatusEventArgs(DataController, rowHandle, opening, GetPreviewPresenter(row));
        }
        /// <summary>
        /// Builds the row's preview before reading its content. Returns null when there is no row
        /// or no preview panel.
        /// </summary>
        UIElement GetPreviewPresenter(AgDataGridRow row) {
            if(row == null || row.PreviewPanel == null) return null;
            row.BuildPreview();
            return row.PreviewPanel.Content as UIElement;
        }
        protected virtual void PreviewLayout(AgDataGridRow oldRow) {
            if(oldRow != null) oldRow.HidePreview();
        }
        /// <summary>
        /// Both values are ignored: the current DataSource property is read inside
        /// ActivateDataSource.
        /// </summary>
        protected virtual void OnDataSourceChanged(object newValue, object oldValue) {
            this.ActivateDataSource(true);
        }
        public void MakeRowVisible(int handle) {
            new MakeRowVisibleCommand(this) { RowHandle = handle }.Execute();
        }
        public virtual double GetDataPanelWidth() {
            if(DataPanelClipper != null)
                return DataPanelClipper.ActualWidth;
            return 0;
        }
        /// <summary>
        /// Adds each visible column's actual width plus LinesWidth. Three columns of 100 with
        /// 1-pixel lines give 303.
        /// </summary>
        public double GetRowsWidth() {
            var result = 0.0;
            foreach(var column in this.VisibleColumns)
                result += column.ActualWidth + this.LinesWidth;
            return result;
        }
        /// <summary>
        /// Group rows stretch to at least the data panel width. With columns totalling 303 in a
        /// 400-wide panel they get 400.
        /// </summary>
        public double GetGroupRowsWidth() {
            var rowsWidth = GetRowsWidth();
            var dataPanelWidth = GetDataPanelWidth();
            if(rowsWidth < dataPanelWidth) rowsWidth = dataPanelWidth;
            return rowsWidth;
        }
        protected internal DataController DataController { get { return this.dataController; } }
        protected Grid Root { get { return this.root; } }
        public Panel HeadersPanel { get { return this.headersPanel; } }
        protected internal Panel TotalPanel { get { return this.totalPanel; } }
        protected internal Panel GroupPanel { get { return this.groupPanel; } }
        public Panel DataPanel { get { return this.dataPanel; } }
        public AgDataGridHeightMeasurerControl DataPanelClipper { get { return this.dataPanelClipper; } }
        public VerticalScrollController VerticalScrollController {
            get { return this.verticalScrollController; }
        }
        public HorizontalScrollController HorizontalScrollController {
            get { return this.horizontalScrollController; }
        }
        public virtual double DataPanelHeight {
            get {
                if(DataPanelClipper == null) return 0;
                return DataPanelClipper.ActualHeight;
            }
        }
        /// <summary>
        /// The border part is looked up on every read, and its width counts as 0 when the template
        /// has no such part.
        /// </summary>
        protected double GridBorderWidth {
            get {
                var border = GetTemplateChild(DATAGRID_elementLeftBorderName) as FrameworkElement;
                if(border == null) return 0.0;
                return border.ActualWidth;
            }
        }
        protected internal int MouseOverRowHandle {
            get { return mouseOverRowHandle; }
            set {
                if(mouseOverRowHandle == value) return;
                mouseOverRowHandle = value;
                OnMouseOverRowIndexChanged();
            }
        }
        /// <summary>
        /// Before the template is loaded it does nothing, and OnTemplateLoaded calls it again
        /// later. The body runs inside an update batch and the auto-generate lock, so clearing
        /// columns does not switch generation off. Focus moves to the row at visible index 0, and
        /// the children are rebuilt at the end only when updateChildren is true.
        /// </summary>
        void ActivateDataSource(bool updateChildren) {
            if(!IsTemplateLoaded) return;
            BeginUpdate();
            try {
                LockResetAutoGenerateColumns(true);
                // Ungrouping happens while the old source is still attached, so the sorted list is
                // emptied while its field names can still be found. CreateDataControllerSortInfo
                // throws for names it cannot find.
                if(DataSource == null && AutoGenerateColumns) {
                    foreach(var column in Columns)
                        UngroupBy(column);
                }
                // The collection-changed handler must be removed from the old source before it is
                // replaced, then added to the new one, so at most one source at a time triggers
                // Refresh.
                TryNotifyCollectionChangedRemove();
                DataController.DataSource = DataSource;
                TryNotifyCollectionChangedAdd();
                if(DataSource == null && AutoGenerateColumns) {
                    BeginRefresh();
                    foreach(var column in Columns)
                        UngroupBy(column);
                    Totals.Clear();
                    Columns.Clear();
                    EndRefresh();
                    RowsController.Reset();
                } else {
                    ResetVisibleColumns();
                }
                // Setting the property runs OnFocusedRowHandleChanged, which moves the
                // controller's focus as well.
                FocusedRowHandle = GetControllerRow(0);
            } finally {
                LockResetAutoGenerateColumns(false);
                EndCancelUpdate(updateChildren);
            }
        }

        /// <summary>
        /// Both helpers act only when the controller's current source implements
        /// INotifyCollectionChanged. Any other source is not observed for changes.
        /// </summary>
        void TryNotifyCollectionChangedRemove() {
            if (DataController.DataSource == null) return;
            INotifyCollectionChanged collectionChanged = DataController.DataSource as INotifyCollectionChanged;
            if (collectionChanged != null) {
                collectionChanged.CollectionChanged -= notify_CollectionChanged;
            }
        }
        void TryNotifyCollectionChangedAdd() {
            if (DataController.DataSource == null) return;
            INotifyCollectionChanged collectionChanged = DataController.DataSource as INotifyCollectionChanged;
            if (collectionChanged != null) {
                collectionChanged.CollectionChanged += notify_CollectionChanged;
            }
        }

        /// <summary>
        /// Every add, remove or reset in the source triggers a full Refresh, and Refresh is skipped
        /// while a refresh batch is open.
        /// </summary>
        void notify_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            Refresh();
        }

        /// <summary>
        /// Turns the sorted list into the controller's sort description, in list order, so grouped
        /// columns come first. Columns with SortOrder None are skipped. A field name the controller
        /// does not know throws an Exception naming it.
        /// </summary>
        private List<DevExpress.AgData.Helpers.DataColumnSortInfo> CreateDataControllerSortInfo() {
            var groupColumnSortInfo = new List<DataColumnSortInfo>();
            for(int i = 0; i < this.SortedColumnsCore.Count;i++ ) {
                if(this.SortedColumnsCore[i].SortOrder != ColumnSortOrder.None) {
                    var column = this.DataController.Columns[this.SortedColumnsCore[i].FieldName];
                    if(column != null) {
                        groupColumnSortInfo.Add(new DataColumnSortInfo(column, this.SortedColumnsCore[i].SortOrder));
                    } else throw new Exception(string.Format("The column name: '{0}' is invalid", this.SortedColumnsCore[i].FieldName));
                }
            }
            return groupColumnSortInfo;
        }
        /// <summary>
        /// Wrapping the refresh in an update batch defers the rebuild, so EndUpdate rebuilds the
        /// children once after the data has been re-read.
        /// </summary>
        protected virtual void DoDataControllerRefresh() {
            BeginUpdate();
            try { DataController.DoRefresh(); } finally { EndUpdate(); }
        }
        protected virtual void DoDataSourceChanging() {
            if(this.AutoGenerateColumns) {
                ClearAutoGeneratedColumns();
            }
        }
        /// <summary>
        /// Skipped before the template is loaded. Otherwise it rebuilds the controller's summary
        /// sort list inside a BeginUpdate/CancelUpdate pair on the controller.
        /// </summary>
        protected virtual void SynchronizeDataControllerOnAddGroupSummarySortInfos() {
            if (!IsTemplateLoaded) return;
            DataController.BeginUpdate();
            try {
                UpdateDataControllerSummarySortInfos();
            } finally {
                DataController.CancelUpdate();
            }
        }
        void UpdateDataControllerSummarySortInfos() {
            this.DataController.SummarySortInfos.Clear();
            foreach (AgDataGridGroupSummarySortInfo item in GroupSummarySortInfos) {
                SummarySortInfo summarySortInfo = CreateSummarySortInfo(item);
                DataController.SummarySortInfos.Add(summarySortInfo);
            }
        }
        /// <summary>
        /// The group column is located by its position among GroupedColumns. A field that is not
        /// grouped gives −1 from IndexOf.
        /// </summary>
        SummarySortInfo CreateSummarySortInfo(AgDataGridGroupSummarySortInfo item) {
            SummaryItem summaryItem = item.SummaryItem.SummaryItem;
            int groupColumnIndex = GroupedColumns.IndexOf(Columns[item.GroupColumnFieldName]);
            return new SummarySortInfo(summaryItem, groupColumnIndex, item.SortOrder);
        }

        protected virtual void SynchronizeDataControllerOnAddGroupSummaries() {
            SynchronizeDataController(DataController.GroupSummary, GroupSummaries);
        }

        protected virtual void SynchronizeDataControllerOnAddTotalSummaries() {
            SynchronizeDataController(DataController.TotalSummary, Totals);
        }
        /// <summary>
        /// Totals and group summaries both go through here on each refresh. With no columns,
        /// auto-generation is tried first so summary field names can resolve, and the controller's
        /// sort info is rebuilt with the current grouped column count.
        /// </summary>
        void SynchronizeDataController(SummaryItemCollection summaryItemCollection, ObservableCollection<AgDataGridSummaryItem> summaries) {
            if(!IsTemplateLoaded) return;
            DataController.BeginUpdate();
            try {
                // OnAutoGenerateColumnsChanged regenerates columns only when AutoGenerateColumns
                // is true, so an empty grid that does not auto-generate stays empty.
                if(Columns.Count == 0)
                    OnAutoGenerateColumnsChanged(false);
                CreateDataControllerSummaries(summaryItemCollection, summaries);
                // ClearAddRange receives the grouped column count with the sort list, which tells
                // the controller how many of its leading entries are groupings.
                DataController.SortInfo.ClearAddRange(GroupedColumnCount, CreateDataControllerSortInfo().ToArray());
            } finally {
                DataController.CancelUpdate();
            }
        }
        /// <summary>
        /// The controller's collection is cleared and refilled in the same order as the grid's
        /// list. GetGroupSummaryList depends on that order when it maps controller items back by
        /// index.
        /// </summary>
        void CreateDataControllerSummaries(SummaryItemCollection summaryItemCollection, ObservableCollection<AgDataGridSummaryItem> summaries) {
            summaryItemCollection.Clear();
            foreach(var gridSummary in summaries) {
                // A summary without a FieldName gets a null data column rather than a lookup.
                var dataColumn = gridSummary.FieldName != null ? this.DataController.Columns[gridSummary.FieldName] : null;
                var summaryItem = new SummaryItem(dataColumn, gridSummary.SummaryType);
                summaryItemCollection.Add(summaryItem);
                // The created item is stored back on the grid summary, so CreateSummarySortInfo
                // can reach it later.
                gridSummary.SummaryItem = summaryItem;
            }
        }
        protected virtual DataController CreateDataController() {
            return new DataController();
        }
        /// <summary>
        /// Visible rows are laid out again to move the hover highlight, and then
        /// MouseOverRowChanged reports the new handle.
        /// </summary>
        protected virtual void OnMouseOverRowIndexChanged() {
            RowsController.PerformVisibleElementsLayout();
            if(MouseOverRowChanged != null)
                MouseOverRowChanged(this, new MouseOverRowEventArgs(DataController, MouseOverRowHandle));
        }
        /// <summary>
        /// Activates without rebuilding, because OnApplyTemplate rebuilds the children itself once
        /// all parts are fetched.
        /// </summary>
        protected virtual void OnTemplateLoaded() {
            ActivateDataSource(false);
        }
        /// <summary>
        /// Runs once the control is in the tree: any pending edit is cancelled, layout runs with
        /// the real size, and previews are shown without animation, including the focused row's.
        /// </summary>
        protected virtual void OnLoaded() {
            isLoaded = true;
            CancelEdit();
            PerformLayout();
            UpdatePreviewRows();
            UpdateFocusedRowHeight();
        }
        /// <summary>
        /// IsTemplateLoaded is set before the parts are fetched, so the data source is activated
        /// first and the panels and scroll controllers are wired afterwards. The closing
        /// UpdateChildren builds all the visuals.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // This setter also activates the data source through OnTemplateLoaded.
            IsTemplateLoaded = true;
            CreateRoot();
            CreateHeadersPanel();
            CreateTotalPanel();
            CreateGroupPanel();
            CreateDataPanel();
            VerticalScrollController.Activate();
            HorizontalScrollController.Activate();
            CreateAutoFilterRow();
            UpdateChildren();
        }
        public AgDataGridAutoFilterRow AutoFilterRow { get; protected set; }
        public Button ClearAutoFilterButton { get; protected set; }
        const string DATAGRID_elementAutoFilterRow = "autoFilterRow";
        /// <summary>
        /// Both template parts are optional: the filter row gets this grid as owner, and the clear
        /// button clears every column's auto filter value.
        /// </summary>
        protected virtual void CreateAutoFilterRow() {
            AutoFilterRow = GetTemplateChild(DATAGRID_elementAutoFilterRow) as AgDataGridAutoFilterRow;
            if(AutoFilterRow != null)
                AutoFilterRow.Owner = this;
            ClearAutoFilterButton = GetTemplateChild(DATAGRID_elementClearAutoFilterButton) as Button;
            if(ClearAutoFilterButton != null)
                ClearAutoFilterButton.Click += ClearAutoFilterButton_Click;
        }
        void ClearAutoFilterButton_Click(object sender, RoutedEventArgs e) {
            ClearAutoFilter();
        }
        /// <summary>
        /// Sets each column's AutoFilterValue to null, whether or not that column is currently
        /// filtered.
        /// </summary>
        protected virtual void ClearAutoFilter() {
            foreach(AgDataGridColumn column in Columns)
                column.AutoFilterValue = null;
        }
        /// <summary>
        /// Any change in Columns switches auto-generation off unless it is locked and rebuilds the
        /// children. It then re-applies the sort and group settings the columns already carry, so
        /// columns that arrive pre-sorted or pre-grouped enter the sorted list.
        /// </summary>
        protected virtual void OnColumnsChanged() {
            this.ClearAutoGeneratedColumnsProperty();
            UpdateChildren();
            // Runs after the rebuild because it reads VisibleColumns and refreshes the data
            // controller.
            UpdateSortGroupList();
        }
        public virtual int RowCount { get { return DataController.VisibleRowCount; } }
        public int VisibleRowCount { get { return RowsController.GetVisibleRowCount(); } }
        /// <summary>
        /// An open edit is cancelled first, because the row elements are recreated. Each of these
        /// methods ends with a relayout.
        /// </summary>
        public void ExpandAll() {
            CancelEdit();
            DataController.ExpandAll();
            UpdateChildren();
            OnExpandCollapseRowsChanged();
        }
        public void CollapseAll() {
            CancelEdit();
            DataController.CollapseAll();
            UpdateChildren();
            OnExpandCollapseRowsChanged();
        }
        /// <summary>
        /// The visual group row, if one exists, updates its expand properties before the controller
        /// changes, so its expand state updates together with the data.
        /// </summary>
        public void ExpandGroupRow(int rowHandle) {
            CancelEdit();
            var row = GetGroupRowByHandle(rowHandle);
            if(row != null)
                row.SetExpandProperties(true, false);
            DataController.ExpandRow(rowHandle);
            OnExpandCollapseRowsChanged();
        }
        public void CollapseGroupRow(int rowHandle) {
            CancelEdit();
            var row = GetGroupRowByHandle(rowHandle);
            if(row != null)
                row.SetExpandProperties(false, false);
            DataController.CollapseRow(rowHandle);
            OnExpandCollapseRowsChanged();
        }
        public void ChangeRowExpanding(int rowHandle) {
            if(DataController.IsRowExpanded(rowHandle))
                CollapseGroupRow(rowHandle);
            else ExpandGroupRow(rowHandle);
        }
        protected virtual void OnExpandCollapseRowsChanged() {
            PerformLayout();
        }
        protected virtual void ResetVisibleColumns() {
            visibleColumns = null;
        }
        /// <summary>
        /// Every column, hidden or not, gets VisibleIndexCore equal to its position in Columns.
        /// Visible columns are then sorted by ColumnVisibleIndexComparision. A column whose
        /// visibility just changed is inserted at its requested index, clamped to the list length.
        /// With [A, B] and C requesting 0 the result is [C, A, B]; a request of 5 becomes 2, giving
        /// [A, B, C].
        /// </summary>
        protected virtual void BuildVisibleColumns() {
            var result = new List<AgDataGridColumn>();
            int counter = 0;
            foreach(var column in Columns) {
                if(column.Visible && changedVisibilityColumn != column)
                    result.Add(column);
                // The counter also advances for hidden columns, so the core index reflects the
                // position in the collection, not among visible columns.
                column.VisibleIndexCore = counter++;
            }
            result.Sort(AgDataGridColumn.ColumnVisibleIndexComparision);
            // A changed column with a negative VisibleIndex is left out, so hiding a column
            // removes it from the list.
            if (changedVisibilityColumn != null && changedVisibilityColumn.VisibleIndex > -1) {
                if(changedVisibilityColumn.VisibleIndex > result.Count)
                    changedVisibilityColumn.VisibleIndex = result.Count;
                result.Insert(changedVisibilityColumn.VisibleIndex, changedVisibilityColumn);
            }
            visibleColumns = new ReadOnlyCollection<AgDataGridColumn>(result);
            SetFinalColumnsVisibilityIndex();
        }
        /// <summary>
        /// Runs right after the cache is set, so reading VisibleColumns here does not rebuild it.
        /// </summary>
        private void SetFinalColumnsVisibilityIndex() {
            var zIndex = 0;
            foreach(var column in VisibleColumns) {
                // Header z-indexes are 0, −1, −2 and so on, so each header draws above the header
                // to its right wherever they overlap.
                column.HeaderControl.SetZIndexProperties(-1 * zIndex);
                column.SetVisibilityProperties(column.Visible, zIndex);
                zIndex++;
            }
        }
        /// <summary>
        /// These getters cast directly. A missing part yields null, and a part of a different type
        /// throws InvalidCastException.
        /// </summary>
        protected virtual Grid GetRoot() {
            return (Grid)GetTemplateChild(DATAGRID_elementRootName);
        }
        protected internal virtual Panel GetHeadersPanel() {
            return (Panel)GetTemplateChild(DATAGRID_elementColumnHeadersName);
        }
        protected internal virtual Panel GetTotalPanel() {
            return (Panel)GetTemplateChild(DATAGRID_elementTotalPanelName);
        }
        protected internal virtual Panel GetGroupPanel() {
            return (Panel)GetTemplateChild(DATAGRID_elementGroupPanelName);
        }
        protected virtual Panel GetDataPanel() {
            return (Panel)GetTemplateChild(DATAGRID_elementCellsName);
        }
        protected virtual AgDataGridHeightMeasurerControl GetDataPanelClipper() {
            return (AgDataGridHeightMeasurerControl)GetTemplateChild(DATAGRID_elementCellsClipperName);
        }
        protected internal virtual ScrollBar GetVerticalScrollBar() {
            return (ScrollBar)GetTemplateChild(DATAGRID_elementVerticalScrollbarName);
        }
        protected internal virtual ScrollBar GetHorizontalScrollBar() {
            return (ScrollBar)GetTemplateChild(DATAGRID_elementHorizontalScrollbarName);
        }

        protected void CreateRoot() {
            this.root = GetRoot();
        }
        protected void CreateHeadersPanel() {
            this.headersPanel = GetHeadersPanel();
        }
        /// <summary>
        /// The separator hook is attached only when the total panel is an AgLineStackPanel.
        /// </summary>
        protected void CreateTotalPanel() {
            this.totalPanel = GetTotalPanel();
            var stackPanel = TotalPanel as AgLineStackPanel;
            if(stackPanel == null) return;
            stackPanel.ShowLine += TotalPanelShowLine;
        }
        /// <summary>
        /// A separator line is drawn at either end of the panel, or when either neighbouring total
        /// cell has non-empty text. Two adjacent empty total cells therefore get no line between
        /// them.
        /// </summary>
        void TotalPanelShowLine(object sender, ShowLineEventArgs e) {
            e.ShowLine = e.PrevContent == null || e.NextContent == null || FormatTotalCellValue(((ContentControl)e.NextContent).Content) != string.Empty || FormatTotalCellValue(((ContentControl)e.PrevContent).Content) != string.Empty;
        }
        protected virtual void CreateGroupPanel() {
            this.groupPanel = GetGroupPanel();
        }
        protected void BuildHeadersPanelControls() {
            if(HeadersPanel == null) return;
            CreateColumnHeadersBuilder().BuildElements();
        }
        protected void BuildTotalPanelControls() {
            if(TotalPanel == null) return;
            CreateTotalPanelBuilder().BuildElements();
        }

        PanelColumnHeadersBuilder CreateColumnHeadersBuilder() {
            return new PanelColumnHeadersBuilder(VisibleColumns, HeadersPanel);
        }
        PanelTotalBuilder CreateTotalPanelBuilder() {
            return new PanelTotalBuilder(VisibleColumns, TotalPanel);
        }
        PanelGroupColumnHeadersBuilder CreateGroupColumnHeadersBuilder() {
            return new PanelGroupColumnHeadersBuilder(GroupedColumns, GroupPanel);
        }
        /// <summary>
        /// The empty-panel placeholder is loaded only when no column is grouped and a template is
        /// set. Otherwise null is passed to the builder.
        /// </summary>
        void BuildGroupHeadersPanelControls() {
            if(GroupPanel == null) return;
            UIElement emptyElement = null;
            if(GroupedColumnCount == 0 && EmptyGroupPanelTemplate != null)
                emptyElement = EmptyGroupPanelTemplate.LoadContent() as UIElement;
            CreateGroupColumnHeadersBuilder().BuildElements(emptyElement);
        }
        /// <summary>
        /// Unlike the other parts, the clipper is dereferenced here to subscribe to SizeChanged, so
        /// the template must provide it. Each size change of the clipper relays out the grid.
        /// </summary>
        protected void CreateDataPanel() {
            this.dataPanel = GetDataPanel();
            this.dataPanelClipper = GetDataPanelClipper();
            this.dataPanelClipper.SizeChanged += (d, e) => {
                    PerformLayout();
                };
        }
        /// <summary>
        /// Returns at once inside an update batch or before the template is loaded. Its own
        /// BeginUpdate makes nested rebuilds requested by the steps below return early.
        /// CancelUpdate closes the batch without a second rebuild, and a single PerformLayout
        /// follows.
        /// </summary>
        protected virtual void UpdateChildren() {
            if(!CanUpdateChildren) return;
            // Rows are about to be recreated, so an open editor is discarded rather than
            // committed.
            this.CancelEdit();
            BeginUpdate();
            try {
                ResetVisibleColumns();
                this.RowsController.Reset();
                this.BuildHeadersPanelControls();
                this.BuildTotalPanelControls();
                this.BuildGroupHeadersPanelControls();
            } finally {
                // CancelUpdate only decrements the counter, which keeps this method from calling
                // itself again.
                CancelUpdate();
            }
            this.PerformLayout();
        }
        /// <summary>
        /// A sorted column keeps its SortIndex as position, and a column that is only grouped uses
        /// its GroupIndex. The grouping flag follows GroupIndex ≥ 0.
        /// </summary>
        void UpdateSortGroupList() {
            foreach(var column in Columns) {
                if(column.GroupIndex >= 0 || column.SortIndex >= 0)
                    SortGroupColumnPropertiesChanged(column, column.SortOrder, column.SortIndex >= 0 ? column.SortIndex : column.GroupIndex, column.GroupIndex >= 0);
            }
        }
        /// <summary>
        /// Lays out the header, total and group panels first, then the rows and scrollbars, which
        /// depend on the column widths from the first phase.
        /// </summary>
        protected internal virtual void PerformLayout() {
            PerformLayout(new Size(this.ActualWidth, this.ActualHeight));
            PerformRowsLayout();
        }
        /// <summary>
        /// The size argument is passed in but not read. When ColumnsAutoWidth is on, the header
        /// pass, including the auto-width calculator, runs again after the total panel.
        /// </summary>
        protected virtual void PerformLayout(Size finalSize) {
            if(!CanPerformLayout) return;
            BeginPeformLayout();
            try {
                PerformColumnHeadersLayout();
                PerformTotalLayout();
                // This second header pass only happens with ColumnsAutoWidth.
                if(ColumnsAutoWidth)
                    PerformColumnHeadersLayout();
                PerformGroupedHeadersLayout();
            } finally {
                this.CancelPerformLayout();
            }
        }
        /// <summary>
        /// Horizontal scrolling is set up before the rows, the vertical scrollbar after them
        /// because it depends on which rows are visible, and the focused cell last because it looks
        /// up the row elements just created.
        /// </summary>
        protected virtual void PerformRowsLayout() {
            if(!CanPerformLayout) return;
            BeginPeformLayout();
            try {
                this.HorizontalScrollController.PerformLayout();
                this.RowsController.PerformLayout();
                this.RowsController.PerformVisibleElementsLayout();
                if(AutoFilterRow != null) AutoFilterRow.PerformLayout();
                this.VerticalScrollController.PerformLayout();
                // Runs inside the layout batch, so the row animations it starts do not trigger
                // another layout.
                UpdateFocusedCell();
            } finally {
                this.CancelPerformLayout();
            }
        }
        protected virtual void PerformGroupedHeadersLayout() {
            if(GroupPanel != null)
                GroupPanel.InvalidateMeasureEx();
        }
        /// <summary>
        /// The auto-width calculator assigns widths before the panel is re-measured. Each header
        /// then refreshes its resize and filter state from the grid's Allow* flags.
        /// </summary>
        protected virtual void PerformColumnHeadersLayout() {
            if(this.HeadersPanel == null) return;
            if(ColumnsAutoWidth)
                new ColumnsAutoWidthCalculator(this).Perform();
            this.HeadersPanel.InvalidateMeasureEx();
            foreach(var column in this.VisibleColumns) {
                if(column.HeaderControl != null) {
                    column.UpdateAllowResizing();
                    column.UpdateAllowFiltering();
                    column.HeaderControl.UpdateFilterState();
                }
            }
        }
        /// <summary>
        /// Each total cell's Tag holds the text of its last content. Content is replaced only when
        /// the summary list's text differs, so unchanged totals keep their existing content.
        /// </summary>
        protected virtual void PerformTotalLayout() {
            if(this.TotalPanel == null) return;
            this.TotalPanel.InvalidateMeasureEx();
            foreach(var column in this.VisibleColumns) {
                var itemList = Totals.GetSummaryItemsList(column.FieldName);
                var str = FormatTotalCellValue(column.TotalCellControl.Tag);
                // Both sides go through FormatTotalCellValue, which turns null into an empty
                // string.
                if(FormatTotalCellValue(itemList) != str) {
                    column.TotalCellControl.Content = itemList;
                    column.TotalCellControl.Tag = FormatTotalCellValue(itemList);
                }
            }
        }
        private string FormatTotalCellValue(object value) {
            return value == null ? "" : value.ToString();
        }
        /// <summary>
        /// The data panel width minus one line thickness per visible column when vertical lines are
        /// shown. A width of 400 with four columns and 1-pixel lines gives 396.
        /// </summary>
        protected virtual double GetAutoColumnWidth() {
            return GetDataPanelWidth() - (ShowVerticalLines ? VisibleColumns.Count * VerticalLinesThickness : 0.0);
        }
        protected virtual bool NeedToShowVerticalScrollBar { get { return VisibleRowCount < RowCount; } }

        /// <summary>
        /// Non-zero only when the data panel exists and shows lines. The cast requires the data
        /// panel to be an AgLineStackPanel whenever it exists.
        /// </summary>
        public double LinesWidth {
            get {
                if(DataPanel == null) return 0;
                if(((AgLineStackPanel)DataPanel).ShowLines) return ((AgLineStackPanel)DataPanel).LinesWidth;
                return 0;
            }
        }

        /// <summary>
        /// The row losing focus and the row gaining it both animate their cells, so both redraw
        /// their focus look. Then the focused row and cell are stored.
        /// </summary>
        protected virtual void UpdateFocusedCell() {
            var row = GetFocusedRow();
            if(this.focusedRow != row && this.focusedRow != null) this.focusedRow.AnimateCells();
            if(row != null) row.AnimateCells();
            this.focusedRow = row;
            this.focusedCell = GetFocusedCell();
        }
        /// <summary>
        /// Indexing VisibleColumns here does not go out of range: GetFocusedRow returns null
        /// whenever FocusedColumnIndex is negative, including when no column is visible.
        /// </summary>
        AgDataGridCell GetFocusedCell() {
            var row = GetFocusedRow() as AgDataGridRow;
            if(row == null) return null;
            return row.GetCell(VisibleColumns[FocusedColumnIndex]);
        }
        /// <summary>
        /// Returns null for an invalid focused handle or when no column can be focused. Otherwise
        /// the handle is turned into a visible index and the row element is taken from the rows
        /// controller.
        /// </summary>
        AgDataGridRowBase GetFocusedRow() {
            if(!DataController.IsValidControllerRowHandle(FocusedRowHandle) || FocusedColumnIndex < 0) return null;
            int visibleIndex = DataController.GetVisibleIndex(FocusedRowHandle);
            return RowsController.GetVisibleRow(visibleIndex);
        }
        public event NewDataRowEventHandler NewDataRow;
        /// <summary>
        /// The template is applied before NewDataRow is raised, so handlers see and may change the
        /// final template.
        /// </summary>
        protected virtual AgDataGridRow CreateGridDataRowCore(int handle) {
            var result = new AgDataGridRow(handle, this);
            if(DataRowTemplate != null) result.Template = DataRowTemplate;
            if(NewDataRow != null)
                NewDataRow(this, new NewDataRowEventArgs(DataController, result));
            return result;
        }
        /// <summary>
        /// Line settings are copied onto each new data row from the grid's current property values.
        /// </summary>
        protected virtual AgDataGridRowBase CreateGridDataRow(int handle) {
            var result = CreateGridDataRowCore(handle);
            result.ShowVerticalLines = ShowVerticalLines;
            result.VerticalLinesBrush = RowVerticalLinesBrush;
            result.VerticalLinesThickness = VerticalLinesThickness;
            return result;
        }
        protected virtual AgDataGridRowBase CreateGridGroupRow(int handle) {
            return new AgDataGridGroupRow(handle, this, GetGroupDisplayText(handle), GetGroupSummaryList(handle));
        }
        /// <summary>
        /// Builds "text: value", where the text is the ToString() of the grid column grouped at
        /// this row's level and the value is the group row's value from the controller.
        /// </summary>
        public virtual object GetGroupDisplayText(int handle) {
            GroupRowInfo info = DataController.GroupInfo.GetGroupRowInfoByControllerRowHandle(handle);
            StringBuilder builder = new StringBuilder();
            builder.Append(this.Columns[DataController.SortInfo[info.Level].Column.Name].ToString());
            builder.Append(": ").Append(this.DataController.GetGroupRowValue(handle));
            return builder.ToString();
        }       
        public string SummaryItemTypeToString(SummaryItemType st) { return Enum.GetName(typeof(SummaryItemType), st); }

        /// <summary>
        /// Each summary value the controller computed for the group is matched to its grid summary
        /// by position in the controller's GroupSummary. This relies on
        /// CreateDataControllerSummaries having built both collections in the same order.
        /// </summary>
        public AgDataGridGroupSummaryItemList GetGroupSummaryList(int handle) {
            AgDataGridGroupSummaryItemList returnList = new AgDataGridGroupSummaryItemList();
            GroupRowInfo info = this.DataController.GroupInfo.GetGroupRowInfoByControllerRowHandle(handle);
            foreach(var kvp in (Dictionary<SummaryItem, object>)info.Summary) {
                // The casts to Collection<T> reach IndexOf and the indexer on the summary
                // collections.
                int ix = ((Collection<SummaryItem>)DataController.GroupSummary).IndexOf(kvp.Key);
                returnList.Add(new AgDataGridGroupSummaryItem(((Collection<AgDataGridSummaryItem>)GroupSummaries)[ix], kvp.Value, GetColumnHeaderContent(((Collection<AgDataGridSummaryItem>)GroupSummaries)[ix].FieldName)));
            }
            return returnList;
        }

        /// <summary>
        /// A string header is used as the caption. A header of any other type, or none, falls back
        /// to the field name.
        /// </summary>
        private string GetColumnHeaderContent(string fieldName) {
            var result = this.Columns[fieldName].HeaderContent as string;
            return result == null ? fieldName : result;
        }
        /// <summary>
        /// The controller decides whether a handle is a group row. Group rows get their caption and
        /// summaries when they are created.
        /// </summary>
        protected virtual FrameworkElement CreateGridRow(int controllerRow) {
            if(this.DataController.IsGroupRowHandle(controllerRow)) return CreateGridGroupRow(controllerRow);
            return CreateGridDataRow(controllerRow);
        }
        /// <summary>
        /// Every added item must derive from AgDataGridOwnedObject, or the foreach cast throws. A
        /// Reset carries no NewItems and is skipped.
        /// </summary>
        void SetOwningGrid(IList newElements) {
            if(newElements == null) return;
            foreach(AgDataGridOwnedObject item in newElements) {
                item.SetOwner(this);
            }
        }
        protected internal void OnColumnWidthChanged() {
            PerformLayout();
        }
        /// <summary>
        /// The changed column is remembered so the rebuild places it at its requested position.
        /// </summary>
        protected internal void OnColumnsVisibilityChanged(AgDataGridColumn changedColumn) {
            changedVisibilityColumn = changedColumn;
            UpdateChildren();
        }
        /// <summary>
        /// The scrollbar value is set before the rows controller's top row, so both point at the
        /// same visible index.
        /// </summary>
        public int TopRow {
            get { return this.RowsController.TopRowVisibleIndex; }
            set {
                this.VerticalScrollController.Value = value;
                this.RowsController.TopRowVisibleIndex = value;
            }
        }

        private static void OnShowHidePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if(DependencyPropertyExtension.IsHandlerSuspended(d, EmptyGroupPanelTemplateProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid != null) grid.OnShowHideChanged();
        }
        protected virtual void OnColumnCellStyleChanged(AgDataGridColumn column) {
            this.UpdateChildren();
        }
        protected virtual void OnColumnCellTemplateChanged(AgDataGridColumn column) {
            this.UpdateChildren();
        }
        private static void OnEmptyGroupPanelTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if(DependencyPropertyExtension.IsHandlerSuspended(d, EmptyGroupPanelTemplateProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid != null)
                grid.OnEmptyGroupPanelTemplateChanged((DataTemplate)e.NewValue, (DataTemplate)e.OldValue);
        }
        protected virtual void OnDragArrowsTemplateChanged() {
            dragArrows = null;
        }
        /// <summary>
        /// Every data row currently in the data panel shows its preview state without animation.
        /// Group rows are skipped.
        /// </summary>
        private void UpdatePreviewRows() {
            if (DataPanel == null) return;
            foreach (var item in DataPanel.Children) {
                var element = item as FrameworkElement;
                var row = element as AgDataGridRow;
                    if (row != null) {
                        row.ShowPreviewWithNoAnimation();
                    }
            }
        }
        protected virtual void UpdateFocusedRowHeight() {
            var row = GetDataRowByHandle(FocusedRowHandle);
            if(row != null)
                row.ShowPreviewWithNoAnimation();
        }
        protected override AutomationPeer OnCreateAutomationPeer() {
            return new AgFrameworkElementAutomationPeer(this);
        }
        /// <summary>
        /// No handler means deletion goes ahead. Otherwise the handler's Cancel decides.
        /// </summary>
        protected virtual bool RaiseRowDeleting(int listSourceRow) {
            if(this.RowDeleting == null) return true;
            RowDeletingEventArgs args = new RowDeletingEventArgs(listSourceRow);
            this.RowDeleting(this, args);
            return !args.Cancel;
        }
        protected virtual void RaiseRowDeleted(int listSourceRow) {
            if(this.RowDeleted == null) return;
            RowDeletedEventArgs args = new RowDeletedEventArgs(listSourceRow);
            this.RowDeleted(this, args);
        }
        /// <summary>
        /// The summary value comes from the handler's TotalValue, or null when no handler is
        /// attached.
        /// </summary>
        protected virtual object RaiseCustomSummary(object sender, CustomSummaryEventArgs summaryCalculateArgs) {
            if(CustomSummary == null) return null;
            CustomSummary(sender, summaryCalculateArgs);
            return summaryCalculateArgs.TotalValue;
        }
        /// <summary>
        /// With no handler every custom summary counts as existing, and a handler can report that
        /// it does not exist through Exists.
        /// </summary>
        protected virtual bool RaiseCustomSummaryExists(GroupRowInfo groupRow, SummaryItem summaryItem) {
            if(CustomSummaryExists == null) return true;
            CustomSummaryExistEventArgs args = new CustomSummaryExistEventArgs(groupRow, summaryItem.Key);
            CustomSummaryExists(this, args);
            return args.Exists;
        }
        /// <summary>
        /// No handler allows the edit. A handler that sets Cancel stops the controller from
        /// starting it.
        /// </summary>
        protected virtual bool RaiseRowEditing(int rowHandle, int listIndex, object rowObject) {
            if(RowEditing == null) return true;
            RowEditingEventArgs args = new RowEditingEventArgs(rowHandle, listIndex, rowObject);
            RowEditing(this, args);
            return !args.Cancel;
        }
        /// <summary>
        /// Keys are translated from data columns to grid columns by name. Values whose field has no
        /// grid column are dropped from the result.
        /// </summary>
        protected virtual Dictionary<AgDataGridColumn, object> ConvertSavedValues(Dictionary<DataColumn, object> savedValues) {
            var result = new Dictionary<AgDataGridColumn, object>(savedValues.Count);
            foreach(var item in savedValues) {
                var column = Columns[item.Key.Name];
                if(column != null) result.Add(column, item.Value);
            }
            return result;
        }
        protected virtual void RaiseRowEdited(int rowHandle, int listIndex, object rowObject, Dictionary<AgDataGridColumn, object> savedValues, bool cancel) {
            if(this.RowEdited == null) return;
            var args = new RowEditedEventArgs(rowHandle, listIndex, rowObject, savedValues, cancel);
            this.RowEdited(this, args);
        }
        protected virtual void RaiseSelectionChanged(SelectionChangedEventArgs e) {
            if(this.SelectionChanged == null) return;
            this.SelectionChanged(this, e);
        }
        /// <summary>
        /// The event carries both handles and both visible indexes. With no handler the change is
        /// allowed.
        /// </summary>
        private bool RaiseFocusedRowChanging(int oldControllerRow, int newControllerRow) {
            if(this.FocusedRowChanging == null) return true;
            FocusedRowChangingEventArgs args = new FocusedRowChangingEventArgs(this.DataController, oldControllerRow, newControllerRow, this.GetVisibleIndex(oldControllerRow), this.GetVisibleIndex(newControllerRow));
            this.FocusedRowChanging(this, args);
            return !args.Cancel;
        }
        protected virtual void RaiseFocusedRowChanged(int oldControllerRow, int newControllerRow) {
            if(this.FocusedRowChanged == null) return;
            this.FocusedRowChanged(this, new FocusedRowChangedEventArgs(DataController, oldControllerRow, newControllerRow,
                this.GetVisibleIndex(oldControllerRow), this.GetVisibleIndex(newControllerRow)));
        }
        public FrameworkElement CurrentEditor { get; set; }
        /// <summary>
        /// Returns false without a focused column, without the clipper part, or when editing is not
        /// allowed; it also returns false when the controller refuses to begin. Otherwise the cell
        /// is scrolled into view and its editor is switched to active.
        /// </summary>
        public bool BeginEdit() {
            if(FocusedColumn == null || DataPanelClipper == null || !CanStartEdit) return false;
            MakeColumnVisible(FocusedColumnIndex);
            MakeRowVisible(FocusedRowHandle);
            // The controller must accept the edit before the cell's editor changes mode. A refusal
            // returns false with no visual change.
            if(!DataController.BeginEdit()) return false;
            try {
                ((BaseEdit)FocusedCell.Content).EditMode = EditMode.InplaceActive;
            } catch {
            }
            // Registering for LayoutUpdated defers preparing and focusing the editor until it has
            // been laid out in its active mode.
            CurrentEditor = FocusedCell.Content as FrameworkElement;
            // PerformCurrentEditorLayout then captures the cell and row, so HideEditor can later
            // restore this exact cell.
            CurrentEditor.LayoutUpdated += CurrentEditor_LayoutUpdated;
            PerformCurrentEditorLayout();
            return true;
        }
        /// <summary>
        /// A one-shot handler. The first layout after editing starts prepares the editor, focuses
        /// it and unsubscribes itself. From then on, losing focus commits the edit through
        /// OnCurrentEditorIsFocusedChanged.
        /// </summary>
        internal void CurrentEditor_LayoutUpdated(object sender, EventArgs e) {
            if(CurrentEditor == null) return;
            FocusedColumn.PrepareEditor(CurrentEditor, FocusedCell);
            var control = CurrentEditor as Control;
            if(control != null) control.Focus();
            // Unsubscribing here keeps the preparation from running on every later layout pass.
            CurrentEditor.LayoutUpdated -= CurrentEditor_LayoutUpdated;
            ((BaseEdit)CurrentEditor).IsFocusedChanged += OnCurrentEditorIsFocusedChanged;
        }
        /// <summary>
        /// Only a change to unfocused commits the edit through EndEdit. Gaining focus is ignored.
        /// </summary>
        protected virtual void OnCurrentEditorIsFocusedChanged(object sender, EventArgs e) {
            if(!((BaseEdit)sender).IsFocused)
                EndEdit();
        }
        /// <summary>
        /// Requires a focused column, editing allowed by the controller, a column the user may
        /// edit, and a focus mode that shows the focused cell.
        /// </summary>
        protected bool CanStartEdit {
            get { return FocusedColumn != null && DataController.IsAllowEditing && FocusedColumn.CanUserEditing && FocusedCellVisible; }
        }
        /// <summary>
        /// The cell and row state are captured while FocusedCell still points at the edited cell,
        /// so HideEditor restores that cell even if focus has moved on by then.
        /// </summary>
        protected void PerformCurrentEditorLayout() {
            if(!IsEditorShown || FocusedCell == null) return;
            cachedFocusedCell = FocusedCell;
            cachedFocusedRow = FocusedRow;
            cachedFocusedRow.UpdateCellState(cachedFocusedCell);
        }
        public bool IsEditorShown { get { return CurrentEditor != null; } }
        public AgDataGridRow GetDataRowByHandle(int handle) {
            return RowsController.GetVisibleRow(DataController.GetVisibleIndex(handle)) as AgDataGridRow;
        }
        public AgDataGridGroupRow GetGroupRowByHandle(int handle) {
            return RowsController.GetVisibleRow(DataController.GetVisibleIndex(handle)) as AgDataGridGroupRow;
        }
        /// <summary>
        /// Lays out only when an edit was actually committed.
        /// </summary>
        public void EndEdit() {
            if(EndEditCore())
                PerformLayout();
        }
        /// <summary>
        /// Returns false when no editor is open. Otherwise the cell's value is written with
        /// conversion, the editor is hidden and the controller ends the edit. A sorted column is
        /// then re-sorted so the row moves to its new place, and a column with a total triggers a
        /// full controller refresh.
        /// </summary>
        protected bool EndEditCore() {
            if(!IsEditorShown) return false;
            try {
                // The value comes from the cell's data context, which the editor is bound to,
                // rather than from the editor itself.
                object value = ((AgDataGridCellData)FocusedCell.DataContext).CellValue;
                DataController.SetRowValueWithConversion(DataController.Columns[FocusedColumn.FieldName], value);
            } catch {
            }
            HideEditor();
            DataController.EndEdit();
            if(FocusedCell != null) FocusedCell.UpdateContent();
            // The column is re-applied at its current order and position, which runs a controller
            // refresh so the edited row is re-sorted.
            if(FocusedColumn.SortIndex >= 0)
                SortBy(FocusedColumn, FocusedColumn.SortOrder, FocusedColumn.SortIndex);
            // Summaries are recalculated only when the edited field has a total, because that
            // requires a full refresh.
            bool hasTotal = false;
            foreach(var total in Totals) {
                if(total.FieldName == FocusedColumn.FieldName)
                    hasTotal = true;
            }
            if(hasTotal) DoDataControllerRefresh();
            return true;
        }
        /// <summary>
        /// Called before many rebuilds and layouts. With no editor open it still tells the
        /// controller to cancel, and HideEditor moves keyboard focus to the grid.
        /// </summary>
        public void CancelEdit() {
            DataController.CancelEdit();
            HideEditor();
        }
        /// <summary>
        /// The column is told first while the editor is still active. The grid then takes focus,
        /// the cell content returns to display mode, and the editor is switched off and its
        /// handlers removed. Last, the cached cell's state is recalculated and the cache cleared.
        /// </summary>
        protected void HideEditor() {
            if(CurrentEditor != null && cachedFocusedCell != null)
                cachedFocusedCell.Column.BeforeHidingEditor(CurrentEditor);
            // Focus() runs on every call, so every CancelEdit, and through it every
            // UpdateChildren, moves keyboard focus to the grid.
            Focus();
            if(cachedFocusedCell != null) cachedFocusedCell.UpdateContent(false);
            if(CurrentEditor != null) {
                ((BaseEdit)CurrentEditor).EditMode = EditMode.InplaceInactive;
                CurrentEditor.LayoutUpdated -= CurrentEditor_LayoutUpdated;
                ((BaseEdit)CurrentEditor).IsFocusedChanged -= OnCurrentEditorIsFocusedChanged;
            }
            CurrentEditor = null;
            // The cache is filled only by PerformCurrentEditorLayout, so with no edit in progress
            // the state update is skipped.
            if(cachedFocusedCell != null) {
                cachedFocusedRow.UpdateCellState(cachedFocusedCell);
                cachedFocusedCell = null;
                cachedFocusedRow = null;
            }
        }
        public void DeleteRow() {
            DeleteRowCore(FocusedRowHandle);
        }
        public void DeleteRow(int visibleRowIndex) {
            DeleteRowCore(GetRowHandleByVisibleIndex(visibleRowIndex));
        }
        /// <summary>
        /// The visible index is checked before deleting. If the last row is deleted while the view
        /// is scrolled, the top row moves up one: with 50 rows, deleting index 49 at TopRow 40
        /// leaves TopRow at 39.
        /// </summary>
        protected void DeleteRowCore(int rowHandle) {
            bool isLastRow = GetVisibleIndex(rowHandle) == RowCount - 1;
            DataController.DeleteRow(rowHandle);
            if(isLastRow && TopRow > 0)
                TopRow -= 1;
        }
        /// <summary>
        /// Preview animation is blocked while a key is held, so repeated navigation does not
        /// animate every row it passes. The key then goes to whichever keyboard service is
        /// registered.
        /// </summary>
        protected virtual void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            IsPreviewAnimationBlocked = true;
            var args = new DevExpress.Data.KeyEventArgs(e);
            var service = (IKeyboardHandlerService)GetService(typeof(IKeyboardHandlerService));
            if(service != null) service.OnKeyDown(args);
        }
        /// <summary>
        /// Releasing the key ends the block and plays the focused row's preview once, before the
        /// key-up is passed to the service.
        /// </summary>
        protected virtual void OnKeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            IsPreviewAnimationBlocked = false;
            DoPreviewAnimationOnKeyUp();
            var args = new DevExpress.Data.KeyEventArgs(e);
            var service = (IKeyboardHandlerService)GetService(typeof(IKeyboardHandlerService));
            if(service != null) service.OnKeyUp(args);
        }
        protected virtual void OnGotFocus(object sender, RoutedEventArgs e) { }
        protected virtual void OnLostFocus(object sender, RoutedEventArgs e) { }
        /// <summary>
        /// The wheel handler is registered only while the grid has a logical or visual parent, and
        /// removed otherwise. This is re-evaluated on each layout update.
        /// </summary>
        protected virtual void OnLayoutUpdated(object sender, EventArgs e) {
            if(Parent != null || VisualTreeHelper.GetParent(this) != null)
                MouseHelper.SetMouseWheelHandler(new MouseWheelEventHandler(OnMouseWheel));
            else
                MouseHelper.UnsetMouseWheelHandler(new MouseWheelEventHandler(OnMouseWheel));
        }
        protected int GetControllerRow(int visibleIndex) {
            return DataController.GetControllerRowHandle(visibleIndex);
        }
        protected void DoPreviewAnimationOnKeyUp() {
            if(FocusedRow != null) {
                DoCalcRowState(FocusedRow);
                RowsController.PerformVisibleElementsLayout();
                VerticalScrollController.PerformLayout();
            }
        }
        protected void DoCalcRowState(AgRowsControllerRowState row) {
            if(row == null) return;
            row.CalcRowState();
        }
        /// <summary>
        /// The wheel scrolls the grid only when the focused element is this grid or inside it. The
        /// coordinates are sent as 0, and only the delta and modifier keys count.
        /// </summary>
        protected virtual void OnMouseWheel(object sender, MouseWheelHandlerEventArgs args) {
            var focusedElement = FocusManager.GetFocusedElement() as DependencyObject;
            if(FrameworkElementExtensions.FindIsInParents(focusedElement, this)) {
                var mouseArgs = new DevExpress.Data.MouseEventArgs(LeftButtonPressed ? DevExpress.Data.MouseButtons.Left : DevExpress.Data.MouseButtons.None,
                    0, 0, 0, (int)args.Delta, KeyboardHelper.IsShiftPressed, KeyboardHelper.IsControlPressed);
                var service = (IMouseHandlerService)GetService(typeof(IMouseHandlerService));
                if(service != null) service.OnMouseWheel(mouseArgs);
            }
        }
        /// <summary>
        /// GetPosition(null) gives coordinates relative to the application's root rather than to
        /// the grid.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e) {
            Point position = e.GetPosition(null);
            var mouseArgs = new DevExpress.Data.MouseEventArgs(e.OriginalSource, LeftButtonPressed ? DevExpress.Data.MouseButtons.Left : DevExpress.Data.MouseButtons.None,
                0, (int)position.X, (int)position.Y, 0, KeyboardHelper.IsShiftPressed, KeyboardHelper.IsControlPressed);
            var service = (IMouseHandlerService)GetService(typeof(IMouseHandlerService));
            if(service != null) service.OnMouseMove(mouseArgs);
            base.OnMouseMove(e);
        }
        /// <summary>
        /// A press already handled by a child, such as an editor, is not passed on. Otherwise the
        /// mouse handler service gets it and the event is marked handled so parents do not act on
        /// it as well.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            if(e.Handled) return;
            Point position = e.GetPosition(null);
            LeftButtonPressed = true;
            var mouseArgs = new DevExpress.Data.MouseEventArgs(e.OriginalSource, LeftButtonPressed ? DevExpress.Data.MouseButtons.Left : DevExpress.Data.MouseButtons.None,
                0, (int)position.X, (int)position.Y, 0, KeyboardHelper.IsShiftPressed, KeyboardHelper.IsControlPressed);
            var service = (IMouseHandlerService)GetService(typeof(IMouseHandlerService));
            if(service != null) service.OnMouseDown(mouseArgs);
            // The event is marked handled before the base call.
            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }
        /// <summary>
        /// Only clears the flag. Releasing the button is not sent to the mouse handler service.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            LeftButtonPressed = false;
            base.OnMouseLeftButtonUp(e);
        }
        /// <summary>
        /// New summary items get this grid as owner before the controller refresh, so they can
        /// notify it of later edits.
        /// </summary>
        void GroupSummaries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            SetOwningGrid(e.NewItems);
            OnGroupSummariesCollectionChanged();
        }
        void OnGroupSummarySortInfosCollectionChanged() {
            DoDataControllerRefresh();
            UpdateChildren();
        }
        protected virtual void OnGroupSummariesCollectionChanged() {
            DoDataControllerRefresh();
            UpdateChildren();
        }
        protected void Totals_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            SetOwningGrid(e.NewItems);
            OnTotalCollectionChanged();
        }
        protected virtual void OnTotalCollectionChanged() {
            DoDataControllerRefresh();
        }
        protected virtual void OnChangeOddRowsAppearanceChanged() {
            UpdateChildren();
        }
        /// <summary>
        /// Runs before the collection changes, while the removed column is still present, so its
        /// sorting and grouping can be cleared from the sorted list. A Reset clears every column
        /// because all of them are about to go.
        /// </summary>
        protected virtual void OnColumnsBeforeCollectionChanged(object sender, AgDataGridObservableCollectionBeforeCollectionChangedEventArgs e) {
            switch(e.Action) {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    BeforeColumnDeletion((AgDataGridColumn)e.Item);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach(var column in Columns)
                        BeforeColumnDeletion(column);
                    break;
            }
        }
        /// <summary>
        /// Removes the column from sorting and grouping, which refreshes the controller, and
        /// forgets it as the last visibility change so BuildVisibleColumns does not reinsert it.
        /// </summary>
        protected virtual void BeforeColumnDeletion(AgDataGridColumn column) {
            SortGroupColumnPropertiesChanged(column, ColumnSortOrder.None, -1, true);
            if(column == changedVisibilityColumn)
                changedVisibilityColumn = null;
        }
        /// <summary>
        /// New columns get this grid as owner before OnColumnsChanged rebuilds and re-applies their
        /// sort settings.
        /// </summary>
        protected void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            SetOwningGrid(e.NewItems);
            OnColumnsChanged();
        }
        static void OnDataSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if(DependencyPropertyExtension.IsHandlerSuspended(d, DataSourceProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid == null) return;
            grid.OnDataSourceChanged(e.NewValue, e.OldValue);
        }

        private static void OnDataRowTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var grid = d as AgDataGrid;
            if (grid != null) grid.OnPreviewTemplateChanged();
        }
        private static void OnPreviewTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var grid = d as AgDataGrid;
            if(grid != null) grid.OnPreviewTemplateChanged();
        }
        /// <summary>
        /// Also used for RowVerticalLinesBrush. The change is ignored while either show-lines
        /// property's handler is suspended.
        /// </summary>
        private static void OnShowLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (DependencyPropertyExtension.IsHandlerSuspended(d, ShowHorizontalLinesProperty)
                || DependencyPropertyExtension.IsHandlerSuspended(d, ShowVerticalLinesProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid == null) return;
            grid.OnShowLinesChanged();
        }
        private static void OnLinesThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (DependencyPropertyExtension.IsHandlerSuspended(d, HorizontalLinesThicknessProperty)
                || DependencyPropertyExtension.IsHandlerSuspended(d, VerticalLinesThicknessProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid == null) return;
            grid.OnLinesThicknessChanged();
        }
        /// <summary>
        /// Only three of the nine cell style properties are checked for suspension. A suspended
        /// change to any of those three skips the rebuild for whichever property changed.
        /// </summary>
        private static void OnCellStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if(DependencyPropertyExtension.IsHandlerSuspended(d, CellStyleProperty)
                || DependencyPropertyExtension.IsHandlerSuspended(d, SelectedFocusedRowFocusedCellStyleProperty)
                || DependencyPropertyExtension.IsHandlerSuspended(d, SelectedFocusedRowCellStyleProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid == null) return;
            grid.OnCellStyleChanged();
        }


        private static void OnColumnHeaderStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (DependencyPropertyExtension.IsHandlerSuspended(d, ColumnHeaderStyleProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid == null) return;
            grid.OnColumnHeaderStyleChanged();
        }
        private static void OnDragArrowsTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if(DependencyPropertyExtension.IsHandlerSuspended(d, DragArrowsTemplateProperty))
                return;
            var grid = d as AgDataGrid;
            if(grid == null) return;
            grid.OnDragArrowsTemplateChanged();
        }

        public Style TotalCellStyle {
            get { return (Style)GetValue(TotalCellStyleProperty); }
            set { SetValue(TotalCellStyleProperty, value); }
        }
        /// <summary>
        /// One translate transform is shared by the data panel, the filter row, the headers and the
        /// totals, so they scroll together by value pixels. Any open edit is cancelled. The header
        /// and total panels must exist when this runs.
        /// </summary>
        public void UpdateHorizontalTransforms(double value) {
            var trans = new TranslateTransform() { X = -value };
            DataPanel.RenderTransform = trans;
            if (AutoFilterRow != null)
                AutoFilterRow.RenderTransform = trans;
            HeadersPanel.RenderTransform = trans;
            TotalPanel.RenderTransform = trans;
            CancelEdit();
        }
        /// <summary>
        /// FilterString is kept as the text form of the criteria, with an empty string for null.
        /// Then the columns and the controller are updated.
        /// </summary>
        void OnFilterCriteriaChanged() {
            FilterString = !object.ReferenceEquals(FilterCriteria, null) ? FilterCriteria.ToString() : string.Empty;
            FilterChanged();
        }
        /// <summary>
        /// Each column's auto filter value is set from its part of the criteria; a part that is not
        /// a BinaryOperator becomes null. The whole criteria then goes to the controller and the
        /// children are rebuilt.
        /// </summary>
        protected internal virtual void FilterChanged() {
            foreach (AgDataGridColumn column in Columns) {
                column.UpdateAutoFilterValue(this.FilterHelper.GetColumnFilterCriteria(column) as BinaryOperator);
            }
            DataController.FilterCriteria = FilterCriteria;
            UpdateChildren();
        }
        /// <summary>
        /// Stops the loop between the two properties. Setting FilterString to "[A] = 1" parses into
        /// FilterCriteria, which writes FilterCriteria.ToString() back into FilterString; this
        /// method then sees matching text and returns. Unparsable text goes through
        /// CriteriaOperator.TryParse.
        /// </summary>
        protected virtual void OnFilterStringChanged() {
            if (!object.ReferenceEquals(FilterCriteria, null) && FilterCriteria.ToString() == FilterString)
                return;
            FilterCriteria = CriteriaOperator.TryParse(FilterString);
        }
        Internal.PanelColumnElementsBuilderBase IAgDataGridRowOwner.CreateElementsBuilder(AgDataGridRow row, Panel cellsPanel) {
            return new Internal.PanelColumnCellsBuilder(row, VisibleColumns, cellsPanel);
        }
        int IAgDataGridRowOwner.GetLevel(int rowHandle) {
            return this.DataController.GetControllerRowLevel(rowHandle);
        }
        /// <summary>
        /// The ref argument is replaced with a new object holding the row object and the field
        /// value, so the caller's cached instance is not reused.
        /// </summary>
        AgDataGridCellData IAgDataGridRowOwner.GetCellValue(int rowHandle, string columnName, ref AgDataGridCellData cachedCellValue) {
            cachedCellValue = new AgDataGridCellData();
            cachedCellValue.RowValue = this.DataController.GetRowValue(rowHandle);
            cachedCellValue.CellValue = this.DataController.GetRowValue(rowHandle, columnName);
            return cachedCellValue;
        }
        object IAgDataGridRowOwner.GetRowDataContext(int rowHandle) {
            return DataController.GetRowValue(rowHandle);
        }
        bool IAgDataGridRowOwner.IsFocused(int rowHandle) {
            return FocusedRowHandle == rowHandle;
        }
        bool IAgDataGridRowOwner.IsMouseOver(int rowHandle) {
            return MouseOverRowHandle == rowHandle;
        }
        bool IAgDataGridRowOwner.IsRowExpanded(int rowHandle) {
            return DataController.IsRowExpanded(rowHandle);
        }
        void IAgDataGridRowOwner.ChangeExpandState(int rowHandle) {
            ChangeRowExpanding(rowHandle);
        }
        /// <summary>
        /// Without multi-select only the focused row counts as selected. With it, rows are selected
        /// only in row-select mode.
        /// </summary>
        bool IAgDataGridRowOwner.IsSelected(int rowHandle) {
            if(!IsMultiSelect) return rowHandle == FocusedRowHandle;
            return MultiSelectMode == SelectMode.RowSelect && Selection.IsSelected(rowHandle);
        }
        bool IAgDataGridRowOwner.IsSelected(int rowHandle, AgDataGridColumn column) {
            if(!IsMultiSelect) return rowHandle == FocusedRowHandle && column == FocusedColumn;
            return MultiSelectMode == SelectMode.CellSelect && Selection.IsSelected(column, rowHandle);
        }
        /// <summary>
        /// Needs a preview template, and then either all rows or just the focused one, depending on
        /// PreviewVisibility.
        /// </summary>
        bool IAgDataGridRowOwner.IsPreviewRow(int rowHandle) {
            return PreviewTemplate != null && (PreviewVisibility == DataPreviewVisibility.ForAllRows
                || (PreviewVisibility == DataPreviewVisibility.ForFocusedRow && rowHandle == FocusedRowHandle));
        }
        double IAgDataGridRowOwner.CalculatedRowWidth {
            get { return GetRowsWidth(); }
        }
        double IAgDataGridRowOwner.CalculatedGroupRowWidth {
            get { return GetGroupRowsWidth(); }
        }
        bool IAgDataGridRowOwner.ChangeOddRowsAppearance {
            get { return ChangeOddRowsAppearance; }
        }
        bool IAgDataGridRowOwner.IsPreviewAnimationBlocked {
            get { return IsPreviewAnimationBlocked; }
        }
        void IAgDataGridRowOwner.RaisePreviewNewRowEvents(AgDataGridRow row, int newRow) {
            RaisePreviewNewRowEvents(row, newRow);
        }
        void IAgDataGridRowOwner.RaisePreviewOldRowEvents(AgDataGridRow row, int oldRow) {
            RaisePreviewOldRowEvents(row, oldRow);
        }
        /// <summary>
        /// The header dropped on the group panel groups its column after the existing groups, with
        /// the work done inside AgVeil.DoWait.
        /// </summary>
        void IGroupPanelDropElementOwner.AcceptDragHeader(Internal.IDragableObject dragObject) {
            AgVeil.DoWait(() => {
                var headerControl = dragObject as AgDataGridColumnHeader;
                GroupBy(headerControl.Column);
            });
        }
        int IGroupPanelDropElementOwner.GroupedColumnCount {
            get { return GroupedColumnCount; }
        }
        double IGroupPanelDropElementOwner.DefaultGroupPanelWidth {
            get { return 200; }
        }
        FrameworkElement IGroupPanelDropElementOwner.DragArrows {
            get { return DragArrows; }
        }
        void IAgDataGridRowOwner.UpdateVerticalScrollBar() {
            VerticalScrollController.PerformLayout();
        }
        void IAgDataGridRowOwner.ApplyCellStyle(AgDataGridCell cell) {
            ApplyCellStyle(cell);
        }
        /// <summary>
        /// Styles are applied in order: grid CellStyle, the column's CellStyle, then the style for
        /// the cell's state. A state with no case here, such as a plain cell, gets only the first
        /// two. The resulting foreground is copied to the cell's editor, so the content must be a
        /// BaseEdit.
        /// </summary>
        protected virtual void ApplyCellStyle(AgDataGridCell cell) {
            StyleLoader.ApplyStyle(cell, CellStyle);
            StyleLoader.ApplyStyle(cell, cell.Column.CellStyle);
            AgDataGridCellState state = cell.State;
            switch(state) {
                case AgDataGridCellState.SelectedFocusedRow:
                    StyleLoader.ApplyStyle(cell, SelectedFocusedRowCellStyle);
                    break;
                case AgDataGridCellState.FocusedRow:
                    StyleLoader.ApplyStyle(cell, FocusedRowCellStyle);
                    break;
                case AgDataGridCellState.Focused:
                    StyleLoader.ApplyStyle(cell, FocusedCellStyle);
                    break;
                case AgDataGridCellState.SelectedFocused:
                    StyleLoader.ApplyStyle(cell, SelectedFocusedCellStyle);
                    break;
                case AgDataGridCellState.SelectedFocusedRowFocused:
                    StyleLoader.ApplyStyle(cell, SelectedFocusedRowFocusedCellStyle);
                    break;
                case AgDataGridCellState.FocusedRowFocused:
                    StyleLoader.ApplyStyle(cell, FocusedRowFocusedCellStyle);
                    break;
                case AgDataGridCellState.Edit:
                    StyleLoader.ApplyStyle(cell, EditCellStyle);
                    break;
                case AgDataGridCellState.Selected:
                    StyleLoader.ApplyStyle(cell, SelectedCellStyle);
                    break;
            }
            (cell.Content as BaseEdit).Foreground = cell.Foreground;
            // The visual state is named after the state enum value's text, so the template's state
            // names must match those values.
            VisualStateManager.GoToState(cell, state.ToString(), true);
        }
        bool IAgDataGridRowOwner.FocusedCellVisible {
            get { return FocusedCellVisible; }
        }
        bool IAgDataGridRowOwner.FocusedRowVisible {
            get { return FocusedRowVisible; }
        }
        bool IAgDataGridRowOwner.SelectedRowsVisible {
            get { return SelectedRowsVisible; }
        }
        bool IAgDataGridRowOwner.HotTrackRow {
            get { return HotTrackRow; }
        }
        private bool IsFirstColumn(AgDataGridColumn column) {
            if (VisibleColumns.Count == 0)
                return false;
            return VisibleColumns[0] == column;
        }
        private bool IsLastColumn(AgDataGridColumn column) {
            if (VisibleColumns.Count == 0)
                return false;
            return VisibleColumns[VisibleColumns.Count - 1] == column;
        }
        bool IAgDataGridColumnOwner.CanStartEdit { get { return CanStartEdit; } }
        void IAgDataGridColumnOwner.ChangeSortOnClick(AgDataGridColumn column) {
            ChangeSortOnClick(column);
        }
        int IAgDataGridColumnOwner.ColumnIndexOf(AgDataGridColumn column) { return Columns.IndexOf(column); }
        void IAgDataGridColumnOwner.OnColumnWidthChanged(AgDataGridColumn column) {
            this.OnColumnWidthChanged();
        }
        void IAgDataGridColumnOwner.OnColumnVisibilityChanged(AgDataGridColumn column) {
            this.OnColumnsVisibilityChanged(column);
        }
        bool IAgDataGridColumnOwner.IsInsideHeaderPanel(double x) {
            return IsInsideHeadersPanel(x);
        }
        protected virtual bool IsInsideHeadersPanel(double x) {
            var pos = new Point(x, 1);
            var convertedPos = HeadersPanel.TransformToVisual(this).Transform(pos);
            return convertedPos.IsIn(this);
        }
        /// <summary>
        /// The first visible column's header also covers the grid's left border. With auto width,
        /// the last one also covers the scrollbar, border and one line: 100 + 17 + 1 + 1 = 119 for
        /// a 17-pixel scrollbar and 1-pixel border and line.
        /// </summary>
        double IAgDataGridColumnOwner.GetColumnHeaderWidth(AgDataGridColumn column) {
            var result = column.ActualWidth;
            if(IsFirstColumn(column))
                result += GridBorderWidth;
            if(IsLastColumn(column) && ColumnsAutoWidth)
                result += VerticalScrollController.Width + GridBorderWidth + VerticalLinesThickness;
            return result;
        }
        /// <summary>
        /// Only the first visible column is indented, by one level per grouped column, to line up
        /// with the indented group rows.
        /// </summary>
        double IAgDataGridColumnOwner.ColumnIndent(AgDataGridColumn column) {
            if(column != VisibleColumns[0]) return 0.0;
            return GroupedColumnCount * AgDataGrid.DefaultLevelIndent;
        }
        /// <summary>
        /// Ungrouping and moving the column happen inside one update batch, so the grid rebuilds
        /// once at EndUpdate.
        /// </summary>
        void IAgDataGridColumnOwner.Ungroup(AgDataGridColumn column, int newVisibleIndex) {
            BeginUpdate();
            try {
                column.GroupIndex = -1;
                column.VisibleIndex = newVisibleIndex;
            } finally {
                EndUpdate();
            }
        }
        /// <summary>
        /// With auto width the calculator resizes the column and adjusts the others, and the width
        /// is truncated to whole pixels. Otherwise only this column's width changes.
        /// </summary>
        void IAgDataGridColumnOwner.ChangeColumnWidthOnResize(AgDataGridColumn column, double newWidth) {
            if(ColumnsAutoWidth)
                new ColumnsAutoWidthCalculator(this).ResizeColumn(column.VisibleIndex, (int)newWidth);
            else
                column.Width = newWidth;
        }
        void IAgDataGridColumnOwner.OnColumnCellStyleChanged(AgDataGridColumn column) {
            OnColumnCellStyleChanged(column);
        }
        void IAgDataGridColumnOwner.OnColumnCellTemplateChanged(AgDataGridColumn column) {
            OnColumnCellTemplateChanged(column);
        }
        List<SummaryItemType> IAgDataGridColumnOwner.GetTotalList(string fieldName) {
            return Totals.GetSummaryItemTypesList(fieldName);
        }
        void IAgDataGridColumnOwner.SetTotalList(string FieldName, List<SummaryItemType> value) {
            Totals.SetSummaryList(FieldName, value);
        }
        List<SummaryItemType> IAgDataGridColumnOwner.GetSummaryList(string fieldName) {
            return GroupSummaries.GetSummaryItemTypesList(fieldName);
        }
        void IAgDataGridColumnOwner.SetSummaryList(string FieldName, List<SummaryItemType> value) {
            GroupSummaries.SetSummaryList(FieldName, value);
        }
        /// <summary>
        /// Pressed and MouseOver have their own styles. Every other state falls back to
        /// ColumnHeaderStyle.
        /// </summary>
        Style IAgDataGridColumnOwner.GetColumnHeaderStyle(AgDataGridColumnHeaderState state) {
            switch(state) {
                case AgDataGridColumnHeaderState.MouseOver:
                    return MouseOverColumnHeaderStyle;
                case AgDataGridColumnHeaderState.Pressed:
                    return PressedColumnHeaderStyle;
                default:
                    return ColumnHeaderStyle;
            }
        }
        FrameworkElement IAgDataGridColumnOwner.DragArrows {
            get { return DragArrows; }
        }
        bool IAgDataGridColumnOwner.IsSortingAllowed(AgDataGridColumn column) {
            return DataController.IsAllowSorting(column.FieldName);
        }
        /// <summary>
        /// An open edit is committed first, then the row and column are focused and editing starts.
        /// The initial value is written only when editing actually began, and false is returned
        /// otherwise.
        /// </summary>
        bool IAgDataGridColumnOwner.ActivateEditor(AgDataGridColumn column, int rowHandle, object initialEditValue) {
            if (IsEditorShown) EndEdit();
            FocusedRowHandle = rowHandle;
            FocusedColumnIndex = column.VisibleIndex;
            if(!BeginEdit()) return false;
            ((BaseEdit)CurrentEditor).EditValue = initialEditValue;
            return true;
        }
        void IAgDataGridColumnOwner.FilterChanged() {
            FilterChanged();
        }
        void IAgDataGridColumnOwner.FieldNameChanged() {
            this.DataController.DoRefresh();
            UpdateChildren();
        }
        void IAgDataGridColumnOwner.EditSettingsChanged() {
            UpdateChildren();
        }
        /// <summary>
        /// Returns null when the field name matches no data column, so callers must expect an
        /// unknown type.
        /// </summary>
        Type IAgDataGridColumnOwner.GetColumnDataType(AgDataGridColumn column) {
            if(DataController.Columns[column.FieldName] == null) return null;
            return DataController.Columns[column.FieldName].Type;
        }
        DevExpress.AgEditors.InplaceEditHorizontalContentAlignment IAgDataGridColumnOwner.GetColumnDefaultHorizontalContentAlignment(AgDataGridColumn column) {
            if(!DefaultColumnAlignmentHelper.IsColumnFarAlignedByDefault(((IAgDataGridColumnOwner)this).GetColumnDataType(column)))
                return DevExpress.AgEditors.InplaceEditHorizontalContentAlignment.Near;
            return DevExpress.AgEditors.InplaceEditHorizontalContentAlignment.Far;
        }
        void IAgDataGridSummaryOwner.OnSummaryItemChanged() {
            OnTotalCollectionChanged();
        }
        void IDataControllerVisualClient.OnDataSourceChanging() {
            DoDataSourceChanging();
        }
        void IDataControllerVisualClient.UpdateLayout() {
            PerformLayout();
        }
        /// <summary>
        /// Before every controller refresh the totals, group summaries and summary sort infos are
        /// pushed into the controller in this order, so the refresh computes them from the grid's
        /// current definitions.
        /// </summary>
        void IDataControllerVisualClient.OnBeforeRefresh() {
            SynchronizeDataControllerOnAddTotalSummaries();
            SynchronizeDataControllerOnAddGroupSummaries();
            SynchronizeDataControllerOnAddGroupSummarySortInfos();
        }
        bool IDataControllerVisualClient.RowDeleting(int listSourceRow) { return OnRowDeleting(listSourceRow); }
        void IDataControllerVisualClient.RowDeleted(int listSourceRow) { OnRowDeleted(listSourceRow); }
        object IDataControllerVisualClient.CalcCustomSummary(object sender, CustomSummaryEventArgs summaryCalculateArgs) { return RaiseCustomSummary(sender ?? this, summaryCalculateArgs); }
        bool IDataControllerVisualClient.IsCustomSummaryExists(GroupRowInfo groupRow, SummaryItem summaryItem) { return RaiseCustomSummaryExists(groupRow, summaryItem); }
        bool IDataControllerVisualClient.RowEditing(int controllerRow) { return RaiseRowEditing(controllerRow, DataController.GetListSourceRowIndex(controllerRow), DataController.GetRowValue(controllerRow)); }
        void IDataControllerVisualClient.RowEdited(int controllerRow, Dictionary<DataColumn, object> savedValues, bool cancel) { RaiseRowEdited(controllerRow, DataController.GetListSourceRowIndex(controllerRow), DataController.GetRowValue(controllerRow), ConvertSavedValues(savedValues), cancel); }
        void IDataControllerVisualClient.SelectionChanged(SelectionChangedEventArgs e) { Selection.OnSelectionChanged(e); }
        /// <summary>
        /// The controller asks before moving focus, and a FocusedRowChanging handler can veto the
        /// move.
        /// </summary>
        bool IDataControllerVisualClient.FocusedRowChanging(int oldControllerRow, int newControllerRow) {
            return RaiseFocusedRowChanging(oldControllerRow, newControllerRow);
        }
        /// <summary>
        /// When the controller moves focus by itself, the property is updated so both agree, and
        /// only then is FocusedRowChanged raised.
        /// </summary>
        void IDataControllerVisualClient.FocusedRowChanged(int oldControllerRow, int newControllerRow) {
            if (newControllerRow != this.FocusedRowHandle)
                this.FocusedRowHandle = newControllerRow;
            RaiseFocusedRowChanged(oldControllerRow, newControllerRow);
        }

        bool IScrollOnDragging.IsInScrollArea(System.Windows.Point position) {
            return IsInScrollArea(position);
        }
        /// <summary>
        /// Finds the header panel's origin in root coordinates and subtracts its horizontal render
        /// translation, so the scroll zones stay at the visible edges of the grid while the headers
        /// scroll. For a header origin of 0 with no translation, a pointer at x = 5 in the left
        /// zone gives offset 10 − 1 − 5 = 4 and ScrollDelta −8. Returns true only when a step was
        /// set.
        /// </summary>
        protected virtual bool IsInScrollArea(Point position) {
            if(HeadersPanel == null) return false;
            var rootPosition = new Point();
            var rootActualOffset = new Point();
            if(Root != null) {
                rootPosition = PointExtensions.ToRootVisual(rootPosition, HeadersPanel);
                rootActualOffset = HeadersPanel.RenderTransform.Transform(rootPosition);
                // Only the translation part of the transform is kept: the transformed point minus
                // the untransformed one.
                rootActualOffset.X -= rootPosition.X;
            }
            // Both zones span the header panel's height. The right zone's position comes from the
            // grid's ActualWidth, not the header panel's width.
            var leftArea = new Rect(rootPosition.X - rootActualOffset.X + ScrollAreaOffset - ScrollAreaWidth, rootPosition.Y, ScrollAreaWidth, HeadersPanel.ActualHeight);
            var rigthArea = new Rect(rootPosition.X - rootActualOffset.X + ActualWidth - ScrollAreaOffset,
                rootPosition.Y, ScrollAreaWidth, HeadersPanel.ActualHeight);
            // Reset on every call, so leaving both zones stops the drag scrolling.
            ScrollDelta = 0;
            if(leftArea.Contains(position))
                ScrollDelta = -GetScrollDelta(leftArea.Right - 1 - position.X);
            if(rigthArea.Contains(position))
                ScrollDelta = GetScrollDelta(position.X - rigthArea.Left);
            return ScrollDelta != 0;
        }
        void IScrollOnDragging.DoScroll() {
            this.HorizontalScrollController.Value += ScrollDelta;
        }

        /// <summary>
        /// The step grows by ScrollFactor for every started 6 pixels into the zone, starting at one
        /// factor: an offset of 0 gives 4, 4 gives 8, and 13 gives (3 + 1) × 4 = 16.
        /// </summary>
        protected double GetScrollDelta(double offsetFromScrollAreaBound) {
            return (Math.Ceiling(offsetFromScrollAreaBound / 6) + 1) * ScrollFactor;
        }

        object IColumnsAutoWidth.CalculatorData { get; set; }
        int IColumnsAutoWidth.Width { get { return (int)GetAutoColumnWidth(); } }
        int IColumnsAutoWidth.ColumnCount { get { return VisibleColumns.Count; } }
        IColumnAutoWidth IColumnsAutoWidth.GetColumn(int index) { return VisibleColumns[index]; }
        /// <summary>
        /// Widths are set inside one layout batch. Each Width change would otherwise lay out the
        /// grid through OnColumnWidthChanged, so only EndPerformLayout lays out, once.
        /// </summary>
        void IColumnsAutoWidth.SetColumnsWidthOnResize(Dictionary<IColumnAutoWidth, double> newColumnsWidth) {
            if(newColumnsWidth.Count == 0) return;
            BeginPeformLayout();
            try {
                foreach(AgDataGridColumn column in newColumnsWidth.Keys) {
                    column.Width = newColumnsWidth[column];
                }
            } finally {
                this.EndPerformLayout();
            }
        }

        public double GetRowHeight(int visibleIndex) {
            return this.RowsController.GetRowHeight(visibleIndex);
        }
        public int LastVisibleElementIndex { get { return this.RowsController.LastVisibleElementIndex; } }

        AgDataGridHeightMeasurerControl IRowsControllerOwner.HeightMeasurerControl { get { return this.DataPanelClipper; } }
        Panel IRowsControllerOwner.DataPanel { get { return this.DataPanel; } }
        public AgDataGridRowBase CreateVisibleRow(int handle) {
            return this.CreateGridRow(handle) as AgDataGridRowBase;
        }
        public double PanelWidth { get { return this.GetRowsWidth(); } }
        int IRowsControllerOwner.GetVisibleIndexByHandle(int handle) {
            return DataController.GetVisibleIndex(handle);
        }
        /// <summary>
        /// Any negative handle is treated as a group row, and zero and positive handles as data
        /// rows.
        /// </summary>
        public AgDataGridRowType GetRowType(int handle) {
            if(handle < 0) return AgDataGridRowType.Group;
            return AgDataGridRowType.Data;
        }
        /// <summary>
        /// Selection takes precedence: a row that is both selected and focused reports Selected.
        /// </summary>
        public AgDataGridRowState GetState(int handle) {
            if(Selection.IsSelected(handle)) return AgDataGridRowState.Selected;
            if(this.FocusedRowHandle == handle) return AgDataGridRowState.Focused;
            return AgDataGridRowState.Normal;
        }
        public List<object> GetFilterItems(string ColumnName) { return DataController.GetFilteredItems(ColumnName); }
        /// <summary>
        /// Without multi-select the count is 1 whenever the focused handle differs from the "no
        /// row" value, and 0 otherwise.
        /// </summary>
        public virtual int SelectedRowsCount {
            get {
                if(IsMultiSelect) return Selection.SelectedRowsCount;
                if(FocusedRowHandle == InvalidControllerRowHandle) return 0;
                return 1;
            }
        }
        public virtual int[] GetSelectedRows() {
            if(!IsMultiSelect) {
                if(FocusedRowHandle == InvalidControllerRowHandle) return new int[0];
                return new int[] { FocusedRowHandle };
            }
            return Selection.GetSelectedRows();
        }
        /// <summary>
        /// Collects a cell for every selected column of every selected row. Each row's columns are
        /// looked up by the row's visible index.
        /// </summary>
        public virtual GridCell[] GetSelectedCells() {
            var selectedCells = new List<GridCell>();
            var rowHandles = Selection.GetSelectedRows();
            foreach(var item in rowHandles) {
                var columns = GetSelectedCells(item);
                foreach(var column in columns) {
                    selectedCells.Add(new GridCell(item, column));
                }
            }
            return selectedCells.ToArray();
        }
        public virtual AgDataGridColumn[] GetSelectedCells(int rowHandle) {
            return Selection.GetSelectedColumns(GetVisibleIndex(rowHandle));
        }
    }
}
