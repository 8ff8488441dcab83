/*
 * Extension helpers for UI elements: a position lookup, a per-object delayed call that restarts on
 * each request, and small layout and visibility shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.AgCore;

namespace DevExpress.AgDataGrid {
    public static class UIElementExtension {
        static readonly Dictionary<object, DispatcherTimer> ElementDictionary = new Dictionary<object, DispatcherTimer>();

        /// <summary>
        /// Maps the top-left corner of obj into the coordinates of relativeTo.
        /// </summary>
        public static Point GetPosition(this UIElement obj, UIElement relativeTo) {
            GeneralTransform transform = obj.TransformToVisual(relativeTo);
            return transform.Transform(new Point());
        }
        /// <summary>
        /// Uses a default delay of 100 ms.
        /// </summary>
        public static void DelayedExecute(this object scroll, Action method) {
            DelayedExecute(scroll, 100, method);
        }
        /// <summary>
        /// Keeps one pending call per key object. A new request stops the pending timer and
        /// replaces it, so only the last call of a quick series runs. A fired timer stays in the
        /// dictionary until the next request for that key replaces it.
        /// </summary>
        public static void DelayedExecute(this object scroll, int milliseconds, Action method) {
            if (!ElementDictionary.ContainsKey(scroll)) {
                ElementDictionary.Add(scroll, CreateNewTimer(method));
                ElementDictionary[scroll].Interval = TimeSpan.FromMilliseconds(milliseconds);
                return;
            }
            ElementDictionary[scroll].Stop();
            ElementDictionary[scroll] = CreateNewTimer(method);
            ElementDictionary[scroll].Interval = TimeSpan.FromMilliseconds(milliseconds);
        }
        static DispatcherTimer CreateNewTimer(Action method) {
            var timer = new DispatcherTimer();
            timer = new DispatcherTimer();
            // The timer stops itself after its first tick, so the action runs once.
            timer.Tick += delegate(object d, EventArgs e) {
                method.Invoke();
                timer.Stop();
            };
            timer.Start();
            return timer;
        }
    }
    internal static class FrameworkElementExtension {
        public static bool IsReallyVisible(this FrameworkElement obj) {
            // Width and Height are the explicit sizes. An unset size is NaN, which is not equal to
            // 0, so only an explicit zero fails this check.
            return obj.GetVisible() && obj.Width != 0 && obj.Height != 0;
        }
        public static void InvalidateMeasureEx(this UIElement obj) {
            IFrameworkElement element = obj as IFrameworkElement;
            if (element == null) return;
            element.InvalidateMeasureEx();
        }
        public static void MeasureEx(this UIElement obj, Size availableSize) {
            obj.Measure(availableSize);
        }
        public static Size GetDesiredSize(this UIElement obj) {
            FrameworkElement element = obj as FrameworkElement;
            // Elements that are not a FrameworkElement report an empty Size.
            if (element == null) return new Size();
            return element.DesiredSize;
        }
    }
}
