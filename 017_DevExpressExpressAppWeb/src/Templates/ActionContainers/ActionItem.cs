/*
 * Bases for web action items. ActionItem merges the paint style inherited from its container with
 * the action's own style and takes the image visibility option from the application model, while
 * ControlActionItem adds the Control that renders the item. Shortcut and large-image settings are
 * ignored, and each paint style change resynchronizes the style-dependent properties.
 */
using DevExpress.ExpressApp.Web.TestScripts;
using System.Web.UI;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
using System;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public abstract class ActionItem : ActionBaseItem, ISupportInheritedPaintStyle, ITestable {
        private ActionItemPaintStyle parentPaintStyle;
        /// <summary>
        /// Reads the ShowSimpleActionImages attribute of the Options node. It uses the
        /// application's model when the action has an application and otherwise the dictionary of
        /// the action's info node. It returns true when no Options node is found or when the action
        /// or its info is null.
        /// </summary>
        protected bool CanShowImages() {
            if (Action != null && Action.Info != null) {
                DictionaryNode options = null;
                if (Action.Application != null) {
                    options = Action.Application.Model.RootNode.GetChildNode("Options");
                }
                else if (Action.Info.Node.Dictionary != null) {
                    options = Action.Info.Node.Dictionary.RootNode.GetChildNode("Options");
                }
                if (options != null) {
                    return options.GetAttributeBoolValue("ShowSimpleActionImages", true);
                }
            }
            return true;
        }
        protected ActionItemPaintStyle ResultPaintStyle {
            get { return ActionItemPaintStyleMerger.Merge(parentPaintStyle, Action.Info.PaintStyle); }
        }
        protected override void SetShortcut(string shortcutString) {
        }
        protected override void SetLargeImage(ImageInfo imageInfo) {
        }
        protected override void SetPaintStyle(ActionItemPaintStyle paintStyle) {
            SynchronizeWithActionPaintStyleDependentProperties();
        }
        public ActionItemPaintStyle ParentPaintStyle { get { return parentPaintStyle; } }
        public ActionItem(ActionBase action) : base(action) { }
        /// <summary>
        /// The container's style is stored first, and then the paint style update runs again so
        /// that ResultPaintStyle reflects the new parent.
        /// </summary>
        public void SetParentPaintStyle(ActionItemPaintStyle parentPaintStyle) {
            this.parentPaintStyle = parentPaintStyle;
            SetPaintStyle(Action.Info.PaintStyle);
        }
        public abstract string TestCaption { get; }
        public abstract string ClientId { get; }
        public abstract IJScriptTestControl TestControl { get; }
    }

    public abstract class ControlActionItem : ActionItem, IControlHolder {
        public ControlActionItem(ActionBase action) : base(action) {}

        public event EventHandler<EventArgs> ClientIDInitialized;
        private void Dummy() {
            if(ClientIDInitialized != null) {
                ClientIDInitialized(this, EventArgs.Empty);
            }
        }
        public abstract Control Control { get; }

    }
}
