/*
 * Filter drop-downs for grid columns. FilterBox is the shared base: it holds the candidate values
 * and the current CriteriaOperator, rebuilds its lists when either is assigned, and raises
 * SelectedItemsChanged with the criteria and an apply flag. FilterRegularListBox applies a filter
 * on a single click and keeps a static history of values picked per Owner, shown in a second list.
 * FilterCheckedListBox shows a check box per value under a three-state "(Show All)" box, reads its
 * checks back from FilterCriteria, and commits only on OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using System.Linq;
using DevExpress.AgCore;
using DevExpress.AgEditors.ElementStyles;

namespace DevExpress.AgDataGrid
{
    /// <summary>
    /// History entry pairing a filter box Owner with a value picked there. Two entries are equal
    /// when both Owner and Value are Equal, and Contains and Remove on the shared history rely on
    /// that.
    /// </summary>
    public class PreviouslyUsedItem
    {
        public PreviouslyUsedItem(object owner, object value)
        {
            Owner = owner;
            Value = value;
        }

        public object Owner { get; private set; }
        public object Value { get; private set; }

        public override bool Equals(object obj)
        {
            PreviouslyUsedItem item = obj as PreviouslyUsedItem;
            if(item == null)
            {
                return false;
            }
            else return item.Owner.Equals(Owner) && item.Value.Equals(Value);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public abstract partial class FilterBox : UserControl, IFilterBox
    {
        /// <summary>
        /// InitializeComponent must run first so the XAML-named parts exist when the subclass's
        /// InitializeInterface wires them. Because these are virtual calls from the base
        /// constructor, the overrides run before any derived constructor body.
        /// </summary>
        public FilterBox()
        {
            InitializeComponent();
            InitializeInterface();
        }

        public object Owner { get; set; }

        List<object> filterItems; 
        /// <summary>
        /// Assigning a different list reference rebuilds the display through OnFilterItemsChanged.
        /// Reassigning the same reference does nothing, so edits made inside the current list are
        /// not picked up by this setter.
        /// </summary>
        public List<object> FilterItems 
        {
            get { return filterItems; }
            set
            {
                if(value == FilterItems) return;
                this.filterItems = value;
                OnFilterItemsChanged();
            }
        }

        FilterBoxSelectionChangedEventHandler selectedItemsChanged;
        public event FilterBoxSelectionChangedEventHandler SelectedItemsChanged
        {
            add
            {
                this.selectedItemsChanged += value;
            }
            remove
            {
                this.selectedItemsChanged -= value;
            }
        }

        protected virtual void OnSelectedItemsChanged() { }
        /// <summary>
        /// The args are built when the event is raised, so they carry whatever FilterCriteria and
        /// GetIsApplyFilter report at that moment. Nothing is built when there are no subscribers.
        /// </summary>
        protected internal void RaiseSelectedItemsChangedEvent()
        {
            if(this.selectedItemsChanged == null) return;
            this.selectedItemsChanged(this, GetFilterBoxChangedEventArgs());
        }
        protected FilterBoxSelectionChangedEventArgs GetFilterBoxChangedEventArgs()
        {
            return new FilterBoxSelectionChangedEventArgs(FilterCriteria, GetIsApplyFilter());
        }

        EventHandler cancelClick;
        public event EventHandler CancelClick
        {
            add
            {
                this.cancelClick += value;
            }
            remove
            {
                this.cancelClick -= value;
            }
        }

        protected virtual void RaiseCancelClickEvent()
        {
            if (this.cancelClick != null)
                this.cancelClick(this, EventArgs.Empty);
        }
        
        protected abstract void OnFilterItemsChanged();
        protected abstract void InitializeInterface();
        protected internal abstract bool GetIsApplyFilter();

        public string FilterCriteriaOperand {get; set;}
        protected CriteriaOperator filterCriteria;
        public CriteriaOperator FilterCriteria 
        {
            get { return this.filterCriteria; }
            // Every assignment, even of the same value, calls OnFilterCriteriaChanged, which by
            // default rebuilds the lists. Code that must not trigger a rebuild writes the
            // filterCriteria field directly.
            set 
            {
                this.filterCriteria = value; 
                OnFilterCriteriaChanged();
            }
        }
        protected virtual void OnFilterCriteriaChanged() { OnFilterItemsChanged(); }

        /// <summary>
        /// Explicit interface member that forwards to the control's own MaxHeight.
        /// </summary>
        double IFilterBox.MaxHeight
        {
            get { return base.MaxHeight; }
            set { base.MaxHeight = value; }
        }
    }

    public class FilterRegularListBox: FilterBox
    {
        /// <summary>
        /// Texts of the three fixed rows that SetFilterListStandart puts at indexes 0, 1 and 2.
        /// GetSelectedValues and GetIsApplyFilter depend on that order.
        /// </summary>
        const string FilterBox_FilterItemAllName = "(All)", FilterBox_FilterItemBlanksName = "(Blanks)", FilterBox_FilterItemNonBlanksName = "(Non blanks)";
        const int PreviouslyUsedItemsCount = 4;

        /// <summary>
        /// Static, so one history is shared by every regular filter box and outlives each box;
        /// entries are told apart by Owner.
        /// </summary>
        protected internal static readonly Collection<PreviouslyUsedItem> PreviouslyUsedItems = new Collection<PreviouslyUsedItem>();

        /// <summary>
        /// Index 0 is "(All)", so only that row means no filter. Any other index applies one,
        /// including -1 when nothing is selected.
        /// </summary>
        protected internal override bool GetIsApplyFilter()
        {
            return FilterItemsBox.SelectedIndex != 0;
        }
        protected override void InitializeInterface()
        {
            // This variant has no OK or Cancel buttons; a click applies the filter at once.
            ButtonsContainer.Visibility = Visibility.Collapsed;
            FilterItemsBox.SelectionChanged += new SelectionChangedEventHandler(FilterItemsBox_SelectionChanged);
            FilterItemsBoxWithUsedItems.SelectionChanged += new SelectionChangedEventHandler(FilterItemsBoxWithUsedItems_SelectionChanged);
        }
        protected virtual void FilterItemsBoxWithUsedItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection changes that leave nothing selected, so no criteria is built from
            // a missing item.
            if (FilterItemsBoxWithUsedItems.SelectedIndex < 0) return;
            // Goes through the property setter, so both lists are rebuilt before the event is
            // raised.
            FilterCriteria = GetPreviouslySelectedListValuesBasedFilterCriteria();
            RaiseSelectedItemsChangedEvent();
        }
        private CriteriaOperator GetPreviouslySelectedListValuesBasedFilterCriteria()
        {
            // A history pick filters with Equal on that one value, for example [Col] = 5, rather
            // than the In list the main list builds.
            return new BinaryOperator(FilterCriteriaOperand, FilterItemsBoxWithUsedItems.SelectedItem, BinaryOperatorType.Equal);
        }
        private void FilterItemsBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The value is recorded in the history first. The field is then written directly,
            // bypassing OnFilterCriteriaChanged, so the main list is not cleared and rebuilt while
            // its own selection is changing.
            UpdatePreviouslyUsedItems(FilterItemsBox.SelectedItem);
            this.filterCriteria = GetSelectedValuesBasedFilterCriteria();
            RaiseSelectedItemsChangedEvent();
        }
        protected virtual CriteriaOperator GetSelectedValuesBasedFilterCriteria()
        {
            return new InOperator(FilterCriteriaOperand, GetSelectedValues());
        }

        /// <summary>
        /// Maps the selected row to values by position. Row 0 "(All)" gives every FilterItem
        /// including nulls, row 1 "(Blanks)" gives only null, row 2 "(Non blanks)" gives every
        /// non-null item, and any later row or -1 gives the selected item alone. Example:
        /// FilterItems [null, 3, 7] with row 2 selected gives [3, 7].
        /// </summary>
        protected internal virtual List<object> GetSelectedValues()
        {
            switch(FilterItemsBox.SelectedIndex)
            {
                case 0:
                    return GetAllSelectedValues();
                case 1:
                    return GetNullSelectedValues();
                case 2:
                    return GetNotNullSelectedValues();
                default:
                    return GetSingleSelectedValue();
            }
        }

        List<object> GetAllSelectedValues()
        {
            // Returns a copy, nulls included, so the criteria does not share the FilterItems list.
            return FilterItems.ToList<object>();
        }
        List<object> GetNotNullSelectedValues()
        {
            List<object> selectedValues = new List<object>();
            foreach (object value in FilterItems)
            {
                if (value != null)
                {
                    selectedValues.Add(value);
                }
            }
            return selectedValues;
        }
        protected virtual List<object> GetNullSelectedValues()
        {
            return new List<object> {null};
        }
        protected virtual List<object> GetSingleSelectedValue()
        {
            return new List<object> { FilterItemsBox.SelectedItem };
        }

        protected internal void UpdatePreviouslyUsedItems(object selectedItem)
        {
            // Only values found in FilterItems are remembered, so picking a fixed row is not
            // recorded unless FilterItems holds the same value.
            if (!TestIsSingleItem(selectedItem)) return;

            PreviouslyUsedItem item = new PreviouslyUsedItem(Owner, selectedItem);
            // Contains uses PreviouslyUsedItem.Equals, so a value already in this Owner's history
            // is not added again and keeps its older position.
            if (!PreviouslyUsedItems.Contains(item))
                PreviouslyUsedItems.Add(item);

        }
        bool TestIsSingleItem(object selectedItem)
        {
            return FilterItems.Contains(selectedItem); 
        }

        protected override void OnFilterItemsChanged()
        {
            UpdateFilterBoxChildren();
        }
        protected internal void UpdateFilterBoxChildren()
        {
            BuildItemsList();
            BuildPreviouslyUsedItemsList();
        }

        private void BuildItemsList()
        {
            FilterItemsBox.Items.Clear();
            SetFilterListStandart();
            // Sort reorders the caller's FilterItems list in place before it is shown.
            FilterItems.Sort();
            foreach (object item in FilterItems)
            {
                // Nulls get no row of their own; the fixed "(Blanks)" row stands for them.
                if (item == null)
                    continue;
                FilterItemsBox.Items.Add(item);
            }
        }
        /// <summary>
        /// Walks the shared history oldest first and inserts each of this Owner's values at the
        /// top, so the newest is shown first. Once more than PreviouslyUsedItemsCount values are
        /// shown, the one at index 4, the oldest shown, is dropped from both the display and the
        /// history. Example: A, B, C, D, E recorded in that order show as E, D, C, B, and A is
        /// removed.
        /// </summary>
        protected virtual void BuildPreviouslyUsedItemsList()
        {
            FilterItemsBoxWithUsedItems.Items.Clear();
            for (int i = 0; i < PreviouslyUsedItems.Count; i++)
            {
                // This is a reference comparison, so only entries whose Owner is this very object
                // are shown.
                if (PreviouslyUsedItems[i].Owner != Owner) continue;
                FilterItemsBoxWithUsedItems.Items.Insert(0, PreviouslyUsedItems[i].Value);
                // The splitter is only ever made visible here, once this Owner has any history;
                // this method never hides it.
                Splitter.Visibility = Visibility.Visible;

                if (FilterItemsBoxWithUsedItems.Items.Count <= PreviouslyUsedItemsCount) continue;

                PreviouslyUsedItem item = new PreviouslyUsedItem(Owner, FilterItemsBoxWithUsedItems.Items[PreviouslyUsedItemsCount]);
                // The removed entry comes before position i in the history, so i steps back to
                // avoid skipping the entry that shifts into its place.
                if (PreviouslyUsedItems.Remove(item)) i--;
                FilterItemsBoxWithUsedItems.Items.RemoveAt(PreviouslyUsedItemsCount);
            }  
        }
        private void SetFilterListStandart()
        {
            FilterItemsBox.Items.Add(FilterBox_FilterItemAllName);
            FilterItemsBox.Items.Add(FilterBox_FilterItemBlanksName);
            FilterItemsBox.Items.Add(FilterBox_FilterItemNonBlanksName);
        }
    }

    public class FilterCheckedListBox : FilterBox
    {
        /// <summary>
        /// "(Show All)" is always row 0, and "(Blanks)" follows only when FilterItems contains
        /// null. Loops over value rows therefore start at index 1.
        /// </summary>
        const string FilterBox_FilterItemAllName = "(Show All)", FilterBox_FilterItemBlanksName = "(Blanks)";
        /// <summary>
        /// Set while SetCheckState changes every box, so ItemClick skips recomputing the "(Show
        /// All)" state for each one.
        /// </summary>
        bool IsLocked;

        protected internal override bool GetIsApplyFilter()
        {
            // The filter is applied when "(Show All)" is unchecked or mixed; only a checked
            // "(Show All)" means no filter.
            bool? value = IsCheckedItem(0);
            return (value.HasValue && value.Value == false) || !value.HasValue;
        }
        protected bool? IsCheckedItem(int i)
        {
            return ((CheckBox)FilterItemsBox.Items[i]).IsChecked;
        }
        protected override void InitializeInterface()
        {
            InitializeFilterItemsContainer();
            // Shows OK and Cancel and hides the history list, because checks are committed only on
            // OK.
            ButtonsContainer.Visibility = Visibility.Visible;
            FilterItemsBoxWithUsedItems.Visibility = Visibility.Collapsed;
            WireFilterItemsBoxEvents();
        }
        private void InitializeFilterItemsContainer()
        {
            FilterItemsContainer.CornerRadius = new CornerRadius(2, 2, 0, 0);
        }
        private void WireFilterItemsBoxEvents()
        {
            btnCancel.Click += new RoutedEventHandler(ButtonCancel_Click);
            btnOK.Click += new RoutedEventHandler(ButonOK_Click);
        }

        void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Only notifies subscribers; FilterCriteria and the current checks are left as they
            // are.
            RaiseCancelClickEvent();
        }
        internal void ButonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting the property rebuilds the rows from the new criteria, so the displayed
            // checks are re-derived from what was committed before the event is raised.
            FilterCriteria = GetSelectedValuesBasedFilterCriteria();
            RaiseSelectedItemsChangedEvent();
        }

        protected virtual CriteriaOperator GetSelectedValuesBasedFilterCriteria()
        {
            return new InOperator(FilterCriteriaOperand, GetSelectedValues());
        }
        protected override void OnFilterItemsChanged()
        {
            BuildItemsList();
        }
        protected override void OnSelectedItemsChanged()
        {
            BuildItemsList();
        }
        protected virtual void BuildItemsList()
        {
            // Nothing is built until FilterItems has been assigned.
            if (FilterItems == null) return;
            ClearFilterItemsList();
            BuildFilterListItems();
            UpdateAllItem();
        }
        private void ClearFilterItemsList()
        {
            FilterItemsBox.Items.Clear();
        }
        
        /// <summary>
        /// Reads the current FilterCriteria back into a value list. Equal with a constant right
        /// side gives that value, In gives its constant operands, and IsNull gives a single null.
        /// Anything else, including no criteria, gives an empty list. The criteria is parsed again
        /// on every access.
        /// </summary>
        internal List<object> SelectedItems
        {
            get
            {
                return (TryEqualOperator() ?? TryInOperator()) ?? TryNullOperator() ?? new List<object>();
            }
        }
        List<object> TryNullOperator()
        {
            UnaryOperator unaryOperator = FilterCriteria as UnaryOperator;
            if (object.ReferenceEquals(unaryOperator, null)) return null;
            else if (unaryOperator.OperatorType == UnaryOperatorType.IsNull) return new List<object> { null };
            else return null;
        }
        List<object> TryInOperator()
        {
            InOperator inOperator = FilterCriteria as InOperator;
            if (object.ReferenceEquals(inOperator, null)) return null;
            else
            {
                List<object> selectedElements = new List<object>();
                foreach (CriteriaOperator co in inOperator.Operands)
                {
                    OperandValue operand = co as OperandValue;
                    // Operands that are not OperandValue are skipped.
                    if (!object.ReferenceEquals(operand, null)) selectedElements.Add(operand.Value);
                }
                return selectedElements;
            }
        }
        List<object> TryEqualOperator()
        {
            BinaryOperator binaryOperator = FilterCriteria as BinaryOperator;
            if (object.ReferenceEquals(binaryOperator, null)) return null;
            // Only an OperandValue on the right counts, so [Col] = 5 gives [5].
            OperandValue operand = binaryOperator.RightOperand as OperandValue;
            if (object.ReferenceEquals(operand, null)) return null;
            if (binaryOperator.OperatorType == BinaryOperatorType.Equal) return new List<object> { operand.Value };
            else return null;
        }

        private void BuildFilterListItems()
        {
            FilterItemsBox.Items.Clear();
            SetFilterListStandart();
            FilterItems.Sort();
            foreach (object item in FilterItems)
            {
                if (item == null)
                    continue;
                // Each value row starts checked when the current criteria selects it, so reopening
                // the box shows the committed filter.
                FilterItemsBox.Items.Add(CreateCheckBox(item, SelectedItems.Contains(item), true));
            }
        }
        protected virtual CheckBox CreateCheckBox(object item, bool check, bool wireEvents)
        {
            CheckBox cb = new CheckBox { Content = item, IsChecked = check, Style = dxElementStyles.GetStyle("CheckBoxStyle") };
            // The "(Show All)" box is created without these handlers and gets its own in
            // SetFilterListStandart.
            if (wireEvents)
            {
                cb.Checked += new RoutedEventHandler(ItemClick);
                cb.Unchecked += new RoutedEventHandler(ItemClick);
            }
            return cb;
        }
        private void ItemClick(object sender, RoutedEventArgs e)
        {
            if (IsLocked) return;
            UpdateAllItem();
        }

        /// <summary>
        /// Looks at every row after index 0: all checked gives true, all unchecked gives false, and
        /// a mix gives null, the indeterminate state. With no value rows both flags stay true, so
        /// "(Show All)" ends up checked. Example: (Blanks) checked, 3 checked and 7 unchecked gives
        /// null.
        /// </summary>
        protected internal void UpdateAllItem()
        {
            bool allChecked = true, allUnChecked = true;
            for (int index = 1; index < FilterItemsBox.Items.Count; index++)
            {
                if (IsCheckedItem(index).Value)
                {
                    allUnChecked = false;
                }
                else
                {
                    allChecked = false;
                }
            }
            // Setting true or false can fire cb_Checked or cb_UnChecked, which set every value row
            // to the state they already share. Null fires neither.
            this.AllItemsIsChecked = (allChecked || allUnChecked) ? (bool?)allChecked : null;
        }

        public bool? AllItemsIsChecked
        {
            get
            {
                return ((CheckBox)FilterItemsBox.Items[0]).IsChecked;
            }
            set
            {
                ((CheckBox)FilterItemsBox.Items[0]).IsChecked = value;
            }
        }
        /// <summary>
        /// Collects the checked value rows in list order; the "(Blanks)" row contributes null and
        /// every other row its Content. Example: (Blanks) checked, 3 checked and 7 unchecked give
        /// [null, 3].
        /// </summary>
        protected internal virtual List<object> GetSelectedValues()
        {
            List<object> selectedValues = new List<object>();
            for (int index = 1; index < FilterItemsBox.Items.Count; index++)
            {
                object value = TestBlankCheckBox(index) ? null : GetItemFromList(index);
                if (IsCheckedItem(index).Value)
                {
                    selectedValues.Add(value);
                }
            }
            return selectedValues;
        }
        private object GetItemFromList(int i)
        {
            return ((CheckBox)FilterItemsBox.Items[i]).Content;
        }
        private bool TestBlankCheckBox(int i)
        {
            return ((CheckBox)FilterItemsBox.Items[i]).Content.Equals(FilterBox_FilterItemBlanksName);
        }
        private void SetFilterListStandart()
        {
            // Built unchecked and without ItemClick; its own handlers push its state to every
            // value row. UpdateAllItem gives it its real state once the rows exist.
            CheckBox cbAll = CreateCheckBox(FilterBox_FilterItemAllName, false, false);
            cbAll.Checked += new RoutedEventHandler(cb_Checked);
            cbAll.Unchecked += new RoutedEventHandler(cb_UnChecked);
            FilterItemsBox.Items.Add(cbAll);
            if (FilterItems.Contains(null))
                FilterItemsBox.Items.Add(CreateCheckBox(FilterBox_FilterItemBlanksName, SelectedItems.Contains(null), true));
        }

        void cb_Checked(object sender, RoutedEventArgs e)
        {
            SetCheckState(true);
        }
        void cb_UnChecked(object sender, RoutedEventArgs e)
        {
            SetCheckState(false);
        }

        void SetCheckState(bool check)
        {
            // Without the lock, each row change would run UpdateAllItem and set "(Show All)" to
            // null partway through, while its own Checked handler is still running.
            IsLocked = true;
            for (int i = 1; i < FilterItemsBox.Items.Count; i++)
                ((CheckBox)FilterItemsBox.Items[i]).IsChecked = check;
            IsLocked = false;
        }
    }
}
