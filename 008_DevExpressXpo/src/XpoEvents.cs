/*
 * Event arguments whose settable Session property a handler can fill with an ISessionProvider; it
 * stays null until set.
 */
using System;

namespace DevExpress.Xpo {
	using DevExpress.Xpo.Helpers;
	public delegate void ResolveSessionEventHandler(object sender, ResolveSessionEventArgs e);
	public class ResolveSessionEventArgs: EventArgs {
		ISessionProvider provider;
		public ISessionProvider Session {
			get { return provider; }
			set { provider = value; }
		}
	}
}
