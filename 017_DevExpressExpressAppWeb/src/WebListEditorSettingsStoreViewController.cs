/*
 * Keeps per-ListView user customizations of a list editor between requests. On activation, if the
 * editor implements ISupportUserDiffsStore, the controller builds a WebControlUserDiffsStore over
 * the session/cookie key-value storage. Cookies are used when the application Options node or the
 * view's own setting asks for them. Before the view's controls are created, stored diffs are
 * merged into a copy of the editor's initial model and handed to the editor. When the view is
 * disposed, or after an editor callback, the editor's current diffs are saved at most once per
 * control-creation cycle. GetSchema and UpdateModel add the two cookie attributes to the model,
 * with the Options value set to false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.NodeWrappers;

namespace DevExpress.ExpressApp.Web {
	public class WebListEditorSettingsStoreViewController : ViewController {
		/// <summary>
		/// Application-level switch, read from the Options node.
		/// </summary>
		public const string SaveListViewStateInCookiesAttributeName = "SaveListViewStateInCookies";
        /// <summary>
        /// View-level switch, read from the ListView's own model node.
        /// </summary>
        public const string SaveStateInCookiesAttributeName = "SaveStateInCookies";
        private IUserDiffsStore store;
        private ISupportUserDiffsStore editor;
        private bool isSettingsSaved;
        /// <summary>
        /// The key under which diffs are stored. For example, a view id "Contact_ListView" gives
        /// "Contact_ListView_Settings".
        /// </summary>
        private string GetSettingsId(View view) {
            return view.Id + "_Settings";
        }
        /// <summary>
        /// Stored diffs are merged onto a copy, so the editor's initial model itself is left
        /// untouched. With no stored diffs, the plain copy is returned. If the merge throws, the
        /// exception is swallowed and the copy is returned as it stands.
        /// </summary>
        private DictionaryNode LoadAndApplyUserDiffs() {
            DictionaryNode userDiffsDictionaryNode = Store.LoadDiffs(GetSettingsId(View));
            DictionaryNode result = InitialModel.CopyValues();
            if (userDiffsDictionaryNode != null) {
                try {
                    result.CombineWith(userDiffsDictionaryNode);
                }
                catch {
                }
            }
            return result;
        }
        private void LoadModelDiffs() {
            Editor.SetModelWithUserDiffs(LoadAndApplyUserDiffs());
        }
        private void SaveModelDiffs(Control control, View view) {
            // Saves only if nothing has been saved since the last ControlsCreating and the editor
            // actually has a control.
            if (!isSettingsSaved && control != null) {
                isSettingsSaved = true;
                Store.SaveDiffs(GetSettingsId(view), editor.GetUserDiffs(control));
            }
        }
        /// <summary>
        /// Applies stored settings before controls exist and re-arms saving for this cycle.
        /// </summary>
        private void View_ControlsCreating(object sender, EventArgs e) {
            LoadModelDiffs();
            isSettingsSaved = false;
        }
        /// <summary>
        /// After saving, the handler detaches itself and clears editor. Because editor is now null,
        /// OnDeactivating skips its own unsubscribing.
        /// </summary>
        private void View_Disposing(object sender, CancelEventArgs e) {
            ListView listView = (ListView)sender;
            SaveModelDiffs(listView.Editor.Control as System.Web.UI.Control, listView);
            listView.Disposing -= new CancelEventHandler(View_Disposing);
            editor = null;
        }
		/// <summary>
		/// With the cookie flag set, the settings key is registered for cookies. Either way, the
		/// shared singleton instance is returned.
		/// </summary>
		protected virtual IKeyValueStorage CreateKeyValueStorage(bool storeStateToCookie) {
			if(storeStateToCookie) {
				SessionAndCookiesKeyValueStorage.Instance.RegisterKeyForCookies(GetSettingsId(View));
			}
			return SessionAndCookiesKeyValueStorage.Instance;
		}
        protected override void OnActivated() {
            base.OnActivated();
            editor = ((ListView)View).Editor as ISupportUserDiffsStore;
            if (Editor != null) {
                // The application-level setting forces cookies; otherwise the view-level setting
                // decides. For example, Options false and view true gives true.
                bool saveListViewStateIncookiesOnAppLevel = Application.Info.GetChildNodeByPath("Options").GetAttributeBoolValue(SaveListViewStateInCookiesAttributeName);
                bool saveListViewStateInCookiesOnViewLevel = View.Info.GetAttributeBoolValue(SaveStateInCookiesAttributeName);
				store = new WebControlUserDiffsStore(CreateKeyValueStorage(saveListViewStateIncookiesOnAppLevel ? true : saveListViewStateInCookiesOnViewLevel));
                View.ControlsCreating += new EventHandler(View_ControlsCreating);
                View.Disposing += new CancelEventHandler(View_Disposing);
                // Editors that change state on callbacks also get their settings saved after each
                // callback, not only on disposal.
                ISupportStateChangeOnCallback supportStateChangeOnCallback = Editor as ISupportStateChangeOnCallback;
                if (supportStateChangeOnCallback != null) {
                    supportStateChangeOnCallback.AfterPerformCallback += new EventHandler<EventArgs>(supportStateChangeOnCallback_AfterPerformCallback);
                }
            }
        }
		/// <summary>
		/// Saves the diffs and then pushes the session/cookie state out, so changes made in a
		/// callback reach the cookies.
		/// </summary>
		private void supportStateChangeOnCallback_AfterPerformCallback(object sender, EventArgs e) {
			if(Editor != null) {
				ListView listView = (ListView)View;
				SaveModelDiffs(listView.Editor.Control as System.Web.UI.Control, listView);
				SessionAndCookiesKeyValueStorage.Instance.PostStateToCookies();
			}
		}
		protected override void OnDeactivating() {
            if (editor != null) {
                View.ControlsCreating -= new EventHandler(View_ControlsCreating);
				ISupportStateChangeOnCallback supportStateChangeOnCallback = editor as ISupportStateChangeOnCallback;
				if (supportStateChangeOnCallback != null) {
					supportStateChangeOnCallback.AfterPerformCallback -= new EventHandler<EventArgs>(supportStateChangeOnCallback_AfterPerformCallback);
				}
			}
            base.OnDeactivating();
        }
        /// <summary>
        /// Adds a per-view SaveStateInCookies attribute whose default comes from Options'
        /// SaveListViewStateInCookies.
        /// </summary>
        public override Schema GetSchema() {
            return new Schema(
                    new DictionaryXmlReader().ReadFromString(
                    @"<Element Name=""Application"">
							<Element Name=""Views"">
								<Element Name=""ListView"">
									<Attribute Name=""SaveStateInCookies"" Choice=""True,False"" DefaultValueExpr=""SourceNode=Options; SourceAttribute=@SaveListViewStateInCookies"" />
								</Element>
							</Element>
							<Element Name=""Options"">
								<Attribute Name=""SaveListViewStateInCookies"" Choice=""True,False""/>
							</Element>
						</Element>"
                )
            );
        }
        /// <summary>
        /// Writes an explicit false to the Options switch, which views inherit by default.
        /// </summary>
        public override void UpdateModel(Dictionary dictionary) {
            DictionaryNode optionsDictionaryNode = dictionary.RootNode.GetChildNode("Options");
            optionsDictionaryNode.SetAttribute(SaveListViewStateInCookiesAttributeName, false);
        }
        public WebListEditorSettingsStoreViewController()
            : base() {
            // The controller activates only for list views, which the casts to ListView depend on.
            TargetViewType = ViewType.ListView;
        }
        protected ISupportUserDiffsStore Editor {
            get { return editor; }
        }
        protected IUserDiffsStore Store {
            get { return store; }
        }
        /// <summary>
        /// Unwraps the editor's model node. LoadAndApplyUserDiffs copies it before merging.
        /// </summary>
        protected DictionaryNode InitialModel {
            get { return ((NodeWrapper)((ListView)View).Editor.Model).Node; }
        }
    }
}
