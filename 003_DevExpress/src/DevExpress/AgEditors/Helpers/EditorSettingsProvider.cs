using System;
using System.Collections.Generic;
using DevExpress.AgEditors.Settings;

namespace DevExpress.AgEditors.Helpers {
	/// <summary>
	/// Which editor belongs to which settings: an editor made alone gets new settings of its kind,
	/// and settings make an editor of theirs.
	/// </summary>
	public class EditorSettingsProvider {
		static readonly EditorSettingsProvider defaultProvider = new EditorSettingsProvider();
		public static EditorSettingsProvider Default { get { return defaultProvider; } }
		readonly Dictionary<Type, CreateEditorSettingsMethod> settingsByEditor = new Dictionary<Type, CreateEditorSettingsMethod>();
		readonly Dictionary<Type, CreateEditorMethod> editorBySettings = new Dictionary<Type, CreateEditorMethod>();
		EditorSettingsProvider() {
			RegisterEditor(typeof(TextEdit), typeof(TextEditSettings), () => new TextEdit(), () => new TextEditSettings());
			RegisterEditor(typeof(DateEdit), typeof(DateEditSettings), () => new DateEdit(), () => new DateEditSettings());
			RegisterEditor(typeof(CheckEdit), typeof(CheckEditSettings), () => new CheckEdit(), () => new CheckEditSettings());
		}
		public void RegisterEditor(Type editorType, Type settingsType, CreateEditorMethod createEditor, CreateEditorSettingsMethod createSettings) {
			settingsByEditor[editorType] = createSettings;
			editorBySettings[settingsType] = createEditor;
		}
		/// <summary>
		/// A derived editor that is not registered itself gets the settings of its nearest
		/// registered base.
		/// </summary>
		public BaseEditSettings CreateEditorSettings(Type editorType) {
			for (Type type = editorType; type != null; type = type.BaseType) {
				CreateEditorSettingsMethod method;
				if (settingsByEditor.TryGetValue(type, out method))
					return method();
			}
			throw new ArgumentException("No settings are registered for " + editorType.FullName);
		}
		public BaseEdit CreateEditor(Type settingsType) {
			for (Type type = settingsType; type != null; type = type.BaseType) {
				CreateEditorMethod method;
				if (editorBySettings.TryGetValue(type, out method))
					return method();
			}
			throw new ArgumentException("No editor is registered for " + settingsType.FullName);
		}
	}
}
