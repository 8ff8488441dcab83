using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DevExpress.AgCore {
	/// <summary>
	/// A window floating over the application's root visual (a Silverlight application has a single
	/// plug-in surface): a frame with the Title, a close button and, when IsSizable, a size grip
	/// around the Content; the title bar drags it. ShowDialog also veils the root visual, so that
	/// only the window takes input until it is closed.
	/// </summary>
	public class AgWindow : ContentControl {
		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(AgWindow), null);
		readonly Popup popup = new Popup();
		readonly Popup veil = new Popup();
		Thumb sizeGrip;
		public event EventHandler Closed;
		public string Title {
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
		public bool IsSizable { get; set; }
		public bool IsOpen { get { return popup.IsOpen; } }
		public void Show() {
			if(popup.Child == null)
				popup.Child = CreateFrame();
			sizeGrip.Visibility = IsSizable ? Visibility.Visible : Visibility.Collapsed;
			UIElement root = Application.Current != null ? Application.Current.RootVisual : null;
			popup.PlacementTarget = root;
			popup.Placement = PlacementMode.Center;
			popup.IsOpen = true;
		}
		public void ShowDialog() {
			UIElement root = Application.Current != null ? Application.Current.RootVisual : null;
			FrameworkElement rootElement = root as FrameworkElement;
			veil.Child = new Border {
				Background = new SolidColorBrush(Color.FromArgb(0x40, 0, 0, 0)),
				Width = rootElement != null ? rootElement.ActualWidth : 0,
				Height = rootElement != null ? rootElement.ActualHeight : 0
			};
			veil.PlacementTarget = root;
			veil.Placement = PlacementMode.Relative;
			veil.IsOpen = true;
			Show();
		}
		public void Close() {
			popup.IsOpen = false;
			veil.IsOpen = false;
			if(Closed != null)
				Closed(this, EventArgs.Empty);
		}
		FrameworkElement CreateFrame() {
			TextBlock title = new TextBlock { Margin = new Thickness(6, 3, 6, 3), FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center };
			title.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Title") { Source = this });
			Button close = new Button { Content = "x", Width = 20, Margin = new Thickness(2) };
			close.Click += (s, e) => Close();
			DockPanel.SetDock(close, Dock.Right);
			Thumb titleThumb = new Thumb { Opacity = 0 };
			titleThumb.DragDelta += (s, e) => {
				popup.HorizontalOffset += e.HorizontalChange;
				popup.VerticalOffset += e.VerticalChange;
			};
			Grid titleBar = new Grid { Background = Brushes.LightSteelBlue };
			DockPanel titleContent = new DockPanel();
			titleContent.Children.Add(close);
			titleContent.Children.Add(title);
			titleBar.Children.Add(titleThumb);
			titleBar.Children.Add(titleContent);
			sizeGrip = new Thumb { Width = 10, Height = 10, Cursor = System.Windows.Input.Cursors.SizeNWSE, HorizontalAlignment = HorizontalAlignment.Right };
			sizeGrip.DragDelta += (s, e) => {
				Width = Math.Min(MaxWidth, Math.Max(MinWidth, ActualWidth + e.HorizontalChange));
				Height = Math.Min(MaxHeight, Math.Max(MinHeight, ActualHeight + e.VerticalChange));
			};
			DockPanel frame = new DockPanel { Background = Brushes.White };
			DockPanel.SetDock(titleBar, Dock.Top);
			DockPanel.SetDock(sizeGrip, Dock.Bottom);
			frame.Children.Add(titleBar);
			frame.Children.Add(sizeGrip);
			frame.Children.Add(this);
			return new Border { BorderBrush = Brushes.SteelBlue, BorderThickness = new Thickness(1), Child = frame };
		}
	}
}
