using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.AgCore {
	/// <summary>
	/// A window inside the plug-in: its content floats over the root visual at Left, Top (root
	/// coordinates). ShowDialog puts a veil under it, so the rest of the page takes no input until
	/// the window is hidden.
	/// </summary>
	public partial class AgWindow : ContentControl {
		readonly Popup popup;
		AgVeil veil;
		double left, top;
		public AgWindow() {
			popup = new Popup { Placement = PlacementMode.Relative, AllowsTransparency = true };
		}
		public event EventHandler Closed;
		public double Left {
			get { return left; }
			set {
				left = value;
				popup.HorizontalOffset = value;
			}
		}
		public double Top {
			get { return top; }
			set {
				top = value;
				popup.VerticalOffset = value;
			}
		}
		public bool IsOpen { get { return popup.IsOpen; } }
		protected static UIElement RootVisual {
			get { return Application.Current != null ? Application.Current.RootVisual : null; }
		}
		public virtual void Show() {
			if(popup.Child != this) popup.Child = this;
			popup.PlacementTarget = RootVisual;
			popup.IsOpen = true;
		}
		public virtual void ShowDialog() {
			veil = new AgVeil();
			veil.Show();
			Show();
		}
		public virtual void Hide() {
			if(!popup.IsOpen) return;
			popup.IsOpen = false;
			if(veil != null) {
				veil.Hide();
				veil = null;
			}
			OnClosed();
		}
		protected virtual void OnClosed() {
			if(Closed != null) Closed(this, EventArgs.Empty);
		}
	}
	/// <summary>
	/// A window that hides itself when the mouse is pressed outside it.
	/// </summary>
	public class AgAutoHideWindow : AgWindow {
		UIElement hookedRoot;
		public override void Show() {
			base.Show();
			UIElement root = RootVisual;
			if(root != null && root != hookedRoot) {
				if(hookedRoot != null) hookedRoot.PreviewMouseDown -= OnRootMouseDown;
				hookedRoot = root;
				root.PreviewMouseDown += OnRootMouseDown;
			}
		}
		public override void Hide() {
			if(hookedRoot != null) {
				hookedRoot.PreviewMouseDown -= OnRootMouseDown;
				hookedRoot = null;
			}
			base.Hide();
		}
		void OnRootMouseDown(object sender, MouseButtonEventArgs e) {
			DependencyObject source = e.OriginalSource as DependencyObject;
			if(source == null || !FrameworkElementExtensions.FindIsInParents(source, this))
				Hide();
		}
	}
	/// <summary>
	/// A shade over the whole root visual that takes the mouse while something waits or a dialog is shown.
	/// </summary>
	public class AgVeil : Border {
		readonly Popup popup;
		public AgVeil() {
			Background = new SolidColorBrush(Color.FromArgb(0x20, 0, 0, 0));
			Cursor = Cursors.Wait;
			popup = new Popup { Placement = PlacementMode.Relative, AllowsTransparency = true, Child = this };
		}
		public void Show() {
			FrameworkElement root = Application.Current != null ? Application.Current.RootVisual as FrameworkElement : null;
			if(root == null) return;
			Width = root.ActualWidth;
			Height = root.ActualHeight;
			popup.PlacementTarget = root;
			popup.IsOpen = true;
		}
		public void Hide() {
			popup.IsOpen = false;
		}
		/// <summary>
		/// Shows the veil, then runs the action once the veil has been drawn, and takes it away.
		/// Without a dispatcher loop the action runs at once.
		/// </summary>
		public static void DoWait(Action action) {
			AgVeil veil = new AgVeil();
			veil.Show();
			if(Application.Current == null) {
				try { action(); } finally { veil.Hide(); }
				return;
			}
			veil.Dispatcher.BeginInvoke(new Action(() => {
				try { action(); } finally { veil.Hide(); }
			}), System.Windows.Threading.DispatcherPriority.Background);
		}
	}
}
