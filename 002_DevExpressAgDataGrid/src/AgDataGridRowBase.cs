/*
 * Base control for grid rows that derives its visual state from the row owner. A row holds an
 * integer handle, and the owner answers focus, selection, mouse-over, nesting level and data
 * context for that handle; setting the handle reruns the state animation and reloads DataContext.
 * The state is computed from these flags and the owner's display options, mapped to a visual state
 * name and applied through the VisualStateManager, after which subclasses can animate their cells.
 * Layout indents the whole row by its level through Margin, and the two layout interfaces route
 * measuring and add/remove notifications to overridable hooks.
 */
namespace DevExpress.AgDataGrid {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Animation;
    using DevExpress.AgData;
    using DevExpress.AgCore;
    using DevExpress.AgDataGrid.UIAutomation;
    
    [TemplatePart(Name = StateNormalName, Type = typeof(Storyboard))]
    [TemplatePart(Name = StateFocusedName, Type = typeof(Storyboard))]
    [TemplatePart(Name = StateSelectedName, Type = typeof(Storyboard))]
    [TemplatePart(Name = RootElementName, Type = typeof(Panel))]
    [TemplatePart(Name = StateMouseOverName, Type = typeof(Storyboard))]
    public abstract class AgDataGridRowBase : ContentControl, IElementPerformLayout, IFrameworkElement {
        const string StateNormalName = "Normal";
        const string StateNormalAlternativeName = "NormalAlternative";
        const string StateMouseOverName = "MouseOver";
        const string StateFocusedName = "Focused";
        const string StateSelectedName = "Selected";
        const string StateSelectedFocusedName = "SelectedFocused";
        const string RootElementName = "RootElement";
        public abstract AgDataGridRowType RowType { get; }
        Panel rootElement;
        IAgDataGridRowOwner owner;
        AgDataGridRowState state;
        /// <summary>
        /// Starts at a sentinel so that the constructor's Handle assignment normally differs from
        /// it and runs OnHandleUpdate, loading the initial DataContext.
        /// </summary>
        int handle = int.MinValue + 1;
        public AgDataGridRowBase(int index, IAgDataGridRowOwner owner) {
            this.DefaultStyleKey = typeof(AgDataGridRowBase);
            this.owner = owner;
            state = AgDataGridRowState.Normal;
            // Owner is assigned first because OnHandleUpdate asks it for the data context.
            Handle = index;
        }
        #region State
        public AgDataGridRowState State {
            // Each read recalculates the state and also stores it in the state field.
            get { return CalcNewRowState(); }
        }

        public bool IsFocused {
            get { return Owner.IsFocused(Handle); }
        }
        public bool IsSelected {
            get { return Owner.IsSelected(Handle); }
        }
        public bool IsMouseOver {
            get { return Owner.IsMouseOver(Handle); }
        }

