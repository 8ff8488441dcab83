/*
 * Describes one product in a tree. Each item can hold sub-products, found by exact name through
 * GetSubProduct, and targets both IDE versions unless a constructor narrows this. FullPath is the
 * only value that can change after construction.
 */
using System;

namespace ToolBoxCreator
{
    /// <summary>
    /// A product: its name on the command line, its assembly name template ("{0}" takes the version
    /// suffix), the component types to offer (all when empty) and its sub-products.
    /// </summary>
    public class ProductItem
    {
        private string appName;
        private string assembly;
        private string components;
        private ProductItem[] subProducts;
        /// <summary>
        /// Both flags by default; only the constructor taking an IDE replaces this, for example
        /// with IDE.VS2008 alone.
        /// </summary>
        private IDE ide = IDE.VS2005 | IDE.VS2008;
        private string fullPath;

        /// <summary>
        /// Passes null for components, so Components stays null.
        /// </summary>
        public ProductItem(string appName, string assembly, params ProductItem[] subProducts)
            : this(appName, assembly, null, subProducts)
        {
        }
        public ProductItem(string appName, string assembly, string components, params ProductItem[] subProducts)
        {
            this.appName = appName;
            this.assembly = assembly;
            this.components = components;
            this.subProducts = subProducts;
        }
        /// <summary>
        /// Chains to the params constructor with no sub-products, so SubProducts becomes an empty
        /// array rather than null.
        /// </summary>
        public ProductItem(string appName, string assembly, string components, IDE ide)
            : this(appName, assembly, components)
        {
            this.ide = ide;
        }
        public string AppName
        {
            get { return appName; }
        }
        public string Assembly
        {
            get { return assembly; }
        }
        public string Components
        {
            get { return components; }
        }
        public ProductItem[] SubProducts
        {
            get { return subProducts; }
        }
        public IDE Ide
        {
            get { return ide; }
        }
        public string FullPath
        {
            get { return fullPath; }
            set { fullPath = value; }
        }
        public ProductItem GetSubProduct(string name)
        {
            // The array is null only when null was passed for it explicitly; the search then finds
            // nothing.
            if (subProducts == null) return null;
            foreach (ProductItem item in subProducts)
            {
                // Names are compared ordinally and case-sensitively; if names repeat, the first
                // match wins.
                if (item.AppName == name) return item;
            }
            return null;
        }
    }
}
