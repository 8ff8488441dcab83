using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.ExpressApp.Editors {
	// The parts of a row or cell that a formatting rule colours.
	public enum ColorHighlightingTarget { BackColor, ForeColor }
	// Colours by target name.
	public class ColorSet {
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public ColorSet() { }
		public void SetTargetColor(Color color, string targetName) {
			colors[targetName] = color;
		}
		public bool TryGetTargetColor(string targetName, out Color color) {
			return colors.TryGetValue(targetName, out color);
		}
		// Takes the other set's colours for the targets this set has none for.
		public void AppendOnlyMissingTargets(ColorSet colorSet) {
			foreach(KeyValuePair<string, Color> pair in colorSet.colors) {
				if(!colors.ContainsKey(pair.Key)) {
					colors.Add(pair.Key, pair.Value);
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
		// The column's property; empty for the whole row.
		public string PropertyName {
			get { return propertyName; }
		}
		public ColorSet ColorSet { get; set; }
	}
	// A list editor that asks for the colours of its rows and cells.
	public interface ISupportConditionalFormatting {
		event EventHandler<ObjectConditionalFormattingEventArgs> ObjectConditionalFormatting;
	}
}
