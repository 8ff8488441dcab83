using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.AgEditors.Settings;
using DevExpress.AgEditors.Helpers;
using DevExpress.AgEditors.Utils;
using DevExpress.WPFToSLUtils;

namespace DevExpress.AgEditors {
	/// <summary>
	/// Base of the editors. The template holds an EditorControl named "PART_Content"; its own
	/// template (EditTemplate, or DisplayTemplate while a grid cell is inactive) holds the edit
	/// core named "PART_Editor", whose bindings read the editor through an EditDataContext.
	/// EditValue and the editor's own value (Text, IsChecked...) are kept in step both ways.
	/// </summary>
	public abstract class BaseEdit : SLControl, IDependencyPropertyChangedListener {
		public const string ContentPartName = "PART_Content";
		public const string EditorPartName = "PART_Editor";
		public static readonly DependencyProperty EditValueProperty;
		public static readonly DependencyProperty IsReadOnlyProperty;
		public static readonly DependencyProperty EditModeProperty;
		public static readonly DependencyProperty EditTemplateProperty;
		public static readonly DependencyProperty DisplayTemplateProperty;
		static BaseEdit() {
			EditValueProperty = DependencyPropertyManager.Register("EditValue", typeof(object), typeof(BaseEdit),
				new SLPropertyMetadata(null, (d, e) => ((BaseEdit)d).OnEditValueChanged(e.OldValue, e.NewValue)));
			IsReadOnlyProperty = DependencyPropertyManager.Register("IsReadOnly", typeof(bool), typeof(BaseEdit),
				new SLPropertyMetadata(false, (d, e) => ((BaseEdit)d).SyncEditCoreProperties()));
			EditModeProperty = DependencyPropertyManager.Register("EditMode", typeof(EditMode), typeof(BaseEdit),
				new SLPropertyMetadata(EditMode.Standalone, (d, e) => ((BaseEdit)d).UpdateTemplate()));
			EditTemplateProperty = DependencyPropertyManager.Register("EditTemplate", typeof(ControlTemplate), typeof(BaseEdit),
				new SLPropertyMetadata(null, (d, e) => ((BaseEdit)d).UpdateTemplate()));
			DisplayTemplateProperty = DependencyPropertyManager.Register("DisplayTemplate", typeof(ControlTemplate), typeof(BaseEdit),
				new SLPropertyMetadata(null, (d, e) => ((BaseEdit)d).UpdateTemplate()));
		}
		public static void OnValueChanged(DependencyObject d, SLDependencyPropertyChangedEventArgs e) {
			((BaseEdit)d).OnValueChanged();
		}
		BaseEditSettings settings;
		IInplaceEditOwner inplaceOwner;
		EditorControl contentCore;
		bool isValueChanging;
		protected BaseEdit() {
			settings = EditorSettingsProvider.Default.CreateEditorSettings(GetType());
			settings.AssignToEdit(this);
		}
		public object EditValue {
			get { return GetValue(EditValueProperty); }
			set { SetValue(EditValueProperty, value); }
		}
		public bool IsReadOnly {
			get { return (bool)GetValue(IsReadOnlyProperty); }
			set { SetValue(IsReadOnlyProperty, value); }
		}
		public EditMode EditMode {
			get { return (EditMode)GetValue(EditModeProperty); }
			set { SetValue(EditModeProperty, value); }
		}
		public ControlTemplate EditTemplate {
			get { return (ControlTemplate)GetValue(EditTemplateProperty); }
			set { SetValue(EditTemplateProperty, value); }
		}
		public ControlTemplate DisplayTemplate {
			get { return (ControlTemplate)GetValue(DisplayTemplateProperty); }
			set { SetValue(DisplayTemplateProperty, value); }
		}
		/// <summary>
		/// Settings given by a grid column replace the editor's own ones and are copied into it.
		/// </summary>
		public BaseEditSettings Settings {
			get { return settings; }
			set {
				if (value == null || value == settings) return;
				settings = value;
				settings.AssignToEdit(this);
			}
		}
		public IInplaceEditOwner InplaceOwner {
			get { return inplaceOwner; }
			set {
				if (inplaceOwner == value) return;
				if (inplaceOwner != null)
					inplaceOwner.HorizontalContentAlignmentChanged -= OnOwnerHorizontalContentAlignmentChanged;
				inplaceOwner = value;
				if (inplaceOwner != null)
					inplaceOwner.HorizontalContentAlignmentChanged += OnOwnerHorizontalContentAlignmentChanged;
				UpdateActualHorizontalContentAlignment();
			}
		}
		public FrameworkElement EditCore { get; private set; }
		protected EditorControl ContentCore { get { return contentCore; } }
		protected bool IsEditValueChanging { get; private set; }

		#region Silverlight routed events
		public void AddHandler(SLRoutedEvent routedEvent, Delegate handler) {
			UIElementExtensions.AddHandler(this, routedEvent, handler);
		}
		public void RemoveHandler(SLRoutedEvent routedEvent, Delegate handler) {
			UIElementExtensions.RemoveHandler(this, routedEvent, handler);
		}
		public void RaiseEvent(SLRoutedEventArgs e) {
			UIElementExtensions.RaiseEvent(this, e);
		}
		#endregion

