/*
 * Check-box editor built on BaseEdit whose value is a nullable boolean, exposed through dependency
 * properties taken from ToggleButton and ContentControl plus two read-only properties it computes
 * itself. IsChecked and EditValue are copied into each other through the base class's sync
 * overrides, and any IsChecked change runs BaseEdit.OnValueChanged, which leads back to
 * RaiseCheckedChanged on the settings. Space toggles the value unless the editor is read-only. A
 * click on the inner CheckBox while the editor sits inactive in a grid asks the in-place owner to
 * begin editing with the value the click would produce. CheckEditBox is the inner CheckBox variant
 * that refuses to toggle while read-only.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using DevExpress.AgEditors.Settings;
using DevExpress.WPFToSLUtils;

namespace DevExpress.AgEditors {
  public class CheckEdit : BaseEdit {
    #region static
    public static readonly DependencyProperty IsCheckedProperty;
    public static readonly DependencyProperty IsThreeStateProperty;
    public static readonly DependencyProperty ContentProperty;
    public static readonly DependencyProperty ContentTemplateProperty;
    public static readonly DependencyProperty ContentTemplateSelectorProperty;
    public static readonly DependencyPropertyKey ActualCheckHorizontalAlignmentPropertyKey;
    public static readonly DependencyProperty ActualCheckHorizontalAlignmentProperty;
    public static readonly DependencyPropertyKey ContentVisibilityPropertyKey;
    public static readonly DependencyProperty ContentVisibilityProperty;
    static CheckEdit() {
      // Read-only properties are registered through keys; only this class's protected setters hold
      // the keys, so outside code can read but not set them.
      ActualCheckHorizontalAlignmentPropertyKey = DependencyPropertyManager.RegisterReadOnly("ActualCheckHorizontalAlignment", typeof(HorizontalAlignment), typeof(CheckEdit), new SLPropertyMetadata());
      ActualCheckHorizontalAlignmentProperty = ActualCheckHorizontalAlignmentPropertyKey.DependencyProperty;
      // Content stays collapsed until UpdateContentVisibility sees Content or ContentTemplate set.
      ContentVisibilityPropertyKey = DependencyPropertyManager.RegisterReadOnly("ContentVisibility", typeof(Visibility), typeof(CheckEdit), new SLPropertyMetadata(Visibility.Collapsed));
      ContentVisibilityProperty = ContentVisibilityPropertyKey.DependencyProperty;
      // Sharing ToggleButton's IsChecked with BaseEdit.OnValueChanged as callback is what makes
      // every check change flow into the editor's value handling.
      IsCheckedProperty = DependencyPropertyExtensions.AddOwner(ToggleButton.IsCheckedProperty, typeof(CheckEdit), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, new SLPropertyChangedCallback(BaseEdit.OnValueChanged)));
      IsThreeStateProperty = DependencyPropertyExtensions.AddOwner(ToggleButton.IsThreeStateProperty, typeof(CheckEdit));
      ContentProperty = DependencyPropertyExtensions.AddOwner(ContentControl.ContentProperty, typeof(CheckEdit));
      ContentTemplateProperty = DependencyPropertyExtensions.AddOwner(ContentControl.ContentTemplateProperty, typeof(CheckEdit));
    }
    #endregion
    #region inh
    public CheckEdit() {
      DefaultStyleKey = typeof(CheckEdit);
    }

    [TypeConverter(typeof(NullableBoolConverter))]
    public bool? IsChecked {
      // The stored value is a boxed bool or null, so a null reads back as the indeterminate state.
      get {
        object value = GetValue(IsCheckedProperty);
        if(value == null) return null;
        return (bool)value;
      }
      // A null nullable is stored as a plain null rather than a boxed empty value, matching what
      // the getter expects.
      set { SetValue(IsCheckedProperty, value.HasValue ? value.Value : (object)null); }
    }
    public bool IsThreeState {
      get { return (bool)GetValue(IsThreeStateProperty); }
      set { SetValue(IsThreeStateProperty, value); }
    }
    public object Content {
      get { return GetValue(ContentProperty); }
      set { SetValue(ContentProperty, value); }
    }
    public DataTemplate ContentTemplate {
      get { return (DataTemplate)GetValue(ContentTemplateProperty); }
      set { SetValue(ContentTemplateProperty, value); }
    }
    #endregion

    #region inh
    /// <summary>
    /// Maps an arbitrary EditValue to a check state: null stays indeterminate, a bool is used as
    /// is, and any other value, such as an int 1 or a string, becomes false.
    /// </summary>
    bool? GetCheckedState(object editValue) {
      if(editValue == null)
        return null;
      if(editValue is bool)
        return (bool)editValue;
      return false;
    }
    #region protected
    /// <summary>
    /// Null when EditCore is not a CheckBox, which is why the event wiring below checks for null
    /// first.
    /// </summary>
    protected internal CheckBox CheckBox { get { return EditCore as CheckBox; } }
    protected internal CheckEditSettings Settings {
      // The cast throws InvalidCastException if the base settings object is not a
      // CheckEditSettings.
      get { return (CheckEditSettings)base.Settings; }
    }
    protected override void SyncEditValueWithValue() {
      EditValue = IsChecked;
    }
    protected override void SyncValueWithEditValue() {
      IsChecked = GetCheckedState(EditValue);
    }
    protected override bool IsActivatingKeyCore(Key key, ModifierKeys modifiers) {
      if(IsToggleCheckGesture(key)) return true;
      return base.IsActivatingKeyCore(key, modifiers);
    }
    protected override void ProcessActivatingKeyCore(Key key, ModifierKeys modifiers) {
      if(IsToggleCheckGesture(key)) {
        // The lifted ! operator keeps null as null, so Space on an indeterminate box leaves it
        // indeterminate; only true and false swap.
        IsChecked = !IsChecked;
        return;
      }
      base.ProcessActivatingKeyCore(key, modifiers);
    }
    bool IsToggleCheckGesture(Key key) {
      // Only the Space key counts, and modifier keys are ignored.
      return !IsReadOnly && key == Key.Space;
    }
    protected internal override void OnValueChanged() {
      base.OnValueChanged();
      // Runs after the base handling so listeners on the settings see the value already processed.
      Settings.RaiseCheckedChanged(this);
    }
    #endregion
    #endregion

    #region Properties
    public HorizontalAlignment ActualCheckHorizontalAlignment {
      get { return (HorizontalAlignment)GetValue(ActualCheckHorizontalAlignmentProperty); }
      protected set { this.SetValue(ActualCheckHorizontalAlignmentPropertyKey, value); }
    }
    public Visibility ContentVisibility {
      get { return (Visibility)GetValue(ContentVisibilityProperty); }
      protected set { this.SetValue(ContentVisibilityPropertyKey, value); }
    }
    #endregion
    #region inh
    protected virtual void OnCheckBoxClick(object sender, RoutedEventArgs e) {
      // Only an inactive grid cell with an owner reacts; elsewhere the CheckBox handles the click
      // by itself.
      if(InplaceOwner != null && EditMode == EditMode.GridInactive)
        InplaceOwner.BeginEdit(this, GetNewEditValue());
    }
    protected override void OnPropertyChanged(SLDependencyPropertyChangedEventArgs e) {
      base.OnPropertyChanged(e);
      // Any of these changes can alter what the content presenter shows, so its data context is
      // refreshed.
      if(e.Property == ActualCheckHorizontalAlignmentProperty || 
        e.Property == CheckEdit.ContentProperty || 
        e.Property == CheckEdit.ContentTemplateProperty ||
        e.Property == ContentVisibilityProperty ||
        e.Property == Control.HorizontalContentAlignmentProperty ||
        e.Property == IsCheckedProperty ||
        e.Property == BaseEdit.IsReadOnlyProperty ||
        e.Property == IsThreeStateProperty ||
        e.Property == Control.VerticalContentAlignmentProperty) UpdateContentCoreDataContext();
      // Only these two properties decide ContentVisibility, so only they trigger a recount.
      if(e.Property == CheckEdit.ContentProperty ||
        e.Property == CheckEdit.ContentTemplateProperty)
        UpdateContentVisibility();
    }
    protected override void SLSubscribeEditEventsCore() {
      base.SLSubscribeEditEventsCore();
      if(CheckBox != null)
        CheckBox.Click += new RoutedEventHandler(OnCheckBoxClick);
    }
    protected override void SLUnsubscribeEditEventsCore() {
      base.SLUnsubscribeEditEventsCore();
      if(CheckBox != null)
        CheckBox.Click -= new RoutedEventHandler(OnCheckBoxClick);
    }

    protected override void UpdateActualHorizontalContentAlignment() {
      base.UpdateActualHorizontalContentAlignment();
      // Outside an in-place owner the check fills the available width.
      if(InplaceOwner == null) {
        ActualCheckHorizontalAlignment = HorizontalAlignment.Stretch;
        return;
      }
      switch(InplaceOwner.HorizontalContentAlignment) {
        case InplaceEditHorizontalContentAlignment.Left:
          ActualCheckHorizontalAlignment = HorizontalAlignment.Left;
          break;
        case InplaceEditHorizontalContentAlignment.Right:
          ActualCheckHorizontalAlignment = HorizontalAlignment.Right;
          break;
        // Center and any value not listed above both end up centered.
        default:
        case InplaceEditHorizontalContentAlignment.Center:
          ActualCheckHorizontalAlignment = HorizontalAlignment.Center;
          break;
      }
    }
    protected virtual void UpdateContentVisibility() {
      // For example, Content set with no template gives Visible, and both null gives Collapsed.
      ContentVisibility = Content != null || ContentTemplate != null ? Visibility.Visible : Visibility.Collapsed;
    }
    #endregion

    /// <summary>
    /// Computes the state a click would produce: false becomes true, true becomes null in
    /// three-state mode or false otherwise, and null becomes false because it fails both tests.
    /// </summary>
    bool? GetNewEditValue() {
      if(!IsChecked.GetValueOrDefault() && IsChecked.HasValue)
        return true;
      if(IsChecked.GetValueOrDefault() && IsChecked.HasValue && IsThreeState)
        return null;
      return false;
    }
  }
}
namespace DevExpress.AgEditors.Controls {
  [ToolboxItem(false)]
  public class CheckEditBox : CheckBox {
    public static readonly DependencyProperty IsReadOnlyProperty;
    static CheckEditBox() {
      // Shares BaseEdit's IsReadOnly property, so the same value can be set on both classes.
      IsReadOnlyProperty = BaseEdit.IsReadOnlyProperty.AddOwner(typeof(CheckEditBox));
    }
    #region inh
    protected override void OnToggle() {
      // Returning before base.OnToggle keeps a click or key press from changing the state while
      // read-only.
      if(IsReadOnly) return;
      base.OnToggle();
    }
    #endregion

    #region IsReadOnly
    public bool IsReadOnly {
      get { return (bool)GetValue(IsReadOnlyProperty); }
      set { SetValue(IsReadOnlyProperty, value); } 
    }
    #endregion
  }
}
