/*
 * Static mouse helpers shared by every caller in the process. One detects double clicks from click
 * pairs; the other turns the hosting browser page's wheel events into deltas. Wheel listeners sit
 * in a static list. The DOM events are attached when the first listener arrives and detached when
 * the last one leaves.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Input;
using System.Collections.Generic;

namespace DevExpress.AgDataGrid {
    public class MouseWheelHandlerEventArgs : EventArgs {
        double delta;
        public MouseWheelHandlerEventArgs()
            : this(0) {
        }
        public MouseWheelHandlerEventArgs(double delta) {
            this.delta = delta;
        }
        public double Delta { get { return delta; } }
    }

    internal static class MouseHelper {
        /// <summary>
        /// Milliseconds a first click waits for its partner before the flag is cleared.
        /// </summary>
        private static int Timeout = 500;
        private static bool clicked = false;
        private static Point position;

        /// <summary>
        /// The state is static, so clicks on any element count toward the same pair. A second click
        /// inside the window clears the flag. It counts as a double click only if it lands on
        /// exactly the same root-relative point. Either way, the next click starts a new pair.
        /// </summary>
        public static bool IsDoubleClick(MouseButtonEventArgs e) {
            if (clicked) {
               clicked = false;
                return position.Equals(e.GetPosition(null));
            }
            else {
                clicked = true;
                position = e.GetPosition(null);
                // A background thread sleeps for Timeout and then clears the flag, which closes
                // the window.
                ParameterizedThreadStart ts = new ParameterizedThreadStart(ResetThread);
                Thread t = new Thread(ts);
                t.Start();
                return false;
            }
        }
        private static void ResetThread(object state) {
            Thread.Sleep(Timeout);
            clicked = false;
        }


        static List<MouseWheelEventHandler> wheelHandler = new List<MouseWheelEventHandler>();
        public static void SetMouseWheelHandler(MouseWheelEventHandler _wheelHandler) {
            if (wheelHandler.Contains(_wheelHandler))
                return;
            wheelHandler.Add(_wheelHandler);
            // DOM events are attached only on the first registration, and only when the HTML
            // bridge and window are available. Duplicate registrations were already ignored above.
            if (wheelHandler.Count == 1 && HtmlPage.IsEnabled && HtmlPage.Window != null) {
                HtmlPage.Window.AttachEvent("DOMMouseScroll", OnMouseWheelTurned);
                HtmlPage.Window.AttachEvent("onmousewheel", OnMouseWheelTurned);
                HtmlPage.Document.AttachEvent("onmousewheel", OnMouseWheelTurned);
            }
        }

        public static void UnsetMouseWheelHandler(MouseWheelEventHandler _wheelHandler) {
            if (!wheelHandler.Contains(_wheelHandler))
                return;
            wheelHandler.Remove(_wheelHandler);
            if (wheelHandler.Count == 0 && HtmlPage.IsEnabled && HtmlPage.Window != null) {
                HtmlPage.Window.DetachEvent("DOMMouseScroll", OnMouseWheelTurned);
                HtmlPage.Window.DetachEvent("onmousewheel", OnMouseWheelTurned);
                HtmlPage.Document.DetachEvent("onmousewheel", OnMouseWheelTurned);
            }
        }


        static void OnMouseWheelTurned(object sender, HtmlEventArgs args) {
            double delta = 0;
            var eventObj = args.EventObject;
            // Normalizes the raw value to wheel notches. A wheelDelta of 240 gives 2, with the
            // sign flipped when the window exposes an opera property. A detail of 3 gives -1, or
            // -3 when the user agent contains Macintosh.
            if (eventObj.GetProperty("wheelDelta") != null) {
                delta = (double)eventObj.GetProperty("wheelDelta") / 120;
                if (HtmlPage.Window.GetProperty("opera") != null) {
                    delta = -delta;
                }
            }
            else if (eventObj.GetProperty("detail") != null) {
                delta = -(double)eventObj.GetProperty("detail") / 3;
                if (HtmlPage.BrowserInformation.UserAgent.IndexOf("Macintosh") != -1) {
                    delta = delta * 3;
                }
            }
            // A nonzero delta also stops the page itself from scrolling.
            if (delta != 0) {
                args.PreventDefault();
                eventObj.SetProperty("returnValue", false);
            }
            // Every registered handler is called with a null sender, even when delta is 0.
            if (wheelHandler != null)
                foreach (MouseWheelEventHandler _handler in wheelHandler) {
                    _handler(null, new MouseWheelHandlerEventArgs(delta));
                }
        }
    }


}
