/*
 * Carries conditional-formatting colours for one property of one object: a handler of an
 * ISupportConditionalFormatting source's ObjectConditionalFormatting event gets the object and
 * property name and assigns a ColorSet. A ColorSet maps target names to colours and can take in
 * another set's colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.ExpressApp.Editors {
	public enum ColorHighlightingTarget { BackColor, FontColor }
	// Colours by target (back colour, font colour...).
	public class ColorSet {
		/// <summary>
		/// Keyed by target name; setting a target again replaces its colour.
		/// </summary>
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public ColorSet() { }
		public void SetTargetColor(Color color, string target) {
			colors[target] = color;
		}
		public bool TryGetTargetColor(string target, out Color color) {
			return colors.TryGetValue(target, out color);
		}
		// Takes the other set's colours for targets not set here.
		public void AppendOnlyMissingTargets(ColorSet colorSet) {
			foreach(KeyValuePair<string, Color> pair in colorSet.colors) {
				// Colours already set here win: red BackColor here, and blue BackColor plus black
				// FontColor there, leaves red BackColor and adds black FontColor.
				if(!colors.ContainsKey(pair.Key)) {
					colors[pair.Key] = pair.Value;
				}
			}
		}
		public bool IsEmpty {
			get { return colors.Count == 0; }
		}
	}
	public class ObjectConditionalFormattingEventArgs : EventArgs {
		private readonly object obj;
		private readonly string propertyName;
		public ObjectConditionalFormattingEventArgs(object obj, string propertyName) {
			this.obj = obj;
			this.propertyName = propertyName;
		}
		public object Object {
			get { return obj; }
		}
		public string PropertyName {
			get { return propertyName; }
		}
		public ColorSet ColorSet { get; set; }
	}
	public interface ISupportConditionalFormatting {
		event EventHandler<ObjectConditionalFormattingEventArgs> ObjectConditionalFormatting;
	}
}
