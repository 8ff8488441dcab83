/*
 * Produces the design-time preview HTML for a WebActionContainer. The designer disables resizing
 * and hands the work to the helper. The helper builds an outer two-row table: the first row shows
 * the container id, and the second shows two sample actions, "Action1" and "Action2".
 * ContainerStyle picks button, link or toolbar styling for the samples, Orientation lays them out
 * in one row or two, and ImageTextStyle decides whether each sample shows an image placeholder,
 * text, or both. The HTML is assembled through nested String.Format calls, with each template's
 * {0} and {1} filled by the next level down.
 */
using System;
using System.Web.UI.Design;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers
{
    public class WebActionContainerDesigner : ControlDesigner
    {
        protected WebActionContainer Control
        {
            // Component is cast to WebActionContainer, so this designer works only with that
            // control type.
            get { return (WebActionContainer)Component; }
        }
        public override bool AllowResize
        {
            get { return false; }
        }
        public override string GetDesignTimeHtml()
        {
            WebActionContainerDesignerHelper helper = new WebActionContainerDesignerHelper(Control);
            return helper.GetDesignTimeHtml();
        }
    }
    public class WebActionContainerDesignerHelper
    {
        private WebActionContainer container;
        /// <summary>
        /// Returns a format string with {0} and {1} placeholders for the two samples. Toolbar style
        /// adds a grey border to each cell and a grey background to the table. Horizontal
        /// orientation puts both samples in one row; any other orientation gives each sample its
        /// own row.
        /// </summary>
        private string GetTwoActionsHtmlTemplate(bool isToolBar)
        {
            string border = isToolBar ? "solid 1px #888888" : "none";
            string additionalStyles = isToolBar ? "; background-color: #eeeeee" : "";
            string containerTemplate;
            if (Container.Orientation == ActionContainerOrientation.Horizontal)
            {
                containerTemplate = "\r\n<table cellspacing=\"0\" cellpadding=\"5\" border=\"0\" style=\"border-collapse: collapse" + additionalStyles + "\">\r\n<tr><td style=\"border:" + border + "\">{0}</td><td style=\"border:" + border + "\">{1}</td></tr>\r\n</table>\r\n";
            }
            else
            {
                containerTemplate = "\r\n<table cellspacing=\"0\" cellpadding=\"5\" border=\"0\" style=\"border-collapse: collapse" + additionalStyles + "\">\r\n<tr><td style=\"border:" + border + "\">{0}</td></tr>\r\n<tr><td style=\"border:" + border + "\">{1}</td></tr>\r\n</table>\r\n";
            }
            return containerTemplate;
        }
        private string GetToolBarContainerHtml()
        {
            string containerTemplate = GetTwoActionsHtmlTemplate(true);
            return String.Format(containerTemplate, GetItemHtml("Action1", false, false), GetItemHtml("Action2", false, false));
        }
        /// <summary>
        /// A button sample gets a grey background and border. Its row holds the image cell followed
        /// by the text cell, and either may be empty, so under Caption style the row contains only
        /// the text.
        /// </summary>
        private string GetItemHtml(string caption, bool isButton, bool isLink)
        {
            string containerStyles = isButton ? @"background-color: #eeeeee; border: solid 1px #888888" : "";
            string containerTemplate = "\r\n<table cellspacing=\"3\" cellpadding=\"2\" border=\"0\" style=\"" + containerStyles + "\">\r\n<tr>{0}{1}</tr>\r\n</table>\r\n";
            return String.Format(containerTemplate, GetImageCellHtml(), GetTextCellHtml(caption, isLink));
        }
        private string GetLinksContainerHtml()
        {
            string containerTemplate = GetTwoActionsHtmlTemplate(false);
            return String.Format(containerTemplate, GetItemHtml("Action1", false, true), GetItemHtml("Action2", false, true));
        }
        private string GetButtonsContainerHtml()
        {
            string containerTemplate = GetTwoActionsHtmlTemplate(false);
            return String.Format(containerTemplate, GetItemHtml("Action1", true, false), GetItemHtml("Action2", true, false));
        }
        private string GetImageCellHtml()
        {
            // Caption style leaves out the image cell entirely. Any other style shows a 16x16 grey
            // box labelled "img".
            if (Container.ImageTextStyle == ActionItemPaintStyle.Caption)
            {
                return String.Empty;
            }
            return @"<td style=""border: solid 1px #444444; width: 16px; height: 16px; background-color: #cccccc; color: black; font-size: 7px; font-family: Arial; text-align: center"">img</td>";
        }
        private string GetTextCellHtml(string text, bool isLink)
        {
            // Image style leaves out the text cell. Otherwise a link is drawn blue and underlined,
            // and any other item is drawn black; the caption is inserted into the HTML exactly as
            // given.
            if (Container.ImageTextStyle == ActionItemPaintStyle.Image)
            {
                return String.Empty;
            }
            if (isLink)
            {
                return @"<td style=""padding-left: 5px; color: blue; font-size: 11px; font-family: Arial; text-decoration: underline"">" + text + "</td>";
            }
            return @"<td style=""padding-left: 5px; color: black; font-size: 11px; font-family: Arial;"">" + text + "</td>";
        }
        protected WebActionContainer Container
        {
            get { return container; }
        }
        public WebActionContainerDesignerHelper(WebActionContainer container)
        {
            this.container = container;
        }
        /// <summary>
        /// If ContainerStyle is not Buttons, Links or ToolBar, the second row stays empty. For
        /// example, ToolBar with Caption style shows two bordered cells containing the plain text
        /// "Action1" and "Action2".
        /// </summary>
        public string GetDesignTimeHtml()
        {
            string template = "\r\n<table cellspacing=\"1\" cellpadding=\"0\" border=\"0\">\r\n<tr><td>{0}</td></tr>\r\n<tr><td>{1}</td></tr>\r\n</table>\r\n";
            string containerItemsHtml = String.Empty;
            switch (Container.ContainerStyle)
            {
                case ActionContainerStyle.Buttons:
                    containerItemsHtml = GetButtonsContainerHtml();
                    break;
                case ActionContainerStyle.Links:
                    containerItemsHtml = GetLinksContainerHtml();
                    break;
                case ActionContainerStyle.ToolBar:
                    containerItemsHtml = GetToolBarContainerHtml();
                    break;
            }
            // The container id is inserted into the first row as-is.
            return String.Format(template, Container.ContainerId, containerItemsHtml);
        }
    }
}
