/*
 * Renders a paged, sortable DataGrid bound to a collection. It adds hover styling to rows, lets a
 * click on a row post back to select it, and shows a message panel when there are no rows.
 * DataBind sorts the collection using the Sorting string, clamps the page index to the row count,
 * and listens to IBindingList.ListChanged so the grid rebinds itself. Each header and data item
 * gets a PreRender handler that adds sort images or client scripts, and OnUnload detaches these
 * handlers. A row click posts back the row index, which RaisePostBackEvent turns into an
 * ItemCommand named by SelectItemCommandName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Collections;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.Editors.Standard
{
	[ToolboxItem(false)]
	public class GridControl : DataGrid, IPostBackEventHandler {
		private readonly string descendingName = ListSortDirection.Descending.ToString();
		/// <summary>
		/// Holds a property path that may be followed by a space and "Descending", for example
		/// "Name Descending". GetSortingProperty and GetSortingDirection parse it.
		/// </summary>
		private string sorting = "";
		private string selectItemCommandName;
		private string itemClickClientScriptFunction = "itemClick";
		private string noRecordsMessage = DevExpress.ExpressApp.Utils.CaptionHelper.GetLocalizedText("Messages", "ThereAreNoRecordsToDisplay");
		/// <summary>
		/// The bound IBindingList whose ListChanged event triggers a rebind. It is kept so the
		/// handler can be removed later.
		/// </summary>
		private IBindingList internalDataSource;
		/// <summary>
		/// Stops DataBind from running again while it is already running, for example when sorting
		/// the collection raises ListChanged.
		/// </summary>
		private bool isInDataBind;
		private bool wasBound;
		/// <summary>
		/// Items that were given a PreRender handler, so that OnUnload can detach any handler that
		/// never ran.
		/// </summary>
		private List<DataGridItem> subscribed = new List<DataGridItem>();

		private void header_PreRender(object sender, EventArgs e) {
			DataGridItem item = (DataGridItem)sender;
			// The handler detaches itself, so it runs only once for each item.
			item.PreRender -= new EventHandler(header_PreRender);
			string sortingProperty = GetSortingProperty();
			bool hasSorting = !string.IsNullOrEmpty(sortingProperty);
			ImageInfo sortedImage = ImageLoader.Instance.GetImageInfo("Sorting_" + GetSortingDirection());
			foreach(DataGridColumn column in Columns) {
				if(column.Visible) {
					// Cells are indexed by column position, so hidden columns still take up a
					// cell.
					TableCell header = item.Cells[Columns.IndexOf(column)];
					if(header.Controls.Count > 0) {
						// The first control in a header cell is taken to be the sort LinkButton.
						LinkButton sortButton = (LinkButton)header.Controls[0];
						sortButton.Attributes.Add("testaction", sortButton.Text);
						if(hasSorting && column.SortExpression == sortingProperty) {
							Image imageControl = new Image();
							imageControl.Attributes["style"] = "vertical-align: middle";
							imageControl.ImageUrl = sortedImage.ImageUrl;
							header.Controls.Add(imageControl);
						}
					}
				}
			}
		}
		
		private void item_PreRender(object sender, EventArgs e) {
			DataGridItem item = (DataGridItem)sender;
			item.PreRender -= new EventHandler(item_PreRender);
			item.Attributes["onmouseover"] = "addStyleClass(this, 'GridHoverRow');";
			item.Attributes["onmouseout"] = "delStyleClass(this, 'GridHoverRow');";
			if(!String.IsNullOrEmpty(SelectItemCommandName) && !string.IsNullOrEmpty(itemClickClientScriptFunction)) {
				foreach(TableCell cell in item.Cells) {
					string postbackFunction = string.Empty;
					// Only cells without child controls get the click function name. Cells that
					// hold controls get an empty name, so itemClick is not called from them.
					if(cell.Controls.Count == 0) {
						postbackFunction = itemClickClientScriptFunction;
					}
					cell.Attributes["onclick"] = GridClientSelectionHelper.GetElementClickScript(string.Format("{0}('{1}', '{2}');", postbackFunction, UniqueID, ((DataGridItem)sender).ItemIndex.ToString()));
					cell.Attributes["onmousedown"] = GridClientSelectionHelper.GetMouseDownFunctionCall();
					cell.Attributes["onmousemove"] = GridClientSelectionHelper.GetMouseMoveFunctionCall();
				}
			}
			// Marks the last row on the page. Odd indexes keep the alternating class, so index 5
			// of 6 rows becomes "GridRow GridAlternatingRow GridLastRow".
			if(((DataGridItem)sender).ItemIndex == Items.Count - 1) {
				item.CssClass = (item.ItemIndex % 2 > 0 ? AlternatingItemStyle.CssClass : ItemStyle.CssClass) + " GridLastRow"; ;
			}
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) {
            int index;
            // The argument is the row index sent by itemClick. It selects Items[index] as the row
            // for the command.
            if (!String.IsNullOrEmpty(eventArgument) && int.TryParse(eventArgument, out index)) {
                OnItemCommand(new DataGridCommandEventArgs(this.Items[index], this,
                    new CommandEventArgs(SelectItemCommandName, null)));
            }
		}

		public GridControl() {
			AutoGenerateColumns = false;
			CellPadding = 0;
			CellSpacing = 0;
			GridLines = GridLines.None;
			AllowPaging = true;
			AllowSorting = true;
			PagerStyle.Mode = PagerMode.NumericPages;
			PagerStyle.Position = PagerPosition.Bottom;
			CssClass = "GridList";
			HeaderStyle.CssClass = "GridHeader";
			ItemStyle.CssClass = "GridRow";
			AlternatingItemStyle.CssClass = "GridRow GridAlternatingRow";

			PagerStyle.CssClass = "GridPager";
		}

		protected override void Render(HtmlTextWriter writer) {
			// The id is added before either branch, so it goes on the next opened tag: the empty
			// panel's div or the grid table.
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			if(Items.Count == 0 && !string.IsNullOrEmpty(NoRecordsMessage)){
				Panel panel =  new Panel();
				panel.CssClass = CssClass + " EmptyGridList";
				panel.Controls.Add(new Literal());
				((Literal)panel.Controls[0]).Text = NoRecordsMessage;
				panel.RenderControl(writer);
			}  else {
				if(!string.IsNullOrEmpty(SelectItemCommandName)) {
					foreach(DataGridItem item in Items) {
						// Registers each row index as a valid postback argument, matching the
						// argument that itemClick sends.
						Page.ClientScript.RegisterForEventValidation(UniqueID, item.ItemIndex.ToString());
					}
				}
				base.Render(writer);
			}
		}

		public bool ChildControlsCreated {
			get { return base.ChildControlsCreated; }
		}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			// The script block is registered only once per page under the key "grid", even when
			// the page has several grids.
			if(!Page.ClientScript.IsClientScriptBlockRegistered(GetType(), "grid")) {
				Page.ClientScript.RegisterClientScriptBlock(GetType(), "grid", @"function addStyleClass(elem, className) {
						var templ = ' ' + elem.className + ' ';
						if(templ.indexOf(' ' + className + ' ') < 0) {
							var result = (elem.className.length > 0) ? ' ' + className : className;
							elem.className += result;
						}
					}
					function delStyleClass(elem, className) {
						var templ = ' ' + elem.className + ' ';
						var classNameLen = className.length;
						var startIndex = templ.indexOf(' ' + className + ' ');
						if (startIndex >= 0) {
							var endIndex = startIndex + classNameLen + 1;
							elem.className = templ.substring(0, startIndex) + templ.substring(endIndex, templ.length);
                            while(elem.className.charAt(0) == ' ')
								elem.className = elem.className.substring(1, elem.className.length);
                            while(elem.className.charAt(elem.className.length - 1) == ' ')
								elem.className = elem.className.substring(0, elem.className.length - 1);
							return;
						}
					}
					function itemClick(targetID, argument) {
						__doPostBack(targetID, argument);
					}
				", true);
			}
		}

		protected override void OnItemCreated(DataGridItemEventArgs e) {
			base.OnItemCreated(e);
            if (e.Item.ItemType == ListItemType.Header) {
                e.Item.PreRender += new EventHandler(header_PreRender);
                subscribed.Add(e.Item);
            }
            if(e.Item.ItemType == ListItemType.Separator)
            {
                e.Item.CssClass = "GridSeparatorItem";
            }
            if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
                e.Item.PreRender += new EventHandler(item_PreRender);
				subscribed.Add(e.Item);
			}
		}

		protected override void OnUnload(EventArgs e) {
			lock(subscribed) {
				// Removing a handler that was never attached has no effect, so both handlers are
				// removed from every item.
				foreach(DataGridItem item in subscribed) {
					item.PreRender -= new EventHandler(header_PreRender);
					item.PreRender -= new EventHandler(item_PreRender);
				}
				subscribed.Clear();
			}
			base.OnUnload(e);
		}

		protected override void OnSortCommand(DataGridSortCommandEventArgs e) {
			// Clicking the column that is already sorted ascending switches it to descending. Any
			// other click sorts that column ascending.
			if(GetSortingProperty() == e.SortExpression && GetSortingDirection() == ListSortDirection.Ascending) {
				Sorting = e.SortExpression + " " + descendingName;
			}
			else {
				Sorting = e.SortExpression;
			}
			base.OnSortCommand(e);
		}
		
		protected override void OnPageIndexChanged(DataGridPageChangedEventArgs e) {
			CurrentPageIndex = e.NewPageIndex;
			base.OnPageIndexChanged(e);
			DataBind(true);
		}

		private void datasource_ListChanged(object sender, ListChangedEventArgs e) {
			DataBind();
		}

		protected override void EnsureChildControls() {
			// A grid that is not visible builds no child controls, so it never binds through
			// CreateChildControls.
			if(Visible) {
				base.EnsureChildControls();
			}
		}
		protected override void CreateChildControls() {
			base.CreateChildControls();
			DataBind();
		}
		private void ClearInternalDataSource() {
			if(internalDataSource != null) {
				//this is an impact for performance (adding and removing handler for every performed action)
				//but it allows to minimize the amount of changes in our code
				internalDataSource.ListChanged -= new ListChangedEventHandler(datasource_ListChanged);
				internalDataSource = null;
			}
		}
		public override void DataBind() {
			if(isInDataBind) {
				return;
			}
			isInDataBind = true;
			try {
				// Paging stays off unless the collection count below shows more than one page.
				AllowPaging = false;
				// Detaches from the previous list, so the ListChanged handler is never attached
				// twice.
				ClearInternalDataSource();
				if(DataSource != null) {
					ICollection owner = DataSource as ICollection;
					if(owner != null) {
						CollectionsHelper.TrySort(owner, GetSortingProperty(), GetSortingDirection());
						// Rounds up: 25 rows with PageSize 10 gives 2 + 1 = 3 pages, and a
						// CurrentPageIndex of 5 is then clamped to 2. With 0 rows the index
						// becomes 0.
						int newPageCount = owner.Count / PageSize + ((owner.Count % PageSize) > 0 ? 1 : 0);
						if(newPageCount == 0) {
							CurrentPageIndex = 0;
						}
						else if(CurrentPageIndex >= newPageCount) {
							CurrentPageIndex = newPageCount - 1;
						}
						AllowPaging = newPageCount > 1;
					}
					base.DataBind();
					internalDataSource = DataSource as IBindingList;
					wasBound = true;
                    if (internalDataSource != null) {
						internalDataSource.ListChanged += new ListChangedEventHandler(datasource_ListChanged);
					}
				}
			} finally {
				isInDataBind = false;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[Obsolete("Use WasBound instead")]
		public bool WasBinded {
			get { return wasBound; }
		}
		public bool WasBound {
			get { return wasBound; }
		}
		public string GetSortingProperty() {
			// Group 1 is the first run of word characters and dots. When Sorting is empty the
			// match fails and an empty string is returned.
			Match m = Regex.Match(sorting, @"((?:\w|\.)+)( " + descendingName + ")*");
			return m.Groups[1].ToString();
		}
		public ListSortDirection GetSortingDirection() {
			Match m = Regex.Match(sorting, @"((?:\w|\.)+)( " + descendingName + ")*");
			// Group 2 is non-empty only when " Descending" follows the property name.
			if(!string.IsNullOrEmpty(m.Groups[2].ToString())) {
				return ListSortDirection.Descending;
			} else {
				return ListSortDirection.Ascending;
			}
		}
		public string Sorting {
			get { return sorting; }
			set {
				sorting = value;
			}
		}

		public int TotalRowCount {
			get {
				// Sources that are not lists fall back to the rendered rows, which hold only the
				// current page.
				if(DataSource is IList) {
					return ((IList)DataSource).Count;
				}
				else {
					return Items.Count;
				}
			}
		}

		public object GetRow(int index) {
			if(DataSource is IList) {
				return ((IList)DataSource)[index];
			}
			else {
				return Items[index];
			}
		}

		public override void Dispose() {
			ClearInternalDataSource();
			base.Dispose();
		}
		public string SelectItemCommandName {
			get { return selectItemCommandName; }
			set { selectItemCommandName = value; }
		}
		public string NoRecordsMessage {
			get { return noRecordsMessage; }
			set { noRecordsMessage = value; }
		}
		public string ItemClickClientScriptFunction {
			get { return itemClickClientScriptFunction; }
			set { itemClickClientScriptFunction = value; }
		}
		internal void Initialize(object dataSource, string sorting, int currentPageIndex) {
			// Sets DataSource without binding. Sorting and CurrentPageIndex take effect on the
			// next DataBind.
			base.DataSource = dataSource;
			CurrentPageIndex = currentPageIndex;
			Sorting = sorting;
		}
	}
}
