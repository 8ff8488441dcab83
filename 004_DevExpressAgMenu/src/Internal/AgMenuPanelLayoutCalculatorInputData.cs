/*
 * Bundles the inputs of one panel layout pass into a single value for CalcLayout and
 * CorrectLayout.
 */
namespace DevExpress.AgMenu.Internal {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public struct AgMenuPanelLayoutCalculatorInputData {
        public Size AvailableSize;
        /// <summary>
        /// The struct is copied by value, but every copy points to this same list.
        /// </summary>
        public List<IAgMenuPanelChild> Children;
        public double ChildrenOffsetX;
        public double ChildrenOffsetY;
        public bool IsMultiLine;
        public Thickness Padding;
        public Size PanelSize;
    }
}
