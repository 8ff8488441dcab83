/*
 * Builds the web controls for two static detail-view items that are described by a dictionary
 * node: a text label, and an image wrapped in a paragraph element. Each item reads its settings
 * from the node's attributes, applies the node's alignment through StaticAlignHelper and returns
 * the control. The text item also exposes the node's ID and the control's client id for test
 * scripts.
 */
using System;
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Utils;
using System.Web.UI;
using DevExpress.ExpressApp.Web.TestScripts;
using System.Web;

namespace DevExpress.ExpressApp.Web.Editors{
    [DevExpress.ExpressApp.Editors.DetailViewItemName("StaticText")]
    public class StaticTextDetailItem : StaticText, ITestable {
        protected override object CreateControlCore() {
            Label label = new Label();
            label.CssClass = "StaticText";
            label.Text = Info.GetAttributeValue("Text");
            // The testfield attribute carries the node's ID, HTML-encoded, so that test scripts
            // can locate this label.
            label.Attributes["testfield"] = HttpUtility.HtmlEncode(Info.GetAttributeValue("ID"));
            StaticAlignHelper.ApplyAlign(label, Info);
            return label;
        }
        public StaticTextDetailItem(Type objectType, DictionaryNode info) : base(objectType, info){
        }

        #region ITestable Members

        public string TestCaption {
            get { return Info.GetAttributeValue("ID"); }
        }

        public string ClientId {
            get { return ((WebControl)Control).ClientID; }
        }

        public IJScriptTestControl TestControl {
            get { return new JSLabelTestControl(); }
        }

        #endregion
    }

    [DevExpress.ExpressApp.Editors.DetailViewItemName("StaticImage")]
    public class StaticImageDetailItem : StaticImage {
        protected override object CreateControlCore() {
            // Despite the variable name, this wrapper renders as a p element.
            WebControl div = new WebControl(HtmlTextWriterTag.P);
            div.CssClass = "StaticImage";
            ImageInfo imageInfo = ImageLoader.Instance.GetImageInfo(Info.GetAttributeValue("ImageName"));
            // If the image name resolves to an empty ImageInfo, the paragraph is still returned,
            // styled and aligned but with no image inside it.
            if (!imageInfo.IsEmpty){
                Image image = new Image();
                image.ImageUrl = imageInfo.ImageUrl;
                image.Width = imageInfo.Width;
                image.Height = imageInfo.Height;
                div.Controls.Add(image);
            }
            StaticAlignHelper.ApplyAlign(div, Info);
            return div;
        }
        public StaticImageDetailItem(Type objectType, DictionaryNode info) : base(objectType, info){
        }
    }
}
