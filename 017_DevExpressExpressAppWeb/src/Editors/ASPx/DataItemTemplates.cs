/*
 * Builds the cell, group-row, header, status-bar and preview-row content of an ASPxGridView
 * through ITemplate classes that the grid calls with its own container. Each class reads the
 * container's column, row index or text and adds child controls to that container. Data-cell
 * templates turn a raw value into an image, a caption, a check box or a literal, following the
 * column's Info settings. DefaultEditItemTemplate creates a property editor for inline editing,
 * binds it to the row object or the grid's new object, and writes the value back in ExtractValues.
 * GroupContentTemplate and PreviewRowTemplate reuse a column's DataItemTemplate by filling a
 * separate data-item container. StatusBarTemplate connects a page-size combo box and a
 * column-chooser menu to the grid through callbacks and client script.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using DevExpress.ExpressApp;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.Web.Utils;
using DevExpress.ExpressApp.Web.Editors.ASPx;
using DevExpress.ExpressApp.Web.SystemModule;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using System.Web;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Web.Localization;
using System.Text.RegularExpressions;
using DevExpress.Web.ASPxMenu;
using DevExpress.Web.Data;
using DevExpress.XtraGrid;
namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	/// <summary>
	/// Renders a boolean cell. When cont.Text parses as a bool, the column's Info picks one of four
	/// outputs: image plus caption in a two-cell table, image alone, caption alone, or a disabled
	/// check box. Text that does not parse is shown as a literal. Every result is wrapped in a
	/// center-aligned Panel.
	/// </summary>
	public class BoolDataItemTemplate : ITemplate {
		public void InstantiateIn(Control container) {
			GridViewDataItemTemplateContainer cont = (GridViewDataItemTemplateContainer)container;
			GridViewDataColumnWithInfo column = (GridViewDataColumnWithInfo)cont.Column;
			string stringValue = cont.Text;
			bool boolValue;
			Control control = null;
			if(Boolean.TryParse(stringValue, out boolValue)) {
				// When the column defines no captions, the caption falls back to bool.ToString(),
				// for example "True". The same caption is also used as the image's alt and title
				// text.
				string captionValue = column.Info.IsDefinedBoolCaption ? (boolValue ? column.Info.CaptionForTrue : column.Info.CaptionForFalse) : boolValue.ToString();
				ColumnInfoNodeWrapper columnInfo = column.Info;
				// A table is built only when both images and captions are defined. Cell 0 receives
				// the image further down and cell 1 the caption.
				bool isTemplatable = columnInfo.IsDefinedBoolImages && column.Info.IsDefinedBoolCaption;
				if(isTemplatable) {
					Table table = RenderHelper.CreateTable();
					table.Rows.Add(new TableRow());
					table.Rows[0].Cells.Add(new TableCell());
					table.Rows[0].Cells.Add(new TableCell());
					table.Rows[0].Cells[1].Text = captionValue;
					table.Rows[0].Cells[1].CssClass = "TextCell";
					control = table;
				}
				if(columnInfo.IsDefinedBoolImages) {
					string imageName = boolValue ? columnInfo.ImageForTrue : columnInfo.ImageForFalse;
					ImageInfo imageInfo = ImageLoader.Instance.GetImageInfo(imageName);
					HtmlImage control2 = new HtmlImage();
					control2.Alt = captionValue;
					control2.Attributes["title"] = captionValue;
					control2.Border = 0;
					control2.Src = imageInfo.ImageUrl;
					control2.Width = imageInfo.Width;
					control2.Height = imageInfo.Height;
					// control is the table only in the templatable case. Otherwise the image
					// becomes the whole content of the cell.
					if(isTemplatable && control != null) {
						((Table)control).Rows[0].Cells[0].Controls.Add(control2);
						((Table)control).Rows[0].Cells[0].Width = imageInfo.Width;
					}
					else {
						control = control2;
					}
				}
				else if (column.Info.IsDefinedBoolCaption) {
					control = DisplayValueHelper.GetLiteralControl(captionValue);
				}
				else {
					// When the column defines neither images nor captions, a disabled check box
					// shows the value.
					ASPxCheckBox control2 = RenderHelper.CreateASPxCheckBox();
					control2.Enabled = false;
					control2.Checked = boolValue;
					control = control2;
				}
			}
			else {
				// Any text that Boolean.TryParse rejects is shown as it stands. This includes
				// null, empty and non-boolean text.
				control = DisplayValueHelper.GetLiteralControl(stringValue);
			}
			Panel panel = new Panel();
			panel.HorizontalAlign = HorizontalAlign.Center;
			panel.Controls.Add(control);
			container.Controls.Add(panel);
		}
	}
	/// <summary>
	/// Shows a type name as its class caption. Non-blank text that ReflectionHelper resolves to a
	/// Type is replaced by the caption, passed through the column's DisplayFormat as {0} when a
	/// format exists. Any other text is emitted unchanged.
	/// </summary>
	public class TypeDataItemTemplate : ITemplate {
		public void InstantiateIn(Control container) {
			GridViewDataItemTemplateContainer cont = (GridViewDataItemTemplateContainer)container;
			string text = cont.Text;
			// The text is HTML-decoded before Trim, so an encoded non-breaking space counts as
			// blank.
			if(!string.IsNullOrEmpty(HttpUtility.HtmlDecode(text).Trim())) {
				Type type = ReflectionHelper.GetType(text);
				if(type != null) {
					string caption = CaptionHelper.GetClassCaption(text);
					string format = ((GridViewDataColumnWithInfo)cont.Column).Info.DisplayFormat;
					if(!string.IsNullOrEmpty(format)) {
						// Example: the format "Type: {0}" with the caption "Contact" gives "Type:
						// Contact".
						text = string.Format(format, caption);
					}
					else {
						text = caption;
					}
				}
			}
			container.Controls.Add(DisplayValueHelper.GetLiteralControl(text));
		}
	}
	/// <summary>
	/// Ignores the cell value and shows the fixed text passed to the constructor, centered.
	/// </summary>
	public class ProtectedContentDataItemTemplate : ITemplate {
		private string protectedContentText;
		public ProtectedContentDataItemTemplate(string protectedContentText) {
			this.protectedContentText = protectedContentText;
		}
		public void InstantiateIn(Control container) {
			Panel panel = new Panel();
			panel.HorizontalAlign = HorizontalAlign.Center;
			panel.Controls.Add(DisplayValueHelper.GetLiteralControl(protectedContentText));
			container.Controls.Add(panel);
		}
	}
	/// <summary>
	/// Reads the column's value from the grid row by VisibleIndex rather than from cont.Text, so it
	/// works with the Color itself. A null value yields an empty literal.
	/// </summary>
	public class ColorDataItemTemplate : ITemplate {
		public void InstantiateIn(Control container) {
			GridViewDataItemTemplateContainer cont = (GridViewDataItemTemplateContainer) container;
			GridViewDataColumnWithInfo colum = (GridViewDataColumnWithInfo) cont.Column;
			string text = cont.Text;
			ASPxGridView grid = (ASPxGridView)cont.Grid;
			int index = cont.VisibleIndex;
			WebControl control;
			object value = grid.GetRowValues(index, new string[] { colum.MemberDescriptior.Name});
			if(value != null ) {
				// The value is cast to Color, so a non-null value of any other type throws
				// InvalidCastException.
				control = ASPxColorPropertyEditor.CreateViewModeControl((Color)value, ASPxColorPropertyEditor.GetPropertyTextValue((Color)value));
				container.Controls.Add(control);
			} else {
				container.Controls.Add(DisplayValueHelper.GetLiteralControl(""));
			}
		}
	}
	/// <summary>
	/// Inline-edit template. Each InstantiateIn creates a WebPropertyEditor from the column's model
	/// node, binds it to the edited object and adds its control to the cell. ExtractValues writes
	/// the editor's value straight into that object, so the grid receives an empty dictionary. The
	/// editor field holds only the most recently created editor.
	/// </summary>
	public class DefaultEditItemTemplate : IBindableTemplate {
		/// <summary>
		/// InstantiateIn treats this VisibleIndex as the new-item row and binds the editor to
		/// Grid.NewObject instead of an existing row.
		/// </summary>
		private const int NewItemRowVisibleIndex = -2147483647;
		/// <summary>
		/// Returns null when the column has no model node or when the factory does not return a
		/// WebPropertyEditor. An editor that does not support inline edit is created in View mode.
		/// The control matching that mode gets an ID derived from the property name.
		/// </summary>
		internal WebPropertyEditor CreatePropertyEditor(GridViewDataColumnWithInfo column) {
			WebPropertyEditor result = null;
			DictionaryNode detailViewItemInfo = column.Info.Node;
			if(detailViewItemInfo != null) {
				DetailViewItemInfoNodeWrapper wrapper = new DetailViewItemInfoNodeWrapper(detailViewItemInfo);
				result = WebApplication.Instance.DetailViewItemsFactory.CreateDetailViewItem(WebApplication.Instance, wrapper, collectionSource.ObjectTypeInfo.Type, collectionSource.ObjectSpace) as WebPropertyEditor;
				if(result != null) {
					result.ViewEditMode = result.SupportInlineEdit ? ViewEditMode.Edit:ViewEditMode.View;
					// InstantiateIn calls ReadValue explicitly, and only after it has set
					// CurrentObject.
					result.DisableReadValueOnLoad = true;
					result.CreateControl();
					GetAppropriateEditorControl(result).ID = WebIdHelper.GetCorrectedId(wrapper.PropertyName);
					
				}
			}
			return result;
		}
		/// <summary>
		/// An Edit-mode editor exposes Editor and any other mode exposes InplaceViewModeEditor, so
		/// the returned control matches the mode chosen in CreatePropertyEditor.
		/// </summary>
		private WebControl GetAppropriateEditorControl(WebPropertyEditor propertyEditor) {
			if (propertyEditor.ViewEditMode != ViewEditMode.Edit){
				return propertyEditor.InplaceViewModeEditor;
			}
			return propertyEditor.Editor;
		}
		private DictionaryNode detailViewInfo;
		private WebPropertyEditor editor;
		private CollectionSourceBase collectionSource;
		public DictionaryNode DetailViewInfo {
			get { return detailViewInfo; }
		}
		public WebPropertyEditor Editor {
			get { return editor; }
		}
		public CollectionSourceBase CollectionSource {
			get { return collectionSource; }
		}
		/// <summary>
		/// Looks up the detail view for the collection's object type once. CreatePropertyEditor
		/// later uses collectionSource for the object type and the ObjectSpace.
		/// </summary>
		public DefaultEditItemTemplate(CollectionSourceBase collectionSource) {
			this.collectionSource = collectionSource;
			string detailViewId = WebApplication.Instance.FindDetailViewId(collectionSource.ObjectTypeInfo.Type);
			detailViewInfo = WebApplication.Instance.FindViewInfo(detailViewId);
		}
		/// <summary>
		/// Writes only when an editor exists, is not read-only and supports inline edit. The write
		/// goes to the editor's CurrentObject, and the returned dictionary is always empty.
		/// </summary>
		public virtual IOrderedDictionary ExtractValues(Control container) {
			if (editor != null && !editor.ReadOnly && editor.SupportInlineEdit) {
				editor.WriteValue();
			}
			return new OrderedDictionary();
		}
		public virtual void InstantiateIn(Control container) {
			GridViewEditItemTemplateContainer cont = (GridViewEditItemTemplateContainer)container;
			GridViewDataColumnWithInfo column = (GridViewDataColumnWithInfo)cont.Column;
			editor = CreatePropertyEditor(column);
			if(editor != null) {
				// The new-item row has no grid row, so the editor is bound to the grid's new
				// object and ReadValue is skipped.
				if(cont.VisibleIndex == NewItemRowVisibleIndex) {
					editor.CurrentObject = CollectionSource.ObjectSpace.GetObject(cont.Grid.NewObject);
				}
				else {
					// GetObject maps the grid row into CollectionSource's ObjectSpace before the
					// editor reads the value.
					editor.CurrentObject = CollectionSource.ObjectSpace.GetObject(cont.Grid.GetRow(cont.VisibleIndex));
					editor.ReadValue();
				}
				WebControl control = GetAppropriateEditorControl(editor);
				control.Width = System.Web.UI.WebControls.Unit.Percentage(100);
				// The container ID uses the property name, and the control ID adds the visible
				// index. For example, property Name at index 3 gives "Name_3" before WebIdHelper
				// corrects it.
				container.ID = WebIdHelper.GetCorrectedId("cntr_" + column.Info.PropertyName);
				container.Controls.Add(control);
				control.ID = WebIdHelper.GetCorrectedId(column.Info.PropertyName + "_" + cont.VisibleIndex);
			}
		}
	}
	/// <summary>
	/// Fills a group row with a three-cell table: column caption, group value and summary text. For
	/// the Default, DisplayText and Value intervals, the value cell reuses the column's
	/// DataItemTemplate, so it looks like a data cell. Other intervals show GroupText, or nothing
	/// when the key is DateTime.MinValue.
	/// </summary>
	public class GroupContentTemplate : ITemplate {
		public void InstantiateIn(Control container) {
			GridViewGroupRowTemplateContainer cont = (GridViewGroupRowTemplateContainer)container;
			Table table = new Table();
			table.Rows.Add(new TableRow());
			table.Rows[0].Cells.Add(new TableCell());
			table.Rows[0].Cells.Add(new TableCell());
			table.Rows[0].Cells.Add(new TableCell());
			GridViewDataColumnWithInfo column = cont.Column as GridViewDataColumnWithInfo;
			table.Rows[0].Cells[0].Text = column.Caption + ": ";
			if (column.Info.GroupInterval == ColumnGroupInterval.Default || column.Info.GroupInterval == ColumnGroupInterval.DisplayText || column.Info.GroupInterval == ColumnGroupInterval.Value) {
                // Builds a temporary data-item container for the group row's visible index, with 0
                // as its row object. The data template fills it, its controls are moved into cell
                // 1, and the container is then cleared and disposed.
                GridViewDataItemTemplateContainer container1 = new GridViewDataItemTemplateContainer(cont.Grid, 0, cont.VisibleIndex, column);
                column.DataItemTemplate.InstantiateIn(container1);
                for (int j = 0; j < container1.Controls.Count; j++)
                {
                    table.Rows[0].Cells[1].Controls.AddAt(j, container1.Controls[j]);
                }
                container1.Controls.Clear();
                container1.Dispose();
            } else
                if (cont.KeyValue != null && cont.KeyValue.GetType() == typeof(DateTime) && ((DateTime)cont.KeyValue) == DateTime.MinValue) {
                table.Rows[0].Cells[1].Text = string.Empty;
            }
            else {
                table.Rows[0].Cells[1].Text = cont.GroupText;
            }
			table.Rows[0].Cells[2].Text = cont.SummaryText;
			cont.Controls.Add(table);
		}
	}
	/// <summary>
	/// Centers the control from GetImageControl in a one-cell table with zero padding and spacing.
	/// A null control leaves an empty literal instead.
	/// </summary>
	public abstract class ImageDataItemTemplateBase : ITemplate{
		public void InstantiateIn(Control container) {
			GridViewDataItemTemplateContainer cont = (GridViewDataItemTemplateContainer) container;
			Control imageControl = GetImageControl(cont);
			if(imageControl != null) {
				Table imageTable = RenderHelper.CreateTable();
				imageTable.HorizontalAlign = HorizontalAlign.Center;
				imageTable.CellPadding = 0;
				imageTable.CellSpacing = 0;
				imageTable.Rows.Add(new TableRow());
				TableCell cell = new TableCell();
				imageTable.Rows[0].Cells.Add(cell);
				cell.Controls.Add(imageControl);
				container.Controls.Add(imageTable);
			} else {
				container.Controls.Add(DisplayValueHelper.GetLiteralControl(string.Empty));
			}
		}
		/// <summary>
		/// Returns null when there is no image to show.
		/// </summary>
		protected abstract Control GetImageControl(GridViewDataItemTemplateContainer holder);
	}
	/// <summary>
	/// Shows the row's Image value in an ImageEdit. The size mode comes from the column node's
	/// ImageSizeMode attribute, with StretchImage as the default. A positive
	/// ImageEditorCustomHeight sets the image height.
	/// </summary>
	public class ImageDataItemTemplate : ImageDataItemTemplateBase {
		protected override Control GetImageControl(GridViewDataItemTemplateContainer holder) {
			GridViewDataColumnWithInfo column = (GridViewDataColumnWithInfo)holder.Column;
			ASPxGridView grid = (ASPxGridView)holder.Grid;
			int index = holder.VisibleIndex;
			System.Drawing.Image value = (System.Drawing.Image) grid.GetRowValues(index, new string[] { column.MemberDescriptior.Name });
			if(value != null) {
				ImageEdit imageControl = new ImageEdit(true);
				imageControl.ImageSizeMode = column.Info.Node.GetAttributeEnumValue<ImageSizeMode>("ImageSizeMode", ImageSizeMode.StretchImage);
				// A height of zero or below leaves the control's own height unchanged.
				int customHeight = column.Info.Node.GetAttributeIntValue("ImageEditorCustomHeight");
				if(customHeight > 0) {
					imageControl.CustomImageHeight = customHeight;
				}
				imageControl.Image = value;
				return imageControl;
			}
			return null;
		}
	}
#pragma warning disable 0659
	/// <summary>
	/// Creates a DropDownImageEdit keyed by the row's VisibleIndex. The image is supplied on demand
	/// through QueryImage, which looks up the value in the grid by that key.
	/// </summary>
	[CancelBubbleEvent]
	public class DropDownImageDataItemTemplate : ImageDataItemTemplateBase {
		/// <summary>
		/// Holds the last container passed to GetImageControl. GetImageByKey takes the Grid and
		/// Column from it, so lookups use the column of the most recently instantiated cell.
		/// </summary>
		private GridViewDataItemTemplateContainer holder;
		private bool showInPopup;
		public DropDownImageDataItemTemplate(bool showInPopup) {
			this.showInPopup = showInPopup;
		}
		private void imageControl_QueryImage(object sender, QueryImageEventArgs e) {
			e.Image = GetImageByKey(e.Key);
		}
		/// <summary>
		/// visibleIndex is the key given to the DropDownImageEdit, which is the row's visible
		/// index.
		/// </summary>
		private System.Drawing.Image GetImageByKey(int visibleIndex) {
			GridViewDataColumnWithInfo column = (GridViewDataColumnWithInfo)holder.Column;
			ASPxGridView grid = (ASPxGridView)holder.Grid;
			int index = visibleIndex;
			object value = grid.GetRowValues(index, new string[] { column.MemberDescriptior.Name });
			return (System.Drawing.Image)value;
		}
		protected override Control GetImageControl(GridViewDataItemTemplateContainer holder) {
			this.holder = holder;
			DropDownImageEdit imageControl = new DropDownImageEdit(true, showInPopup, holder.VisibleIndex);
			imageControl.QueryImage += new EventHandler<QueryImageEventArgs>(imageControl_QueryImage);
			return imageControl;
		}
	}
#pragma warning restore
	/// <summary>
	/// Header of the selection column: a centered check box whose client CheckedChanged script
	/// calls the grid's PerformCallback with SelectAllCommandName or UnselectAllCommandName.
	/// </summary>
	public class SelectionColumnHeaderTemplate : ITemplate {
		public const string SelectAllCommandName = "SelectAll";
		public const string UnselectAllCommandName = "UnselectAll";
		private ASPxCheckBox selectAll;
		private GridViewHeaderTemplateContainer templateContainer;
		public ASPxCheckBox SelectAll {
			get { return selectAll; }
		}
		public void InstantiateIn(Control container) {
			this.templateContainer = (GridViewHeaderTemplateContainer)container;
			Panel p = new Panel();
			p.HorizontalAlign = HorizontalAlign.Center;
			container.Controls.Add(p);
			selectAll = RenderHelper.CreateASPxCheckBox();
			selectAll.ID = "SelectAllCheckBox";
			selectAll.EnableClientSideAPI = true;
			// There is no postback; the client script sends the change as a grid callback instead.
			selectAll.AutoPostBack = false;
			selectAll.ClientSideEvents.CheckedChanged = string.Format(
@"function(s, e) {{ if(s.GetChecked()) {0}.PerformCallback('{1}'); else {0}.PerformCallback('{2}'); }}",
				templateContainer.Grid.ClientID, SelectAllCommandName, UnselectAllCommandName
			);
			p.Controls.Add(selectAll);
		}
	}
	/// <summary>
	/// Status bar with an optional page-size combo box and an optional column-chooser popup menu.
	/// The combo box sends "SetPageSize:&lt;n&gt;" through a grid callback. Grid_CustomCallback,
	/// subscribed in InstantiateIn, then applies that size to the pager.
	/// </summary>
	public class StatusBarTemplate : ITemplate {
		private GridViewStatusBarTemplateContainer templateContainer;
		private ASPxComboBox pageSizeComboBox;
		private ASPxPopupMenu headerPopupMenu;
		private bool enableColumnChooser;
		private bool enablePageSizeChooser;
		private List<ListEditItem> items;
		private void AddItems(ASPxComboBox pageSizeComboBox) {
			foreach(ListEditItem controllerItem in Items) {
				pageSizeComboBox.Items.Add(controllerItem);
			}
		}
		/// <summary>
		/// Fixed page sizes. The localized "all records" item uses Int32.MaxValue as its page size.
		/// </summary>
		private void SetupItems() {
			items = new List<ListEditItem>();
			items.Add(new ListEditItem("5", 5));
			items.Add(new ListEditItem("10", 10));
			items.Add(new ListEditItem("20", 20));
			items.Add(new ListEditItem("50", 50));
			items.Add(new ListEditItem("100", 100));
			items.Add(new ListEditItem("1000", 1000));
			items.Add(new ListEditItem(ASPxGridViewControlLocalizer.Active.GetLocalizedString("PageSizeAllRecords"), Int32.MaxValue));
		}
		public StatusBarTemplate() : this(true, true) {}
		public StatusBarTemplate(bool enableColumnChooser, bool enablePageSizeChooser) {
			this.enableColumnChooser = enableColumnChooser;
			this.enablePageSizeChooser = enablePageSizeChooser;
			SetupItems();
			// The popup menu is built once here and reused by each InstantiateIn. Its one item is
			// named "columnchooser", the name the client ItemClick script checks for.
			CreatePopupMenu();
		}
		private void CreatePopupMenu() {
			this.headerPopupMenu = new ASPxPopupMenu();
			this.headerPopupMenu.ID = "HeaderPopupMenu";
			this.headerPopupMenu.Items.Add(DevExpress.Web.ASPxGridView.Localization.ASPxGridViewLocalizer.GetString(DevExpress.Web.ASPxGridView.Localization.ASPxGridViewStringId.PopupMenuColumnChooserItem), "columnchooser");
		}
		public ASPxComboBox PageSizeComboBox {
			get { return pageSizeComboBox; }
		}
		public bool EnableColumnChooser {
			get { return enableColumnChooser; }
		}
		public bool EnablePageSizeChooser {
			get { return enablePageSizeChooser; }
		}
		public List<ListEditItem> Items {
			get { return items; }
		}
		public ASPxPopupMenu HeaderPopupMenu {
			get { return headerPopupMenu; }
		}
		public void InstantiateIn(Control container) {
			this.templateContainer = (GridViewStatusBarTemplateContainer)container;
			ASPxGridView grid = templateContainer.Grid;
			// The handler goes on the grid because the combo box sends its value as a grid
			// callback.
			grid.CustomCallback += new ASPxGridViewCustomCallbackEventHandler(Grid_CustomCallback);
			Table mainTable = RenderHelper.CreateTable();
			TableRow row = new TableRow();
			mainTable.Rows.Add(row);
			mainTable.CssClass = "xafGridStatusBarTable";
			container.Controls.Add(mainTable);
			if(EnablePageSizeChooser) {
				TableCell captionCell = new TableCell();
				Label pageSizeChooserLabel = new Label();
				pageSizeChooserLabel.Text = ASPxGridViewControlLocalizer.Active.GetLocalizedString("PageSizeCaption");
				captionCell.Controls.Add(pageSizeChooserLabel);
				captionCell.CssClass = "xafGridPageSizeChooserLabel";
				row.Cells.Add(captionCell);
				TableCell pageSizeChooserCell = new TableCell();
				this.pageSizeComboBox = RenderHelper.CreateASPxComboBox();
				AddItems(pageSizeComboBox);
				this.pageSizeComboBox.ID = "PageSizeComboBox";
				this.pageSizeComboBox.EnableClientSideAPI = true;
				this.pageSizeComboBox.AutoPostBack = false;
				this.pageSizeComboBox.Width = System.Web.UI.WebControls.Unit.Pixel(50);
				this.pageSizeComboBox.ClientSideEvents.SelectedIndexChanged = string.Format(
@"function(s, e) {{ {0}.PerformCallback('SetPageSize:' + s.GetSelectedItem().value); }}", grid.ClientID);
				PageSizeComboBox.ValueType = typeof(int);
				// Preselects the combo box with the pager's current page size.
				PageSizeComboBox.Value = grid.SettingsPager.PageSize;
				pageSizeChooserCell.Controls.Add(pageSizeComboBox);
				pageSizeChooserCell.CssClass = "xafGridPageSizeChooser";
				row.Cells.Add(pageSizeChooserCell);
			}
			if(EnableColumnChooser) {
				TableCell popupMenuCell = new TableCell();
				popupMenuCell.Width = new System.Web.UI.WebControls.Unit("100%");
				popupMenuCell.HorizontalAlign = HorizontalAlign.Right;
				popupMenuCell.CssClass = "xafGridColumnChooser";
				popupMenuCell.Controls.Add(headerPopupMenu);
				row.Cells.Add(popupMenuCell);
				// The ItemClick and ContextMenu scripts are built in the container's Load handler,
				// which reads grid.ClientID and headerPopupMenu.ClientID.
				container.Load += new EventHandler(container_Load);
			}
		}
		/// <summary>
		/// Right-clicking a header hides any open customization window and shows the popup at the
		/// mouse position. Choosing the column-chooser item opens the grid's customization window
		/// at the clicked element, with processOnServer set to false so the server is not called.
		/// </summary>
		private void container_Load(object sender, EventArgs e) {
			GridViewStatusBarTemplateContainer container = (GridViewStatusBarTemplateContainer)sender;
			ASPxGridView grid = container.Grid;
			string showCustomizationWindowString =
@"{0}.ShowCustomizationWindow(e.htmlElement);";
			headerPopupMenu.ClientSideEvents.ItemClick = string.Format(
@"
				function(s, e) {{
 					if(e.item.name == 'columnchooser') {{ 
						{0} e.processOnServer = false; 
					}} 
				}}", string.Format(showCustomizationWindowString, grid.ClientID));
			grid.ClientSideEvents.ContextMenu = string.Format(
@"
				function(s, e) {{
					if(e.objectType == 'header') {{
						{0}.HideCustomizationWindow();
						{1}.ShowAtPos(e.htmlEvent.clientX, e.htmlEvent.clientY); 
					}}
				}}", grid.ClientID, headerPopupMenu.ClientID);
		}
		private void Grid_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e) {
			ASPxGridControl grid = (ASPxGridControl)sender;
			// Only an exact "SetPageSize:<digits>" parameter matches; all other callback
			// parameters are ignored. For example, "SetPageSize:20" sets PageSize to 20, and "all
			// records" sends 2147483647. Digits beyond the Int32 range make Int32.Parse throw
			// OverflowException.
			Match m = Regex.Match(e.Parameters, @"^SetPageSize:(?<PageSize>[0-9]+)$");
			if(m.Success) {
				grid.SettingsPager.PageSize = Int32.Parse(m.Groups["PageSize"].Value);
			}
		}
	}
	/// <summary>
	/// Renders the preview row with the DataItemTemplate of the grid's PreviewFieldName column. It
	/// uses a data-item container for the same row, so the preview looks like that column's
	/// ordinary cell.
	/// </summary>
	public class PreviewRowTemplate : ITemplate {
		public void InstantiateIn(Control container) {
			GridViewPreviewRowTemplateContainer cont = (GridViewPreviewRowTemplateContainer) container;
			ASPxGridView grid = cont.Grid;
			int index = cont.VisibleIndex;
			GridViewDataColumnWithInfo column = (GridViewDataColumnWithInfo) grid.Columns[grid.PreviewFieldName];
			object row = grid.GetRow(index);
			GridViewDataItemTemplateContainer itemContainer = new GridViewDataItemTemplateContainer(grid, row, index, column);
			ITemplate template = column.DataItemTemplate;
			template.InstantiateIn(itemContainer);
			cont.Controls.Add(itemContainer);
		}
	}
}
