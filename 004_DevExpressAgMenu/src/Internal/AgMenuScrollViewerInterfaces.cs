/*
 * Contracts for menu scrolling: content reports child count and heights and trims a height by ref
 * to fit whole items, the viewer scrolls items into view, and an owner receives content.
 */
namespace DevExpress.AgMenu.Internal {
    using System.Windows;
    using System.Windows.Controls;

    #region interfaces
    public interface IAgMenuScrollViewer {
        void MakeItemVisible(int index);
    }
    public interface IAgMenuScrollViewerChildrenOwner {
        void SetChild(IAgMenuScrollViewerContent content);
    }
    public interface IAgMenuScrollViewerContent {
        int ChildCount { get; }
        void AdjustHeightForFullyVisibleItems(ref double height);
        double GetChildHeight(int index);
    }
    #endregion
}
