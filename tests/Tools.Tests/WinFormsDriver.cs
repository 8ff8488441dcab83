using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Tools.Tests {
	// HKEY_CURRENT_USER of Mono lives under $HOME/.mono/registry, and Mono reads HOME once at start.
	// The tests move it into the private registry folder before the first HKCU access, so the
	// programs' settings stores never touch the real user's store.
	public static class TestUserRegistry {
		static TestUserRegistry() {
			FieldInfo userStore = typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler")?.GetField("user_store", BindingFlags.Static | BindingFlags.NonPublic);
			if(userStore == null)
				throw new InvalidOperationException("These tests run under Mono only: they keep HKEY_CURRENT_USER in a private folder.");
			userStore.SetValue(null, Path.Combine(TestRegistry.Root, "user"));
		}
		public static RegistryKey CurrentUser(string path) {
			return Registry.CurrentUser.CreateSubKey(path);
		}
	}

	// Drives a program's window as a user would: its controls and menu items are found by their
	// field names and clicked; a modal window that opens is read and closed by a timer.
	public static class WinFormsDriver {
		public static T Get<T>(object owner, string field) {
			return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}
		public static void Click(Form form, string field) {
			object item = Get<object>(form, field);
			if(item is MenuItem)
				((MenuItem)item).PerformClick();
			else
				((Button)item).PerformClick();
		}
		// Runs open(), which shows a modal window; returns that window's title and text.
		public static string ReadModal(Action open) {
			string text = null;
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate {
				foreach(Form f in Application.OpenForms)
					if(f.Modal) {
						text = f.Text;
						foreach(Control c in f.Controls)
							text += "|" + c.Text;
						timer.Stop();
						f.Close();
						break;
					}
			};
			timer.Start();
			open();
			timer.Dispose();
			return text;
		}
		public static void WaitFor(Func<bool> done) {
			DateTime end = DateTime.Now.AddSeconds(30);
			while(!done()) {
				if(DateTime.Now > end)
					throw new TimeoutException();
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}
		public static string NewFolder() {
			string path = Path.Combine(TestRegistry.Root, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