        public int Level { get { return Owner.GetLevel(Handle); } }
        public double LevelIndent {
            // Each nesting level adds 19, so a level-3 row is indented 57.
            get { return Level * 19.0; }
        }
        public AgDataGridColumn FocusedColumn {
            get { return Owner.FocusedColumn; }
        }
        protected double GetCellIndent(AgDataGridColumn column) {
            // Only the first visible column carries the level indent; other columns get zero.
            if(column.VisibleIndex != 0) return 0.0;
            return LevelIndent;
        }
        #endregion
        #region CalcRowState
        /// <summary>
        /// AnimateRow indexes this array by the numeric value of AgDataGridRowState, so its order
        /// must match the enum's.
        /// </summary>
        static string[] stateNames = new string[] { 
            StateNormalName,
            StateNormalAlternativeName,
            StateMouseOverName,
            StateFocusedName,
            StateSelectedName,
            StateSelectedFocusedName
        };
        /// <summary>
        /// Child state is updated first, then the row moves to its visual state.
        /// </summary>
        protected internal void CalcRowState() {
            CalcChildState();
            AnimateRow();
        }
        protected virtual void CalcChildState() {
        }
        AgDataGridRowState CalcNewRowState() {
            // Later checks override earlier ones. A row with handle 5 and odd-row appearance on
            // starts as NormalAlternative; hovered with HotTrackRow it becomes MouseOver; selected
            // and focused with FocusedRowVisible it ends as SelectedFocused. Negative odd handles
            // give a remainder of -1 and stay Normal.
            AgDataGridRowState newState = Handle % 2 == 1 && Owner.ChangeOddRowsAppearance ? AgDataGridRowState.NormalAlternative : AgDataGridRowState.Normal;
            if(IsMouseOver && owner.HotTrackRow) 
                newState = AgDataGridRowState.MouseOver;
            // A selected row that is not focused shows Selected only when SelectedRowsVisible is
            // set.
            if(IsSelected && !IsFocused && Owner.SelectedRowsVisible) 
                newState = AgDataGridRowState.Selected;
            if(IsFocused && !IsSelected && Owner.FocusedRowVisible) 
                newState = AgDataGridRowState.Focused;
            if(IsSelected && IsFocused && Owner.FocusedRowVisible) 
                newState = AgDataGridRowState.SelectedFocused;
            return state = newState;
        }
        protected virtual void AnimateRow() {
            // Before the template is applied, or while the row is detached, there is nothing to
            // animate, so the visual state is left unchanged.
            if(RootElement == null || Parent == null) 
                return;
            VisualStateManager.GoToState(this, stateNames[(int)State], true);
            AnimateCells();
        }
        public virtual void AnimateCells() {
        }
        #endregion
        #region Owner
        protected internal IAgDataGridRowOwner Owner {
            get { return owner; }
            set {
                if(Owner == value)
                    return;
                owner = value;
            }
        }
        #endregion
        #region Handle
        public int Handle {
            get { return handle; }
            set {
                if(handle == value)
                    return;
                handle = value;
                OnHandleUpdate();
            }
        }
        /// <summary>
        /// Runs on every real handle change, including the first in the constructor, when
        /// RootElement is still null and only the data context is loaded.
        /// </summary>
        protected virtual void OnHandleUpdate() {
            AnimateRow();
            UpdateDataContext();
        }
        private void UpdateDataContext() {
            DataContext = Owner.GetRowDataContext(Handle);
        }
        #endregion
        #region Layout
        #region General layout
        protected internal Panel RootElement {
            get { return rootElement; }
        }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            rootElement = GetRootElement();
        }
        protected virtual Panel GetRootElement() {
            return GetTemplateChild(RootElementName) as Panel;
        }
        protected override Size MeasureOverride(Size availableSize) {
            // Margin is set before measuring so the base measure uses the current indent; the
            // height is rounded up, so 28.3 becomes 29.
            PerformLayout();
            Size desiredSize = base.MeasureOverride(availableSize);
            return new Size(desiredSize.Width, Math.Ceiling(desiredSize.Height));
        }
        protected virtual void PerformVisualLayout() {
            SetIndentWidth();
            CalcRowState();
        }
        protected virtual void PerformLayout() {
            SetIndentWidth();
        }
        protected virtual void InvalidateMeasureEx() { 

        }
        protected virtual void OnAfterAdd() {
        }
        protected virtual void OnBeforeRemove() { 
        }
        #endregion
        #region Indent and empty column
        protected Size RootElementSize {
            get {
                // Without a template root the fallback size is zero wide and 29 high.
                if(RootElement == null) return new Size(0, 29.0);
                return new Size(RootElement.Width, RootElement.Height);
            }
        }
        protected virtual void SetIndentWidth() {
            Margin = new Thickness(LevelIndent, 0, 0, 0);
        }

        #endregion
        #endregion
        #region IElementPerformLayout Members
        void IElementPerformLayout.PerformVisualLayout() {
            PerformVisualLayout();
        }
        protected internal virtual double HeightAfterAnimation() {
            // ActualHeight is 0 until the row has been arranged, so the measured desired height is
            // used instead.
            return ActualHeight == 0 ? DesiredSize.Height : ActualHeight;
        }
        double IElementPerformLayout.HeightAfterAnimation {
            get { return HeightAfterAnimation(); }
        }
        Size IElementPerformLayout.Measure(Size availableSize) {
            return MeasureOverride(availableSize);
        }
        void IElementPerformLayout.BeforeRemove() {
            OnBeforeRemove();
        }

        void IElementPerformLayout.AfterAdd() {
            OnAfterAdd();
        }
        #endregion
        #region IFrameworkElement Members
        Size IFrameworkElement.Measure(Size availableSize) {
            return MeasureOverride(availableSize);
        }

        void IFrameworkElement.InvalidateMeasureEx() {
            InvalidateMeasureEx();
        }
        #endregion

        protected internal virtual void UpdateCellState(AgDataGridCell cell) {
        }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer() {
            return new AgDataGridRowAutomationPeer(this);
        }
    }
}
