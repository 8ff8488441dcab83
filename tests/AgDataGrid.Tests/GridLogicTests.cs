/*
 * Tests two pieces of grid logic. ColumnsAutoWidthCalculator is driven through small in-memory
 * column classes that record the widths it sets. The localizer's string table is checked against
 * the resources embedded in its assembly.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.AgData;
using DevExpress.AgDataGrid;
using DevExpress.AgDataGrid.Internal;
using DevExpress.AgDataGrid.Localization;
using Xunit;

namespace AgDataGrid.Tests {
	public class GridLogicTests {
		/// <summary>
		/// Plain column holder: the calculator reads Width, MinWidth and FixedWidth and writes
		/// ActualWidth.
		/// </summary>
		class Column : IColumnAutoWidth {
			public int ActualWidth { get; set; }
			public bool FixedWidth { get; set; }
			public int MinWidth { get; set; }
			public double Width { get; set; }
		}
		class Columns : IColumnsAutoWidth {
			public List<Column> List = new List<Column>();
			public Dictionary<IColumnAutoWidth, double> Resized;
			public object CalculatorData { get; set; }
			public int ColumnCount { get { return List.Count; } }
			public int Width { get; set; }
			public IColumnAutoWidth GetColumn(int index) { return List[index]; }
			/// <summary>
			/// Captures the widths the calculator reports when a column is resized, so the test can
			/// check the call happened.
			/// </summary>
			public void SetColumnsWidthOnResize(Dictionary<IColumnAutoWidth, double> newColumnsWidth) { Resized = newColumnsWidth; }
		}
		[Fact]
		public void AutoWidthSharesTheWidthByColumnWidthsAndResizesNeighbours() {
			var columns = new Columns { Width = 800 };
			columns.List.Add(new Column { Width = 100, MinWidth = 19 });
			columns.List.Add(new Column { Width = 100, MinWidth = 19, FixedWidth = true, ActualWidth = 100 });
			columns.List.Add(new Column { Width = 200, MinWidth = 19 });
			var calculator = new ColumnsAutoWidthCalculator(columns);
			calculator.Prepare();
			calculator.Perform();
			// The fixed column keeps its 100, and the remaining 700 is split 100:200. That gives
			// 233.3 and 466.7, which become 233 and 467.
			Assert.Equal(new[] { 233, 100, 467 }, columns.List.Select(col => col.ActualWidth));
			// Widening column 0 to 900 must keep the total at 800, so column 2 shrinks to its
			// MinWidth of 19.
			calculator.ResizeColumn(0, 900);
			Assert.Equal(800, columns.List.Sum(col => col.ActualWidth));
			Assert.Equal(19, columns.List[2].ActualWidth);
			Assert.NotNull(columns.Resized);
		}
		/// <summary>
		/// Mono cannot read the grid assembly's attributes (WPF's ThemeInfo), so a ResourceManager
		/// over it fails there; the resources are read directly: every string id has its entry
		/// under the name the resource localizer asks for.
		/// </summary>
		[Fact]
		public void LocalizerHasAStringForEveryIdInItsTableAndResources() {
			var assembly = typeof(AgDataGridLocalizer).Assembly;
			var names = new HashSet<string>();
			using(var reader = new System.Resources.ResourceReader(assembly.GetManifestResourceStream("DevExpress.AgDataGrid.LocalizationRes.resources")))
				foreach(System.Collections.DictionaryEntry entry in reader) names.Add((string)entry.Key);
			var table = new AgDataGridLocalizer();
			foreach(AgDataGridStringId id in System.Enum.GetValues(typeof(AgDataGridStringId))) {
				// Each enum id needs a resource named AgDataGridStringId.<id> and a non-empty
				// default string from the localizer's own table.
				Assert.Contains("AgDataGridStringId." + id, names);
				Assert.NotEqual(string.Empty, table.GetLocalizedString(id));
			}
		}
	}
}
