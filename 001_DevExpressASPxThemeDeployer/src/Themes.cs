using System;

namespace DevExpress.ASPxThemeDeployer
{
	/// <summary>
	/// A theme: the name of its folder in the themes source and in App_Themes.
	/// </summary>
	public class Theme
	{
		public readonly string Folder;
		public readonly bool Public;

		public Theme(string folder, bool isPublic)
		{
			Folder = folder;
			Public = isPublic;
		}
		public override string ToString()
		{
			return Folder;
		}
	}

	public static class Themes
	{
		public static Theme[] GetList()
		{
			return new Theme[] {
				new Theme("Aqua", true)
			};
		}
	}
}
