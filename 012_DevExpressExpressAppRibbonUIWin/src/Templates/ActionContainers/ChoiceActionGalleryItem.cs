/*
 * Gallery item that carries the ChoiceActionItem it shows, so a gallery click handler can read
 * that choice back and execute the action with it.
 */
using DevExpress.XtraBars.Ribbon;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers {
    public class ChoiceActionGalleryItem : GalleryItem {
        private ChoiceActionItem actionItem;
        public ChoiceActionItem ActionItem {
            get { return actionItem; }
        }
        public ChoiceActionGalleryItem(ChoiceActionItem actionItem) {
            this.actionItem = actionItem;
        }
    }
}