		#region template
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			if (contentCore != null)
				contentCore.Edit = null;
			contentCore = GetTemplateChild(ContentPartName) as EditorControl;
			if (contentCore != null) {
				contentCore.Edit = this;
				UpdateTemplate();
				UpdateContentCoreDataContext();
			}
		}
		/// <summary>
		/// An inactive grid cell shows DisplayTemplate when one is set; otherwise EditTemplate.
		/// </summary>
		protected virtual void UpdateTemplate() {
			if (contentCore == null) return;
			ControlTemplate template = EditMode == EditMode.GridInactive && DisplayTemplate != null ? DisplayTemplate : EditTemplate;
			if (contentCore.Template != template)
				contentCore.Template = template;
		}
		internal void OnApplyContentTemplate(EditorControl editorControl) {
			UnsubscribeEditEvents();
			EditCore = editorControl.GetTemplateChildCore(EditorPartName) as FrameworkElement;
			SubscribeEditEvents();
			SyncEditCoreProperties();
			UpdateActualHorizontalContentAlignment();
		}
		/// <summary>
		/// A new data context makes the content's bindings read the editor's properties again.
		/// </summary>
		protected virtual void UpdateContentCoreDataContext() {
			if (contentCore != null)
				contentCore.DataContext = new EditDataContext(this);
		}
		void SubscribeEditEvents() {
			if (EditCore == null) return;
			SubscribeEditEventsCore();
			SLSubscribeEditEventsCore();
		}
		void UnsubscribeEditEvents() {
			if (EditCore == null) return;
			UnsubscribeEditEventsCore();
			SLUnsubscribeEditEventsCore();
		}
		protected virtual void SubscribeEditEventsCore() { }
		protected virtual void UnsubscribeEditEventsCore() { }
		protected virtual void SLSubscribeEditEventsCore() { }
		protected virtual void SLUnsubscribeEditEventsCore() { }
		/// <summary>
		/// Pushes the editor's state into the edit core.
		/// </summary>
		protected virtual void SyncEditCoreProperties() {
			TextBox textBox = EditCore as TextBox;
			if (textBox != null)
				textBox.IsReadOnly = IsReadOnly;
		}
		protected virtual void UpdateActualHorizontalContentAlignment() { }
		void OnOwnerHorizontalContentAlignmentChanged(object sender, EventArgs e) {
			UpdateActualHorizontalContentAlignment();
		}
		#endregion

		#region values
		protected virtual void OnEditValueChanged(object oldValue, object newValue) {
			IsEditValueChanging = true;
			try {
				OnEditValueChangedCore();
			} finally {
				IsEditValueChanging = false;
			}
		}
		/// <summary>
		/// An EditValue set from outside is copied into the editor's value; one that comes from the
		/// editor's value is not copied back.
		/// </summary>
		protected virtual void OnEditValueChangedCore() {
			if (!isValueChanging)
				SyncValueWithEditValue();
		}
		/// <summary>
		/// Called when the editor's own value changes; outside an EditValue change it sets EditValue.
		/// </summary>
		protected internal virtual void OnValueChanged() {
			if (IsEditValueChanging || isValueChanging) return;
			isValueChanging = true;
			try {
				SyncEditValueWithValue();
			} finally {
				isValueChanging = false;
			}
		}
		protected abstract void SyncValueWithEditValue();
		protected abstract void SyncEditValueWithValue();
		protected virtual void OnPropertyChanged(SLDependencyPropertyChangedEventArgs e) { }
		void IDependencyPropertyChangedListener.OnPropertyChanged(SLDependencyPropertyChangedEventArgs e) {
			OnPropertyChanged(e);
		}
		public virtual void SelectAll() { }
		#endregion

		#region keys
		/// <summary>
		/// Whether a key pressed on an inactive in-place editor starts editing; the settings'
		/// GetIsActivatingKey handlers have the last word.
		/// </summary>
		public bool IsActivatingKey(Key key, ModifierKeys modifiers) {
			GetIsActivatingKeyEventArgs e = new GetIsActivatingKeyEventArgs(key, modifiers, this, IsActivatingKeyCore(key, modifiers));
			Settings.RaiseGetIsActivatingKey(e);
			return e.IsActivatingKey;
		}
		public void ProcessActivatingKey(Key key, ModifierKeys modifiers) {
			ProcessActivatingKeyEventArgs e = new ProcessActivatingKeyEventArgs(key, modifiers, this);
			Settings.RaiseProcessActivatingKey(e);
			if (!e.IsProcessed)
				ProcessActivatingKeyCore(key, modifiers);
		}
		protected virtual bool IsActivatingKeyCore(Key key, ModifierKeys modifiers) {
			return false;
		}
		protected virtual void ProcessActivatingKeyCore(Key key, ModifierKeys modifiers) { }
		/// <summary>
		/// Whether the editor handles the key itself rather than leaving it to its owner; Tab,
		/// Enter and Escape stay with the owner.
		/// </summary>
		protected internal virtual bool NeedsKey(Key key, ModifierKeys modifiers) {
			return key != Key.Tab && key != Key.Enter && key != Key.Escape;
		}
		#endregion
	}
}
