/*
 * Event argument classes for deciding whether a key activates an editor and for handling such a
 * key. Both derive from one base carrying the key, its modifiers and the editor. One variant
 * carries a settable answer seeded by the caller, the other a processed flag that starts false for
 * handlers to set.
 */
using System;
using System.Windows.Input;
using System.Windows;

namespace DevExpress.AgEditors.Settings {
  public class ActivatingKeyEventArgs : EventArgs {
    public Key Key { get; private set; }
    public ModifierKeys Modifiers { get; private set; }
    public BaseEdit BaseEdit { get; private set; }
    public ActivatingKeyEventArgs(Key key, ModifierKeys modifiers, BaseEdit baseEdit) {
      Key = key;
      Modifiers = modifiers;
      BaseEdit = baseEdit;
    }
  }
  public class GetIsActivatingKeyEventArgs : ActivatingKeyEventArgs {
    public bool IsActivatingKey { get; set; }
    /// <summary>
    /// The caller passes its own answer so handlers can keep or override it.
    /// </summary>
    public GetIsActivatingKeyEventArgs(Key key, ModifierKeys modifiers, BaseEdit baseEdit, bool isActivatingKey)
      : base(key, modifiers, baseEdit) {
      IsActivatingKey = isActivatingKey;
    }
  }
  public class ProcessActivatingKeyEventArgs : ActivatingKeyEventArgs {
    public bool IsProcessed { get; set; }
    /// <summary>
    /// Read through to the editor each time it is accessed, not stored.
    /// </summary>
    public FrameworkElement EditCore { get { return BaseEdit.EditCore; } }
    public ProcessActivatingKeyEventArgs(Key key, ModifierKeys modifiers, BaseEdit baseEdit)
      : base(key, modifiers, baseEdit) {
      IsProcessed = false;
    }
  }
}
