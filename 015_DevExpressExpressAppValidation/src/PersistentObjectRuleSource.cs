/*
 * Works like the container source, except that each stored object of the class is a rule itself.
 * TryCreateRuleSource accepts a class that implements the rule interface while its base type does
 * not. CreateRules reads every stored object of that class from the object space into a new list
 * on each call.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace DevExpress.ExpressApp.Validation {
    public class PersistentObjectRuleSource : DevExpress.Persistent.Validation.IRuleSource {
        private ObjectSpace space;
        private Type classType;
        private static readonly Type ruleInterface = typeof(DevExpress.Persistent.Validation.IRule);
        public static bool TryCreateRuleSource(ObjectSpace objectSpace, Type ruleClass, out DevExpress.Persistent.Validation.IRuleSource ruleSource) {
            ruleSource = null;
            // The base-type check keeps only the topmost rule class of a hierarchy, so derived
            // persistent rule classes are not wrapped a second time.
            if((ruleInterface.IsAssignableFrom(ruleClass)) &&
              (!ruleInterface.IsAssignableFrom(ruleClass.BaseType))) {
                ruleSource = new PersistentObjectRuleSource(objectSpace, ruleClass);
                return true;
            }
            return false;
        }
        protected PersistentObjectRuleSource(ObjectSpace space, Type classType) {
            this.space = space;
            this.classType = classType;
        }
        public ICollection<DevExpress.Persistent.Validation.IRule> CreateRules() {
            List<DevExpress.Persistent.Validation.IRule> result = new List<DevExpress.Persistent.Validation.IRule>();
            // Each stored object must implement IRule, or the cast in this loop throws.
            foreach(DevExpress.Persistent.Validation.IRule rule in space.CreateCollection(classType)) {
                result.Add(rule);
            }
            return result;
        }
        public string Name {
            get { return string.Format("Persistent class {0} (assembly {1})", classType.Name, classType.Assembly.GetName().Name); }
        }
    }
}
#pragma warning restore 1591
