/*
 * Tests the example's rules on Project through the rule set built by the application's validation
 * module. Every test gets a fresh application and object space. One helper makes a Project that
 * passes every Save rule, and another lists the ids of broken rules in sorted order. Each test
 * then changes single properties or switches context (Save, Delete, Approve) and compares the ids
 * it gets.
 */
using System;
using System.Collections.Generic;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Win;
using DevExpress.Persistent.Validation;
using WinApp.BusinessObjects;
using Xunit;

namespace Validation.Tests {
	// Each rule kind on the example's Project, checked through the rule set the module built.
	public class ProjectsTests : IDisposable {
		readonly WinApplication application = WinApp.Program.CreateApplication();
		readonly ObjectSpace objectSpace;
		public ProjectsTests() {
			objectSpace = application.CreateObjectSpace();
		}
		public void Dispose() {
			application.Dispose();
		}
		/// <summary>
		/// Each value passes its Save rule: a non-empty code in the AB-1 form, a title other than
		/// tbd, a budget within 0 to 100000, a positive priority and a due date after the start.
		/// Tests change one field at a time from here.
		/// </summary>
		public static Project CreateValidProject(ObjectSpace objectSpace, string code) {
			Project project = objectSpace.CreateObject<Project>();
			project.Code = code;
			project.Title = "Website";
			project.Budget = 500;
			project.Priority = 1;
			project.StartDate = new DateTime(2009, 3, 2);
			project.DueDate = new DateTime(2009, 4, 1);
			return project;
		}
		/// <summary>
		/// Keeps only the ids of Invalid items and sorts them, so tests can compare against an
		/// alphabetical array whatever order the rules run in.
		/// </summary>
		public static string[] Broken(RuleSetValidationResult result) {
			List<string> ids = new List<string>();
			foreach(RuleSetValidationResultItem item in result.Results) {
				if(item.State == ValidationState.Invalid) {
					ids.Add(item.Rule.Id);
				}
			}
			ids.Sort();
			return ids.ToArray();
		}
		static string[] Broken(object target, string context) {
			return Broken(Validator.RuleSet.ValidateTarget(target, (ContextIdentifiers)context));
		}
		[Fact]
		public void ValidProjectPassesEverySaveRule() {
			Project project = CreateValidProject(objectSpace, "AB-1");
			RuleSetValidationResult result = Validator.RuleSet.ValidateTarget(project, (ContextIdentifiers)"Save");
			Assert.Equal(ValidationState.Valid, result.State);
			// Seven rules apply to Project in Save. The Approve-only rule is not among them.
			Assert.Equal(7, result.Results.Count);
		}
		[Fact]
		public void EachPropertyAndCriteriaRuleFails() {
			Project project = CreateValidProject(objectSpace, "");
			project.Title = "tbd";
			// Each value sits just outside its rule: 100001 is above the 100000 maximum, priority
			// 0 is not positive, and a due date of 1 March falls before the 2 March start. The
			// empty code breaks Required but neither Format nor Unique.
			project.Budget = 100001;
			project.Priority = 0;
			project.DueDate = new DateTime(2009, 3, 1);
			Assert.Equal(new string[] { "Project_Budget_Range", "Project_Code_Required", "Project_DueAfterStart", "Project_Priority_Positive", "Project_Title_NotTbd" }, Broken(project, "Save"));
			// A lower-case code breaks Format, and a budget of -1 is below the minimum of 0.
			project.Code = "ab-1";
			project.Budget = -1;
			Assert.Contains("Project_Code_Format", Broken(project, "Save"));
			Assert.Contains("Project_Budget_Range", Broken(project, "Save"));
		}
		[Fact]
		public void UniqueValueSeesSavedAndUnsavedObjects() {
			// The first AB-1 is committed, and the second AB-1 is made in another object space, so
			// the clash is found among saved objects. The two AB-2 objects clash while neither is
			// saved.
			CreateValidProject(objectSpace, "AB-1");
			objectSpace.CommitChanges();
			ObjectSpace other = application.CreateObjectSpace();
			Project second = CreateValidProject(other, "AB-1");
			Assert.Equal(new string[] { "Project_Code_Unique" }, Broken(second, "Save"));
			second.Code = "AB-2";
			Project third = CreateValidProject(other, "AB-2");
			Assert.Equal(new string[] { "Project_Code_Unique" }, Broken(third, "Save"));
			third.Code = "AB-3";
			Assert.Empty(Broken(third, "Save"));
		}
		[Fact]
		public void IsReferencedBreaksDeleteWhileATaskPointsAtTheProject() {
			Project project = CreateValidProject(objectSpace, "AB-1");
			Assert.Empty(Broken(project, "Delete"));
			ProjectTask task = objectSpace.CreateObject<ProjectTask>();
			task.Subject = "Design";
			task.Project = project;
			RuleSetValidationResult result = Validator.RuleSet.ValidateTarget(project, (ContextIdentifiers)"Delete");
			Assert.Equal(new string[] { "Project_NotReferenced" }, Broken(result));
			// The message quotes the project's code and lists the subjects of the tasks that refer
			// to it.
			Assert.Equal("\"AB-1\" is referenced by: Design.", result.Results[0].ErrorMessage);
		}
		[Fact]
		public void RuleOfOneContextRunsOnlyThere() {
			Project project = CreateValidProject(objectSpace, "AB-1");
			// Approved is false by default, so only Approve breaks. The Save result must not even
			// contain this rule.
			Assert.Equal(new string[] { "Project_Approved" }, Broken(project, "Approve"));
			Assert.DoesNotContain(Validator.RuleSet.ValidateTarget(project, (ContextIdentifiers)"Save").Results, delegate(RuleSetValidationResultItem item) { return item.Rule.Id == "Project_Approved"; });
			project.Approved = true;
			Assert.Empty(Broken(project, "Approve"));
		}
		[Fact]
		public void ObjectExistsLooksForAMatchingObject() {
			// Built by hand rather than from the model. It is valid once some Project with Budget
			// over 1000 exists. The unsaved project in the same object space counts, even though
			// it has no link to the task.
			RuleObjectExists rule = new RuleObjectExists();
			rule.Properties.Id = "Exists";
			rule.Properties.TargetType = typeof(ProjectTask);
			rule.LooksFor = typeof(Project);
			rule.Criteria = "Budget > 1000";
			ProjectTask task = objectSpace.CreateObject<ProjectTask>();
			Project project = CreateValidProject(objectSpace, "AB-1");
			Assert.Equal(ValidationState.Invalid, rule.Validate(task).State);
			project.Budget = 2000;
			Assert.Equal(ValidationState.Valid, rule.Validate(task).State);
		}
		[Fact]
		public void MessageIsBuiltFromTheModelTemplate() {
			Project project = CreateValidProject(objectSpace, null);
			Assert.Equal("\"Code\" must not be empty.", Validator.RuleSet.ValidateTarget(project, (ContextIdentifiers)"Save").Results.Find(delegate(RuleSetValidationResultItem item) { return item.Rule.Id == "Project_Code_Required"; }).ErrorMessage);
			// The static default is saved here and restored in finally, so the custom template
			// cannot reach later tests through RuleRequiredField.
			string defaultTemplate = RuleRequiredField.DefaultMessageTemplateMustNotBeEmpty;
			try {
				application.Info.GetChildNodeByPath(@"Validation\ErrorMessageTemplates\RuleRequiredField").SetAttribute("MessageTemplateMustNotBeEmpty", "Fill in {TargetPropertyName} of {TargetType}.");
				((DevExpress.ExpressApp.Validation.ValidationModule)application.Modules.FindModule(typeof(DevExpress.ExpressApp.Validation.ValidationModule))).InitializeRuleSet();
				RuleSetValidationResult result = Validator.RuleSet.ValidateTarget(project, (ContextIdentifiers)"Save");
				Assert.Equal(ValidationState.Invalid, result.State);
				Assert.Contains(result.Results, delegate(RuleSetValidationResultItem item) { return item.ErrorMessage == "Fill in Code of Project."; });
			}
			finally {
				RuleRequiredField.DefaultMessageTemplateMustNotBeEmpty = defaultTemplate;
			}
		}
	}
}
