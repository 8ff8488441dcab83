using System;

namespace DevExpress.ProjectUpgrade {
	/// <summary>
	/// Sent when a conversion ends; WereErrors tells whether any file failed.
	/// </summary>
	public class ConversionEventArgs : EventArgs {
		readonly bool wereErrors;
		public ConversionEventArgs(bool wereErrors) {
			this.wereErrors = wereErrors;
		}
		public bool WereErrors { get { return wereErrors; } }
	}
}
