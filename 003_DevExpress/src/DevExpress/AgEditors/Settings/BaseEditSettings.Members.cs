using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using DevExpress.AgCore;
using DevExpress.AgEditors.Helpers;
using DevExpress.WPFToSLUtils;

namespace DevExpress.AgEditors.Settings {
	/// <summary>
	/// Editor options that a grid column holds once for all its cells: each editor made or given
	/// these settings gets them copied in, again whenever one of them changes.
	/// </summary>
	public abstract class BaseEditSettings : DependencyObject {
		public static readonly DependencyProperty DisplayFormatProperty;
		static BaseEditSettings() {
			DisplayFormatProperty = DependencyPropertyManager.Register("DisplayFormat", typeof(string), typeof(BaseEditSettings),
				new SLPropertyMetadata(null, OnSettingsPropertyChanged));
		}
		protected static void OnSettingsPropertyChanged(DependencyObject d, SLDependencyPropertyChangedEventArgs e) {
			((BaseEditSettings)d).OnSettingsPropertyChanged();
		}
		readonly List<WeakReference> edits = new List<WeakReference>();
		public string DisplayFormat {
			get { return (string)GetValue(DisplayFormatProperty); }
			set { SetValue(DisplayFormatProperty, value); }
		}
		public event GetIsActivatingKeyEventHandler GetIsActivatingKey;
		public event ProcessActivatingKeyEventHandler ProcessActivatingKey;
		/// <summary>
		/// A new editor of the kind registered for these settings, with the settings applied.
		/// </summary>
		public BaseEdit CreateEditor() {
			BaseEdit edit = EditorSettingsProvider.Default.CreateEditor(GetType());
			edit.Settings = this;
			return edit;
		}
		public void Assign(BaseEditSettings settings) {
			AssignFromSettingsCore(settings);
		}
		/// <summary>
		/// The value as text: formatted with DisplayFormat under the current culture when asked to.
		/// </summary>
		public virtual string GetDisplayText(object editValue, bool applyFormatting) {
			object value = applyFormatting ? FormatStringConverter.GetFormattedValue(DisplayFormat, editValue, CultureInfo.CurrentCulture) : editValue;
			return value != null ? value.ToString() : string.Empty;
		}
		internal void AssignToEdit(BaseEdit edit) {
			foreach (WeakReference reference in edits)
				if (reference.Target == edit) {
					AssignToEditCore(edit);
					return;
				}
			edits.Add(new WeakReference(edit));
			AssignToEditCore(edit);
		}
		protected virtual void AssignToEditCore(BaseEdit edit) { }
		protected virtual void AssignFromSettingsCore(BaseEditSettings settings) { }
		protected virtual void OnSettingsPropertyChanged() {
			edits.RemoveAll(reference => !reference.IsAlive);
			foreach (WeakReference reference in edits.ToArray()) {
				BaseEdit edit = reference.Target as BaseEdit;
				if (edit != null && edit.Settings == this)
					AssignToEditCore(edit);
			}
		}
		internal void RaiseGetIsActivatingKey(GetIsActivatingKeyEventArgs e) {
			if (GetIsActivatingKey != null)
				GetIsActivatingKey(this, e);
		}
		internal void RaiseProcessActivatingKey(ProcessActivatingKeyEventArgs e) {
			if (ProcessActivatingKey != null)
				ProcessActivatingKey(this, e);
		}
	}
	public class CheckEditSettings : BaseEditSettings {
		public event RoutedEventHandler CheckedChanged;
		protected internal virtual void RaiseCheckedChanged(CheckEdit edit) {
			if (CheckedChanged != null)
				CheckedChanged(edit, new RoutedEventArgs());
		}
	}
}
