/*
 * Renders a menu item as a one-row table. The row gets an HTML-encoded text cell when the item has
 * text and a cell with a drop-down arrow image when it has child items. The arrow's URL and size
 * are filled in at PreRender, once the image belongs to a page. The container must be a
 * MenuItemTemplateContainer, or the cast in InstantiateIn throws.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxMenu;
using DevExpress.Web.ASPxClasses;
using System.Web;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class MenuItemTextTemplate : ITemplate {
        private void htmlImage_PreRender(object sender, EventArgs e) {
            HtmlImage htmlImage = (HtmlImage)sender;
            // The web resource URL needs the image's Page, which is set only after the image joins
            // a page's control tree, so it is resolved here and not in InstantiateIn.
            htmlImage.Src = htmlImage.Page.ClientScript.GetWebResourceUrl(typeof(MenuItemTextTemplate), "DevExpress.ExpressApp.Web.Resources.ActionContainers.ArrowDn.gif");
            htmlImage.Width = 7;
            htmlImage.Height = 4;
            htmlImage.Border = 0;
        }
        public void InstantiateIn(Control container) {
            MenuItemTemplateContainer menuItemTemplateContainer = (MenuItemTemplateContainer)container;
            Table table = RenderHelper.CreateTable();
            table.CssClass = "xafMenuItemTable";
            // Both optional cells go into this single row, so an item with no text and no children
            // renders a table with one empty row.
            table.Rows.Add(new TableRow());
            if(!string.IsNullOrEmpty(menuItemTemplateContainer.Item.Text)) {
                TableCell textCell = new TableCell();
                textCell.CssClass = "xafTextCell";
                table.Rows[0].Cells.Add(textCell);
                // HtmlEncode makes characters such as < and & in the caption display literally
                // rather than being parsed as markup.
                textCell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(menuItemTemplateContainer.Item.Text)));
            }
            if(menuItemTemplateContainer.Item.Items.Count > 0) {
                TableCell dropDownCell = new TableCell();
                dropDownCell.CssClass = "xafDropDownCell";
                table.Rows[0].Cells.Add(dropDownCell);
                HtmlImage htmlImage = new HtmlImage();
                htmlImage.PreRender+=new EventHandler(htmlImage_PreRender);
                dropDownCell.Controls.Add(htmlImage);
            }
            container.Controls.Add(table);
        }
    }
}
