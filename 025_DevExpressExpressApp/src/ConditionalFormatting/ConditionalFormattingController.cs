/*
 * Connects a list view's editor to color rules stored in the application model. When the
 * controller is active, it handles the editor's ObjectConditionalFormatting event and builds a
 * FormattingRuleManager for the view. Each event is answered with the color set the manager
 * computes for that object and property. The view can replace its editor, so EditorChanged is also
 * handled: each change removes the old handler and manager before the new editor is hooked.
 */
using System;
using DevExpress.ExpressApp;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.Editors;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.ExpressApp.Filtering;
using DevExpress.Persistent.Base;

namespace DevExpress.ExpressApp.ConditionalFormatting {
    public class ConditionalFormattingController : ViewController {
        /// <summary>
        /// Set together with the editor subscription and cleared with it, so it exists whenever the
        /// event handler can run.
        /// </summary>
        private FormattingRuleManager manager;
        private ISupportConditionalFormatting listEditor;

        /// <summary>
        /// Detaches the handler and clears both fields, so a replaced editor keeps no link to this
        /// controller.
        /// </summary>
        private void UnsubscribeFromListEditor() {
            if (listEditor != null) {
                listEditor.ObjectConditionalFormatting -= new EventHandler<ObjectConditionalFormattingEventArgs>(editor_ObjectConditionalFormatting);
                listEditor = null;
            }
            manager = null;
        }

        private void SubscribeToListEditor() {
            if (View != null) {
                // The cast relies on the controller being active only for list views. An editor
                // without the interface leaves both fields null.
                listEditor = ((ListView)View).Editor as ISupportConditionalFormatting;
                if (listEditor != null) {
                    listEditor.ObjectConditionalFormatting += new EventHandler<ObjectConditionalFormattingEventArgs>(editor_ObjectConditionalFormatting);
                    // The manager is built anew each time, so rules are read again from the view's
                    // model node after an editor change.
                    manager = new FormattingRuleManager(View);
                }
            }
        }

        void editor_ObjectConditionalFormatting(object sender, ObjectConditionalFormattingEventArgs e) {
            e.ColorSet = manager.GetColorSet(e.Object, e.PropertyName);
        }

        private void ConditionalFormattingController_EditorChanged(object sender, EventArgs e) {
            UnsubscribeFromListEditor();
            SubscribeToListEditor();            
        }

        /// <summary>
        /// Runs before activation, so a list view whose editor lacks the interface never reaches
        /// OnActivated and its ListView casts.
        /// </summary>
        protected override void OnViewChanging(View view) {
            base.OnViewChanging(view);
            Active["ISupportConditionalFormatting"] = (view is ListView) && (((ListView)view).Editor is ISupportConditionalFormatting);
        }

        protected override void OnActivated() {
            ((ListView)View).EditorChanged += new EventHandler(ConditionalFormattingController_EditorChanged);
            SubscribeToListEditor();
            base.OnActivated();
        }

        protected override void OnDeactivating() {
            ((ListView)View).EditorChanged -= new EventHandler(ConditionalFormattingController_EditorChanged);
            UnsubscribeFromListEditor();
            base.OnDeactivating();
        }

        public ConditionalFormattingController() {            
            TargetViewType = ViewType.ListView;
        }
    }    
}
