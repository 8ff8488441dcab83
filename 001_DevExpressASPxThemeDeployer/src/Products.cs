using System;

namespace DevExpress.ASPxThemeDeployer
{
	/// <summary>
	/// An ASP.NET product whose theme parts are copied: its .skin files, which sit directly in a
	/// theme's source folder, and its image folders under App_Themes\&lt;theme&gt;. The parts of its
	/// sub-products are copied with it.
	/// </summary>
	public class Product
	{
		public readonly string Name;
		public readonly bool Public;
		public readonly string[] Folders;
		public readonly string[] SkinFiles;
		public readonly Product[] SubProducts;

		public Product(string name, bool isPublic, params Product[] subProducts)
		{
			Name = name;
			Public = isPublic;
			Folders = new string[] { name };
			SkinFiles = new string[] { name + ".skin" };
			SubProducts = subProducts;
		}
		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// The ASP.NET products of the suite. Each keeps its skin in &lt;product&gt;.skin and its
	/// images in the &lt;product&gt; folder of a theme; the editors come with the base library and
	/// the pivot grid with the editors.
	/// </summary>
	public static class Products
	{
		public static Product[] GetList()
		{
			Product web = new Product("ASPxperience", true);
			Product editors = new Product("ASPxEditors", true, web);
			return new Product[] {
				web,
				editors,
				new Product("ASPxGridView", true),
				new Product("ASPxHtmlEditor", true),
				new Product("ASPxPivotGrid", true, editors),
				new Product("ASPxScheduler", true),
				new Product("ASPxSpellChecker", true),
				new Product("ASPxTreeList", true),
				new Product("ASPxGauges", true)
			};
		}
	}
}
