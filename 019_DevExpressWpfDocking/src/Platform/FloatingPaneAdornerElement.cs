/*
 * A decorator that owns one ViewContainer, built from a dock container, a layout item and the
 * decorator's Child, and releases it on Dispose.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using DevExpress.Wpf.Docking.VisualElements;
using DevExpress.Wpf.Layout.Core;


namespace DevExpress.Wpf.Docking.Platform
{
    public class FloatingPaneAdornerElement : Decorator, IViewContainerOwner, IDisposable
    {
        bool isDisposingCore;

        ViewContainer viewContainerCore;

        /// <summary>
        /// Once the flag is set, a second Dispose call skips releasing the container.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (!isDisposingCore)
            {
                isDisposingCore = true;
                Ref.Dispose(ref viewContainerCore);
            }
            GC.SuppressFinalize(this);
        }

        public ViewContainer ViewContainer
        {
            get { return viewContainerCore; }
        }

        public void CreateViewContainer(DockPaneContainer container, BaseLayoutItem item)
        {
            // Any earlier container is released first, so repeated calls keep only the newest one.
            Ref.Dispose(ref viewContainerCore);
            viewContainerCore = new ViewContainer(container, item, Child);
        }

        public void UpdateViewContainer()
        {
            // CreateViewContainer must have run first; until then ViewContainer is null.
            ViewContainer.ActivateView();
        }
    }
}
