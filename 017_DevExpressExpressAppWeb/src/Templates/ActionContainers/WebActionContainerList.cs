/*
 * An ArrayList of web action containers that ties each added container to the holder passed to its
 * constructor.
 */
using System.Web.UI;
using System.ComponentModel.Design;
using System.Drawing.Design;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Templates;
using System.Collections;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public class WebActionContainerList : ArrayList {
        private ActionContainerHolder actionContainerHolder;
        public ActionContainerHolder ActionContainerHolder {
            get { return actionContainerHolder; }
        }
        /// <summary>
        /// Rejects any value that is not a WebActionContainer, then sets Owner and sets
        /// IndexWithinHolder to Count before adding, so the index is the slot the item takes: with
        /// two items already present, the next one gets index 2.
        /// </summary>
        public override int Add(object value) {
            Guard.ArgumentIs(typeof(WebActionContainer), value, "value");
            WebActionContainer actionContainerItem = (WebActionContainer)value;
            actionContainerItem.Owner = actionContainerHolder;
            actionContainerItem.IndexWithinHolder = Count;
            return base.Add(value);
        }
        public WebActionContainerList(ActionContainerHolder actionContainerHolder) {
            this.actionContainerHolder = actionContainerHolder;
        }
    }
}
