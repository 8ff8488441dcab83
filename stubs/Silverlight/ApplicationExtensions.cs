// Stand-in for the Silverlight runtime: Application.RootVisual (the plug-in's root element) and
// Application.Host.Content (the plug-in's content area), here the main window and its content.
using System.Windows.Interop;

namespace System.Windows {
	public static class SilverlightApplicationExtensions {
		extension(Application application) {
			/// <summary>
			/// Setting it shows the element as the content of the main window, which is made on
			/// first use.
			/// </summary>
			public UIElement RootVisual {
				get {
					Window window = application.MainWindow;
					return window == null ? null : window.Content as UIElement ?? window;
				}
				set {
					if (application.MainWindow == null)
						application.MainWindow = new Window();
					application.MainWindow.Content = value;
				}
			}
			public SilverlightHost Host {
				get { return new SilverlightHost(application); }
			}
		}
	}
}

namespace System.Windows.Interop {
	public class SilverlightHost {
		readonly Application application;
		internal SilverlightHost(Application application) {
			this.application = application;
		}
		public Content Content { get { return new Content(application); } }
	}
	/// <summary>
	/// The content area's size is the size of the root visual.
	/// </summary>
	public class Content {
		readonly Application application;
		internal Content(Application application) {
			this.application = application;
		}
		FrameworkElement Root { get { return application.RootVisual as FrameworkElement; } }
		public double ActualWidth { get { return Root == null ? 0d : Root.ActualWidth; } }
		public double ActualHeight { get { return Root == null ? 0d : Root.ActualHeight; } }
	}
}
