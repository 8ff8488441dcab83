/*
 * Edits a reference property either as a drop-down of candidate objects or as a lookup box that
 * opens a modal find window, chosen when the edit control is created. In drop-down mode each
 * item's value is the object's index in the data source collection, and GetControlValueCore maps
 * that index back to an object. The Add button hosts a list view in a private frame so the
 * new-object controller can create an object, which a popup detail view then edits. The result of
 * either popup is stored in callBackSelectedValue and handed to the next edit control that is
 * created. Setup must run before any control is built, because the helper, application and object
 * space come from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Web.TestScripts;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DevExpress.ExpressApp.Actions;
using DevExpress.ExpressApp.DC;
using DevExpress.Xpo;
using DevExpress.ExpressApp.Model;
using DevExpress.ExpressApp.SystemModule;
using System.Web;
using DevExpress.Persistent.Base;
using DevExpress.ExpressApp.Security;
namespace DevExpress.ExpressApp.Web.Editors.Standard {
	/// <summary>
	/// Besides editing, the class exposes a navigate action through Actions and reports the
	/// helper's master properties as its dependencies.
	/// </summary>
	[PropertyEditor(typeof(IXPSimpleObject))]
	public class LookupPropertyEditor : WebPropertyEditor, IDependentPropertyEditor, IComplexPropertyEditor, IActionSource, ITestable {
		private PopupWindowShowAction showFindSelectWindowAction;
		private PopupWindowShowAction newObjectWindowAction;
		private WebLookupEditorHelper helper;
		/// <summary>
		/// Set in CreateEditModeControlCore; every later cast of Editor relies on it (Simple means
		/// LookupDropDownEdit, Popup means LookupEdit).
		/// </summary>
		private LookupKind editorKind;
		/// <summary>
		/// Static, so the popup size is shared by every instance; both popup-opening scripts use
		/// it.
		/// </summary>
		private static int windowWidth = 800;
		private static int windowHeight = 480;
		private enum LookupKind { Simple, Popup }
		private IList<ActionBase> actions = new List<ActionBase>();
		private SimpleAction navigateToObjectAction;
		private CollectionSourceBase dataSource;
		private WebApplication application;
		private LinkButton viewModeButton;
		/// <summary>
		/// The object space given to Setup; the new-object and find paths compare popup object
		/// spaces against it.
		/// </summary>
		private ObjectSpace objectSpace;
		/// <summary>
		/// Holds a list view only while adding is allowed, so that the new-object controller
		/// attached to the frame can be queried and executed.
		/// </summary>
		private Frame frame;
		/// <summary>
		/// newObject and newObjectSpace are filled by the ObjectCreated handler and then read by
		/// the popup customization that shows the created object.
		/// </summary>
		private object newObject;
		private ObjectSpace newObjectSpace;
		/// <summary>
		/// Every object space reported by ObjectCreated is kept here and disposed with the editor.
		/// </summary>
		private List<ObjectSpace> createdObjectSpaces = new List<ObjectSpace>();
		private NewObjectViewController newObjectViewController;
		/// <summary>
		/// In popup mode this holds the encoded "display&lt;key&lt;flag" text from the find window;
		/// in drop-down mode it holds the list index of an added object. It is passed to each new
		/// control as CallbackSelectedValue.
		/// </summary>
		private string callBackSelectedValue;
		/// <summary>
		/// The find action is created once and reused when the control is recreated. Its id
		/// includes the member name, so each property gets its own id.
		/// </summary>
		private LookupEditBase CreatePopupLookupControl() {
			if(showFindSelectWindowAction == null) {
				showFindSelectWindowAction = new PopupWindowShowAction(null, MemberInfo.Name + "_LookupEditor_ShowFindWindow", PredefinedCategory.Unspecified.ToString());
				showFindSelectWindowAction.Execute += new PopupWindowShowActionExecuteEventHandler(actionFind_OnExecute);
				showFindSelectWindowAction.CustomizePopupWindowParams += new CustomizePopupWindowParamsEventHandler(action_FindWindowParamsCustomizing);
				showFindSelectWindowAction.CancelButtonCaption = null;
			}
			LookupEdit editor = new LookupEdit();
			if(!ReadOnly) {
				// The test attribute is set only when the editor is editable.
				editor.Button.Attributes["testaction"] = HttpUtility.HtmlEncode(Caption + "." + editor.Button.InnerText);
			}
			editor.Enabled = !ReadOnly;
			editor.PreRender += new EventHandler(popupLookup_PreRender);
			// A change to the hidden key field on postback is resolved to an object and stored in
			// the property.
			editor.ObjectKeyEdit.ServerChange += new EventHandler(ObjectKeyEdit_ServerChange);
			return editor;
		}
		private void ObjectKeyEdit_ServerChange(object sender, EventArgs e) {
			HtmlInputHidden objInput = (HtmlInputHidden)sender;
			// The hidden input carries the key string of the chosen object, which the helper turns
			// back into an object for the current object's context.
			object val = helper.GetObjectByKey(CurrentObject, objInput.Value);
			SetControlValue(val);
		}
		/// <summary>
		/// Starts by emptying the frame and turning adding off. Adding is turned on only when a
		/// list view can be built for the current object, the editor is not read-only and create
		/// rights allow it. If the frame has a new-object controller, its New action must also be
		/// active and enabled.
		/// </summary>
		private void UpdateSimpleLookupControlAddButton(LookupDropDownEdit control) {
			frame.SetView(null);
			control.AddingEnabled = false;
			if(CurrentObject != null) {
				ListView view = null;
				try {
					view = helper.CreateListView(CurrentObject);
				} catch(Exception) { }
				if(view != null) {
					string message = "";
					control.AddingEnabled = !ReadOnly && DataManipulationRight.CanCreate(view, helper.LookupObjectType, view.CollectionSource, out message);
					if(control.AddingEnabled) {
						frame.SetView(view);
						if(newObjectViewController != null) {
							control.AddingEnabled = (newObjectViewController.NewObjectAction.Active && newObjectViewController.NewObjectAction.Enabled);
						}
					}
					else {
						// A view that is not placed in the frame is disposed here, because nothing
						// else keeps a reference to it.
						view.Dispose();
					}
				}
			}
		}
		/// <summary>
		/// The new-object action, the frame and the controller subscriptions are each set up only
		/// once and survive control recreation; each call builds a fresh LookupDropDownEdit.
		/// </summary>
		private LookupEditBase CreateSimpleLookupControl() {
			if(newObjectWindowAction == null) {
				newObjectWindowAction = new PopupWindowShowAction(null, "New", PredefinedCategory.Unspecified.ToString());
				newObjectWindowAction.Execute += new PopupWindowShowActionExecuteEventHandler(newObjectWindowAction_OnExecute);
				newObjectWindowAction.CustomizePopupWindowParams += new CustomizePopupWindowParamsEventHandler(newObjectWindowAction_OnCustomizePopupWindowParams);
			}
			if(frame == null) {
				frame = helper.Application.CreateFrame(TemplateContext.LookupControl);
			}
			if(newObjectViewController == null) {
				// The controller may be absent; in that case only the rights check in
				// UpdateSimpleLookupControlAddButton decides whether the Add button is shown.
				newObjectViewController = frame.GetController<NewObjectViewController>();
				if(newObjectViewController != null) {
					newObjectViewController.ObjectCreating += new EventHandler<ObjectCreatingEventArgs>(newObjectViewController_ObjectCreating);
					newObjectViewController.ObjectCreated += new EventHandler<ObjectCreatedEventArgs>(newObjectViewController_ObjectCreated);
				}
			}
			LookupDropDownEdit editor = new LookupDropDownEdit();
			// Selection changes are handled on the server only when model info is present.
			if(Info != null) {
				editor.DropDown.SelectedIndexChanged += new EventHandler(simpleLookup_SelectedIndexChanged);
			}
			editor.Button.InnerText = "Add...";
			editor.Button.Attributes["testaction"] = HttpUtility.HtmlEncode(Caption + "." + editor.Button.InnerText);
			// Runs before the frame view is read below; the Disabled check relies on the list view
			// that this call may have placed in the frame.
			UpdateSimpleLookupControlAddButton(editor);
			editor.Enabled = !ReadOnly;
			string message = "";
			CollectionSourceBase collection = null;
			if(frame.View != null) {
				collection = ((ListView)frame.View).CollectionSource;
			}
			// Disabled is computed apart from visibility and uses the member type. When the frame
			// has no view, a null view and a null collection are passed to the rights check.
			editor.Button.Disabled = ReadOnly || !DataManipulationRight.CanCreate(frame.View, MemberInfo.MemberType, collection, out message);
			editor.PreRender += new EventHandler(simpleLookup_PreRender);
			return editor;
		}
		private void simpleLookup_SelectedIndexChanged(object sender, EventArgs e) {
			// A real user change goes through the normal value-changed path. During a callback or
			// a forced popup postback, the list is only refilled from the property.
			if(!((DropDownList)sender).Page.IsCallback && !PopupWindow.GetIsPostBackForced(((DropDownList)sender).Page)) {
				EditValueChangedHandler(sender, e);
			}
			else {
				ReadEditModeValue();
			}
		}
		private void popupLookup_PreRender(object sender, EventArgs e) {
			if(!ReadOnly) {
				// After the modal find window closes, the page makes a callback whose reply is
				// handled by the client function PopupEditorCallback.
				string popCallbackScript = Editor.Page.ClientScript.GetCallbackEventReference(Editor, "null", "PopupEditorCallback", "null", false);
				Editor.Button.Attributes["onclick"] = application.PopupWindowManager.GenerateModalOpeningScript(Editor, showFindSelectWindowAction, windowWidth, windowHeight, false, popCallbackScript);
				PopupWindow.RegisterMaintenanceScripts(Editor.Page);
			}
		}
		private void simpleLookup_PreRender(object sender, EventArgs e) {
			LookupDropDownEdit editor = (LookupDropDownEdit)sender;
			// With ImmediatePostData, changing the selection posts the page back at once.
			if(Info.GetAttributeBoolValue("ImmediatePostData")) {
				editor.DropDown.Attributes["onchange"] = editor.Page.ClientScript.GetPostBackEventReference(editor.DropDown, "");
			}
			// The reply to this callback is produced by LookupDropDownEdit.GetCallbackResult and
			// applied by its registered SimpleLookupEditorCallback, which rebuilds the options.
			string popCallbackScript = Editor.Page.ClientScript.GetCallbackEventReference(Editor, "null", "SimpleLookupEditorCallback", "null", false);
			Editor.Button.Attributes["onclick"] = application.PopupWindowManager.GenerateModalOpeningScript(Editor, newObjectWindowAction, windowWidth, windowHeight, Info.GetAttributeBoolValue("ImmediatePostData"), popCallbackScript);
			// The Add state is recomputed at every render, so it matches the current object at
			// that time.
			UpdateSimpleLookupControlAddButton((LookupDropDownEdit)Editor);
			PopupWindow.RegisterMaintenanceScripts(Editor.Page);
		}
		private void linkButton_PreRender(object sender, EventArgs e) {
			LinkButton linkButton = (LinkButton)sender;
			// The handler removes itself, so the id attribute is written once each time it is
			// attached.
			linkButton.PreRender -= new EventHandler(linkButton_PreRender);
			linkButton.Attributes["id"] = linkButton.ClientID;
		}
		private void ExecuteNavigateToObjectAction(object sender, EventArgs e) {
			navigateToObjectAction.DoExecute();
		}
		private void actionFind_OnExecute(object sender, PopupWindowShowActionExecuteEventArgs args) {
			// Builds "display<key<flag". Example: display "Smith", key "5" and ImmediatePostData
			// on give "Smith<5<PostBack". Only the display part is URL-encoded.
			callBackSelectedValue = HttpUtility.UrlEncode(GetPropertyDisplayValue(args.PopupWindow.View.CurrentObject));
			callBackSelectedValue = callBackSelectedValue + "<" + helper.GetStringFromObjectKey(args.PopupWindow.View.CurrentObject);
			callBackSelectedValue = callBackSelectedValue + "<" + (InfoWrapper.ImmediatePostData ? "PostBack" : "");
		}
		private void action_FindWindowParamsCustomizing(object sender, CustomizePopupWindowParamsEventArgs args) {
			// The find window lists the candidates for the current object, and the dialog
			// controller receives the same helper.
			args.View = helper.CreateListView(CurrentObject);
			FindLookupDialogController findLookupController = (FindLookupDialogController)helper.Application.CreateController<FindLookupDialogController>();
			findLookupController.Initialize(helper);
			args.DialogController = findLookupController;
		}
		private void newObjectViewController_ObjectCreated(object sender, ObjectCreatedEventArgs e) {
			newObject = e.CreatedObject;
			newObjectSpace = e.ObjectSpace;
			// The space is kept for disposal, and newObjectSpace is overwritten by each later
			// creation.
			createdObjectSpaces.Add(newObjectSpace);
		}
		private void newObjectViewController_ObjectCreating(object sender, ObjectCreatingEventArgs e) {
			// The created object is shown by this editor's own popup instead of a separate detail
			// view.
			e.ShowDetailView = false;
		}
		private void newObjectWindowAction_OnCustomizePopupWindowParams(object sender, CustomizePopupWindowParamsEventArgs args) {
			// A fresh list view is placed in the frame so the New action runs against the current
			// object's candidate list.
			frame.SetView(helper.CreateListView(CurrentObject));
			if(newObjectViewController != null) {
				// Runs the first New item, which needs at least one item. The detail view that
				// follows reads newObject and newObjectSpace as left by the ObjectCreated handler;
				// the last argument says whether that space differs from the editor's own.
				newObjectViewController.NewObjectAction.DoExecute(newObjectViewController.NewObjectAction.Items[0]);
				args.View = application.CreateDetailView(newObjectSpace, newObject, newObjectSpace != objectSpace);
			}
		}
		private void newObjectWindowAction_OnExecute(object sender, PopupWindowShowActionExecuteEventArgs args) {
			if(!dataSource.AllowAdd) {
				throw new InvalidOperationException("dataSource doesn't allow add operation");
			}
			object listObject = args.PopupWindow.View.CurrentObject;
			// When the popup worked in a separate object space, that space is committed first and
			// the object is fetched into the data source's space before it is added.
			if(objectSpace != args.PopupWindow.View.ObjectSpace) {
				args.PopupWindow.View.ObjectSpace.CommitChanges();
				listObject = dataSource.ObjectSpace.GetObject(args.PopupWindow.View.CurrentObject);
			}
			dataSource.Add(listObject);
			// The stored key is the list index string, the same form the drop-down items use, so
			// GetCallbackResult marks the added item as selected.
			callBackSelectedValue = GetListItemKey(listObject);
		}
		private void navigateToObjectAction_OnExecute(object sender, SimpleActionExecuteEventArgs args) {
			// The detail view opens in a new object space, and it opens only when the current
			// value resolves to an object.
			ObjectSpace newObjectSpace = application.CreateObjectSpace();
			object obj = newObjectSpace.GetObject(GetControlValueCore());
			Tracing.Tracer.LogValue("NavigateToObject", obj);
			if(obj != null) {
				args.ShowViewParameters.CreatedView = application.CreateDetailView(newObjectSpace, obj);
			}
		}
		private void SetControlValue(object val) {
			object controlValue = GetControlValueCore();
			// A change is stored when both values are null or when they are different references.
			// Equal non-null references are skipped.
			if((controlValue == null && val == null) || controlValue != val) {
				if(CurrentObject != null) {
					OnValueStoring(helper.GetDisplayText(val, EmptyValue, DisplayFormat));
					// The display text is announced before the member is set, and the value is
					// re-fetched through the helper's object space. ReadValue then refreshes the
					// control from the property.
					MemberInfo.SetValue(CurrentObject, helper.ObjectSpace.GetObject(val));
					OnValueStored();
					ReadValue();
				}
			}
		}
		protected override WebControl CreateEditModeControlCore() {
			LookupEditBase control = null;
			// The helper's filter check picks the kind: Simple when it reports false, Popup when
			// it reports true.
			if(!helper.CanFilterDataSource(CurrentObject)) {
				editorKind = LookupKind.Simple;
				control = CreateSimpleLookupControl();
			}
			else {
				editorKind = LookupKind.Popup;
				control = CreatePopupLookupControl();
			}
			if(control != null) {
				// Passes any result left by an earlier popup to the new control.
				control.CallbackSelectedValue = callBackSelectedValue;
			}
			return control;
		}
		protected override object GetControlValueCore() {
			if(ViewEditMode == ViewEditMode.Edit && Editor != null && editorKind == LookupKind.Simple) {
				LookupDropDownEdit lookupDropDownEdit = (LookupDropDownEdit)Editor;
				// The empty first item is added with a null value, and ListItem.Value then returns
				// its text, so selecting it yields EmptyValue and the result is null.
				if(lookupDropDownEdit.SelectedItem == null || lookupDropDownEdit.SelectedItem == EmptyValue) {
					return null;
				}
				// Example: a selected value of "2" returns dataSource.Collection[2].
				int itemIndex = Convert.ToInt32(lookupDropDownEdit.SelectedItem);
				if(itemIndex == -1) {
					// -1 marks the current value that ReadEditModeValueCore added although it is
					// not in the collection, so the property's own value is returned.
					return PropertyValue;
				}
				return dataSource.Collection[itemIndex];
			}
			// In view mode, and in popup mode, the member is read directly from the current
			// object.
			return MemberInfo.GetValue(CurrentObject);
		}
		protected override string GetPropertyDisplayValue() {
			return GetPropertyDisplayValue(PropertyValue);
		}
		protected string GetPropertyDisplayValue(object obj) {
			return helper.GetDisplayText(obj, EmptyValue, DisplayFormat);
		}
		protected override WebControl CreateViewModeControlCore() {
			// The link button shows the value's display text; clicking it runs the navigate
			// action.
			viewModeButton = new LinkButton();
			viewModeButton.Click += new EventHandler(ExecuteNavigateToObjectAction);
			viewModeButton.PreRender += new EventHandler(linkButton_PreRender);
			return viewModeButton;
		}
		protected override void OnCurrentObjectChanged() {
			base.OnCurrentObjectChanged();
			LookupDropDownEdit lookupDropDownEditor = Editor as LookupDropDownEdit;
			if(lookupDropDownEditor != null) {
				// A new current object can change both rights and candidates, so the Add state is
				// recomputed.
				UpdateSimpleLookupControlAddButton(lookupDropDownEditor);
			}
		}
		/// <summary>
		/// The link text is HTML-encoded, and the link is disabled when the property has no value.
		/// </summary>
		protected override void ReadViewModeValueCore() {
			if(InplaceViewModeEditor != null) {
				((LinkButton)InplaceViewModeEditor).Text = HttpUtility.HtmlEncode(GetPropertyDisplayValue());
				((LinkButton)InplaceViewModeEditor).Enabled = ((GetControlValueCore() != null));
			}
		}
		/// <summary>
		/// The drop-down is rebuilt from scratch on every read, with an empty item first and
		/// selected by default. The data source is created lazily, or re-pointed at the current
		/// object when it is a PropertyCollectionSource.
		/// </summary>
		protected override void ReadEditModeValueCore() {
			if(Editor != null) {
				if(editorKind == LookupKind.Simple) {
					DropDownList dl = ((LookupDropDownEdit)Editor).DropDown;
					dl.Items.Clear();
					dl.Items.Add(new ListItem(EmptyValue, null));
					dl.SelectedIndex = 0;
					if(CurrentObject != null) {
						if(helper == null) {
							throw new ArgumentNullException("helper");
						}
						if(dataSource == null) {
							dataSource = helper.CreateCollectionSource(CurrentObject);
						}
						else if(dataSource is PropertyCollectionSource) {
							PropertyCollectionSource pds = (PropertyCollectionSource)dataSource;
							pds.MasterObject = CurrentObject;
							pds.ResetCollection();
						}
						if(dataSource == null) {
							throw new ArgumentNullException("dataSource");
						}
						object obj = PropertyValue;
						// Candidates are copied so the current value can be added and the list
						// sorted without touching the collection. Example: collection [B, A] and
						// current value C not in it give [A, B, C], with keys "1", "0", "-1", and
						// C selected.
						ArrayList al = new ArrayList();
						if(dataSource.Collection != null) {
							foreach(object o in dataSource.Collection) {
								al.Add(o);
							}
						}
						if(obj != null && al.IndexOf(obj) == -1) {
							al.Add(obj);
						}
						al.Sort(new DisplayValueComparer(helper, EmptyValue));
						foreach(object o in al) {
							dl.Items.Add(new ListItem(helper.GetDisplayText(o, EmptyValue, DisplayFormat), GetListItemKey(o)));
							// Selection uses reference equality with the property value.
							if(obj == o) {
								dl.SelectedIndex = dl.Items.Count - 1;
							}
						}
					}
				}
				else {
					((LookupEdit)Editor).Text = GetPropertyDisplayValue();
					((LookupEdit)Editor).CurrentObjectKey = GetPropertyObjectKey();
				}
			}
		}
		/// <summary>
		/// Key string of the property value, which fills the lookup box's hidden key field.
		/// </summary>
		private string GetPropertyObjectKey() {
			return helper.GetStringFromObjectKey(PropertyValue);
		}
		/// <summary>
		/// Returns the object's index in the collection as text, or "-1" when the object is not in
		/// it.
		/// </summary>
		private string GetListItemKey(object obj) {
			if(dataSource.Collection != null) {
				return dataSource.Collection.IndexOf(obj).ToString();
			}
			return "dataSource.Collection is null";
		}
		protected override IJScriptTestControl GetEditorTestControlImpl() {
			if(editorKind == LookupKind.Simple) {
				return new JSLookupDropDownEditTestControl();
			}
			return new JSLookupEditTestControl();
		}
		protected override IJScriptTestControl GetInplaceViewModeEditorTestControlImpl() {
			return new JSButtonTestControl();
		}
		protected override string GetInplaceViewModeEditorClientId() {
			return ((LinkButton)InplaceViewModeEditor).ClientID;
		}
		/// <summary>
		/// Removes the handlers, disposes the actions, the frame, each new-object space not yet
		/// disposed, the data source and the view button, then clears references. base.Dispose runs
		/// in finally even if a step throws.
		/// </summary>
		protected override void Dispose(bool disposing) {
			try {
				if(disposing) {
					if(showFindSelectWindowAction != null) {
						showFindSelectWindowAction.Execute -= new PopupWindowShowActionExecuteEventHandler(actionFind_OnExecute);
						showFindSelectWindowAction.CustomizePopupWindowParams -= new CustomizePopupWindowParamsEventHandler(action_FindWindowParamsCustomizing);
						showFindSelectWindowAction.Dispose();
						showFindSelectWindowAction = null;
					}
					if(newObjectWindowAction != null) {
						newObjectWindowAction.Execute -= new PopupWindowShowActionExecuteEventHandler(newObjectWindowAction_OnExecute);
						newObjectWindowAction.CustomizePopupWindowParams -= new CustomizePopupWindowParamsEventHandler(newObjectWindowAction_OnCustomizePopupWindowParams);
						newObjectWindowAction.Dispose();
						newObjectWindowAction = null;
					}
					if(newObjectViewController != null) {
						newObjectViewController.ObjectCreating -= new EventHandler<ObjectCreatingEventArgs>(newObjectViewController_ObjectCreating);
						newObjectViewController.ObjectCreated -= new EventHandler<ObjectCreatedEventArgs>(newObjectViewController_ObjectCreated);
					}
					if(frame != null) {
						frame.Dispose();
						frame = null;
					}
					newObjectSpace = null;
					newObject = null;
					foreach(ObjectSpace os in createdObjectSpaces) {
						if(!os.IsDisposed) {
							os.Dispose();
						}
					}
					createdObjectSpaces.Clear();
					if(navigateToObjectAction != null) {
						navigateToObjectAction.Execute -= new SimpleActionExecuteEventHandler(navigateToObjectAction_OnExecute);
						navigateToObjectAction.Dispose();
						navigateToObjectAction = null;
					}
					actions.Clear();
					helper = null;
					if(dataSource != null) {
						dataSource.Dispose();
						dataSource = null;
					}
					application = null;
					if(viewModeButton != null) {
						viewModeButton.Dispose();
						viewModeButton = null;
					}
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
		/// <summary>
		/// The navigate action is created and listed here, so Actions always contains it, even
		/// before Setup.
		/// </summary>
		public LookupPropertyEditor(Type objectType, DictionaryNode info)
			: base(objectType, info) {
			navigateToObjectAction = new SimpleAction(null, PropertyName + "_NavigateToObject", PropertyName + "_Edit");
			navigateToObjectAction.Execute += new SimpleActionExecuteEventHandler(navigateToObjectAction_OnExecute);
			actions.Add(navigateToObjectAction);
			skipEditModeDataBind = true;
		}
		/// <summary>
		/// Handlers are removed according to editorKind. The view button reference is dropped only
		/// when unwireEventsOnly is false.
		/// </summary>
		public override void BreakLinksToControl(bool unwireEventsOnly) {
			if(viewModeButton != null) {
				viewModeButton.Click -= new EventHandler(ExecuteNavigateToObjectAction);
				viewModeButton.PreRender -= new EventHandler(linkButton_PreRender);
			}
			if(Editor != null) {
				if(editorKind == LookupKind.Popup) {
					LookupEdit lookupEdit = (LookupEdit)Editor;
					lookupEdit.PreRender -= new EventHandler(popupLookup_PreRender);
				}
				if(editorKind == LookupKind.Simple) {
					LookupDropDownEdit lookupDropDownEdit = (LookupDropDownEdit)Editor;
					lookupDropDownEdit.DropDown.SelectedIndexChanged -= new EventHandler(simpleLookup_SelectedIndexChanged);
					lookupDropDownEdit.PreRender -= new EventHandler(simpleLookup_PreRender);
				}
			}
			if(!(unwireEventsOnly)) {
				viewModeButton = null;
			}
			base.BreakLinksToControl(unwireEventsOnly);
		}
		IList<string> IDependentPropertyEditor.MasterProperties {
			// Needs Setup to have created the helper.
			get { return helper.MasterProperties; }
		}
		public void Setup(ObjectSpace objectSpace, XafApplication application) {
			this.objectSpace = objectSpace;
			// The application must be a WebApplication, or the cast throws.
			this.helper = new WebLookupEditorHelper(application, objectSpace, MemberInfo.MemberTypeInfo, Info);
			this.application = (WebApplication)application;
		}
		public override void Refresh() {
			// The control is recreated before the base refresh reads values into it.
			PostBackSafetyRecreateControl();
			base.Refresh();
		}
		public static int WindowWidth {
			get { return windowWidth; }
			set { windowWidth = value; }
		}
		public static int WindowHeight {
			get { return windowHeight; }
			set { windowHeight = value; }
		}
		public IList<ActionBase> Actions {
			get { return actions; }
		}
		/// <summary>
		/// Hides the base Editor property with a cast to LookupEditBase; both control kinds derive
		/// from it.
		/// </summary>
		public new LookupEditBase Editor {
			get { return (LookupEditBase)base.Editor; }
		}
		public SimpleAction NavigateToObjectAction {
			get { return navigateToObjectAction; }
		}
	}
}
