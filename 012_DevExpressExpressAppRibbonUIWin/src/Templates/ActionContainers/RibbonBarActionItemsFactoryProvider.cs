/*
 * Replaceable static source of RibbonBarActionItemsFactory instances. The default creates a plain
 * factory for the given bar object, and assigning Instance changes the factory used by
 * registrators constructed afterwards.
 */
using DevExpress.XtraBars.Controls;
using DevExpress.ExpressApp.Win.Templates;

namespace DevExpress.ExpressApp.RibbonUI.Win.Templates.ActionContainers {
    public class RibbonBarActionItemsFactoryProvider : IRibbonBarActionItemsFactoryProvider {
        private static IRibbonBarActionItemsFactoryProvider instance = new RibbonBarActionItemsFactoryProvider();
        public static IRibbonBarActionItemsFactoryProvider Instance {
            get { return instance; }
            set { instance = value; }
        }

        #region IRibbonBarActionItemsFactoryProvider Members

        /// <summary>
        /// Each call returns a new factory, which the calling registrator later disposes.
        /// </summary>
        public RibbonBarActionItemsFactory CreateRibbonBarActionItemsFactory(IBarObject barObject) {
            return new RibbonBarActionItemsFactory(barObject);
        }

        #endregion
    }
}
