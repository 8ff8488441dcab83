/*
 * Adds WPF-style property owner sharing and routed-event handler methods as extension methods.
 * AddOwner looks up a property's registration in DependencyPropertyManager and registers it again
 * under a new owner type. The handler methods share one static table that maps each routed event
 * to a per-element list of delegates. AddHandler fills this table, RaiseEvent reads it, and
 * RemoveHandler prunes it, so the table holds only events and elements that still have handlers.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.WPFToSLUtils;

namespace System.Windows
{
    public static class DependencyPropertyExtensions
    {
        public static DependencyProperty AddOwner(this DependencyProperty p, Type ownerType)
        {
            return AddOwner(p, ownerType, new SLPropertyMetadata());
        }
        public static DependencyProperty AddOwner(this DependencyProperty p, Type ownerType, SLPropertyMetadata typeMetadata)
        {
            DependencyPropertyInfo existing = DependencyPropertyManager.GetPropertyInfo(p);
            // AddOwner only works on a property already known to DependencyPropertyManager; for
            // any other property it throws a plain Exception.
            if (existing == null)
                throw new Exception();
            // When the caller gives no default value but the original registration has one, the
            // new metadata is cloned to carry that default, so the new owner starts with the same
            // default.
            if (!typeMetadata.IsDefaultValueSpecified && existing.IsDefaultValueSpecified)
                typeMetadata = typeMetadata.CloneWithNewDefaultValue(existing.DefaultValue);
            // The property is registered again under its existing name and value type, with only
            // the owner type and metadata changed.
            return DependencyPropertyManager.Register(existing.Name, existing.Type, ownerType, typeMetadata);
        }
    }
    public static class UIElementExtensions
    {
        /// <summary>
        /// This shared table holds references to every element and handler added, until
        /// RemoveHandler takes them out.
        /// </summary>
        static SLRoutedEventHandlerListContainer eventHandlerStorageContainer = new SLRoutedEventHandlerListContainer();

        public static void AddHandler(this UIElement element, SLRoutedEvent routedEvent, Delegate handler)
        {
            List<Delegate> eventHandlerStorage = GetStorageForRoutedEventHandlers(routedEvent, element, true);
            // Adding the same delegate twice to one element and event has no effect, so a handler
            // runs only once per raise.
            if (!eventHandlerStorage.Contains(handler))
                eventHandlerStorage.Add(handler);
        }
        public static void RaiseEvent(this UIElement element, SLRoutedEventArgs e)
        {
            List<Delegate> eventHandlerStorage = GetStorageForRoutedEventHandlers(e.RoutedEvent, element, false);
            // When nothing is registered for this event on this element, the method returns
            // without creating any entries. Only handlers attached to this exact element are run.
            if(eventHandlerStorage == null) return;
            // Handlers run in registration order through DynamicInvoke with (element, e). A snapshot
            // of the list is enumerated, so adding or removing a handler for this element and event
            // from inside a handler takes effect on the next raise.
            foreach(Delegate handler in eventHandlerStorage.ToArray())
            {
                handler.DynamicInvoke(new object[] { element, e });
            }
        }
        public static void RemoveHandler(this UIElement element, SLRoutedEvent routedEvent, Delegate handler)
        {
            Dictionary<UIElement, List<Delegate>> eventPerElementsDictionary;
            if (!eventHandlerStorageContainer.TryGetValue(routedEvent, out eventPerElementsDictionary))
                return;
            List<Delegate> eventHandlerStorage;
            if (!eventPerElementsDictionary.TryGetValue(element, out eventHandlerStorage))
                return;
            if (!eventHandlerStorage.Contains(handler))
                return;
            // Removal stops early at each missing level. Once the last handler is gone, the
            // element's entry is dropped, and then the event's entry is dropped if no elements
            // remain.
            eventHandlerStorage.Remove(handler);
            if (eventHandlerStorage.Count == 0)
            {
                eventPerElementsDictionary.Remove(element);
                if (eventPerElementsDictionary.Count == 0)
                    eventHandlerStorageContainer.Remove(routedEvent);
            }
        }
        /// <summary>
        /// With createIfNone true, any missing event or element entry is created, so a list is
        /// always returned. With false, the method returns null and leaves the table unchanged.
        /// </summary>
        static List<Delegate> GetStorageForRoutedEventHandlers(SLRoutedEvent routedEvent, UIElement element, bool createIfNone)
        {
            if (!eventHandlerStorageContainer.ContainsKey(routedEvent))
            {
                if (createIfNone)
                    eventHandlerStorageContainer.Add(routedEvent, new Dictionary<UIElement, List<Delegate>>());
                else
                    return null;
            }
            Dictionary<UIElement, List<Delegate>> handlerDict = eventHandlerStorageContainer[routedEvent];
            if (!handlerDict.ContainsKey(element))
            {
                if (createIfNone)
                    handlerDict.Add(element, new List<Delegate>());
                else
                    return null;
            }
            return handlerDict[element];
        }
        /// <summary>
        /// A named Dictionary subtype that maps each routed event to a dictionary of element
        /// handler lists.
        /// </summary>
        class SLRoutedEventHandlerListContainer : Dictionary<SLRoutedEvent, Dictionary<UIElement, List<Delegate>>>
        {
        }
    }
}

namespace System.Windows.Controls
{
    /// <summary>
    /// Declares an abstract FrameworkElement subtype with no members of its own.
    /// </summary>
    public abstract class SLContextMenu : FrameworkElement
    {
    }
}
