/*
 * Provides a drop-down button whose template hosts a value-entering control named
 * "ElementCountControl" for choosing a column count. Opening the drop-down resets that control.
 * When the control accepts or cancels, the drop-down closes and the picker raises its own Accept,
 * carrying the control's XCount, or Cancel. AgColumnCountValueControl shifts mouse positions by
 * the position of its enclosing Popup before normal handling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgCore;
using System.Windows.Controls.Primitives;
using DevExpress.AgMenu.Utils;
using DevExpress.XtraRichEdit;
namespace DevExpress.AgRichEdit.Extensions {
    /// <summary>
    /// Carries the column count chosen in the picker to Accept handlers.
    /// </summary>
    public class AgColumnCountPickerAcceptEventArgs {
        public AgColumnCountPickerAcceptEventArgs(int columnCount) {
            this.ColumnCount = columnCount;
        }
        public int ColumnCount { get; private set; }
    }
    [TemplatePart(Name = elementCountControlName, Type = typeof(AgValueEnteringControl))]
    public class AgColumnCountPicker : AgDropDownButton {
        const string elementCountControlName = "ElementCountControl";
        public event AgColumnCountPickerAcceptEventHandler Accept;
        public event EventHandler Cancel;
        public AgColumnCountPicker()
            : base() {
            this.DefaultStyleKey = typeof(AgColumnCountPicker);
        }
        protected AgValueEnteringControl ElementCountControl { get; private set; }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            this.InitElementCountControl();
        }
        /// <summary>
        /// If the template lacks the part, the property stays null and no handlers are wired, so
        /// the picker never raises Accept or Cancel.
        /// </summary>
        protected virtual void InitElementCountControl() {
            this.ElementCountControl = GetTemplateChild(AgColumnCountPicker.elementCountControlName) as AgValueEnteringControl;
            if(this.ElementCountControl != null) {
                this.ElementCountControl.Accept += new System.EventHandler(this.OnElementCountControlAccept);
                this.ElementCountControl.Cancel += new System.EventHandler(this.OnElementCountControlCancel);
            }
        }
        protected override void OnDropDownOpened(EventArgs e) {
            base.OnDropDownOpened(e);
            if(this.ElementCountControl != null)
                this.ElementCountControl.Reset();
        }
        protected virtual void OnElementCountControlAccept(object sender, EventArgs e) {
            // The drop-down is closed before Accept is raised, so handlers run with the popup
            // already shut.
            this.IsDropDownOpen = false;
            this.RaiseAccept(this.ElementCountControl.XCount);
        }
        protected virtual void OnElementCountControlCancel(object sender, EventArgs e) {
            this.IsDropDownOpen = false;
            this.RaiseCancel();
        }
        protected virtual void RaiseAccept(int columnCount) {
            if(this.Accept != null)
                this.Accept(this, new AgColumnCountPickerAcceptEventArgs(columnCount));
        }
        protected virtual void RaiseCancel() {
            if(this.Cancel != null)
                this.Cancel(this, new EventArgs());
        }
    }
    public class AgColumnCountValueControl : AgValueEnteringControl {
        protected override void HandleMouseMove(Point mousePos) {
            // With the popup's origin at (100, 50) in root-visual coordinates, a position of (130,
            // 70) becomes (30, 20). The OutOfControlMousePos marker passes unchanged, as does any
            // position when no Popup ancestor is found.
            Popup controlPopup = (Popup)this.FindParent(typeof(Popup));
            if (controlPopup != null &&  mousePos != AgSizeEnteringControl.OutOfControlMousePos) {
                Point popupPos = controlPopup.TransformToVisual(Application.Current.RootVisual).Transform(new Point(0.0, 0.0));

                mousePos = new Point(mousePos.X - popupPos.X, mousePos.Y - popupPos.Y);
            }
            base.HandleMouseMove(mousePos);
        }
    }
}
