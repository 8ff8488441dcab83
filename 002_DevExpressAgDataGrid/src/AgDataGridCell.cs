/*
 * Displays one field of one grid row as a templated cell. The value comes from the row owner,
 * looked up by the row handle and the column's field name, and becomes the cell's DataContext. The
 * column creates the display element and prepares it, and the row owner applies styling whenever
 * the cell state changes. Changing RowHandle refreshes the data, while the content element is kept
 * and rebuilt only when it is missing or a reload is requested.
 */
namespace DevExpress.AgDataGrid {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using DevExpress.AgData;
    using DevExpress.AgCore;
    using System.Windows.Browser;
    using DevExpress.AgEditors;
    using DevExpress.AgDataGrid.UIAutomation;

    [TemplatePart(Name = ContentName, Type = typeof(ContentControl))]
    [TemplatePart(Name = RootElementName, Type = typeof(Grid))]
    public class AgDataGridCell : AgColumnCellBase {
        const string ContentName = "ContentElement";
        const string RootElementName = "RootElement";
        /// <summary>
        /// Passed by reference to GetCellValue, so the owner can replace the object kept here
        /// between lookups.
        /// </summary>
        AgDataGridCellData cachedValue;
        public TextWrapping TextWrapping { get; set; }
        public AgDataGridCell(AgDataGridColumn column, IAgDataGridRowOwner rowOwner, int rowHandle)
            : base(column) {
            this.DefaultStyleKey = typeof(AgDataGridCell);
            // Both fields must be set before UpdateContent runs, since Value reads RowOwner and
            // RowHandle.
            this.rowOwner = rowOwner;
            this.rowHandle = rowHandle;
            UpdateContent();
            SetStyle();
        }
        #region Value
        int rowHandle;
        public int RowHandle {
            get { return rowHandle; }
            set {
                // Assigning the same handle does nothing; otherwise the new row's value is pushed
                // into DataContext.
                if(RowHandle == value)
                    return;
                rowHandle = value;
                OnChangeRowHandle();
            }
        }
        void OnChangeRowHandle() {
            UpdateContent();
        }
        public AgDataGridCellData Value {
            get {
                return RowOwner.GetCellValue(RowHandle, Column.FieldName, ref cachedValue);
            }
        }
        #endregion
        #region Layout
        protected int Level {
            get { return RowOwner.GetLevel(RowHandle); }
        }
        protected double Indent {
            get {
                // Only the first visible column is indented, by 19 per level: level 2 gives 38,
                // and every other column gets 0.
                if(Column.VisibleIndex != 0) return 0.0;
                return Level * 19.0;
            }
        }
        #endregion
        #region General layout
        IAgDataGridRowOwner rowOwner;
        protected IAgDataGridRowOwner RowOwner {
            get { return rowOwner; }
        }
        Grid rootElement;
        protected Grid RootElement {
            get { return rootElement; }
        }
        public Rect Bounds {
            get {
                // Without a UIElement parent there is no reference frame, so an empty rect is
                // returned.
                UIElement root = Parent as UIElement;
                if(root == null) return Rect.Empty;
                // Width and Height are taken as a size added to the offset.
                return new Rect(TransformToVisual(root).Transform(new Point(0, 0)), new Size(Width, Height));
            }
        }
        public void UpdateContent() {
            UpdateContent(false);
        }
        public void UpdateContent(bool reloadContent) {
            DataContext = Value;
            try {
                // Content is built once from the column editor, and later calls only swap
                // DataContext unless reloadContent is true. If loading throws, the previous
                // Content stays and the display element is still prepared.
                if(Content == null || reloadContent)
                    Content = LoadContent();
            }
            catch {
            }
            PrepareDisplayElement();
        }
        protected virtual FrameworkElement LoadContent() {
            return Column.CreateEdit();
        }
        #endregion
        AgDataGridCellState state;
        #region Style
        protected void SetStyle() {
            Column.PrepareCell(this);
        }
        protected override double ColumnWidth {
            get {
                double res = base.ColumnWidth;
                // The indent is taken out of the column width so the cell plus its indent fit the
                // column, e.g. 150 wide at level 2 leaves 112.
                return res - Indent;
            }
        }
        #endregion
        #region State
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // While the grid shows an editor, the template parts are not picked up and no style is
            // applied, so RootElement can stay null.
            if(Column.Owner.IsEditorShown)
                return;
            CreateRootElement();
            ApplyStyle();
            PrepareDisplayElement();
        }
        void PrepareDisplayElement() {
            if(Content != null) Column.OnPrepareCellDisplayElement(this, Content as FrameworkElement);
        }
        protected virtual void CreateRootElement() {
            rootElement = GetRootElement();
        }
        protected virtual Grid GetRootElement() {
            return (Grid)GetTemplateChild(RootElementName);
        }
        public virtual ContentControl ContentControl {
            get { return GetTemplateChild(ContentName) as ContentControl; }
        }
        public AgDataGridCellState State {
            get { return state; }
            set {
                if(State == value)
                    return;
                // Each real state change re-runs the owner's cell styling and the display
                // preparation.
                state = value;
                ApplyStyle();
            }
        }
        #endregion
        protected virtual void ApplyStyle() {
            if(Column == null)
                return;
            RowOwner.ApplyCellStyle(this);
            DoPrepareDisplayElement();
        }
        protected void DoPrepareDisplayElement() {
            // Unlike PrepareDisplayElement, this skips preparation while an editor is shown and
            // requires a FrameworkElement.
            if (Content is FrameworkElement && !Column.Owner.IsEditorShown)
                Column.OnPrepareCellDisplayElement(this, Content as FrameworkElement);
        }
    }

    /// <summary>
    /// Pair of the whole row object and this cell's field value, used as the cell's DataContext.
    /// </summary>
    public class AgDataGridCellData  {
        public object RowValue { get; set; }
        public object CellValue { get; set; }
    }
}
