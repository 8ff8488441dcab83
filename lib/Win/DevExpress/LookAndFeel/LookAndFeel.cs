/*
 * Maps skin names to colour palettes and turns a chosen skin into painters. SkinPalette keeps a
 * static, case-insensitive table of four named palettes and answers any other name with a
 * system-colour palette. UserLookAndFeel stores a skin name and raises StyleChanged when it is
 * set. Its Painter property resolves the current name and hands the palette to three painters,
 * which fill and outline the given bounds with those colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.LookAndFeel {
	// The colours of a skin: panel, border, button face and button edge.
	public class SkinPalette {
		/// <summary>
		/// Names are compared ignoring case, so "blue" finds the Blue palette.
		/// </summary>
		private static readonly Dictionary<string, SkinPalette> palettes = new Dictionary<string, SkinPalette>(StringComparer.OrdinalIgnoreCase);
		static SkinPalette() {
			palettes.Add("Blue", new SkinPalette(Color.FromArgb(191, 219, 255), Color.FromArgb(101, 147, 207), Color.FromArgb(227, 239, 255), Color.FromArgb(21, 66, 139)));
			palettes.Add("Black", new SkinPalette(Color.FromArgb(83, 83, 83), Color.FromArgb(30, 30, 30), Color.FromArgb(130, 130, 130), Color.FromArgb(10, 10, 10)));
			palettes.Add("Silver", new SkinPalette(Color.FromArgb(208, 212, 221), Color.FromArgb(146, 151, 161), Color.FromArgb(238, 240, 244), Color.FromArgb(90, 95, 105)));
			palettes.Add("Green", new SkinPalette(Color.FromArgb(200, 230, 190), Color.FromArgb(90, 150, 80), Color.FromArgb(232, 246, 226), Color.FromArgb(40, 100, 40)));
		}
		public SkinPalette(Color panel, Color border, Color button, Color buttonBorder) {
			Panel = panel;
			Border = border;
			Button = button;
			ButtonBorder = buttonBorder;
		}
		public Color Panel { get; private set; }
		public Color Border { get; private set; }
		public Color Button { get; private set; }
		public Color ButtonBorder { get; private set; }
		public static ICollection<string> SkinNames {
			// A live view of the table's keys, so it lists the four names the static constructor
			// adds.
			get { return palettes.Keys; }
		}
		// An unknown name gives the system colours.
		public static SkinPalette GetPalette(string skinName) {
			SkinPalette result;
			if(skinName != null && palettes.TryGetValue(skinName, out result)) {
				return result;
			}
			// A new fallback palette is made on each call, and a null name also lands here.
			return new SkinPalette(SystemColors.Control, SystemColors.ControlDark, SystemColors.ControlLight, SystemColors.ControlDarkDark);
		}
	}
	public class LookAndFeelPainters {
		private readonly SkinPalette palette;
		public LookAndFeelPainters(SkinPalette palette) {
			this.palette = palette;
		}
		public SkinPanelPainter GroupPanel {
			get { return new SkinPanelPainter(palette); }
		}
		public SkinBorderPainter Border {
			get { return new SkinBorderPainter(palette); }
		}
		public SkinButtonPainter Button {
			get { return new SkinButtonPainter(palette); }
		}
	}
	// The skin a control draws with.
	public class UserLookAndFeel {
		/// <summary>
		/// One shared instance, created when the class is first used.
		/// </summary>
		private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
		private string skinName;
		public UserLookAndFeel() { }
		// The skin of the application's forms.
		public static UserLookAndFeel Default {
			get { return defaultLookAndFeel; }
		}
		public event EventHandler StyleChanged;
		public string SkinName {
			get { return skinName; }
		}
		/// <summary>
		/// StyleChanged is raised on every call, even when the name is unchanged.
		/// </summary>
		public void SetSkinStyle(string skinName) {
			this.skinName = skinName;
			if(StyleChanged != null) {
				StyleChanged(this, EventArgs.Empty);
			}
		}
		public LookAndFeelPainters Painter {
			// Builds new painters on each access from the palette for the current name, so a
			// painter taken before a later SetSkinStyle keeps the old colours.
			get { return new LookAndFeelPainters(SkinPalette.GetPalette(skinName)); }
		}
	}
}
namespace DevExpress.XtraEditors.Drawing {
	using DevExpress.LookAndFeel;
	using DevExpress.Utils.Drawing;
	public class SkinPanelPainter : ObjectPainter {
		private readonly SkinPalette palette;
		public SkinPanelPainter(SkinPalette palette) {
			this.palette = palette;
		}
		public override void DrawObject(StyleObjectInfoArgs e) {
			e.Cache.Graphics.FillRectangle(e.Cache.GetSolidBrush(palette.Panel), e.Bounds);
		}
	}
	public class SkinBorderPainter : ObjectPainter {
		private readonly SkinPalette palette;
		public SkinBorderPainter(SkinPalette palette) {
			this.palette = palette;
		}
		public override void DrawObject(StyleObjectInfoArgs e) {
			// One is taken off the width and height because a pen outline covers its right and
			// bottom coordinates. For bounds 0,0,10,10 the edges sit at 0 and 9, inside the area.
			e.Cache.Graphics.DrawRectangle(e.Cache.GetPen(palette.Border), e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
		}
	}
	public class SkinButtonPainter : ObjectPainter {
		private readonly SkinPalette palette;
		public SkinButtonPainter(SkinPalette palette) {
			this.palette = palette;
		}
		public override void DrawObject(StyleObjectInfoArgs e) {
			e.Cache.Graphics.FillRectangle(e.Cache.GetSolidBrush(palette.Button), e.Bounds);
			// The outline is drawn after the fill so the edge stays on top.
			e.Cache.Graphics.DrawRectangle(e.Cache.GetPen(palette.ButtonBorder), e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
		}
	}
}
