/*
 * Event data for requesting an image by integer key: a handler fills Image, which stays null until
 * set, and Key can also be changed.
 */
using System;
using System.Drawing;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
    public class QueryImageEventArgs : EventArgs {
        private Image image;
        private int key;
        public QueryImageEventArgs(int key) {
            this.key = key;
        }
        public Image Image {
            get { return image; }
            set { image = value; }
        }
        public int Key {
            get { return key; }
            set { key = value; }
        }
    }
}
