/*
 * Project and ProjectTask are persistent XPO classes; ValidationSupport checks them when a user
 * saves or deletes. Each time a view is shown, ValidationSupport hooks the Save, SaveAndClose and
 * Delete actions of that view's frame. Each hook's Executing handler runs Validator.RuleSet over
 * the chosen objects in the Save or Delete context. Every check stores its outcome in LastResult.
 * A failed check is reported through the replaceable ShowMessage delegate and cancels the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.SystemModule;
using DevExpress.ExpressApp.Validation;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.Validation;
using DevExpress.Xpo;

namespace WinApp.BusinessObjects {
	// A business class with a rule of each kind the validation module keeps in the model.
	[DefaultClassOptions]
	[RuleCriteria("Project_DueAfterStart", "Save", "DueDate >= StartDate")]
	[RuleIsReferenced("Project_NotReferenced", "Delete", typeof(ProjectTask), "Project")]
	public class Project : XPObject {
		private string code;
		private string title;
		private int budget;
		private int priority;
		private bool approved;
		private DateTime startDate;
		private DateTime dueDate;
		public Project(Session session) : base(session) { }
		/// <summary>
		/// Code must be set, unique among stored Projects and fit the pattern of two capitals, a
		/// hyphen and digits; AB-12 fits.
		/// </summary>
		[RuleRequiredField("Project_Code_Required", "Save")]
		[RuleUniqueValue("Project_Code_Unique", "Save")]
		[RuleRegularExpression("Project_Code_Format", "Save", "[A-Z]{2}-[0-9]+")]
		public string Code {
			get { return code; }
			set { SetPropertyValue("Code", ref code, value); }
		}
		/// <summary>
		/// Rejects "TBD" in any letter case, so "tbd" and "Tbd" also break the rule.
		/// </summary>
		[RuleStringComparison("Project_Title_NotTbd", "Save", StringComparisonType.NotEquals, "TBD", IgnoreCase = true)]
		public string Title {
			get { return title; }
			set { SetPropertyValue("Title", ref title, value); }
		}
		/// <summary>
		/// Budget has to lie between 0 and 100000.
		/// </summary>
		[RuleRange("Project_Budget_Range", "Save", 0, 100000)]
		public int Budget {
			get { return budget; }
			set { SetPropertyValue("Budget", ref budget, value); }
		}
		/// <summary>
		/// A new Project has Priority 0, so saving fails until Priority is set above zero.
		/// </summary>
		[RuleValueComparison("Project_Priority_Positive", "Save", ValueComparisonType.GreaterThan, 0)]
		public int Priority {
			get { return priority; }
			set { SetPropertyValue("Priority", ref priority, value); }
		}
		/// <summary>
		/// Checked only when a validation runs in the Approve context, not on Save or Delete.
		/// </summary>
		[RuleFromBoolProperty("Project_Approved", "Approve")]
		public bool Approved {
			get { return approved; }
			set { SetPropertyValue("Approved", ref approved, value); }
		}
		public DateTime StartDate {
			get { return startDate; }
			set { SetPropertyValue("StartDate", ref startDate, value); }
		}
		public DateTime DueDate {
			get { return dueDate; }
			set { SetPropertyValue("DueDate", ref dueDate, value); }
		}
		/// <summary>
		/// Returns null for a Project whose Code has not been set.
		/// </summary>
		public override string ToString() {
			return code;
		}
	}
	[DefaultClassOptions]
	public class ProjectTask : XPObject {
		private string subject;
		private Project project;
		public ProjectTask(Session session) : base(session) { }
		public string Subject {
			get { return subject; }
			set { SetPropertyValue("Subject", ref subject, value); }
		}
		public Project Project {
			get { return project; }
			set { SetPropertyValue("Project", ref project, value); }
		}
		public override string ToString() {
			return subject;
		}
	}
}
namespace WinApp {
	// The host's part of validation (the module brings no controllers for it): the rule set is
	// built when the application is set up; Save checks the objects the save context selects, and
	// Delete the selected objects in the delete context; a broken rule cancels the action.
	public static class ValidationSupport {
		/// <summary>
		/// A public field, so callers can replace how a failure is shown; Validate reports only
		/// through it.
		/// </summary>
		public static Action<string> ShowMessage = delegate(string message) {
			System.Windows.Forms.MessageBox.Show(message, "Validation");
		};
		/// <summary>
		/// Set by every Validate call, whether the check passed or failed.
		/// </summary>
		public static RuleSetValidationResult LastResult { get; private set; }
		public static ValidationModule CreateModule(XafApplication application) {
			ValidationModule module = new ValidationModule();
			// Shared by all ViewShown handlers of this application; it records controllers already
			// hooked, so showing another view in the same frame adds no second handler.
			List<object> attached = new List<object>();
			application.SetupComplete += delegate { module.InitializeRuleSet(); };
			application.ViewShown += delegate(object sender, ViewShownEventArgs e) {
				Attach(e.TargetFrame, attached);
			};
			return module;
		}
		private static void Attach(Frame frame, List<object> attached) {
			DetailViewController detailViewController = frame.GetController<DetailViewController>();
			if(detailViewController != null && !attached.Contains(detailViewController)) {
				attached.Add(detailViewController);
				// Both save actions run the same check; the handlers read
				// detailViewController.View when the action executes, so they validate the view
				// the controller holds at that moment.
				detailViewController.SaveAction.Executing += delegate(object s, CancelEventArgs args) { args.Cancel = !ValidateSave(detailViewController.View); };
				detailViewController.SaveAndCloseAction.Executing += delegate(object s, CancelEventArgs args) { args.Cancel = !ValidateSave(detailViewController.View); };
			}
			DeleteObjectsViewController deleteController = frame.GetController<DeleteObjectsViewController>();
			if(deleteController != null && !attached.Contains(deleteController)) {
				attached.Add(deleteController);
				deleteController.DeleteAction.Executing += delegate(object s, CancelEventArgs args) {
					// The selection is copied into a new list before the rules run over it.
					args.Cancel = !Validate(new ArrayList(deleteController.View.SelectedObjects), "Delete");
				};
			}
		}
		private static bool ValidateSave(View view) {
			return Validate(new SaveContextTargetObjectSelector().GetObjectsToValidate(view.ObjectSpace.Session, view.CurrentObject), "Save");
		}
		public static bool Validate(ICollection targets, string context) {
			// The context name is converted to ContextIdentifiers; only the Invalid state shows a
			// message and cancels, and any other state lets the action proceed.
			LastResult = Validator.RuleSet.ValidateAllTargets(targets, (ContextIdentifiers)context);
			if(LastResult.State == ValidationState.Invalid) {
				ShowMessage(new ValidationException(LastResult).Message);
				return false;
			}
			return true;
		}
	}
}
