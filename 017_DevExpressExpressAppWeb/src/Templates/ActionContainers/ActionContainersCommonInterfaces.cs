/*
 * Defines the contracts for web action containers. A holder carries layout settings, the collected
 * ActionItems and a builder, and registers actions by container and index. The builder produces
 * the container's Control and creates one ActionItem per action, and it declares an
 * ActionItemCreated event. The grouping enums give two ways to arrange items with tabs.
 */
using DevExpress.ExpressApp.Templates;
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers
{
    public enum GroupingStyle
    {
        GroupItemsIntoTabs,
        ShowItemsAsTabs
    }

    /// <summary>
    /// Has the same members in the same order as GroupingStyle, so the integer values of the two
    /// enums match.
    /// </summary>
    [Obsolete("Use GroupingStyle instead")]
    public enum GrouppingStyle
    {
        GroupItemsIntoTabs,
        ShowItemsAsTabs
    }

    public interface IWebActionContainerHolder : IDisposable, ISupportUpdate
    {
        void RecreateContainerControl();
        IActionContainerControlBuilder Builder { get; }
        ActionContainerStyle ContainerStyle { get; set; }
        ActionItemPaintStyle ImageTextStyle { get; set; }
        ActionContainerOrientation Orientation { get; set; }
        bool Wrapped { get; set; }
        IList<ActionItem> ActionItems { get; }
        /// <summary>
        /// Takes the same three arguments as the builder's CreateActionItem: the container, an
        /// index within it and the action.
        /// </summary>
        void Register(IActionContainer container, int containerIndex, DevExpress.ExpressApp.Actions.ActionBase action);
    }
    public interface ISupportWrappedLayout
    {
        bool Wrapped { get; set; }
    }

    /// <summary>
    /// An ActionContainer Control Builder interface
    /// </summary>
    public interface IActionContainerControlBuilder : IDisposable
    {
        void BuildControl();
        ActionItem CreateActionItem(IActionContainer container, int containerIndex, DevExpress.ExpressApp.Actions.ActionBase action);
        Control Control { get; }
        ActionItemPaintStyle ImageTextStyle { get; set; }
        ActionContainerOrientation Orientation { get; set; }
        event EventHandler<ActionItemCreatedEventArgs> ActionItemCreated;
    }

    public interface IShowImages
    {
        bool ShowImages { get; }
    }
}
