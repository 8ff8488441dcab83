/*
 * Base for tabbed containers, with settings for header location, orientation and visibility. Each
 * setter ignores an unchanged value. Otherwise it recreates the view info and reports a layout
 * change that keeps the cached nodes, because no child was added or removed. ActivePage and Pages
 * return null and an empty array until a derived class overrides the GetActivePageCore and
 * GetPagesCore hooks.
 */
namespace DevExpress.Wpf.Layout.Core.Sizing {
	public abstract class BaseTabbedElement<T> : BaseContainerElement<T>, ISupportTabProperties<T> where T : class {
        bool showTabHeaderCore;
        TabHeaderLocation headerLocationCore;
        TabHeaderOrientation headerOrientationCore;

        /// <summary>
        /// By default the header uses the Default location and orientation and is shown.
        /// </summary>
        protected BaseTabbedElement() : this(DevExpress.Wpf.Layout.Core.TabHeaderLocation.Default, DevExpress.Wpf.Layout.Core.TabHeaderOrientation.Default, true) { }
        protected BaseTabbedElement(TabHeaderLocation location, TabHeaderOrientation orientation, bool showTabHeader) {
            this.headerLocationCore = location;
            this.headerOrientationCore = orientation;
            this.showTabHeaderCore = showTabHeader;
        }

        public override LayoutItemType ItemType { get { return LayoutItemType.TabPanel; } }

        public TabHeaderLocation TabHeaderLocation {
            get { return this.headerLocationCore; }
            set {
                if (this.TabHeaderLocation == value) return;
                this.headerLocationCore = value;
                OnTabHeaderChanged();
            }
        }
        public TabHeaderOrientation TabHeaderOrientation {
            get { return this.headerOrientationCore; }
            set {
                if (this.TabHeaderOrientation == value) return;
                this.headerOrientationCore = value;
                OnTabHeaderChanged();
            }
        }
        public bool ShowTabHeader {
            get { return this.showTabHeaderCore; }
            set {
                if (this.ShowTabHeader == value) return;
                this.showTabHeaderCore = value;
                OnTabHeaderChanged();
            }
        }
        public T ActivePage { get { return GetActivePageCore(); } }
        public T[] Pages { get { return GetPagesCore(); } }
        protected virtual void OnTabHeaderChanged() {
            ResetViewInfo();
            LayoutChanged(false);
        }
        protected virtual T GetActivePageCore() {
            return default(T);
        }
        protected virtual T[] GetPagesCore() {
            return new T[0];
        }
    }
}
