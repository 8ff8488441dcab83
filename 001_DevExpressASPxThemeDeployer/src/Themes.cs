using System;
using System.IO;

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

	/// <summary>
	/// The themes that a themes source holds: one per folder, by name.
	/// </summary>
	public static class Themes
	{
		public static Theme[] GetList(string sourcePath)
		{
			if(!Directory.Exists(sourcePath))
				return new Theme[0];
			string[] folders = Directory.GetDirectories(sourcePath);
			Array.Sort(folders);
			Theme[] list = new Theme[folders.Length];
			for(int i = 0; i < folders.Length; i++)
				list[i] = new Theme(Path.GetFileName(folders[i]), true);
			return list;
		}
	}
}
