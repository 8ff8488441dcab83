using System;

namespace DevExpress.XtraPrinting.Native {
	/// <summary>
	/// The page that takes the scripts an HTML export needs.
	/// </summary>
	public interface IScriptContainer {
	}
	/// <summary>
	/// The store that serves the images an HTML export refers to.
	/// </summary>
	public interface IImageRepository {
	}
}
