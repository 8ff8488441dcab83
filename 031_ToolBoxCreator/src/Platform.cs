/*
 * Holds a platform's name, toolbox page and product names, with flags for web and WPF. The two
 * shorter constructors pass false for the flags they omit. No setters exist, but the product array
 * is returned as stored.
 */
using System;

namespace ToolBoxCreator
{
    /// <summary>
    /// A group of products sharing one toolbox page.
    /// </summary>
    public class Platform
    {
        private string platformName;
        private string toolBoxPageName;
        private string[] productNames;
        private bool isWeb;
        private bool isWpf;

        /// <summary>
        /// params lets the products be listed inline, as in new Platform(name, page, a, b), with
        /// both flags false.
        /// </summary>
        public Platform(string platformName, string toolBoxPageName, params string[] productNames)
            : this(platformName, toolBoxPageName, productNames, false, false)
        {
        }
        public Platform(string platformName, string toolBoxPageName, string[] productNames, bool isWeb)
            : this(platformName, toolBoxPageName, productNames, isWeb, false)
        {
        }
        public Platform(string platformName, string toolBoxPageName, string[] productNames, bool isWeb, bool isWpf)
        {
            this.platformName = platformName;
            this.toolBoxPageName = toolBoxPageName;
            // The array is kept as passed, so later changes the caller makes to it show through
            // ProductNames.
            this.productNames = productNames;
            this.isWeb = isWeb;
            this.isWpf = isWpf;
        }
        public string PlatformName
        {
            get { return platformName; }
        }
        public string ToolBoxPageName
        {
            get { return toolBoxPageName; }
        }
        public string[] ProductNames
        {
            get { return productNames; }
        }
        public bool IsWeb
        {
            get { return isWeb; }
        }
        public bool IsWpf
        {
            get { return isWpf; }
        }
    }
}
