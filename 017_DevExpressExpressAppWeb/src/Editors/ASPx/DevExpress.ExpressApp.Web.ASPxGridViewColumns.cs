/*
 * Defines two ASPxGridView column types. GridViewDataActionColumn shows one action per row through
 * a context-menu template, turns off filtering, grouping, sorting, dragging and the edit form, and
 * sizes itself from the action's image. GridViewDataColumnWithInfo is built from a column model
 * node: its constructor sets the field name, caption, templates and alignment. Later, ApplyInfo
 * and ApplyInfoSummary copy the visible index, grouping, sorting, width and summaries onto the
 * grid. These two calls need Grid, so they only take effect once the column belongs to a grid.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.DC;
using DevExpress.Data;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxClasses.Internal;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using Actions = DevExpress.ExpressApp.Actions;
using Utils = DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    public class GridViewDataActionColumn : GridViewDataColumn {
        /// <summary>
        /// Pixels of padding added on each side of the action image when the column width is
        /// computed.
        /// </summary>
        const int paddingValue = 7;
        private Actions::ActionBase action;
        private Utils::ImageInfo imageInfo = Utils::ImageInfo.Empty;
        /// <summary>
        /// ItemTemplate and DataItemTemplate both read and write this one field, so setting either
        /// one changes both.
        /// </summary>
        private ITemplate itemTemplate = new ContextMenuActionTemplate();
        private ITemplate editItemTemplate = new EmptyEditItemTemplate();
        /// <summary>
        /// In edit mode, the cell shows a non-breaking space in place of the action, so the cell
        /// still renders content.
        /// </summary>
        private class EmptyEditItemTemplate: ITemplate {
            #region ITemplate Members
            public void InstantiateIn(Control container) {
                container.Controls.Add(new LiteralControl("&nbsp;"));
            }
            #endregion
        }
        public GridViewDataActionColumn() {
            Settings.AllowAutoFilter = DefaultBoolean.False;
            Settings.AllowAutoFilterTextInputTimer = DefaultBoolean.False;
            Settings.AllowHeaderFilter = DefaultBoolean.False;
            Settings.AllowDragDrop = DefaultBoolean.False;
            Settings.AllowGroup = DefaultBoolean.False;
            Settings.AllowSort = DefaultBoolean.False;
            EditFormSettings.Visible = DefaultBoolean.False;
        }
        /// <summary>
        /// Always reports String, and the setter throws, so the unbound type of this column can't
        /// be changed.
        /// </summary>
        public override UnboundColumnType UnboundType {
            get { return UnboundColumnType.String; }
            set { throw new InvalidOperationException("Unable to set UnboundType for GridViewDataActionColumn"); }
        }
        public Utils::ImageInfo ImageInfo {
            get { return imageInfo; }
            set { imageInfo = value; }
        }
        public Actions::ActionBase Action {
            get { return action; }
            // Example: a 16-pixel-wide image gives 16 + 2 * 7 = 30 px. With no image, or an image
            // that loads as empty, the width is a fixed 110 px. Setting null clears the image but
            // leaves Width unchanged.
            set {
                action = value;
                if(action != null) {
                    // Reset first so that an image from a previously assigned action doesn't
                    // remain when the new action has none.
                    imageInfo = Utils::ImageInfo.Empty;
                    if(action.HasImage) {
                        imageInfo = Utils::ImageLoader.Instance.GetImageInfo(action.ImageName);
                    }
                    if (!imageInfo.IsEmpty) {
                        Width = Unit.Pixel(imageInfo.Width + paddingValue * 2);
                    }
                    else {
                        Width = Unit.Pixel(110);
                    }
                }
                else {
                    imageInfo = Utils::ImageInfo.Empty;
                }
            }
        }
        public ITemplate ItemTemplate {
            get { return itemTemplate; }
            set { itemTemplate = value; }
        }
        public override ITemplate DataItemTemplate {
            get { return itemTemplate; }
            set { itemTemplate = value; }
        }

        public override ITemplate EditItemTemplate {
            get { return editItemTemplate; }
            set { editItemTemplate = value; }
        }
    }


    public class GridViewDataColumnWithInfo : GridViewDataColumn {
        /// <summary>
        /// Column-node attribute holding a width with its unit; when present it is parsed with
        /// Unit.Parse and used instead of the computed percentage.
        /// </summary>
        public const string WidthWithUnitAttributeName = "WidthWithUnit";
        private ASPxGridViewColumnTemplatesFactory columnTemplatesFactory;
        private IMemberInfo memberDescriptior;
        private DevExpress.ExpressApp.NodeWrappers.ListViewInfoNodeWrapper listViewInfo;
        private DevExpress.ExpressApp.NodeWrappers.ColumnInfoNodeWrapper info;
        private int visibleColumnsWidth;

        /// <summary>
        /// Looks the member up on the list view's business object type and returns memberName
        /// unchanged when no displayable member is found.
        /// </summary>
        protected string GetDisplayablePropertyName(string memberName) {
            ITypeInfo typeInfo = XafTypesInfo.Instance.FindTypeInfo(ListViewInfo.BusinessObjectType);
            IMemberInfo displayableMember = ReflectionHelper.FindDisplayableMemberDescriptor(typeInfo, memberName);
            if (displayableMember != null) {
                return displayableMember.Name;
            }
            return memberName;
        }
        /// <summary>
        /// With a lookup property, the result is a dotted path, e.g. "Owner" and "Name" give
        /// "Owner.Name". Otherwise it uses the displayable member of the property, or else the
        /// property name itself.
        /// </summary>
        private string GetFieldName(DevExpress.ExpressApp.NodeWrappers.ColumnInfoNodeWrapper columnInfo) {
            if (!string.IsNullOrEmpty(columnInfo.LookupPropertyName)) {
                return columnInfo.PropertyName + "." + columnInfo.LookupPropertyName;
            }

            string displayableMemberName = GetDisplayablePropertyName(columnInfo.PropertyName);
            if (!string.IsNullOrEmpty(displayableMemberName)) {
                return displayableMemberName;
            }
            return columnInfo.PropertyName;
        }
        private void CreateTemplates()
        {
            DataItemTemplate = columnTemplatesFactory.CreateDataItemTemplate();
            EditItemTemplate = columnTemplatesFactory.CreateEditItemTemplate();
        }
        private void ApplyInfoGroupping() {
            if (Info.GroupIndex > -1) {
                GroupIndex = Info.GroupIndex;
            }
        }
        private void ApplyInfoSorting() {
            if (Info.SortIndex > -1) {
                SortIndex = Info.SortIndex;
                SortOrder = Info.SortOrder;
            }
        }
        private void ApplyInfoColumnWidth()
        {
            // Throws when the column is not yet attached to a grid.
            Utils::Guard.ArgumentNotNull(Grid, "Grid");
            // Width is only set when AutoColumnWidth is off and the grid allows column resizing;
            // otherwise the existing width stays.
            if (!AutoColumnWidth && Grid.SettingsBehavior.ColumnResizeMode != ColumnResizeMode.Disabled)
            {
                string stretchWidth = Info.Node.GetAttributeValue(WidthWithUnitAttributeName);
                if (!string.IsNullOrEmpty(stretchWidth)) {
                    Width = Unit.Parse(stretchWidth);
                }
                else {
                    // Integer percentage of the visible total, e.g. 50 of 200 gives 25%; division
                    // truncates, so 33 of 200 gives 16%.
                    Width = Unit.Percentage(Info.Width * 100 / VisibleColumnsWidth);
                }
            }
        }
        protected int VisibleColumnsWidth {
            get { return visibleColumnsWidth; }
        }
        protected DevExpress.ExpressApp.NodeWrappers.ListViewInfoNodeWrapper ListViewInfo {
            get { return listViewInfo; }
        }
        protected bool AutoColumnWidth {
            get { return ListViewInfo.Node.GetAttributeBoolValue("AutoColumnWidth", false); }
        }

        /// <summary>
        /// Sums the widths of columns whose VisibleIndex is 0 or more. A width of 0 or less is
        /// written back into the model as 10. When nothing is visible it returns 1, so the
        /// percentage division never divides by zero.
        /// </summary>
        private int GetVisibleColumnsWidth() {
            int columnsWidth = 0;
            foreach (DevExpress.ExpressApp.NodeWrappers.ColumnInfoNodeWrapper columnInfo in ListViewInfo.Columns.Items) {
                if (columnInfo.VisibleIndex >= 0) {
                    if (columnInfo.Width <= 0) {
                        columnInfo.Width = 10;
                    }
                    columnsWidth += columnInfo.Width;
                }
            }
            return (columnsWidth > 0) ? columnsWidth : 1;
        }
        private void UpdateVisibleColumnsWidth() {
            visibleColumnsWidth = GetVisibleColumnsWidth();
        }
        public IMemberInfo MemberDescriptior {
            get { return memberDescriptior; }
        }
        public DevExpress.ExpressApp.NodeWrappers.ColumnInfoNodeWrapper Info {
            get { return info; }
            set {
                info = value;
                // Takes the column node's grandparent as the list view node. Every assignment of
                // Info recomputes the visible width total.
                listViewInfo = new DevExpress.ExpressApp.NodeWrappers.ListViewInfoNodeWrapper(info.Node.Parent.Parent);
                UpdateVisibleColumnsWidth();
            }
        }
        /// <summary>
        /// Info must be set first, because ListViewInfo is needed both by GetFieldName and by the
        /// member lookup. The alignment line dereferences memberDescriptior, so FieldName has to
        /// resolve to a member of the business object type.
        /// </summary>
        public GridViewDataColumnWithInfo(DevExpress.ExpressApp.NodeWrappers.ColumnInfoNodeWrapper info, ASPxGridViewColumnTemplatesFactory columnTemplatesFactory) {
            Info = info;
            this.columnTemplatesFactory = columnTemplatesFactory;
            CreateTemplates();
            FieldName = GetFieldName(info);
            memberDescriptior = ListViewInfo.BusinessObjectTypeInfo.FindMember(FieldName);
            Caption = info.Caption;
            CellStyle.HorizontalAlign = WebAlignmentProvider.GetAlignment(memberDescriptior.MemberType);
        }
        /// <summary>
        /// Applies visible index, grouping, sorting and then width; the width step needs Grid.
        /// </summary>
        public void ApplyInfo() {
            ApplyInfoVisibleIndex();
            ApplyInfoGroupping();
            ApplyInfoSorting();
            ApplyInfoColumnWidth();
        }
        public void ApplyInfoVisibleIndex() {
            this.VisibleIndex = Info.VisibleIndex;
        }
        /// <summary>
        /// Acts only when a summary type is set and a grid is attached. The total summary and the
        /// footer are added only when the list view shows a footer, while a group summary is always
        /// added. Each call adds new summary items.
        /// </summary>
        public void ApplyInfoSummary() {
            if(Info.SummaryType != DevExpress.Data.SummaryItemType.None && Grid != null) {
                if(ListViewInfo.IsFooterVisible) {
                    Grid.TotalSummary.Add(Info.SummaryType, FieldName);
                    Grid.Settings.ShowFooter = true;
                }
                Grid.GroupSummary.Add(Info.SummaryType, FieldName);
            }
        }
    }
}
