/*
 * Connects validation rules to the application model. During a model update it gathers rules for
 * persistent types and IRule implementors, serializes each through a serializer chosen for its
 * rule type into Validation\Rules nodes, and records their context IDs under Validation\Contexts.
 * At runtime InitializeRuleSet clears the global Validator rule set, deserializes those nodes back
 * into rules, and adds rule sources built on a database object space that is kept open until
 * disposal. Serializers are found by node name or rule type, created from an attribute on first
 * use and cached. Rules without their own serializer use the default one and are remembered by ID
 * so a later model node can update the same instance.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp.Core;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Editors;
using DevExpress.ExpressApp.Localization;
using DevExpress.ExpressApp.NodeWrappers;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Updating;
using DevExpress.ExpressApp.Utils;
using DevExpress.ExpressApp.Validation;
using DevExpress.ExpressApp.Validation.Serialization;
using DevExpress.ExpressApp.Validation.DiagnosticViews;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Validation;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using DevExpress.Xpo;
#pragma warning disable 1591

namespace DevExpress.ExpressApp.Validation {
	/// <summary>
	/// Implements ISchemaUpdater through ConvertDiffs; the attributes hide the class from the
	/// toolbox, the property grid and the editor's member lists.
	/// </summary>
	[ToolboxItem(false)]
	[Obsolete("Use the ValidationModule instead")]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Module : ModuleBase, ISchemaUpdater {
		/// <summary>
		/// Object space that persistent rule sources are created against; replaced on each
		/// CollectApplicationRuntimeRules call and disposed by Dispose or when the application is
		/// disposed.
		/// </summary>
		private ObjectSpace databaseRulesObjectSpace;
		/// <summary>
		/// Guards RegisterRuleTypes so the assembly scan runs once per module instance;
		/// GetRulesSchema and UpdateModel both check it, and Dispose does not reset it.
		/// </summary>
		private bool isRuleTypesRegistrationDone = false;
		/// <summary>
		/// Cache of serializers searched in insertion order, so for a given node name or rule type
		/// only the first matching serializer is ever returned.
		/// </summary>
		private List<IRuleSerializerOnDictionaryNode> registeredRuleSerializers = new List<IRuleSerializerOnDictionaryNode>();
		/// <summary>
		/// Rules that fell back to the default serializer, keyed by rule ID; a second rule with the
		/// same ID throws, and DeserializeRule reuses the stored instance. Cleared at the start of
		/// each UpdateModel.
		/// </summary>
		private Dictionary<string, IRule> rulesWithDefaultSerializer = new Dictionary<string, IRule>();
		/// <summary>
		/// Concrete, non-persistent IRule types found by RegisterRuleTypes and possibly edited by
		/// CustomizeRegisteredRuleTypes; they drive both the schema and the default message
		/// templates.
		/// </summary>
		private List<Type> registeredRuleTypes = new List<Type>();
		/// <summary>
		/// Loads the assembly that defines RuleBaseProperties into the types info so its
		/// descendants can be found, then adds the two validation result classes and every
		/// RuleBaseProperties descendant from that assembly as business classes.
		/// </summary>
		public Module() {
			ExceptionLocalizer.Register(typeof(ValidationExceptionResourceLocalizer));
			ITypeInfo ruleTypeInfo = XafTypesInfo.Instance.FindTypeInfo(typeof(RuleBaseProperties));
			XafTypesInfo.Instance.LoadTypes(ruleTypeInfo.Type.Assembly);
			AdditionalBusinessClasses.Add(typeof(RuleSetValidationResult));
			AdditionalBusinessClasses.Add(typeof(RuleSetValidationResultItem));
			AdditionalBusinessClasses.AddRange(Enumerator.Convert<ITypeInfo, Type>(ReflectionHelper.FindTypeDescendants(ruleTypeInfo.AssemblyInfo, ruleTypeInfo), XafTypesInfo.CastTypeInfoToType));
		}
		/// <summary>
		/// Releases the object space and both caches before the base dispose; registeredRuleTypes
		/// and the registration flag are left as they are.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(databaseRulesObjectSpace != null) {
				databaseRulesObjectSpace.Dispose();
				databaseRulesObjectSpace = null;
			}
			registeredRuleSerializers.Clear();
			rulesWithDefaultSerializer.Clear();
			base.Dispose(disposing);
		}
		/// <summary>
		/// Attached in CollectApplicationRuntimeRules; detaches itself first, then disposes the
		/// object space so it does not outlive the application.
		/// </summary>
		private void Application_Disposed(object sender, EventArgs e) {
			((XafApplication)Application).Disposed -= new EventHandler(Application_Disposed);
			if(databaseRulesObjectSpace != null) {
				databaseRulesObjectSpace.Dispose();
				databaseRulesObjectSpace = null;
			}
		}
		/// <summary>
		/// Registers rule types if needed and builds their schema, then raises
		/// CustomizeRuleSerializers before merging each cached serializer's schema, so serializers
		/// a handler adds still contribute to the result.
		/// </summary>
		private Schema GetRulesSchema() {
			if(!isRuleTypesRegistrationDone) {
				RegisterRuleTypes();
			}
			Schema schema = ValidationSchemaProvider.GetFullSchema(registeredRuleTypes);
			if(CustomizeRuleSerializers != null) {
				CustomizeRuleSerializers(this, EventArgs.Empty);
			}
			foreach(IRuleSerializerOnDictionaryNode ruleSerializer in registeredRuleSerializers) {
				schema.CombineWith(ruleSerializer.GetSchema());
			}
			return schema;
		}
		/// <summary>
		/// Looks up by node name and never creates a serializer, so only cached ones can match.
		/// Returns null only for a null node; an unmatched name yields the default serializer.
		/// </summary>
		public IRuleSerializerOnDictionaryNode FindExactRuleSerializer(DictionaryNode node) {
			if(node != null) {
				foreach(IRuleSerializerOnDictionaryNode ruleSerializer in registeredRuleSerializers) {
					if(ruleSerializer.NodeName == node.Name) {
						return ruleSerializer;
					}
				}
				return DefaultRuleSerializer.Instance;
			}
			return null;
		}
		/// <summary>
		/// Walks up the base classes, skipping ruleType itself and stopping before object, and
		/// returns the first serializer found. Example: for C derived from B derived from A, B is
		/// tried, then A. Each probe may create and cache a serializer.
		/// </summary>
		public IRuleSerializerOnDictionaryNode FindNearestBaseClassSerializer(Type ruleType) {
			for(Type baseType = ruleType.BaseType; baseType != typeof(object) && baseType != null; baseType = baseType.BaseType) {
				IRuleSerializerOnDictionaryNode ruleSerializer = FindExactRuleSerializer(baseType);
				if(ruleSerializer != null) {
					return ruleSerializer;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the type's serializer when there is one; otherwise records the rule under its ID
		/// and returns the default serializer. If the ID is already recorded, it throws and shows
		/// both rules as serialized by the default serializer.
		/// </summary>
		public IRuleSerializerOnDictionaryNode FindExactRuleSerializer(IRule rule) {
			IRuleSerializerOnDictionaryNode ruleSerializer = FindExactRuleSerializer(rule.GetType());
			if(ruleSerializer == null) {
				if(rulesWithDefaultSerializer.ContainsKey(rule.Id)) {
					ThrowRuleAlreadyExists(rule, DefaultRuleSerializer.Instance.SerializeRule(rule), DefaultRuleSerializer.Instance.SerializeRule(rulesWithDefaultSerializer[rule.Id]));
				}
				rulesWithDefaultSerializer.Add(rule.Id, rule);
				ruleSerializer = DefaultRuleSerializer.Instance;
			}
			return ruleSerializer;
		}
		/// <summary>
		/// Returns a cached serializer whose RuleType equals ruleType exactly, without considering
		/// base types. Otherwise it asks the attribute helper to build one, caches the result when
		/// it is not null, and returns it, which may be null.
		/// </summary>
		public IRuleSerializerOnDictionaryNode FindExactRuleSerializer(Type ruleType) {
			foreach(IRuleSerializerOnDictionaryNode ruleSerializer in registeredRuleSerializers) {
				if(ruleSerializer.RuleType == ruleType) {
					return ruleSerializer;
				}
			}
			IRuleSerializerOnDictionaryNode newRuleSerializer = RuleSerializerOnDictionaryNodeAttribute.TryCreateSerializer(ruleType);
			if(newRuleSerializer != null) {
				registeredRuleSerializers.Add(newRuleSerializer);
			}
			return newRuleSerializer;
		}
		/// <summary>
		/// Clearing first means a repeated call replaces every rule instead of adding to them.
		/// Delayed registration is switched off before anything is added. Without an application or
		/// its model info, the set stays empty and RuleSetInitialized is not raised.
		/// </summary>
		public void InitializeRuleSet() {
			Validator.RuleSet.Clear();
			Validator.RuleSet.EnableDelayedRuleRegistration = false;
			if(Application == null || Application.Info == null) {
				return;
			}
			DictionaryNode validationNode = Application.Info.FindChildNode("Validation");
			if(validationNode != null) {
				ValidationDefaultMessageTemplatesSerializer.DeserializeTemplates(GetErrorMessageTemplatesNode(validationNode.Dictionary));
				DictionaryNode rulesNode = validationNode.GetChildNode("Rules");
				if(rulesNode != null) {
					// Each node goes through DeserializeRule; nodes that yield null are skipped
					// without error.
					foreach(DictionaryNode ruleNode in rulesNode.ChildNodes) {
						IRule rule = DeserializeRule(ruleNode);
						if(rule != null) {
							Validator.RuleSet.RegisteredRules.Add(rule);
						}
					}
				}
			}
			// Runtime rules and sources are collected after the model rules, and the current rule
			// set is passed in so handlers can see the model rules already registered.
			RuleSet collectedRules = CollectApplicationRuntimeRules(Validator.RuleSet);
			Validator.RuleSet.RegisteredRules.AddRange(collectedRules.RegisteredRules);
			Validator.RuleSet.RegisteredSources.AddRange(collectedRules.RegisteredSources);
			if(RuleSetInitialized != null) {
				RuleSetInitialized(this, new RuleSetInitializedEventArgs(Validator.RuleSet));
			}
		}
		/// <summary>
		/// Writes default message templates for the registered rule types, then serializes every
		/// collected rule into Validation\Rules. Clearing the default-serializer map first gives
		/// each update an empty set of taken IDs.
		/// </summary>
		public override void UpdateModel(Dictionary model) {
			base.UpdateModel(model);
			if(!isRuleTypesRegistrationDone) {
				RegisterRuleTypes();
			}
			ValidationDefaultMessageTemplatesSerializer.SerializeTemplates(registeredRuleTypes, GetErrorMessageTemplatesNode(model));
			rulesWithDefaultSerializer.Clear();
			RuleSet collectedRules = CollectApplicationModelRules(ModuleManager);
			// Union of all target context IDs across the collected rules, built with +=; the
			// distinct rule types are gathered alongside.
			ContextIdentifiers collectedRulesContextIds = new ContextIdentifiers();
			List<Type> collectedRulesTypes = new List<Type>();
			DictionaryNode rulesNode = model.RootNode.GetChildNode("Validation").GetChildNode("Rules");
			foreach(IRule collectedRule in collectedRules.GetRules()) {
				collectedRulesContextIds += collectedRule.Properties.TargetContextIDs;
				if(!collectedRulesTypes.Contains(collectedRule.GetType())) {
					collectedRulesTypes.Add(collectedRule.GetType());
				}
				SerializeRuleToDictionary(collectedRule, rulesNode);
			}
			DictionaryNode contextsNode = GetContextsNode(model);
			foreach(ContextIdentifier contextId in collectedRulesContextIds){
				// The Caption attribute is set to the context ID itself on every model update.
				DictionaryNode contextNode = contextsNode.GetChildNode("Context", "ID", contextId.Id);
				contextNode.SetAttribute("Caption", contextId.Id);
			}
		}
		/// <summary>
		/// Scans the assembly that defines RuleBase plus each module's own assembly, its business
		/// class assemblies and the assemblies of its business classes, each added once. Without a
		/// module manager only the first assembly is scanned. CustomizeRegisteredRuleTypes can edit
		/// the list before the flag is set.
		/// </summary>
		private void RegisterRuleTypes() {
			registeredRuleTypes.Clear();
			List<Assembly> assemblies = new List<Assembly>(new Assembly[] { typeof(RuleBase).Assembly });
            if (ModuleManager != null) {
                foreach(ModuleBase module in ModuleManager.Modules) {
                    if (!assemblies.Contains(module.GetType().Assembly)) {
                        assemblies.Add(module.GetType().Assembly);
                    }
                    foreach (Assembly moduleRuleAssembly in module.BusinessClassAssemblies) {
                        if (!assemblies.Contains(moduleRuleAssembly)) {
                            assemblies.Add(moduleRuleAssembly);
                        }
                    }
                    foreach (Type moduleType in module.BusinessClasses) {
                        if (!assemblies.Contains(moduleType.Assembly)) {
                            assemblies.Add(moduleType.Assembly);
                        }
                    }
                }
            }
            foreach (Assembly assembly in assemblies) {
                registeredRuleTypes.AddRange(FindRuleTypesInAssembly(assembly));
            }
			if(CustomizeRegisteredRuleTypes != null) {
				CustomizeRegisteredRuleTypes(this, new CustomizeRegisteredRuleTypesEventArgs(registeredRuleTypes));
			}
			isRuleTypesRegistrationDone = true;
		}
		/// <summary>
		/// Loads the assembly's types, then keeps IRule descendants that are neither abstract nor
		/// persistent, so only rule classes that can be created and are not stored become schema
		/// entries.
		/// </summary>
		private IList<Type> FindRuleTypesInAssembly(Assembly assembly) {
			IAssemblyInfo assemblyInfo = XafTypesInfo.Instance.FindAssemblyInfo(assembly);
			XafTypesInfo.Instance.LoadTypes(assembly);
			ITypeInfo ruleType = XafTypesInfo.Instance.FindTypeInfo(typeof(IRule));
			IEnumerable<ITypeInfo> typeDescendants = ReflectionHelper.FindTypeDescendants(assemblyInfo, ruleType); 
			List<Type> result = new List<Type>();
			foreach(ITypeInfo descendant in typeDescendants) {
				if(!descendant.Type.IsAbstract && !descendant.IsPersistent) {
					result.Add(descendant.Type);
				}
			}
			return result;
		}
		/// <summary>
		/// Disposes any earlier object space before creating a new one, so only the latest stays
		/// open. For each business class in the model both source helpers are tried, so a class can
		/// contribute zero, one or two sources.
		/// </summary>
		private RuleSet CollectApplicationRuntimeRules(RuleSet applicationModelRuleSet) {
			if(databaseRulesObjectSpace != null) {
				databaseRulesObjectSpace.Dispose();
				databaseRulesObjectSpace = null;
			}
			databaseRulesObjectSpace = Application.CreateObjectSpace();
			((XafApplication)Application).Disposed += new EventHandler(Application_Disposed);

			RuleSet collectedRules = new RuleSet();
			ApplicationNodeWrapper applicationWrapper = new ApplicationNodeWrapper(Application.Model);
			foreach(ClassInfoNodeWrapper boClassInfo in applicationWrapper.BOModel.Classes) {
				Type classType = boClassInfo.ClassType;
				IRuleSource objectRuleSource = null;
				if(PersistentObjectRuleSource.TryCreateRuleSource(databaseRulesObjectSpace, classType, out objectRuleSource)) {
					collectedRules.RegisteredSources.Add(objectRuleSource);
				}
				objectRuleSource = null;
				if(PersistentContainerRuleSource.TryCreateRuleSource(databaseRulesObjectSpace, classType, out objectRuleSource)) {
					collectedRules.RegisteredSources.Add(objectRuleSource);
				}
			}
			// The handler gets copies of the lists, and the result is built from args.Rules and
			// args.RuleSources, so a handler can add or remove entries.
			CustomizeApplicationRuntimeRulesEventArgs args = new CustomizeApplicationRuntimeRulesEventArgs(Application,
				new List<IRule>(collectedRules.RegisteredRules),
				new List<IRuleSource>(collectedRules.RegisteredSources),
				databaseRulesObjectSpace,
				applicationModelRuleSet);
			if(CustomizeApplicationRuntimeRules != null) {
				CustomizeApplicationRuntimeRules(this, args);
			}
			return new RuleSet(args.Rules, args.RuleSources);
		}
		/// <summary>
		/// Asks a new rule set to register rules for each persistent type and for each implementor
		/// of IRule, then lets CustomizeApplicationModelRules change the rule list; the source list
		/// passed in is empty.
		/// </summary>
		private RuleSet CollectApplicationModelRules(ApplicationModulesManager moduleManager) {
			RuleSet collectedRules = new RuleSet();
			foreach(ITypeInfo persistentType in XafTypesInfo.Instance.PersistentTypes) {
				collectedRules.RegisterRules(persistentType);
			}
            ITypeInfo ruleTypeInfo = XafTypesInfo.Instance.FindTypeInfo(typeof(IRule));
			if (ruleTypeInfo != null) {
	            foreach(ITypeInfo ruleType in ruleTypeInfo.Implementors) {
	                collectedRules.RegisterRules(ruleType);
	            }
            }
			CustomizeRulesEventArgs args = new CustomizeRulesEventArgs(Application, new List<IRule>(collectedRules.RegisteredRules), new List<IRuleSource>());
			if(CustomizeApplicationModelRules != null) {
				CustomizeApplicationModelRules(this, args);
			}
			return new RuleSet(args.Rules, args.RuleSources);
		}
		/// <summary>
		/// Null rules are ignored. The serializer lookup runs before CustomSerializeRule, so a rule
		/// that falls back to the default serializer is recorded and checked for a duplicate ID
		/// even when a handler takes over. A handled event supplies the node itself, and a null
		/// node leaves the rule out. A sibling node with the same ID attribute throws.
		/// </summary>
		private void SerializeRuleToDictionary(IRule rule, DictionaryNode rulesNode) {
			if(rule == null) {
				return;
			}
			IRuleSerializerOnDictionaryNode ruleSerializer = FindExactRuleSerializer(rule);
			CustomSerializeRuleEventArgs args = new CustomSerializeRuleEventArgs(ruleSerializer, rule);
			if(CustomSerializeRule != null) {
				CustomSerializeRule(this, args);
			}
			DictionaryNode ruleNode = null;
			if(args.Handled) {
				ruleNode = args.RuleNode;
			} else {
				ruleNode = ruleSerializer.SerializeRule(rule);
			}
			if(ruleNode != null) {
				DictionaryNode duplicateNode = rulesNode.FindChildNode("ID", ruleNode.GetAttributeValue("ID"));
				if(duplicateNode != null) {
					ThrowRuleAlreadyExists(rule, ruleNode, duplicateNode);
				}
				rulesNode.AddChildNode(ruleNode);
			}
		}
		/// <summary>
		/// Builds a message from the rule ID and the XML of both nodes, with trailing line breaks
		/// trimmed; always throws.
		/// </summary>
		private void ThrowRuleAlreadyExists(IRule rule, DictionaryNode newRuleNode, DictionaryNode existingRuleNode) {
			throw new InvalidOperationException(
				string.Format(
					"Another rule with ID = '{0}' already exists.\r\n\r\nExisting rule: \r\n\r\n'{1}'\r\n\r\nNew rule: \r\n\r\n'{2}'",
					new object[] { rule.Id, existingRuleNode.ToXml().TrimEnd('\r', '\n'), newRuleNode.ToXml().TrimEnd('\r', '\n') }));
		}
		/// <summary>
		/// A CustomDeserializeRule handler can supply the rule outright. Otherwise, a node that
		/// uses the default serializer and whose ID matches a rule recorded during UpdateModel
		/// updates that existing instance through CustomUpdateRuleFromNode or InitializeRule. Any
		/// other node gets a new rule from its serializer.
		/// </summary>
		private IRule DeserializeRule(DictionaryNode node) {
			IRule rule = null;
			IRuleSerializerOnDictionaryNode ruleSerializer = FindExactRuleSerializer(node);
			CustomDeserializeRuleEventArgs args = new CustomDeserializeRuleEventArgs(ruleSerializer, node);
			OnCustomDeserializeRule(args);
			if(args.Handled) {
				rule = args.Rule;
			} else {
				string ruleId = node.GetAttributeValue("ID");
				if(ruleSerializer != null) {
					if(ruleSerializer is DefaultRuleSerializer && rulesWithDefaultSerializer.ContainsKey(ruleId) && rulesWithDefaultSerializer[ruleId] != null) {
						rule = rulesWithDefaultSerializer[ruleId];
						CustomUpdateRuleFromNodeEventArgs updatingArgs = new CustomUpdateRuleFromNodeEventArgs(rule, node);
						OnCustomUpdateRuleFromNode(updatingArgs);
						if(updatingArgs.Handled) {
							rule = updatingArgs.Rule;
						} else {
							ruleSerializer.InitializeRule(rule, node);
						}
					} else {
						rule = ruleSerializer.DeserializeRule(node);
					}
				}
			}
			return rule;
		}
		protected void OnCustomDeserializeRule(CustomDeserializeRuleEventArgs args) {
			if(CustomDeserializeRule != null) {
				CustomDeserializeRule(this, args);
			}
		}
		protected void OnCustomUpdateRuleFromNode(CustomUpdateRuleFromNodeEventArgs args) {
			if(CustomUpdateRuleFromNode != null) {
				CustomUpdateRuleFromNode(this, args);
			}
		}
		/// <summary>
		/// Renames EmptyUsedPropertyBehaviour to SkipNullOrEmptyValues on every rule node in the
		/// diffs. The value OnTarget becomes False and NotOnTarget becomes True, compared without
		/// regard to case; other values are kept.
		/// </summary>
		private void Convert_EmptyUsedPropertyBehaviour_to_SkipNullOrEmptyValues(Dictionary diffs) {
			DictionaryNode rulesNode = diffs.RootNode.FindChildNodeByPath("Validation\\Rules") as DictionaryNode;
			if(rulesNode != null) {
				foreach(DictionaryNode ruleNode in rulesNode.ChildNodes) {
					DictionaryAttribute emptyUsedPropertyAttribute = ruleNode.FindAttribute("EmptyUsedPropertyBehaviour");
					if(emptyUsedPropertyAttribute != null) {
						emptyUsedPropertyAttribute.Rename("SkipNullOrEmptyValues");
						if(String.Compare(emptyUsedPropertyAttribute.Value, CheckBehaviour.OnTarget.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0) {
							emptyUsedPropertyAttribute.Value = Boolean.FalseString;
						} else if(String.Compare(emptyUsedPropertyAttribute.Value, CheckBehaviour.NotOnTarget.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0) {
							emptyUsedPropertyAttribute.Value = Boolean.TrueString;
						}
					}
				}
			}
		}
		/// <summary>
		/// Both nodes must be present and share the same ID; the diffs node then takes the element
		/// name of its counterpart in the actual model.
		/// </summary>
		private void ConvertRuleNode(DictionaryNode ruleNode, DictionaryNode actualRuleNode) {
			if(ruleNode == null) {
				throw new ArgumentNullException("ruleNode");
			}
			if(actualRuleNode == null) {
				throw new ArgumentNullException("actualRuleNode");
			}
			if(ruleNode.GetAttribute("ID").Value != actualRuleNode.GetAttribute("ID").Value) {
				throw new ArgumentException("Unable to convert nodes with different ID's.");
			}
			ruleNode.Rename(actualRuleNode.Name);
			DictionaryAttribute refAttribute = ruleNode.FindAttribute("RefNodeName");
		}
		/// <summary>
		/// Each step runs only when the diffs are older than the version it compares against. The
		/// steps go from oldest to newest, so diffs from an early version pass through every later
		/// rename in turn; diffs older than all seven thresholds receive all seven steps.
		/// </summary>
		public void ConvertDiffs(Dictionary actualModel, Dictionary diffs, Version diffsVersion) {
			if(diffsVersion < new Version("7.1.2.3345")) {
				TypedNameMap map = new TypedNameMap();
				map[typeof(RuleInfo)].Add("ContextIDs", "ContextIds");
				map[typeof(RuleInfo)].Add("ID", "Id");
				map[typeof(ContextInfo)].Add("ID", "Id");
				ModelConverterHelper.UpdateBOClassPropertyNames(diffs.RootNode, map);
			}
			if(diffsVersion < new Version("7.1.2.3477")) {
				ModelConverterHelper.RenameAttribute(diffs, @"Validation\Rules", "IsRestricted", "InvertResult");
			}
			if(diffsVersion < new Version("8.1.0.4290")) {
				// Values are converted while the old attribute name is still in place, then the
				// generic rename runs.
				Convert_EmptyUsedPropertyBehaviour_to_SkipNullOrEmptyValues(diffs);
				ModelConverterHelper.RenameAttribute(diffs, @"Validation\Rules", "EmptyUsedPropertyBehaviour", "SkipNullOrEmptyValues");
			}
			if (diffsVersion < new Version("8.1.1.4328")) {
				ModelConverterHelper.RenameAttribute(diffs, @"Validation\Rules", "IncludeSelf", "IncludeCurrentObject");
			}
			if (diffsVersion < new Version("8.2.0.4545")) {
				// Rule nodes with no counterpart of the same ID in the actual model keep their
				// element name.
				DictionaryNode diffsNode = (DictionaryNode)diffs.RootNode.FindChildNodeByPath(@"Validation\Rules");
				if(diffsNode != null) {
					DictionaryNode actualNode = (DictionaryNode)actualModel.RootNode.FindChildNodeByPath(@"Validation\Rules");
					foreach(DictionaryNode ruleNode in diffsNode.ChildNodes) {
						string ruleId = ruleNode.GetAttribute("ID").Value;
						DictionaryNode actualRuleNode = actualNode.FindChildNode("ID", ruleId);
						if(actualRuleNode != null) {
							ConvertRuleNode(ruleNode, actualRuleNode);
						}
					}
				}
				ModelConverterHelper.RenameAttribute(diffs, @"Validation\Rules", "ObjectType", "TargetType");
			}
			if (diffsVersion < new Version("8.2.0.4641")) {
				ModelConverterHelper.RenameAttribute(diffs, @"Validation\Rules", "PropertyName", "TargetPropertyName");
				ModelConverterHelper.RenameAttribute(diffs, @"Validation\Rules", "ContextIDs", "TargetContextIDs");
				ModelConverterHelper.RenameAttribute(diffs, @"Validation\Rules", "Description", "CustomMessageTemplate");
			}
			if (diffsVersion < new Version("8.3.0.4943")) {
				// Maps old localization item names to new ones; only items inside the Validation
				// localization group of the diffs are renamed.
				Dictionary<string, string> localizationItemsTobeRenamed = new Dictionary<string, string>();
				localizationItemsTobeRenamed.Add("DeleteErrorMessageHeaderFormat", "DeleteErrorMessageHeader");
				localizationItemsTobeRenamed.Add("SaveErrorMessageHeaderFormat", "SaveErrorMessageHeader");
				localizationItemsTobeRenamed.Add("AllContextsErrorMessageHeaderFormat", "AllContextsErrorMessageHeader");
				localizationItemsTobeRenamed.Add("ValidationSucceededMessageHeaderFormat", "ValidationSucceededMessageHeader");
				DictionaryNode localizationNode = diffs.RootNode.FindChildNode("Localization");
				if(localizationNode != null) {
					DictionaryNode valdationGroupNode = localizationNode.FindChildNode("LocalizationGroup", "Name", "Validation", true);
					if(valdationGroupNode != null) {
						foreach(string oldItemName in localizationItemsTobeRenamed.Keys) {
							DictionaryNode itemToBeRenamed = valdationGroupNode.FindChildNode("LocalizationItem", "Name", oldItemName);
							if(itemToBeRenamed != null) {
								itemToBeRenamed.SetAttribute("Name", localizationItemsTobeRenamed[oldItemName]);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Prefers the Caption of the Validation context with this ID, then the caption of an
		/// action with this ID, and otherwise returns the ID itself. Example: for "Save" with no
		/// context node but an action "Save", the action's caption is returned.
		/// </summary>
		public static string GetContextCaption(string contextId, Dictionary model) {
			string result = contextId;
			ApplicationNodeWrapper app = new ApplicationNodeWrapper(model);
			DictionaryNode contextsNode = Module.GetContextsNode(app.Dictionary);
			DictionaryNode contextNode = contextsNode.FindChildNode("ID", contextId);
			if(contextNode != null) {
				result = contextNode.GetAttributeValue("Caption");
			} else {
				DictionaryNode actionNode = app.ActionDesign.Actions.Node.FindChildNode("Action", "ID", contextId, true);
				if(actionNode != null) {
					result = actionNode.GetAttributeValue("Caption");
				}
			}
			return result;
		}
		public static DictionaryNode GetContextsNode(Dictionary dictionary) {
			return dictionary.RootNode.GetChildNode("Validation").GetChildNode("Contexts");
		}
		public static DictionaryNode GetErrorMessageTemplatesNode(Dictionary dictionary) {
			return dictionary.RootNode.GetChildNode("Validation").GetChildNode("ErrorMessageTemplates");
		}
		/// <summary>
		/// Adds ValidationException to the application's ignored exceptions.
		/// </summary>
		public override void Setup(XafApplication application) {
			base.Setup(application);
			application.IgnoredExceptions.Add(typeof(ValidationException));
		}
		/// <summary>
		/// Merges the rule schema with a fixed fragment declaring Context elements under
		/// Validation\Contexts, keyed by a required read-only ID and carrying a localized Caption.
		/// </summary>
		public override Schema GetSchema() {
			Schema schema = GetRulesSchema();
			DictionaryXmlReader reader = new DictionaryXmlReader();
			Schema applicationSchema = new Schema(reader.ReadFromString(
@"<Element Name=""Application"">
	<Element Name=""Validation"">
		<Element Name=""Contexts"">
			<Element Name=""Context"" Multiple=""True"" KeyAttribute=""ID"">
				<Attribute Name=""ID"" Required=""True"" IsReadOnly=""True""/>
				<Attribute Name=""Caption"" IsLocalized=""True""/>
			</Element>
		</Element>
	</Element>
</Element>"));
			schema.CombineWith(applicationSchema);
			return schema;
		}
		/// <summary>
		/// Marks every RuleBaseProperties descendant as non-persistent, adding the attribute only
		/// where it is missing so it never appears twice.
		/// </summary>
		public override void CustomizeTypesInfo(ITypesInfo typesInfo) {
			base.CustomizeTypesInfo(typesInfo);
			ITypeInfo rulePropertiesTypeInfo = typesInfo.FindTypeInfo(typeof(RuleBaseProperties));
			foreach(ITypeInfo descendant in ReflectionHelper.FindTypeDescendants(rulePropertiesTypeInfo)) {
				if(descendant.FindAttribute<NonPersistentAttribute>() == null) {
					descendant.AddAttribute(new NonPersistentAttribute());
				}
			}
		}
		/// <summary>
		/// In a model update CustomizeRegisteredRuleTypes fires on first registration, then
		/// CustomizeApplicationModelRules, then CustomSerializeRule for each rule.
		/// InitializeRuleSet raises CustomDeserializeRule and possibly CustomUpdateRuleFromNode per
		/// node, then CustomizeApplicationRuntimeRules, then RuleSetInitialized.
		/// </summary>
		public event EventHandler CustomizeRuleSerializers;
		public event EventHandler<CustomizeRulesEventArgs> CustomizeApplicationModelRules;
		public event EventHandler<CustomizeApplicationRuntimeRulesEventArgs> CustomizeApplicationRuntimeRules;
		public event EventHandler<CustomDeserializeRuleEventArgs> CustomDeserializeRule;
		public event EventHandler<CustomUpdateRuleFromNodeEventArgs> CustomUpdateRuleFromNode;
		public event EventHandler<CustomSerializeRuleEventArgs> CustomSerializeRule;
		public event EventHandler<RuleSetInitializedEventArgs> RuleSetInitialized;
		public event EventHandler<CustomizeRegisteredRuleTypesEventArgs> CustomizeRegisteredRuleTypes;
		/// <summary>
		/// Returns the live cache list, so any change to it affects later serializer lookups.
		/// </summary>
		[Browsable(false)]
		[Obsolete]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<IRuleSerializerOnDictionaryNode> RegisteredRuleSerializers {
			get { return registeredRuleSerializers; }
		}
		/// <summary>
		/// Returns the live rulesWithDefaultSerializer map, keyed by rule ID.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Dictionary<string, IRule> RulesWithoutSerializer {
			get { return rulesWithDefaultSerializer; }
		}
	}
}
#pragma warning restore 1591
