/*
 * A menu item content presenter exposes its icon area, and PrepareForVerticalLayout receives the
 * whole list of presenters so each can see its siblings.
 */
namespace DevExpress.AgMenu.Internal {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.AgMenu.Utils;

    #region interfaces
    public interface IAgMenuItemContentPresenter {
        double IconAreaLeft { get; }
        double IconAreaWidth { get; set;  }
        void PrepareForVerticalLayout(List<IAgMenuItemContentPresenter> items);
    }
    #endregion
}
