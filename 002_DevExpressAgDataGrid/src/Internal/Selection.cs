/*
 * Tracks selection at two levels: whole rows in the owner's SelectionController, and cells as a
 * RowSelectionInfo (the selected columns) stored as each selected row's object. Row clicks go
 * through ProcessRowSelection; cell clicks go through ProcessSelection, where SelectionAnchor
 * selects the rectangle between the anchor cell and the clicked cell. Between BeginUpdate and
 * EndUpdate, RowNotificator records each row's changes, collapses them into one Add, Remove or
 * Replace per row, and forwards them to the owner once the outermost update ends.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Specialized;
using System.Linq;
using DevExpress.AgData;

namespace DevExpress.AgDataGrid.Internal {
  public class Selection {

    ISelectionOwner owner;
    RowNotificator notificator;
    /// <summary>
    /// Same value that CellSelect checks for and ignores.
    /// </summary>
    int shiftStartRow = int.MinValue + 1;
    readonly SelectionAnchor anchor = new SelectionAnchor();

    public Selection(ISelectionOwner owner) {
      this.owner = owner;
      this.notificator = new RowNotificator(this);
    }
    public int StartRow { 
      get { return this.shiftStartRow; } 
      set {
        if (this.shiftStartRow == value) return;
        this.shiftStartRow = value;
      }
    }
    public int[] GetSelectedRows() {
      return this.SelectionController.GetSelectedRows();
    }
    internal RowNotificator Notificator { get { return this.notificator; } }

    public int SelectedRowsCount { get { return this.SelectionController.Count; } }
    public void SelectAllRows() {
      this.SelectionController.SelectAll();
    }
    /// <summary>
    /// One Remove per selected row is registered inside a single update, so listeners hear about
    /// each row after the controller is cleared.
    /// </summary>
    public void ClearSelected() {
      this.Notificator.BeginUpdate();
      int[] selectedRows = this.GetSelectedRows();
      foreach(int handle in selectedRows) {
        this.Notificator.RegisterChanged(handle, NotifyCollectionChangedAction.Remove);
      }
      this.SelectionController.Clear();
      this.Notificator.EndUpdate();
    }
    public bool IsSelected(int rowHandle) {
      return this.IsSelectedInternal(rowHandle);
    }
    public void SelectRange(int rowHandle, bool ctrl, bool shift) {
      ProcessRowSelection(rowHandle, ctrl, shift);
    }
    /// <summary>
    /// Selecting attaches an empty RowSelectionInfo, so the row counts as selected while none of
    /// its cells do.
    /// </summary>
    internal void InvertSelect(int rowHandle) {
      bool select = !IsSelected(rowHandle);
      RowSelectionInfo info = select ? new RowSelectionInfo() : null;
      this.SelectionController.SetSelected(rowHandle, select, info);
    }
    internal void SelectRange(int startRowHandle, int endRowHandle) {
      SelectionController.SelectRange(startRowHandle, endRowHandle);
    }
    /// <summary>
    /// A plain click makes the row the only selection and the new range start. Ctrl toggles the row
    /// and moves the start. Shift replaces the selection with the range from the start row.
    /// Ctrl+Shift adds that range without clearing. Only plain and Ctrl clicks move the start row.
    /// </summary>
    internal void ProcessRowSelection(int rowHandle, bool ctrl, bool shift) {
      if(ctrl && shift) {
        this.SelectRange(this.shiftStartRow, rowHandle);
      }
      else if(ctrl) {
        InvertSelect(rowHandle);
        this.shiftStartRow = rowHandle;
      }
      else if(shift) {
        ClearSelected();
        SelectRange(this.shiftStartRow, rowHandle);
      }
      else {
        this.shiftStartRow = rowHandle;
        ClearSelected();
        InvertSelect(rowHandle);
      }
    }
    bool IsSelectedInternal(int rowHandle) {
      return SelectionController.GetSelected(rowHandle);
    }
    internal SelectionAnchor Anchor { get { return this.anchor; } }    
    DevExpress.AgData.SelectionController SelectionController { get { return this.owner.SelectionController; } }

    public bool IsSelected(AgDataGridColumn column, int rowHandle) {
      return IsSelectedInternal(column, rowHandle);
    }
    internal void ProcessSelection(int x, int y, Key key) {
      ProcessSelection(owner.GetVisibleColumn(x), owner.GetControllerRowHandle(y), key);
    }
    /// <summary>
    /// Any key other than Ctrl or Shift clears everything first; without Shift the clicked cell
    /// becomes the new anchor, with Shift the anchor stays and the rectangle up to the cell is
    /// selected.
    /// </summary>
    public void ProcessSelection(AgDataGridColumn column, int rowHandle, Key key) {
      bool communal = key == Key.Ctrl;
      bool shift = key == Key.Shift;

      if(!communal && !shift) ClearSelected();
      GridCell cell = new GridCell(rowHandle, column);
      if (!shift) Anchor.Set(cell, this);
     
      Anchor.ContinueSelect(cell, this, shift);
    }

    /// <summary>
    /// Takes a visible row index and converts it to a handle; an unselected row yields an empty
    /// array.
    /// </summary>
    public AgDataGridColumn[] GetSelectedColumns(int visibleRowIndex) {
      int rowHandle = owner.GetControllerRowHandle(visibleRowIndex);
      RowSelectionInfo rowInfo = GetRowSelectionInfo(rowHandle);
      if(rowInfo == null) rowInfo = new RowSelectionInfo();
      return rowInfo.ToArray();
    }
    internal List<int> GetSelectedColumnsInternal(int visibleRowIndex) {
      AgDataGridColumn[] columns = GetSelectedColumns(visibleRowIndex);
      List<int> result = new List<int>(columns.Length);
      foreach(AgDataGridColumn column in columns) {
        result.Add(owner.GetColumnVisibleIndex(column));
      }
      return result;
    }
    internal void InvertSelect(int x, int y) {
      InvertSelect(owner.GetVisibleColumn(x), owner.GetControllerRowHandle(y));
    }
    public void InvertSelect(AgDataGridColumn column, int rowHandle) {
      CellSelect(column, rowHandle, !IsSelectedInternal(column, rowHandle));
    }

    /// <summary>
    /// A missing corner is replaced by the other, so one cell gives a 1x1 area; if both are null
    /// the result is Rectangle.Empty.
    /// </summary>
    public System.Drawing.Rectangle GetArea(GridCell c1, GridCell c2) {
      if(c1 == null && c2 != null) c1 = c2;
      if(c2 == null && c1 != null) c2 = c1;
      if(c1 == null && c2 == null) return System.Drawing.Rectangle.Empty;

      System.Drawing.Point p1 = new System.Drawing.Point(owner.GetColumnVisibleIndex(c1.Column), owner.GetVisibleIndex(c1.RowHandle));
      System.Drawing.Point p2 = new System.Drawing.Point(owner.GetColumnVisibleIndex(c2.Column), owner.GetVisibleIndex(c2.RowHandle));

      return GetArea(p1, p2);
    }
    /// <summary>
    /// Right and bottom are exclusive: cells at column 2, row 5 and column 0, row 3 give left 0,
    /// top 3, right 3, bottom 6, three columns by three rows.
    /// </summary>
    System.Drawing.Rectangle GetArea(System.Drawing.Point p1, System.Drawing.Point p2) {
      return System.Drawing.Rectangle.FromLTRB(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Max(p1.X, p2.X) + 1, Math.Max(p1.Y, p2.Y) + 1);
    }
    /// <summary>
    /// Keys are visible row indices and a null value means the row was unselected when captured;
    /// CancelUpdate lowers the lock without flushing, so registered changes wait in the history for
    /// a later EndUpdate.
    /// </summary>
    internal void RestoreState(Dictionary<int, RowSelectionInfo> rowsState) {
      if(rowsState == null) return;
      foreach(var pair in rowsState) {
        int rowHandle = owner.GetControllerRowHandle(pair.Key);
        notificator.BeginUpdate();
        if(pair.Value != null) {
          SelectionController.SetSelected(rowHandle, true, pair.Value);
          notificator.RegisterChanged(rowHandle, NotifyCollectionChangedAction.Replace);
        }
        else {
          SelectionController.SetSelected(rowHandle, false);
        }
        notificator.CancelUpdate();
      }
    }
    /// <summary>
    /// Copies each covered row's column list so a later RestoreState can undo a rectangle painted
    /// over them.
    /// </summary>
    internal Dictionary<int, RowSelectionInfo> GetState(System.Drawing.Rectangle rectangle) {
      Dictionary<int, RowSelectionInfo> rowsState = new Dictionary<int, RowSelectionInfo>(rectangle.Height);
      for(int i = rectangle.Top; i < rectangle.Bottom; i++) {
        int rowHandle = owner.GetControllerRowHandle(i);
        RowSelectionInfo info = GetRowSelectionInfo(rowHandle);
        if(info != null) {
          rowsState[i] = new RowSelectionInfo(info);
        }
        else {
          rowsState[i] = null;
        }
      }
      return rowsState;
    }
    void CellSelect(int visibleColumnIndex, int visibleRowIndex, bool select) {
      AgDataGridColumn column = owner.GetVisibleColumn(visibleColumnIndex);
      int rowHandle = owner.GetControllerRowHandle(visibleRowIndex);

      CellSelect(column, rowHandle, select);
    }
    /// <summary>
    /// Deselecting the last cell leaves the row selected with an empty list instead of removing it
    /// from the controller.
    /// </summary>
    void CellSelect(AgDataGridColumn column, int rowHandle, bool select) {
      if(column == null || rowHandle == int.MinValue + 1) return;
      this.notificator.BeginUpdate();
      RowSelectionInfo info = GetRowSelectionInfo(rowHandle);
      if(info == null) info = new RowSelectionInfo(this.notificator, rowHandle, column);
      if(select) {
        if(!info.Contains(column)) info.Add(column, this.notificator, rowHandle);
      } else {
        info.Remove(column, this.notificator, rowHandle);
      }
      SelectionController.SetSelected(rowHandle, true, info);
      this.notificator.EndUpdate();
    }
    internal bool IsSelectedInternal(AgDataGridColumn column, int rowHandle) {
      if(!IsSelectedInternal(rowHandle)) return false;
      RowSelectionInfo info = GetRowSelectionInfo(rowHandle);
      return info == null ? false : info.Contains(column);
    }
    /// <summary>
    /// Also null when the object attached to a selected row is not a RowSelectionInfo.
    /// </summary>
    RowSelectionInfo GetRowSelectionInfo(int rowHandle) {
      if(!IsSelectedInternal(rowHandle)) return null;
      return SelectionController.GetSelectedObject(rowHandle) as RowSelectionInfo;
    }
    /// <summary>
    /// Each row gets its own update block, so with no outer update open notifications go out row by
    /// row.
    /// </summary>
    internal void SetVisualSelected(System.Drawing.Rectangle rectangle, bool select) {
      for(int i = rectangle.Top; i < rectangle.Bottom; i++) {
        int rowHandle = owner.GetControllerRowHandle(i);
        this.notificator.BeginUpdate();
        for(int j = rectangle.Left; j < rectangle.Right; j++) {
          CellSelect(owner.GetVisibleColumn(j), rowHandle, select);
        }
        this.notificator.EndUpdate();
      }
    }
    public void OnSelectionChanged(SelectionChangedEventArgs e) {
      this.notificator.NotifyChanged(e);
    }
    public void NotifySelectionChanged(SelectionChangedEventArgs e) {
      owner.SelectionChanged(e);
    }
  }
  /// <summary>
  /// Collects per-row actions while lockCount is above zero.
  /// </summary>
  class RowNotificator {
    Selection selection;
    int lockCount = 0;
    Dictionary<int, List<NotifyCollectionChangedAction>> history = new Dictionary<int, List<NotifyCollectionChangedAction>>();
    public RowNotificator(Selection selection) {
      this.selection = selection;
    }    
    /// <summary>
    /// Only the EndUpdate that returns the count to zero flushes the history.
    /// </summary>
    public void EndUpdate() {
      this.lockCount--;
      if(this.lockCount != 0) return;
      NotifyChanged();
    }
    public void RegisterChanged(int rowHandle, NotifyCollectionChangedAction action) {
      if(history.ContainsKey(rowHandle)) history[rowHandle].Add(action);
      else
        history.Add(rowHandle, new List<NotifyCollectionChangedAction>(new NotifyCollectionChangedAction[]{action}));
    }
    void NotifyChanged() {
      foreach(var pair in this.history) {
        NotifyCollectionChangedAction action = GetFinalAction(pair.Value);
        if(action != NotifyCollectionChangedAction.Reset) {
          NotifyChanged(new SelectionChangedEventArgs(action, pair.Key));
        }
      }
      this.history.Clear();
    }
    /// <summary>
    /// The last action wins until an Add is seen; a later Remove then turns it into Reset, which is
    /// not reported. [Replace, Add, Replace] gives Add, [Add, Remove] gives Reset, and [Add,
    /// Remove, Replace] gives Replace.
    /// </summary>
    NotifyCollectionChangedAction GetFinalAction(List<NotifyCollectionChangedAction> actionsHistory) {     
      NotifyCollectionChangedAction result = NotifyCollectionChangedAction.Reset;
      for(int i = 0; i < actionsHistory.Count; i++) {
        if(result != NotifyCollectionChangedAction.Add) result = actionsHistory[i];
        if(actionsHistory[i] == NotifyCollectionChangedAction.Remove && result == NotifyCollectionChangedAction.Add) {
          result = NotifyCollectionChangedAction.Reset;
        }
      }
      return result;
    }
    public void CancelUpdate() {
      this.lockCount--;
    }
    public void BeginUpdate() {
      this.lockCount++;
    }
    /// <summary>
    /// Controller events that arrive during an open batch are dropped; the batch's own summary is
    /// sent at EndUpdate.
    /// </summary>
    public void NotifyChanged(SelectionChangedEventArgs e) {
      if(e.Action == NotifyCollectionChangedAction.Reset) return;
      if(this.lockCount == 0)
        this.selection.NotifySelectionChanged(e);
    }
  }
  /// <summary>
  /// Constructors that take a notificator register an Add for the row as they fill the list.
  /// </summary>
  class RowSelectionInfo : IEnumerable<AgDataGridColumn> {
    List<AgDataGridColumn> columns = new List<AgDataGridColumn>();
    public RowSelectionInfo() { }
    public RowSelectionInfo(params AgDataGridColumn[] columns) {
      this.columns.AddRange(columns);
    }
    public RowSelectionInfo(IEnumerable<AgDataGridColumn> columns) {
      this.columns.AddRange(columns);
    }
    public RowSelectionInfo(RowNotificator notificator, int rowHandle, params AgDataGridColumn[] columns) {
      AddRange(notificator, rowHandle, columns);
    }
    public RowSelectionInfo(RowNotificator notificator, int rowHandle, IEnumerable<AgDataGridColumn> columns) {
      AddRange(notificator, rowHandle, columns);
    }
    void AddRange(RowNotificator notificator, int rowHandle, IEnumerable<AgDataGridColumn> columns) {
      notificator.RegisterChanged(rowHandle, NotifyCollectionChangedAction.Add);
      this.columns.AddRange(columns);
    }

    public AgDataGridColumn[] ToArray() {
      return columns.ToArray();
    }
    #region IEnumerable<AgDataGridColumn> Members

    public IEnumerator<AgDataGridColumn> GetEnumerator() {
      return columns.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return columns.GetEnumerator();
    }
    #endregion
    public bool Contains(AgDataGridColumn column) {
      return columns.Contains(column);
    }
    /// <summary>
    /// Add is registered when the first column arrives and Replace after that; Remove registers
    /// Remove only when the list becomes empty.
    /// </summary>
    public void Add(AgDataGridColumn column, RowNotificator notificator, int rowHandle) {
      NotifyCollectionChangedAction action = columns.Count == 0 ? NotifyCollectionChangedAction.Add : NotifyCollectionChangedAction.Replace;
      notificator.RegisterChanged(rowHandle, action);
      columns.Add(column);
    }
    public void Remove(AgDataGridColumn column, RowNotificator notificator, int rowHandle) {
      columns.Remove(column);
      NotifyCollectionChangedAction action = columns.Count == 0 ? NotifyCollectionChangedAction.Remove : NotifyCollectionChangedAction.Replace;
      notificator.RegisterChanged(rowHandle, action);
    }
  }
  /// <summary>
  /// Keeps the anchor cell of a cell-range selection and a snapshot of the rows the last Shift
  /// rectangle covered.
  /// </summary>
  class SelectionAnchor {
    GridCell location;
    Dictionary<int, RowSelectionInfo> rowsState;
    bool invertLocation;
    public GridCell Location { get { return location; } }
    bool IsSelected(Selection selection) {
      return Location != null && selection.IsSelectedInternal(Location.Column, Location.RowHandle);
    }
    public void Set(GridCell location, Selection selection) {
      Set(location, selection, false);
    }
    internal void Set(GridCell location, Selection selection, bool invert) {
      this.location = location;
      RowsState = null;
      this.invertLocation = invert;
    }
    Dictionary<int, RowSelectionInfo> RowsState {
      get { return rowsState; }
      set {
        rowsState = value;
      }
    }
    /// <summary>
    /// Undoes the previous Shift rectangle from its snapshot, then paints the rectangle from anchor
    /// to cell with the anchor's state. With Shift, a new snapshot is taken first so the next Shift
    /// move can undo this one. Without Shift the rectangle is just the new anchor cell, which is
    /// toggled.
    /// </summary>
    public void ContinueSelect(GridCell cell, Selection selection, bool areaSelection) {
      selection.RestoreState(RowsState);     
      if(invertLocation && areaSelection) {
        selection.InvertSelect(Location.Column, Location.RowHandle);
        invertLocation = false;
      }
      bool select = IsSelected(selection);

      System.Drawing.Rectangle rectangle = selection.GetArea(Location, cell);
      if(areaSelection) {
        RowsState = selection.GetState(rectangle);
        selection.SetVisualSelected(rectangle, select);
      }
      else {
        selection.SetVisualSelected(rectangle, !select);
      }
    }
  }
}
