// Stand-in for the Silverlight runtime's browser bridge (System.Windows.Browser): the page, its
// window and document, and DOM events. Here the "page" is the application's main window: the
// document's "onmousewheel" event is the window's mouse wheel, with the event object a browser
// gives (wheelDelta, returnValue); preventing the default marks the wheel event handled.
using System.Collections.Generic;
using System.Windows.Input;

namespace System.Windows.Browser {
	public static class HtmlPage {
		public static bool IsEnabled { get { return Application.Current != null; } }
		public static HtmlWindow Window { get { return IsEnabled ? window : null; } }
		public static HtmlDocument Document { get { return IsEnabled ? document : null; } }
		public static BrowserInformation BrowserInformation { get { return browserInformation; } }
		static readonly HtmlWindow window = new HtmlWindow();
		static readonly HtmlDocument document = new HtmlDocument();
		static readonly BrowserInformation browserInformation = new BrowserInformation();
	}
	public class BrowserInformation {
		public string UserAgent { get { return "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1)"; } }
	}
	/// <summary>
	/// A script object: a bag of named properties.
	/// </summary>
	public class ScriptObject {
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public object GetProperty(string name) {
			object value;
			return properties.TryGetValue(name, out value) ? value : null;
		}
		public void SetProperty(string name, object value) {
			properties[name] = value;
		}
	}
	public class HtmlEventArgs : EventArgs {
		readonly RoutedEventArgs platformArgs;
		internal HtmlEventArgs(ScriptObject eventObject, RoutedEventArgs platformArgs) {
			EventObject = eventObject;
			this.platformArgs = platformArgs;
		}
		public ScriptObject EventObject { get; private set; }
		public void PreventDefault() {
			if(platformArgs != null) platformArgs.Handled = true;
		}
	}
	/// <summary>
	/// An element of the page whose DOM events handlers can be attached to.
	/// </summary>
	public class HtmlObject : ScriptObject {
		readonly Dictionary<string, EventHandler<HtmlEventArgs>> handlers = new Dictionary<string, EventHandler<HtmlEventArgs>>();
		public bool AttachEvent(string eventName, EventHandler<HtmlEventArgs> handler) {
			EventHandler<HtmlEventArgs> current;
			handlers.TryGetValue(eventName, out current);
			handlers[eventName] = current + handler;
			OnAttached(eventName);
			return true;
		}
		public void DetachEvent(string eventName, EventHandler<HtmlEventArgs> handler) {
			EventHandler<HtmlEventArgs> current;
			if(handlers.TryGetValue(eventName, out current))
				handlers[eventName] = current - handler;
		}
		protected virtual void OnAttached(string eventName) {
		}
		protected void Raise(string eventName, ScriptObject eventObject, RoutedEventArgs platformArgs) {
			EventHandler<HtmlEventArgs> handler;
			if(handlers.TryGetValue(eventName, out handler) && handler != null)
				handler(this, new HtmlEventArgs(eventObject, platformArgs));
		}
	}
	/// <summary>
	/// Like the browser it names in its user agent, the window itself fires no wheel events.
	/// </summary>
	public class HtmlWindow : HtmlObject {
	}
	public class HtmlDocument : HtmlObject {
		Window hookedWindow;
		protected override void OnAttached(string eventName) {
			Window mainWindow = Application.Current != null ? Application.Current.MainWindow : null;
			if(eventName != "onmousewheel" || mainWindow == null || mainWindow == hookedWindow) return;
			hookedWindow = mainWindow;
			mainWindow.PreviewMouseWheel += OnMouseWheel;
		}
		void OnMouseWheel(object sender, MouseWheelEventArgs e) {
			ScriptObject eventObject = new ScriptObject();
			eventObject.SetProperty("wheelDelta", (double)e.Delta);
			Raise("onmousewheel", eventObject, e);
		}
	}
}
