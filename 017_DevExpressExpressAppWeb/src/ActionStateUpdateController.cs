/*
 * Gathers client-side update scripts whenever a list editor reports a selection change during a
 * callback. The controller follows the frame's view changes. When the current view is a ListView
 * whose editor implements ISupportSelectionChangedCallback, it attaches a handler to that editor.
 * The handler appends to the event's ResultScript the SelectionChanged update script of each
 * template action container that supports callback updates, and then the editor's own script. The
 * handler is detached on ViewChanging and on deactivation, so only the current view's editor stays
 * subscribed.
 */
using System;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.Templates;
namespace DevExpress.ExpressApp.Web {
    public class SelectionChangedCallbackEventArgs : EventArgs {
        /// <summary>
        /// Starts as null. Handlers append to it with +=, and C# string concatenation treats null
        /// as an empty string, so the first append needs no initialisation.
        /// </summary>
        private string resultScript;
        public string ResultScript {
            get { return resultScript; }
            set { resultScript = value; }
        }
    }
    public class ActionStateUpdateController : Controller {
        public ActionStateUpdateController() {
        }
        protected override void OnActivated() {
            base.OnActivated();
            // ViewChanged does not fire for a view that is already in the frame at activation. The
            // handler is called directly so that this view's editor is subscribed too.
            if (Frame.View != null) {
                Frame_ViewChanged(Frame.View, EventArgs.Empty);
            }
            Frame.ViewChanged += new EventHandler(Frame_ViewChanged);
            Frame.ViewChanging += new EventHandler(Frame_ViewChanging);
        }
        private void Frame_ViewChanging(object sender, EventArgs e) {
            // Runs before the frame swaps views and detaches from the outgoing editor.
            // Frame_ViewChanged then attaches to the incoming one.
            if (Frame.View is ListView) {
                ISupportSelectionChangedCallback listEditor = ((ListView)Frame.View).Editor as ISupportSelectionChangedCallback;
                if (listEditor != null) {
                    // Removing a freshly created delegate works because delegates compare equal
                    // when their target and method match.
                    listEditor.SelectionChangedCallback -= new EventHandler<SelectionChangedCallbackEventArgs>(listEditor_SelectionChangedCallback);
                }
            }
        }
        private void Frame_ViewChanged(object sender, EventArgs e) {
            if (Frame.View is ListView) {
                ISupportSelectionChangedCallback listEditor = ((ListView)Frame.View).Editor as ISupportSelectionChangedCallback;
                if (listEditor != null) {
                    listEditor.SelectionChangedCallback += new EventHandler<SelectionChangedCallbackEventArgs>(listEditor_SelectionChangedCallback);
                }
            }
        }
        private void listEditor_SelectionChangedCallback(object sender, SelectionChangedCallbackEventArgs e) {
            // Container scripts come first and the editor's script comes last, each followed by a
            // newline. For example, two supporting containers plus a supporting editor add three
            // lines to ResultScript.
            foreach (IActionContainer container in Frame.Template.GetContainers()) {
                if (container is ISupportCallbackUpdate) {
                    ISupportCallbackUpdate supportCallbackUpdate = (ISupportCallbackUpdate)container;
                    e.ResultScript += GetFormattedUpdateScript(supportCallbackUpdate);
                }
            }
            ISupportCallbackUpdate supportCallbackUpdateListEditor = ((ListView)Frame.View).Editor as ISupportCallbackUpdate;
            if (supportCallbackUpdateListEditor != null) {
                e.ResultScript += GetFormattedUpdateScript(supportCallbackUpdateListEditor);
            }
        }
        /// <summary>
        /// Every script is requested with the SelectionChanged reason, so containers and the editor
        /// can tell this update apart from others.
        /// </summary>
        private static string GetFormattedUpdateScript(ISupportCallbackUpdate supportCallbackUpdate) {
            return supportCallbackUpdate.GetUpdateScript(ControlUpdateReason.SelectionChanged) + Environment.NewLine;
        }
        /// <summary>
        /// Unsubscribes the current editor and both frame events before the base class deactivates,
        /// while Frame.View is still reachable.
        /// </summary>
        protected override void OnDeactivating() {
            if (Frame.View is ListView) {
                ISupportSelectionChangedCallback listEditor = ((ListView)Frame.View).Editor as ISupportSelectionChangedCallback;
                if (listEditor != null) {
                    listEditor.SelectionChangedCallback -= new EventHandler<SelectionChangedCallbackEventArgs>(listEditor_SelectionChangedCallback);
                }
            }
            Frame.ViewChanged -= new EventHandler(Frame_ViewChanged);
            Frame.ViewChanging -= new EventHandler(Frame_ViewChanging);
            base.OnDeactivating();
        }
    }
}
