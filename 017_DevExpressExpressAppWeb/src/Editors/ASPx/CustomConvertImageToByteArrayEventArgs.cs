/*
 * Carries an image to handlers that may supply its byte form in ImageContent; inheriting
 * HandledEventArgs lets a handler mark the conversion as done.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    public class CustomConvertImageToByteArrayEventArgs : HandledEventArgs {
        private Image image;	
        private Byte[] imageContent;
        public CustomConvertImageToByteArrayEventArgs(Image image) {
            this.image = image;
        }
        public Image Image {
            get { return image; }
        }
        public Byte[] ImageContent {
            get { return imageContent; }
            set { imageContent = value; }
        }
    }
}
