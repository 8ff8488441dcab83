/*
 * Shows a font list above a grid of buttons, one per code point from FirstChar to LastChar (559
 * buttons, 16 per row). UpdateFont keeps the list's selection and the grid's font in step with
 * FontName.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DevExpress.AgCore {
	/// <summary>
	/// A table of the characters of a font: a font list above a grid of character buttons. Clicking a
	/// character makes it the Selection and raises CharClick.
	/// </summary>
	public class AgCharacterMap : ContentControl {
		const int FirstChar = 0x21, LastChar = 0x24F, Columns = 16;
		readonly ComboBox fontList = new ComboBox { Margin = new Thickness(2) };
		readonly UniformGrid chars = new UniformGrid { Columns = Columns };
		string fontName = "Arial";
		public event EventHandler CharClick;
		public AgCharacterMap() {
			foreach(string name in Fonts.SystemFontFamilies.Select(f => f.Source).OrderBy(s => s))
				fontList.Items.Add(name);
			// Picking a font sets FontName. UpdateFont then sets SelectedItem back to the same
			// name, and the setter's equality check ends the round trip.
			fontList.SelectionChanged += (s, e) => {
				if(fontList.SelectedItem != null)
					FontName = (string)fontList.SelectedItem;
			};
			for(int code = FirstChar; code <= LastChar; code++) {
				// The char is kept in Tag, so the click handler reads it back without parsing
				// Content.
				Button button = new Button { Content = ((char)code).ToString(), Tag = (char)code, MinWidth = 24, Padding = new Thickness(0), Background = Brushes.White };
				button.Click += OnCharButtonClick;
				chars.Children.Add(button);
			}
			DockPanel panel = new DockPanel();
			DockPanel.SetDock(fontList, Dock.Top);
			panel.Children.Add(fontList);
			panel.Children.Add(new ScrollViewer { Content = chars, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Height = 200 });
			Content = panel;
			// The field's starting font bypasses the setter, so it is applied here.
			UpdateFont();
		}
		public string FontName {
			get { return fontName; }
			set {
				if(fontName == value)
					return;
				fontName = value;
				UpdateFont();
			}
		}
		public char Selection { get; private set; }
		void UpdateFont() {
			// The font is set on the grid as an inherited value, so every button's text takes it.
			System.Windows.Documents.TextElement.SetFontFamily(chars, new FontFamily(FontName));
			// A name missing from the system list clears the selection. The handler ignores null,
			// so FontName keeps that name.
			fontList.SelectedItem = fontList.Items.Contains(FontName) ? FontName : null;
		}
		void OnCharButtonClick(object sender, RoutedEventArgs e) {
			Selection = (char)((Button)sender).Tag;
			if(CharClick != null)
				CharClick(this, EventArgs.Empty);
		}
	}
}
