/*
 * Turns on preview rows in a list view's grid. It acts only when the editor control is an
 * ASPxGridControl: the named field becomes the preview field, previews are switched on, and a
 * PreviewRowTemplate is installed if a data column with that field name exists. Any other editor
 * control is left untouched.
 */
using System.Web.UI;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;
using DevExpress.ExpressApp.Web.Templates;
using DevExpress.ExpressApp.Web.Editors.ASPx;

namespace DevExpress.ExpressApp.Web.SystemModule {
	public class ASPxGridListEditorPreviewRowViewController : ListEditorPreviewRowViewController {
		protected override void SetPreviewColumn(string previewColumnName) {
			ListView view = (ListView)View;
			ASPxGridControl gridControl = view.Editor.Control as ASPxGridControl;
			if(gridControl != null) {
				gridControl.PreviewFieldName = previewColumnName;
				gridControl.Settings.ShowPreview = true;
				view.Model.Columns.FindColumnInfo(previewColumnName);
				foreach(DevExpress.Web.ASPxGridView.GridViewColumn gridColumn in gridControl.Columns) {
					GridViewDataColumnWithInfo gridDataColumn = gridColumn as GridViewDataColumnWithInfo;
					if(gridDataColumn != null && gridDataColumn.FieldName == previewColumnName) {
						gridControl.Templates.PreviewRow = new PreviewRowTemplate();
					}
				}
			}
		}
	}
}
