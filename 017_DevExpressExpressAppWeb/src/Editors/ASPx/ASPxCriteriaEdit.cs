/*
 * Filter editor whose columns are built from a CriteriaEditorHelper. PopulateColumns rebuilds the
 * column list. For each data column it tries a property editor from the application's detail view
 * item factory, and falls back to a column chosen by CLR type. Values in columns backed by a
 * property editor that has a display format are rendered through that editor. Every callback ends
 * by raising FilterExpressionChanged, and filter operations come from
 * ParametrizedWebFilterControlOperations.
 */
using System;
using DevExpress.Data;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Filtering;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.Utils;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxClasses;
using System.Web.UI.WebControls;
using System.Web.UI;
using DevExpress.Xpo;
using DevExpress.Utils;
using DevExpress.Persistent.Base;
namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    [HiddenToolboxItem]
    public class ASPxCriteriaEdit : ASPxFilterControl {
        /// <summary>
        /// Maps DateTime to a date column, bool to a check column, int and decimal to a spin
        /// column, float and double to a float spin column, and every other type to a text column.
        /// For example, long and string both get a text column.
        /// </summary>
        private FilterControlColumn CreateFilterControlColumnByType(Type type) {
            if(type.Equals(typeof(DateTime))) {
                return new FilterControlDateColumn();
            }
            if(type.Equals(typeof(bool))) {
                return new FilterControlCheckColumn();
            }
            if(type.Equals(typeof(int)) || type.Equals(typeof(decimal))) {
                return new FilterControlSpinEditColumn();
            }
            if(type.Equals(typeof(float)) || type.Equals(typeof(double))) {
                FilterControlSpinEditColumn result = new FilterControlSpinEditColumn();
                result.PropertiesSpinEdit.NumberType = SpinEditNumberType.Float;
                return result;
            }
            return new FilterControlTextColumn();
        }
        /// <summary>
        /// Backing delegate for the FilterExpressionChanged event, with explicit add and remove
        /// accessors.
        /// </summary>
        private EventHandler m_FilterExpressionChanged;
        protected virtual void OnFilterExpressionChanged() {
            if (m_FilterExpressionChanged != null) {
                m_FilterExpressionChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// The event fires after base handling, on every callback, whatever the argument is.
        /// </summary>
        protected override void RaiseCallbackEvent(string eventArgument) {
            base.RaiseCallbackEvent(eventArgument);
            OnFilterExpressionChanged();
        }
        protected override WebFilterOperationsBase CreateOperations(string text) {
            return new ParametrizedWebFilterControlOperations(this, text);
        }
        /// <summary>
        /// Returns true with editor-formatted text only when the column wraps a property editor
        /// whose DisplayFormat is non-empty. All other columns use the base formatting.
        /// </summary>
        protected override bool GetValueDisplayText(FilterControl.IFilterColumn column, object value, out string displayText) {
            FilterControlPropertyEditorColumn filterControlASPxPropertyEditorColumn = column as FilterControlPropertyEditorColumn;
            if ((filterControlASPxPropertyEditorColumn != null) && (filterControlASPxPropertyEditorColumn.PropertiesASPxPropertyEditor.ASPxPropertyEditor != null) &&
                (!string.IsNullOrEmpty(filterControlASPxPropertyEditorColumn.PropertiesASPxPropertyEditor.ASPxPropertyEditor.DisplayFormat))) {
                ASPxPropertyEditor ASPxPropertyEditor = filterControlASPxPropertyEditorColumn.PropertiesASPxPropertyEditor.ASPxPropertyEditor;
                CreateDisplayControlArgs args = new CreateDisplayControlArgs(value, ASPxPropertyEditor.MemberInfo.MemberType, null, null,
                        GetImagesEditors(), GetStylesEditors(), this, false);
                displayText = filterControlASPxPropertyEditorColumn.PropertiesASPxPropertyEditor.GetDisplayText(args, true);
                return true;
            }
            return base.GetValueDisplayText(column, value, out displayText);
        }
        /// <summary>
        /// Overridable so subclasses can supply their own column for a data column.
        /// </summary>
        protected virtual FilterControlColumn CreateFilterControlColumn(DataColumnInfo columnInfo, CriteriaEditorHelper editorHelper) {
            FilterControlColumn column = null;
            IMemberInfo memberInfo = editorHelper.FilteredTypeInfo.FindMember(columnInfo.Name);
            DictionaryNode current = editorHelper.GetColumnInfoNode(columnInfo.Name);
            DetailViewItemInfoNodeWrapper detailViewItemInfoNodeWrapper = new DetailViewItemInfoNodeWrapper(current);
            // The "as" cast yields null when the factory returns something that is not an
            // ASPxPropertyEditor.
            ASPxPropertyEditor prop = editorHelper.Application.DetailViewItemsFactory.CreateDetailViewItem(
                editorHelper.Application, detailViewItemInfoNodeWrapper, editorHelper.FilteredTypeInfo.Type, editorHelper.ObjectSpace) as ASPxPropertyEditor;
            if (prop != null) {
                // Lookup editors and class-typed members get a lookup column bound to the helper's
                // object space, type info, member and node. Any other editor is wrapped as is.
                if(prop is ASPxLookupPropertyEditor || SimpleTypes.IsClass(columnInfo.Type)) {
                    FilterControlLookupEditColumn filterControlColumn = new FilterControlLookupEditColumn();
                    filterControlColumn.PropertiesLookupEdit.ObjectSpace = editorHelper.ObjectSpace;
                    filterControlColumn.PropertiesLookupEdit.ObjectTypeInfo = editorHelper.FilteredTypeInfo;
                    filterControlColumn.PropertiesLookupEdit.MemberInfo = memberInfo;
                    filterControlColumn.PropertiesLookupEdit.Info = current;
                    column = filterControlColumn;
                } else {
                    FilterControlPropertyEditorColumn filterControlASPxPropertyEditorColumn = new FilterControlPropertyEditorColumn();
                    filterControlASPxPropertyEditorColumn.PropertiesASPxPropertyEditor.ASPxPropertyEditor = prop;
                    column = filterControlASPxPropertyEditorColumn;
                }
            }
            // Reached when no ASPxPropertyEditor was created, so the column falls back to the
            // type-based mapping.
            if (column == null) {
                column = CreateFilterControlColumnByType(columnInfo.Type);
            }
            // Every "!" is removed, so a name such as "Owner!" becomes "Owner". The caption lookup
            // below uses this stripped name.
            column.PropertyName = columnInfo.Name.Replace("!", "");
            column.DisplayName = CaptionHelper.GetMemberCaption(editorHelper.FilteredTypeInfo, column.PropertyName);
            return column;
        }
        public void PopulateColumns(CriteriaEditorHelper editorHelper) {
            // Clearing first means calling this again replaces the columns instead of adding
            // duplicates.
            Columns.Clear();
            foreach (DataColumnInfo columnInfo in editorHelper.GetDataColumnInfos()) {
                Columns.Add(CreateFilterControlColumn(columnInfo, editorHelper));
            }
        }
        public ASPxCriteriaEdit() {
            // Fills the full width of its container.
            Width = Unit.Percentage(100);
            RenderHelper.SetupASPxWebControl(this);
        }
        /// <summary>
        /// Handlers are raised by OnFilterExpressionChanged after each callback.
        /// </summary>
        public event EventHandler FilterExpressionChanged {
            add { m_FilterExpressionChanged += value; }
            remove { m_FilterExpressionChanged -= value;}
        }
    }
}
