/*
 * Lets the user pick a column count from 1 to 8 with minus and plus buttons, and draws it as
 * template elements "Column1" to "Column8" sharing a 55-unit width. Every accepted change raises
 * ValueChanged, then re-lays out the columns and the "Count:" label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;

namespace DevExpress.AgRichEdit.Extensions {
    public class AgColumnCountValueEditorControl : System.Windows.Controls.Control {
        public event EventHandler ValueChanged;

        int maxValue = 8;
        int value = 1;
        int paperWidth = 55;

        public AgColumnCountValueEditorControl() {
            this.DefaultStyleKey = typeof(AgColumnCountValueEditorControl);
        }

        public int MaxValue { get { return maxValue; } }
        public int Value {
            get { return value; }
            // Equal or out-of-range values are ignored without error, so Minus at 1 and Plus at 8
            // do nothing.
            set {
                if (value == this.value)
                    return;
                if (value < 1 || value > MaxValue)
                    return;
                this.value = value;
                OnValueChanged();
            }
        }

        protected virtual void OnValueChanged() {
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
            SetColumnVisibility();
        }

        public FrameworkElement Column(int n) {
            return GetTemplateChild("Column" + n) as FrameworkElement;
        }

        public TextBlock CCLabel {
            get {
                return GetTemplateChild("CCLabel") as TextBlock;
            }
        }

        public Grid Columns {
            get {
                return GetTemplateChild("Columns") as Grid;
            }
        }

        public AgButton MinusButton {
            get {
                return GetTemplateChild("MinusButton") as AgButton;
            }
        }

        public AgButton PlusButton {
            get {
                return GetTemplateChild("PlusButton") as AgButton;
            }
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            SetColumnVisibility();
            MinusButton.Click += (o, e) => { Value--; };
            PlusButton.Click += (o, e) => { Value++; };
        }

        /// <summary>
        /// Subtracts 2 for a column's two 1-unit margins, or 1 for the last (paperWidth % Value)
        /// columns, which spreads the division remainder. With Value 3, 55 / 3 = 18 with remainder
        /// 1, so Column8 is 17 wide and Column6 and Column7 are 16, which totals 55 with margins.
        /// </summary>
        protected virtual int CorrectColumn(int n) {
            if (MaxValue - n < paperWidth % Value)
                return 1;
            return 2;
        }

        protected virtual void SetColumnVisibility() {
            if (CCLabel != null)
                CCLabel.Text = "Count: " + Value;
            for (int i = 1; i <= MaxValue; i++)
                if (Column(i) != null) {
                    Column(i).Width = IsColumnVisible(i) ? paperWidth / Value - CorrectColumn(i) : 0;
                    Column(i).Opacity = IsColumnVisible(i) ? 1 : 0;
                    Column(i).Margin = new Thickness(IsColumnVisible(i) ? 1 : 0);
                }
        }

        /// <summary>
        /// True for the last Value columns; Value 3 shows Column6, Column7 and Column8.
        /// </summary>
        protected internal bool IsColumnVisible(int i) {
            return Value > MaxValue - i;
        }
    }
}
