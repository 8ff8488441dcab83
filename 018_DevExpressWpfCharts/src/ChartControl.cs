/*
 * WPF chart control that holds the diagram, legend, palette and animation records and owns the
 * resource dictionaries that style them. The constructor merges a fixed set of theme dictionaries
 * and then a replaceable style dictionary, chosen by StyleName unless CustomStyle is set. As the
 * root chart element, it takes change notifications from children, clears the diagram cache when
 * asked and calls Diagram.Update. Reentrancy guards and the BeginInit/EndInit loading flag keep
 * these calls from nesting or running during initialization. Hit testing maps a point to the
 * SeriesPoint attached to the 3D model or visual under it. Native helpers load XAML resources and
 * check the installed framework version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Automation.Peers;
using DevExpress.Wpf.Charts.Native;
using DevExpress.Wpf.Core;
using System.Windows.Input;

namespace DevExpress.Wpf.Charts {
    [DXToolboxBrowsable]
    public class ChartControl : Control, IChartElement, DevExpress.Charts.Native.ICoreReference {
        const string ChartPanelName = "ChartPanel";
        const StyleName defaultChartStyle = StyleName.NatureColors;
        static readonly DependencyPropertyKey AnimationRecordsPropertyKey;

        public static readonly DependencyProperty DiagramProperty;
        public static readonly DependencyProperty LegendProperty;
        public static readonly DependencyProperty StyleNameProperty;
        public static readonly DependencyProperty CustomStyleProperty;
        public static readonly DependencyProperty PaletteProperty;
        public static readonly DependencyProperty AnimationRecordsProperty;
        public static readonly DependencyProperty HitTestInfoProperty;
        public static readonly RoutedEvent GetCursorEvent;
        /// <summary>
        /// Held while Changed runs, so notifications raised during the update are ignored instead
        /// of recursing.
        /// </summary>
        Locker changedLocker = new Locker();
        /// <summary>
        /// Number of fixed dictionaries merged in the constructor. The style dictionary always sits
        /// at this index in MergedDictionaries.
        /// </summary>
        readonly int resourcesCount;
        /// <summary>
        /// True between BeginInit and EndInit; while set, Changed and Invalidate are ignored.
        /// </summary>
        bool loading;
        /// <summary>
        /// Stops Update from reentering itself if the diagram update loops back.
        /// </summary>
        bool inUpdate;
        Palette actualPalette;
        /// <summary>
        /// Backing list for LogicalChildren; it holds only palettes and animation records.
        /// </summary>
        List<object> logicalChildren = new List<object>();

        [Category("Elements")]
        public Diagram Diagram {
            get { return (Diagram)GetValue(DiagramProperty); }
            set { SetValue(DiagramProperty, value); }
        }
        [Category("Elements")]
        public Legend Legend {
            get { return (Legend)GetValue(LegendProperty); }
            set { SetValue(LegendProperty, value); }
        }
        [Category("Appearance")]
        public Palette Palette {
            get { return (Palette)GetValue(PaletteProperty); }
            set { SetValue(PaletteProperty, value); }
        }
        [Category("Appearance")]
        public StyleName StyleName {
            get { return (StyleName)GetValue(StyleNameProperty); }
            set { SetValue(StyleNameProperty, value); }
        }
        /// <summary>
        /// Read-only property whose value is set once in the constructor through
        /// AnimationRecordsPropertyKey.
        /// </summary>
        [Category("Behavior")]
        public ChartAnimationRecordCollection AnimationRecords {
            get { return (ChartAnimationRecordCollection)GetValue(AnimationRecordsProperty); }
        }
        public ResourceDictionary CustomStyle {
            get { return (ResourceDictionary)GetValue(CustomStyleProperty); }
            set { SetValue(CustomStyleProperty, value); }
        }
        /// <summary>
        /// Registers the routed event, the default style key and all dependency properties; Palette
        /// gets no default value, because the constructor supplies one.
        /// </summary>
        static ChartControl() {
            GetCursorEvent = EventManager.RegisterRoutedEvent("GetCursor", RoutingStrategy.Bubble, typeof(GetCursorEventHandler), typeof(ChartControl));

            Type type = typeof(ChartControl);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(type,
                new FrameworkPropertyMetadata(type));
            DiagramProperty = DependencyProperty.Register("Diagram",
                typeof(Diagram), type, new PropertyMetadata(null,
                    new PropertyChangedCallback(DiagramPropertyChanged)));
            LegendProperty = DependencyProperty.Register("Legend",
                typeof(Legend), type, new PropertyMetadata(null,
                    new PropertyChangedCallback(LegendPropertyChanged)));
            StyleNameProperty = DependencyProperty.Register("StyleName",
                typeof(StyleName), type, new FrameworkPropertyMetadata(defaultChartStyle,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    new PropertyChangedCallback(StyleNamePropertyChanged)));
            CustomStyleProperty = DependencyProperty.Register("CustomStyle",
                typeof(ResourceDictionary), type, new PropertyMetadata(null,
                    new PropertyChangedCallback(CustomStylePropertyChanged)));
            PaletteProperty = DependencyProperty.Register("Palette",
                typeof(Palette), type, new PropertyMetadata(
                    new PropertyChangedCallback(PalettePropertyChanged)));
            AnimationRecordsPropertyKey = DependencyProperty.RegisterReadOnly("AnimationRecords",
                typeof(ChartAnimationRecordCollection), type, new PropertyMetadata());
            AnimationRecordsProperty = AnimationRecordsPropertyKey.DependencyProperty;
            HitTestInfoProperty = DependencyProperty.Register("HitTestInfo",
                typeof(SeriesPoint), type);
        }
        static void DiagramPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ChartElementHelper.ChangeOwnerAndUpdate(d, e);
        }
        static void LegendPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ChartElementHelper.ChangeOwnerAndUpdate(d, e);
        }
        /// <summary>
        /// A style name only takes effect when no CustomStyle is set. The diagram cache is cleared
        /// first so cached content is rebuilt with the new theme.
        /// </summary>
        static void StyleNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ChartControl control = (ChartControl)d;
            if (control.CustomStyle == null) {
                ClearDiagramCache(control.Diagram);
                UpdateStyle(control, LoadTheme(e.NewValue.ToString()));
            }
        }
        /// <summary>
        /// Clearing CustomStyle falls back to the theme named by the current StyleName.
        /// </summary>
        static void CustomStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ChartControl control = (ChartControl)d;
            ResourceDictionary styleDictionary = (ResourceDictionary)e.NewValue;
            if (styleDictionary == null) {
                styleDictionary = LoadTheme(control.StyleName.ToString());
            }
            UpdateStyle(control, styleDictionary);
        }
        static void PalettePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ChartControl control = d as ChartControl;
            if (control != null) {
                // A null palette is replaced with a new default Palette, and the event args are
                // rebuilt so the owner update sees that palette as the new value instead of null.
                Palette palette = e.NewValue as Palette;
                if (palette == null) {
                    control.actualPalette = new Palette();
                    e = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, control.actualPalette);
                } else {
                    control.actualPalette = palette;
                }
            }
            ChartElementHelper.ChangeOwnerAndUpdateWithClearDiagramCache(d, e);
        }
        internal Palette ActualPalette { get { return actualPalette; } }
        /// <summary>
        /// Replaces the style slot if it already exists, otherwise appends it. With five fixed
        /// dictionaries (indices 0 to 4), the first call adds the theme at index 5; later calls see
        /// Count 6 &gt; 5 and overwrite index 5. A null dictionary, which is what a failed load
        /// returns, leaves resources unchanged.
        /// </summary>
        static void UpdateStyle(ChartControl control, ResourceDictionary styleDictionary) {
            if (styleDictionary != null) {
                if (control.Resources.MergedDictionaries.Count > control.resourcesCount) {
                    control.Resources.MergedDictionaries[control.resourcesCount] = styleDictionary;
                    return;
                }
                control.Resources.MergedDictionaries.Add(styleDictionary);
            }
        }
        /// <summary>
        /// The style name is formatted into a theme path inside the component's own resources.
        /// </summary>
        static ResourceDictionary LoadTheme(string name) {
            string file = "component/themes/themes/{0}.xaml";
            return XamlLoaderHelper<ResourceDictionary>.LoadFromResource(string.Format(file, name));
        }
        static void ClearDiagramCache(Diagram diagram) {
            if (diagram != null && diagram.Cache != null) {
                diagram.Cache.Clear();
            }
        }
        /// <summary>
        /// Merges one fixed dictionary and bumps the counter, so later code knows where the style
        /// slot begins.
        /// </summary>
        void AddResource(string path, ref int resourcesCount) {
            Resources.MergedDictionaries.Add(XamlLoaderHelper<ResourceDictionary>.LoadFromResource(path));
            resourcesCount++;
        }
        /// <summary>
        /// Tags every GeometryModel3D enumerated from the model with the point, because a 3D hit
        /// test reports the individual geometry model that was hit.
        /// </summary>
        internal static void SetHitTestInfo(Model3D model, SeriesPoint seriesPoint) {
            GeometryModel3DList list = new GeometryModel3DList(model);
            foreach (GeometryModel3D item in list) {
                item.SetValue(HitTestInfoProperty, seriesPoint);
            }
        }
        internal static void SetHitTestInfo(DrawingVisual visual, SeriesPoint seriesPoint) {
            visual.SetValue(HitTestInfoProperty, seriesPoint);
        }
        /// <summary>
        /// True during initialization or while a change notification is already being handled.
        /// </summary>
        bool IsLocked { get { return loading || changedLocker.IsLocked; } }
        protected override IEnumerator LogicalChildren { get { return logicalChildren.GetEnumerator(); } }
        public event GetCursorEventHandler GetCursor {
            add { this.AddHandler(GetCursorEvent, value); }
            remove { this.RemoveHandler(GetCursorEvent, value); }
        }
        /// <summary>
        /// The framework check runs first and throws before any resources load. The palette
        /// callback is called directly so actualPalette is set even though no property change
        /// occurred.
        /// </summary>
        public ChartControl() {
            ValidateFrameworkVersionHelper.Validate();
            resourcesCount = 0;
            AddResource("component/themes/Diagram.xaml", ref resourcesCount);
            AddResource("component/themes/Axis.xaml", ref resourcesCount);
            AddResource("component/themes/SeriesLabel.xaml", ref resourcesCount);
            AddResource("component/themes/Legend.xaml", ref resourcesCount);
            AddResource("component/themes/Models.xaml", ref resourcesCount);
            UpdateStyle(this, LoadTheme(defaultChartStyle.ToString()));
            PalettePropertyChanged(this, new DependencyPropertyChangedEventArgs(PaletteProperty, null, new Palette()));
            this.SetValue(AnimationRecordsPropertyKey, ChartElementHelper.CreateInstance<ChartAnimationRecordCollection>(this));
            this.SnapsToDevicePixels = true;
        }
        #region IChartElement implementation
        /// <summary>
        /// The control is the root of the element tree, so it has no owner and ignores assignments.
        /// </summary>
        IChartElement IChartElement.Owner { get { return null; } set { } }
        /// <summary>
        /// Only palettes and animation records become logical children; the Contains check keeps
        /// duplicates out of the list.
        /// </summary>
        void IChartElement.AddChild(object child) {
            if (child is Palette || child is ChartAnimationRecord) {
                AddLogicalChild(child);
                if (!logicalChildren.Contains(child)) {
                    logicalChildren.Add(child);
                }
            }
        }
        void IChartElement.RemoveChild(object child) {
            if (child is Palette || child is ChartAnimationRecord) {
                RemoveLogicalChild(child);
                if (logicalChildren.Contains(child)) {
                    logicalChildren.Remove(child);
                }
            }
        }
        /// <summary>
        /// Clears the diagram cache only when the ClearDiagramCache flag is set in change, then
        /// updates the diagram. The locker is released in finally so a failing update does not
        /// leave notifications blocked.
        /// </summary>
        void IChartElement.Changed(ChartElementChange change) {
            if (IsLocked)
                return;
            try {
                changedLocker.Lock();
                if ((change & ChartElementChange.ClearDiagramCache) > 0) {
                    ClearDiagramCache(Diagram);
                }
                Update();
            } finally {
                changedLocker.Unlock();
            }
        }
        /// <summary>
        /// Redraws the control and its diagram unless a load or change notification is in progress.
        /// </summary>
        void IChartElement.Invalidate() {
            if (!IsLocked) {
                this.InvalidateVisual();
                if (Diagram != null) {
                    Diagram.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Delegates to Diagram.Update when a diagram is set, guarded against reentrant calls.
        /// </summary>
        internal void Update() {
            if (inUpdate) {
                return;
            }
            inUpdate = true;
            try {
                if (Diagram != null) {
                    Diagram.Update();
                }
            } finally {
                inUpdate = false;
            }
        }

        /// <summary>
        /// Raises GetCursor so handlers can set the cursor on the args.
        /// </summary>
        internal void RaiseGetCursorEvent(GetCursorEventArgs args) {
            RaiseEvent(args);
        }
        #endregion
        #region FrameworkElement members
        public override void BeginInit() {
            base.BeginInit();
            loading = true;
        }
        /// <summary>
        /// Clears the loading flag before calling Update, so the single update after initialization
        /// is not suppressed.
        /// </summary>
        public override void EndInit() {
            base.EndInit();
            loading = false;
            Update();
        }
        #endregion
        /// <summary>
        /// A 3D mesh hit reads the point from the hit model, and a 2D hit reads it from the hit
        /// visual. Any other result, or no hit, returns null.
        /// </summary>
        public SeriesPoint HitTest(Point point) {
            HitTestResult hitResult = VisualTreeHelper.HitTest(this, point);
            if (hitResult is RayMeshGeometry3DHitTestResult) {
                RayMeshGeometry3DHitTestResult result = (RayMeshGeometry3DHitTestResult)hitResult;
                return result.ModelHit.GetValue(HitTestInfoProperty) as SeriesPoint;
            }
            if (hitResult is PointHitTestResult) {
                PointHitTestResult result = (PointHitTestResult)hitResult;
                return result.VisualHit.GetValue(HitTestInfoProperty) as SeriesPoint;
            }
            return null;
        }
    }
    /// <summary>
    /// Args for GetCursor; Cursor starts as the supplied value and handlers can overwrite it to
    /// choose a different cursor.
    /// </summary>
    public class GetCursorEventArgs : RoutedEventArgs {
        Cursor cursor;
        MouseEventArgs e;

        public MouseEventArgs MouseEventArgs { get { return e; } }
        public Cursor Cursor { get { return cursor; } set { cursor = value; } }

        public GetCursorEventArgs(RoutedEvent routedEvent, Cursor cursor, MouseEventArgs e) : base(routedEvent) {
            this.cursor = cursor;
            this.e = e;
        }
    }
}
namespace DevExpress.Wpf.Charts.Native {
    /// <summary>
    /// Loads XAML objects of type T and returns null if loading fails or the result is not a T.
    /// </summary>
    public static class XamlLoaderHelper<T> where T : class {
        const string appName = "/DevExpress.Wpf.Charts.v9.1;";
        /// <summary>
        /// Any exception from LoadComponent is swallowed, so callers only ever see null on failure.
        /// </summary>
        static T LoadFromResource(Uri path) {
             try { 
                return Application.LoadComponent(path) as T; 
            } catch {
            }
            return null;
        }
        /// <summary>
        /// Builds a relative URI by prefixing the path with the component's own resource prefix.
        /// </summary>
        public static T LoadFromResource(string path) {
            Uri uri = new Uri(appName + path, UriKind.RelativeOrAbsolute);
            return LoadFromResource(uri);
        }
        /// <summary>
        /// Resolves the path against the entry assembly's simple name, the text of FullName before
        /// the first comma. Returns null when there is no entry assembly.
        /// </summary>
        public static T LoadFromUserResource(string path) {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetEntryAssembly();
            if (executingAssembly == null) {
                return null;
            }
            string name = executingAssembly.FullName;
            string entryAssemblyName = name.Split(new char[] { ',' })[0];
            Uri uri = new Uri("/" + entryAssemblyName + path, UriKind.RelativeOrAbsolute);
            return LoadFromResource(uri);
        }
        public static T LoadFromFile(string source) {
            try {
                using (System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(source)) {
                    // With XmlResolver set to null, external references in the file are not
                    // resolved; any read or parse error also returns null.
                    xmlReader.XmlResolver = null;
                    return System.Windows.Markup.XamlReader.Load(xmlReader) as T;
                }
            } catch {
            }
            return null;
        }
    }
    public static class ValidateFrameworkVersionHelper {
        /// <summary>
        /// Throws when the installed framework version cannot be determined or is lower than the
        /// required one.
        /// </summary>
        public static void Validate() {
            Version requiredVersion = new Version(3, 0, 4506, 648);
            Version actualVersion = Data.Utils.Helpers.GetFrameworkVersion();
            if (actualVersion == null || actualVersion < requiredVersion) {
                string message = string.Format("The .NET framework v{0} (SP1) or higher is required to use DXCharts for WPF.", requiredVersion);
                throw new IncorrectFrameworkVersionException(message);
            }
        }
    }
    public class IncorrectFrameworkVersionException : Exception {
        public IncorrectFrameworkVersionException(string message) : base(message) { }
    }
}
