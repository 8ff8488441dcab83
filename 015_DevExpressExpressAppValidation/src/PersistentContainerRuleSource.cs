/*
 * Exposes the rules held in stored objects of one class as a rule source. Each stored object of
 * that class is itself a rule source, and this type merges all of them. TryCreateRuleSource
 * decides whether a class qualifies and builds the wrapper. CreateRules then loads every stored
 * object of that class from the object space and collects their rules through a fresh rule set.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace DevExpress.ExpressApp.Validation {
    public class PersistentContainerRuleSource : DevExpress.Persistent.Validation.IRuleSource {
        private ObjectSpace space;
        private Type classType;
        private static readonly Type sourceInterface = typeof(DevExpress.Persistent.Validation.IRuleSource);
        public static bool TryCreateRuleSource(ObjectSpace objectSpace, Type ruleSourceClass, out DevExpress.Persistent.Validation.IRuleSource ruleSource) {
            ruleSource = null;
            // Accepts only the topmost class in a hierarchy that implements the source interface.
            // A subclass whose base already implements it is rejected, so each stored hierarchy is
            // wrapped once.
            if((sourceInterface.IsAssignableFrom(ruleSourceClass)) &&
              (!sourceInterface.IsAssignableFrom(ruleSourceClass.BaseType))) {
                ruleSource = new PersistentContainerRuleSource(objectSpace, ruleSourceClass);
                return true;
            }
            return false;
        }
        protected PersistentContainerRuleSource(ObjectSpace space, Type classType) {
            this.space = space;
            this.classType = classType;
        }
        public ICollection<DevExpress.Persistent.Validation.IRule> CreateRules() {
            DevExpress.Persistent.Validation.RuleSet result = new DevExpress.Persistent.Validation.RuleSet();
            // The object space is queried on each call. A stored object that is not a rule source
            // fails the cast in this loop.
            foreach(DevExpress.Persistent.Validation.IRuleSource baseRuleSource in space.CreateCollection(classType)) {
                result.RegisteredSources.Add(baseRuleSource);
            }
            return result.GetRules();
        }
        public string Name {
            // For a class Foo in an assembly named Bar this yields "Persistent class Foo (assembly
            // Bar)".
            get { return string.Format("Persistent class {0} (assembly {1})", classType.Name, classType.Assembly.GetName().Name); }
        }
    }
}

#pragma warning restore 1591
