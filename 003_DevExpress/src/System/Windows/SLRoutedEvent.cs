/*
 * Describes a routed event by name, routing strategy, handler type and owner type; EventManager
 * creates a new descriptor on each call and keeps no registry.
 */
using System;
using System.Linq.Expressions;


namespace System.Windows {
    public class SLRoutedEvent {
        internal SLRoutedEvent(string name, RoutingStrategy routingStrategy, Type handlerType, Type ownerType) {
            HandlerType = handlerType;
            Name = name;
            OwnerType = ownerType;
            RoutingStrategy = routingStrategy;
        }
        public Type HandlerType { get; private set; }
        public string Name { get; private set; }
        public Type OwnerType { get; private set; }
        public RoutingStrategy RoutingStrategy { get; private set; }
    }


    public static class EventManager {
        public static SLRoutedEvent RegisterRoutedEvent(string name, RoutingStrategy routingStrategy,
  Type handlerType, Type ownerType) {
            // Repeated calls with the same arguments return distinct objects, which compare by
            // reference.
            return new SLRoutedEvent(name, routingStrategy, handlerType, ownerType);
        }
    }

}
