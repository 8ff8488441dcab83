/*
 * Contracts for laying out a menu panel: the panel reports its size, icon area and items by index,
 * each child reports size and alignment and takes an icon width and first or last visible flags,
 * and the owner holds the panel as ItemsHost and raises OrientationChanged.
 */
namespace DevExpress.AgMenu.Internal {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    #region interfaces
    public interface IAgMenuPanel {
        Size DesiredSize { get; }
        double IconAreaLeft { get; }
        double IconAreaWidth { get; }
        UIElement GetItemByIndex(int i);
    }
    public interface IAgMenuPanelChild {
        Size DesiredSize { get; }
        HorizontalAlignment HorizontalAlignment { get; }
        double IconAreaLeft { get; }
        double IconAreaWidth { get; set; }
        bool IsFirstVisibleChild { set; }
        bool IsLastVisibleChild { set; }
        VerticalAlignment VerticalAlignment { get; }
        void PrepareForVerticalLayout(List<IAgMenuPanelChild> items);
    }
    public interface IAgMenuPanelLayoutCalculator {
        /// <summary>
        /// Hands back one rectangle per child and the overall panel size through out parameters.
        /// </summary>
        void CalcLayout(AgMenuPanelLayoutCalculatorInputData inputData, out Rect[] childBoundsList, out Size panelSize);
        /// <summary>
        /// Takes an already computed layout by ref, so it can adjust or replace the bounds array
        /// and size in place.
        /// </summary>
        void CorrectLayout(AgMenuPanelLayoutCalculatorInputData inputData, ref Rect[] calculatedChildBoundsList, ref Size calculatedSize);
    }
    public interface IAgMenuPanelOwner {
        IAgMenuPanel ItemsHost { get; set; }
        Orientation Orientation { get; }
        event EventHandler OrientationChanged;
    }
    #endregion
}
