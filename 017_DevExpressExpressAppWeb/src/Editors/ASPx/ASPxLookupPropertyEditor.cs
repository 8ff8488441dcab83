/*
 * Edits a reference property with one of two controls. When the lookup helper can filter the data
 * source, a find box uses a popup list; otherwise a drop-down is filled from a list view's
 * collection source and has Add and Clear buttons. Setup builds the helper and a lookup frame,
 * hooks the frame's NewObjectViewController and creates a "New" popup action. Setup must run
 * before a control is made. Adding runs the new-object action inside the popup, adds the result to
 * the data source and writes its key to the opener window. A client callback with that key then
 * refills the drop-down with the new object selected. The find flow returns its key the same way,
 * through a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Xpo;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.BaseImpl;
using DevExpress.ExpressApp.ListEditors;
using DevExpress.ExpressApp.Actions;
using System.Web;
using DevExpress.ExpressApp.Web.Templates;
using DevExpress.ExpressApp.Filtering;
using DevExpress.ExpressApp.Web.TestScripts;
using DevExpress.ExpressApp.Web.Controls;

namespace DevExpress.ExpressApp.Web.Editors.ASPx {
	[PropertyEditor(typeof(IXPSimpleObject))]
	public class ASPxLookupPropertyEditor : ASPxObjectPropertyEditorBase, IDependentPropertyEditor, ITestable {
		/// <summary>
		/// Static, so every instance shares the popup size used for both the find and the
		/// new-object windows.
		/// </summary>
		private static int windowWidth = 800;
		private static int windowHeight = 480;
		public static int WindowWidth {
			get { return windowWidth; } set { windowWidth = value; }
		}
		public static int WindowHeight {
			get { return windowHeight; } set { windowHeight = value; }
		}
		private enum LookupKind { DropDown, Find }
		private PopupWindowShowAction showFindSelectWindowAction;
		private PopupWindowShowAction newObjectWindowAction;
		private WebLookupEditorHelper helper;
		/// <summary>
		/// Object spaces from new-object creation that differ from the editor's own; Dispose
		/// disposes them.
		/// </summary>
		private List<ObjectSpace> createdObjectSpaces = new List<ObjectSpace>();
		private LookupKind editorKind;
		private CollectionSourceBase dataSource;
		private object newObject;
		private ObjectSpace newObjectSpace;
		/// <summary>
		/// Hosts the lookup list view so the NewObjectViewController works against it.
		/// </summary>
		private Frame frame;
		private ListView listView;
		private NewObjectViewController newObjectViewController;
		/// <summary>
		/// The find action is created once per editor and reused. Its id starts with the member
		/// name so each property gets its own action.
		/// </summary>
		private WebControl CreateFindLookupControl() {
			if (showFindSelectWindowAction == null) {
				showFindSelectWindowAction = new PopupWindowShowAction(null, MemberInfo.Name + "_ASPxLookupEditor_ShowFindWindow", DevExpress.Persistent.Base.PredefinedCategory.Edit);
				showFindSelectWindowAction.Execute += new PopupWindowShowActionExecuteEventHandler(actionFind_OnExecute);
				showFindSelectWindowAction.CustomizePopupWindowParams += new CustomizePopupWindowParamsEventHandler(action_FindWindowParamsCustomizing);
				showFindSelectWindowAction.Application = application;
				showFindSelectWindowAction.AcceptButtonCaption = "";
			}
			ASPxLookupFindEdit result = new ASPxLookupFindEdit();
			result.ReadOnly = ReadOnly;
			result.AutoPostBack = Info.GetAttributeBoolValue("ImmediatePostData");
			result.ValueChanged += new EventHandler(findLookup_ValueChanged);
			result.Init += new EventHandler(findLookup_Init);
			result.Callback += new EventHandler<CallbackEventArgs>(findLookup_Callback);
			return result;
		}
		/// <summary>
		/// The script runs when the popup closes. It hands the editor's UniqueID, its hidden
		/// field's ClientID, the post-back flag and window.findLookupResult to the client function,
		/// and actionFind_OnExecute's closure script fills that value.
		/// </summary>
		private void findLookup_Init(object sender, EventArgs e) {
			ASPxLookupFindEdit editor = (ASPxLookupFindEdit)sender;
			string jsExpression = "xafFindLookupProcessFindObject('" + editor.UniqueID + "', '" + editor.Hidden.ClientID + "', " + (editor.AutoPostBack ? "true" : "false") + ", window.findLookupResult);";
			editor.SetFindButtonClientScript(application.PopupWindowManager.GenerateModalOpeningScript(editor, showFindSelectWindowAction, WindowWidth, windowHeight, false, jsExpression));
			PopupWindow.RegisterMaintenanceScripts(editor.Page);
		}
		/// <summary>
		/// Adding starts disabled and is allowed only with a current object, when not read-only and
		/// when creation rights pass for the list view. If the new-object controller exists, its
		/// action must also be active and enabled.
		/// </summary>
		private void UpdateDropDownLookupControlAddButton(ASPxLookupDropDownEdit control) {
			control.AddingEnabled = false;
			if (CurrentObject != null) {
				string objectCanNotBeCreatedMessage;
				control.AddingEnabled = !ReadOnly && DataManipulationRight.CanCreate(listView, helper.LookupObjectType, listView.CollectionSource, out objectCanNotBeCreatedMessage);
				if (control.AddingEnabled && newObjectViewController != null) {
					control.AddingEnabled = newObjectViewController.NewObjectAction.Active && newObjectViewController.NewObjectAction.Enabled;
				}
			}
		}
		private WebControl CreateDropDownLookupControl() {
			if (listView == null) {
				RecreateListView();
			}
			ASPxLookupDropDownEdit result = new ASPxLookupDropDownEdit();
			if (Info != null) {
				result.DropDown.SelectedIndexChanged += new EventHandler(dropDownLookup_SelectedIndexChanged);
				// Puts the ImmediatePostData flag in as a lowercase JavaScript literal, so the
				// client sends a selection change to the server only when that flag is set.
				result.DropDown.ClientSideEvents.SelectedIndexChanged = String.Format("function(sender, args) {{ args.processOnServer = {0}; }}", Info.GetAttributeBoolValue("ImmediatePostData").ToString().ToLower());
			}
			UpdateDropDownLookupControlAddButton(result);
			result.ReadOnly = ReadOnly;
			result.Init += new EventHandler(dropDownLookup_Init);
			result.PreRender += new EventHandler(dropDownLookup_PreRender);
			result.Callback += new EventHandler<CallbackEventArgs>(dropDownLookup_Callback);
			return result;
		}
		/// <summary>
		/// Runs at both Init and PreRender, so the Add state and its popup script follow any
		/// changes made in between.
		/// </summary>
		private void UpdateDropDownLookup(ASPxLookupDropDownEdit editor) {
			UpdateDropDownLookupControlAddButton(editor);
			editor.SetClientScript(
				application.PopupWindowManager.GenerateModalOpeningScript(editor, newObjectWindowAction, WindowWidth, WindowHeight, false, editor.GetProcessNewObjFunction())
			);
			PopupWindow.RegisterMaintenanceScripts(editor.Page);
			// The new object's key comes back through the drop-down's callback (its client script).
			editor.Page.ClientScript.GetCallbackEventReference(editor, "null", "null", "null");
		}
		/// <summary>
		/// A "clear" argument shows the empty-value text. An argument such as "found42" loses its
		/// first five characters, and the object with key "42" is shown. Any other argument is
		/// ignored.
		/// </summary>
		private void findLookup_Callback(object sender, CallbackEventArgs e) {
			if(e.Argument == "clear") {
				((ASPxLookupFindEdit)Editor).Text = helper.GetDisplayText(null, WebPropertyEditor.EmptyValue, DisplayFormat);
			}
			else if (e.Argument.StartsWith("found")) {
				((ASPxLookupFindEdit)Editor).Text = helper.GetDisplayText(GetObjectByKey(e.Argument.Substring(5)), WebPropertyEditor.EmptyValue, DisplayFormat);
			}
		}
		private void findLookup_ValueChanged(object sender, EventArgs e) {
			WriteValue();
		}
		/// <summary>
		/// An empty argument leaves the items unchanged. Otherwise the keyed object is looked up
		/// and the list is rebuilt with it selected.
		/// </summary>
		private void dropDownLookup_Callback(object sender, CallbackEventArgs e) {
			if(!String.IsNullOrEmpty(e.Argument)) {
				FillEditorValues(GetObjectByKey(e.Argument));
			}
		}
		private void dropDownLookup_SelectedIndexChanged(object source, EventArgs e) {
			EditValueChangedHandler(source, EventArgs.Empty);
		}
		private void dropDownLookup_Init(object sender, EventArgs e) {
			UpdateDropDownLookup((ASPxLookupDropDownEdit)sender);
		}
		private void dropDownLookup_PreRender(object sender, EventArgs e) {
			UpdateDropDownLookup((ASPxLookupDropDownEdit)sender);
		}
		private object GetObjectByKey(string key) {
			return helper.GetObjectByKey(CurrentObject, key);
		}
		/// <summary>
		/// Index 0 is always the empty entry with a null value and is selected by default. Without
		/// a current object it is the only item.
		/// </summary>
		private void FillEditorValues(object currentSelectedObject) {
			ASPxComboBoxEx dropDown = ((ASPxLookupDropDownEdit)Editor).DropDown;
			dropDown.Items.Clear();
			dropDown.Items.Add(WebPropertyEditor.EmptyValue, null);
			dropDown.SelectedIndex = 0;
			if (CurrentObject != null) {
				if (dataSource == null) {
					UpdateDataSource();
				}
				else if (dataSource is PropertyCollectionSource) {
					PropertyCollectionSource pcollectionSource = (PropertyCollectionSource)dataSource;
					pcollectionSource.MasterObject = this.CurrentObject;
					pcollectionSource.ResetCollection();
					RecreateListView();
				}
				if (dataSource == null) {
					throw new ArgumentNullException("dataSource");
				}
				ArrayList list = new ArrayList();
				if (dataSource.Collection != null) {
					foreach (object obj in dataSource.Collection) {
						list.Add(obj);
					}
				}
				else {
					// With no collection, only the selected object is offered, at index 1 with
					// value -1.
					if (currentSelectedObject != null) {
						dropDown.Items.Add(helper.GetEscapedDisplayText(currentSelectedObject, WebPropertyEditor.EmptyValue, DisplayFormat), -1);
						dropDown.SelectedIndex = 1;
					}
					return;
				}
				// The selected object is added if the collection lacks it, so it can still be
				// shown and selected.
				if (currentSelectedObject != null && list.IndexOf(currentSelectedObject) == -1) {
					list.Add(currentSelectedObject);
				}
				list.Sort(new DisplayValueComparer(helper, WebPropertyEditor.EmptyValue));
				foreach (object obj in list) {
					dropDown.Items.Add(helper.GetEscapedDisplayText(obj, WebPropertyEditor.EmptyValue, DisplayFormat), helper.GetStringFromObjectKey(obj));
					if (currentSelectedObject == obj) {
						// Add 1 for the empty entry: with sorted A, B, C and B selected, the index
						// is 2.
						dropDown.SelectedIndex = list.IndexOf(obj) + 1;
					}
				}
			}
		}
		private void actionFind_OnExecute(object sender, PopupWindowShowActionExecuteEventArgs args) {
			((PopupWindow)args.PopupWindow).ClosureScript = "if(window.opener != null) window.opener.findLookupResult = '" +
				helper.GetStringFromObjectKey(args.PopupWindow.View.CurrentObject) + "';";
		}
		/// <summary>
		/// The popup shows a fresh lookup list view for the current object, controlled by a find
		/// dialog controller that has been given the helper.
		/// </summary>
		private void action_FindWindowParamsCustomizing(object sender, CustomizePopupWindowParamsEventArgs args) {
			args.View = helper.CreateListView(CurrentObject);
			FindLookupDialogController findLookupDialogController = helper.Application.CreateController<FindLookupDialogController>();
			findLookupDialogController.Initialize(helper);
			args.DialogController = findLookupDialogController;
		}
		/// <summary>
		/// A separate object space is kept so Dispose can release it later.
		/// </summary>
		private void newObjectViewController_ObjectCreated(object sender, ObjectCreatedEventArgs e) {
			newObject = e.CreatedObject;
			newObjectSpace = e.ObjectSpace;
			if (newObjectSpace != objectSpace) {
				createdObjectSpaces.Add(newObjectSpace);
			}
		}
		/// <summary>
		/// The object is shown in this editor's popup instead of a separate detail view.
		/// </summary>
		private void newObjectViewController_ObjectCreating(object sender, ObjectCreatingEventArgs e) {
			e.ShowDetailView = false;
		}
		/// <summary>
		/// Runs the first item of the new-object action. The detail view is then built from
		/// newObject and newObjectSpace, which the ObjectCreated handler records.
		/// </summary>
		private void newObjectWindowAction_OnCustomizePopupWindowParams(object sender, CustomizePopupWindowParamsEventArgs args) {
			if (!dataSource.AllowAdd) {
				throw new InvalidOperationException();
			}
			if (newObjectViewController != null) {
				newObjectViewController.NewObjectAction.DoExecute(newObjectViewController.NewObjectAction.Items[0]);
				args.View = application.CreateDetailView(newObjectSpace, newObject, (newObjectSpace != objectSpace));
			}
		}
		private void newObjectWindowAction_OnExecute(object sender, PopupWindowShowActionExecuteEventArgs args) {
			if (!dataSource.AllowAdd) {
				throw new InvalidOperationException();
			}
			// Changes are committed only when the popup used its own object space. The object is
			// then fetched into the helper's space before it is added to the data source.
			if (objectSpace != args.PopupWindow.View.ObjectSpace) {
				args.PopupWindow.View.ObjectSpace.CommitChanges();
			}
			dataSource.Add(helper.ObjectSpace.GetObject(args.PopupWindow.View.CurrentObject));
			((PopupWindow)args.PopupWindow).ClosureScript = "if(window.opener != null) window.opener.ddLookupResult = '" +
				helper.GetStringFromObjectKey(args.PopupWindow.View.CurrentObject) + "';";
		}
		/// <summary>
		/// Without a current object the frame gets a null view and dataSource becomes null.
		/// </summary>
		private void RecreateListView() {
			listView = null;
			if (CurrentObject != null) {
				listView = helper.CreateListView(CurrentObject);
			}
			frame.SetView(listView);
			UpdateDataSource();
		}
		private void UpdateDataSource() {
			if (listView != null) {
				dataSource = listView.CollectionSource;
			}
			else {
				dataSource = null;
			}
		}
		protected override void ApplyReadOnly() {
			if (Editor != null) {
				if (Editor is ASPxLookupFindEdit) {
					((ASPxLookupFindEdit)Editor).ReadOnly = ReadOnly;
				}
				else if (Editor is ASPxLookupDropDownEdit) {
					((ASPxLookupDropDownEdit)Editor).ReadOnly = ReadOnly;
				}
			}
		}
		/// <summary>
		/// The kind chosen here decides the control casts in every later method, so it is stored.
		/// </summary>
		protected override WebControl CreateEditModeControlCore() {
			if (!helper.CanFilterDataSource(CurrentObject)) {
				editorKind = LookupKind.DropDown;
				return CreateDropDownLookupControl();
			}
			else {
				editorKind = LookupKind.Find;
				return CreateFindLookupControl();
			}
		}
		protected override object GetControlValueCore() {
			// In the drop-down, a null value means the empty entry, so the result is null. The
			// same holds when nothing is selected or no data source exists. Outside edit mode, or
			// with no control, the object's stored value is read.
			if (ViewEditMode == ViewEditMode.Edit && Editor != null) {
				if (editorKind == LookupKind.DropDown) {
					ASPxComboBoxEx dropDown = ((ASPxLookupDropDownEdit)Editor).DropDown;
					if (dropDown.SelectedIndex != -1 && dropDown.Value != null && dataSource != null) {
						return helper.GetObjectByKey(CurrentObject, dropDown.Value.ToString());
					}
					else {
						return null;
					}
				}
				if (editorKind == LookupKind.Find) {
					return helper.GetObjectByKey(CurrentObject, ((ASPxLookupFindEdit)Editor).Value);
				}
			}
			return MemberInfo.GetValue(CurrentObject);
		}
		protected override void OnCurrentObjectChanged() {
			// Setup has already built a list view. Without a control, the old one is dropped and
			// rebuilt for the new object when the control is created.
			if (Editor != null) {
				RecreateListView();
			}
			else {
				listView = null;
				dataSource = null;
			}
			base.OnCurrentObjectChanged();
			ASPxLookupDropDownEdit editor = (Editor as ASPxLookupDropDownEdit);
			if (editor != null) {
				UpdateDropDownLookupControlAddButton(editor);
			}
		}
		protected override string GetPropertyDisplayValue() {
			return helper.GetDisplayText(MemberInfo.GetValue(CurrentObject), WebPropertyEditor.EmptyValue, DisplayFormat);
		}
		/// <summary>
		/// The drop-down is rebuilt around the current value. The find box gets the key string and
		/// the display text.
		/// </summary>
		protected override void ReadEditModeValueCore() {
			if (Editor != null) {
				if (editorKind == LookupKind.DropDown) {
					FillEditorValues(PropertyValue);
				}
				else {
					((ASPxLookupFindEdit)Editor).Value = helper.GetStringFromObjectKey(MemberInfo.GetValue(CurrentObject));
					((ASPxLookupFindEdit)Editor).Text = GetPropertyDisplayValue();
				}
			}
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			if (editorKind == LookupKind.Find) {
				return new JSASPxLookupProperytEditorTestControl();
			}
			return new JSASPxSimpleLookupTestControl();
		}
		protected override IJScriptTestControl GetInplaceViewModeEditorTestControlImpl() {
			return new JSButtonTestControl();
		}
		/// <summary>
		/// For the drop-down, the combo's UniqueID is returned instead of the table's.
		/// </summary>
		protected override string GetEditorClientId() {
			if (editorKind == LookupKind.Find) {
				return base.GetEditorClientId();
			}
			else {
				return ((ASPxLookupDropDownEdit)Editor).DropDown.UniqueID;
			}
		}
		protected override string GetInplaceViewModeEditorClientId() {
			return InplaceViewModeEditor.ClientID;
		}
		/// <summary>
		/// The finally block makes sure base.Dispose runs even if releasing a resource throws. The
		/// frame is detached from its view before the frame and the list view are disposed.
		/// </summary>
		protected override void Dispose(bool disposing) {
			try {
			if (disposing) {
				if (dataSource != null) {
					dataSource.Dispose();
					dataSource = null;
				}
				if (showFindSelectWindowAction != null) {
					showFindSelectWindowAction.Execute -= new PopupWindowShowActionExecuteEventHandler(actionFind_OnExecute);
					showFindSelectWindowAction.CustomizePopupWindowParams -= new CustomizePopupWindowParamsEventHandler(action_FindWindowParamsCustomizing);
					DisposeAction(showFindSelectWindowAction);
					showFindSelectWindowAction = null;
				}
				if (newObjectWindowAction != null) {
					newObjectWindowAction.Execute -= new PopupWindowShowActionExecuteEventHandler(newObjectWindowAction_OnExecute);
					newObjectWindowAction.CustomizePopupWindowParams -= new CustomizePopupWindowParamsEventHandler(newObjectWindowAction_OnCustomizePopupWindowParams);
					DisposeAction(newObjectWindowAction);
					newObjectWindowAction = null;
				}
				if (newObjectViewController != null) {
					newObjectViewController.ObjectCreating -= new EventHandler<ObjectCreatingEventArgs>(newObjectViewController_ObjectCreating);
					newObjectViewController.ObjectCreated -= new EventHandler<ObjectCreatedEventArgs>(newObjectViewController_ObjectCreated);
					newObjectViewController = null;
				}
				if (frame != null) {
					frame.SetView(null);
					frame.Dispose();
					frame = null;
				}
				if (listView != null) {
					listView.Dispose();
					listView = null;
				}
				// Spaces already disposed elsewhere are skipped.
				foreach (ObjectSpace space in createdObjectSpaces) {
					if (!space.IsDisposed) {
						space.Dispose();
					}
				}
				createdObjectSpaces.Clear();
				newObject = null;
				newObjectSpace = null;
			}
			}
			finally {
			base.Dispose(disposing);
			}
		}
		internal WebLookupEditorHelper WebLookupEditorHelper {
			get { return helper; }
		}
		public ASPxLookupPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			skipEditModeDataBind = true;
		}
		/// <summary>
		/// It proceeds when both values are null or when the references differ. The same non-null
		/// reference is skipped. The value is fetched into the helper's object space before it is
		/// stored, and then ReadValue refreshes the control.
		/// </summary>
		public void SetControlValue(object val) {
			object prevControlValue;
			prevControlValue = GetControlValueCore();
			if ((prevControlValue == null && val == null) || (prevControlValue != val)) {
				if (CurrentObject != null) {
					OnValueStoring(helper.GetDisplayText(val, WebPropertyEditor.EmptyValue, DisplayFormat));
					MemberInfo.SetValue(CurrentObject, helper.ObjectSpace.GetObject(val));
					OnValueStored();
					ReadValue();
				}
			}
		}
		/// <summary>
		/// The helper comes first because the frame, the controller hooks and RecreateListView all
		/// rely on it. The list view must exist before a drop-down control is created.
		/// </summary>
		public override void Setup(ObjectSpace objectSpace, XafApplication application) {
			base.Setup(objectSpace, application);
			helper = new WebLookupEditorHelper(application, objectSpace, MemberInfo.MemberTypeInfo, Info);
			frame = helper.Application.CreateFrame(TemplateContext.LookupControl);
			newObjectViewController = frame.GetController<NewObjectViewController>();
			if (newObjectViewController != null) {
				newObjectViewController.ObjectCreating += new EventHandler<ObjectCreatingEventArgs>(newObjectViewController_ObjectCreating);
				newObjectViewController.ObjectCreated += new EventHandler<ObjectCreatedEventArgs>(newObjectViewController_ObjectCreated);
			}
			newObjectWindowAction = new PopupWindowShowAction(null, "New", DevExpress.Persistent.Base.PredefinedCategory.Edit.ToString());
			newObjectWindowAction.Execute += newObjectWindowAction_OnExecute;
			newObjectWindowAction.CustomizePopupWindowParams += newObjectWindowAction_OnCustomizePopupWindowParams;
			RecreateListView();
		}
		IList<string> IDependentPropertyEditor.MasterProperties {
			get {
				return helper.MasterProperties;
			}
		}
		/// <summary>
		/// The control is recreated before the base refresh, so it is rebuilt before the values are
		/// read again.
		/// </summary>
		public override void Refresh() {
			PostBackSafetyRecreateControl();
			base.Refresh();
		}
		/// <summary>
		/// Unhooks only the handlers attached for the current editor kind, matching those the
		/// Create methods wired.
		/// </summary>
		public override void BreakLinksToControl(bool unwireEventsOnly) {
			if (Editor != null) {
				if(editorKind == LookupKind.Find) {
					ASPxLookupFindEdit findEditor = (ASPxLookupFindEdit)Editor;
					findEditor.ValueChanged -= new EventHandler(findLookup_ValueChanged);
					findEditor.Callback -= new EventHandler<CallbackEventArgs>(findLookup_Callback);
					findEditor.Init -= new EventHandler(findLookup_Init);
				}
				if (editorKind == LookupKind.DropDown) {
					ASPxLookupDropDownEdit dropDownEditor = (ASPxLookupDropDownEdit)Editor;
					dropDownEditor.DropDown.SelectedIndexChanged -= new EventHandler(dropDownLookup_SelectedIndexChanged);
					dropDownEditor.Callback -= new EventHandler<CallbackEventArgs>(dropDownLookup_Callback);
					dropDownEditor.Init -= new EventHandler(dropDownLookup_Init);
					dropDownEditor.PreRender -= new EventHandler(dropDownLookup_PreRender);
				}
			}
			base.BreakLinksToControl(unwireEventsOnly);
		}
	}
}
