/*
 * Declares the JavaScript that functional tests use to drive web controls. Each
 * JSStandardTestControlBase subclass passes a JScript class name and up to four function bodies to
 * its constructor. The constructor stores them in the StandardTestControlScriptsDeclaration that
 * the control owns. That declaration turns each non-empty body into a JSFunctionDeclaration, and a
 * null body leaves the function out of the script: Label, for example, gets only GetText and
 * IsEnabled.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Web.TestScripts {
	/// <summary>
	/// Holds one JavaScript function as text: its name, its parameter list as a single string (""
	/// for none) and its body. The setters are private, so the values are fixed once the object is
	/// constructed.
	/// </summary>
	public class JSFunctionDeclaration {
		public JSFunctionDeclaration(string name, string parameters, string body) {
			Name = name;
			Params = parameters;
			Body = body;
		}
		public string Name { get; private set; }
		public string Params { get; private set; }
		public string Body { get; private set; }
	}
	/// <summary>
	/// The script of a test control with the usual functions: Act, GetText, SetText and
	/// IsEnabled, each given by its body when set.
	/// </summary>
	public class StandardTestControlScriptsDeclaration : TestScriptsDeclarationBase {
		public string ActFunctionBody { get; set; }
		public string GetTextFunctionBody { get; set; }
		public string SetTextFunctionBody { get; set; }
		public string IsEnabledFunctionBody { get; set; }
		/// <summary>
		/// Builds the list in the fixed order Act, GetText, SetText, IsEnabled, followed by the
		/// base class declarations. Act and SetText take the "value" parameter. For the Button
		/// control, SetText is null, so the result is Act, GetText, IsEnabled plus the base
		/// declarations.
		/// </summary>
		protected override List<JSFunctionDeclaration> GetFunctionDeclarations() {
			List<JSFunctionDeclaration> result = new List<JSFunctionDeclaration>();
			if(!string.IsNullOrEmpty(ActFunctionBody)) {
				result.Add(new JSFunctionDeclaration("Act", "value", ActFunctionBody));
			}
			if(!string.IsNullOrEmpty(GetTextFunctionBody)) {
				result.Add(new JSFunctionDeclaration("GetText", "", GetTextFunctionBody));
			}
			if(!string.IsNullOrEmpty(SetTextFunctionBody)) {
				result.Add(new JSFunctionDeclaration("SetText", "value", SetTextFunctionBody));
			}
			if(!string.IsNullOrEmpty(IsEnabledFunctionBody)) {
				result.Add(new JSFunctionDeclaration("IsEnabled", "", IsEnabledFunctionBody));
			}
			result.AddRange(base.GetFunctionDeclarations());
			return result;
		}
	}
	public abstract class JSStandardTestControlBase : IJScriptTestControl {
		readonly string className;
		/// <summary>
		/// Created once per control instance. ScriptsDeclaration returns this same object, so a
		/// change made through that property changes this control's script.
		/// </summary>
		readonly StandardTestControlScriptsDeclaration declaration = new StandardTestControlScriptsDeclaration();
		protected JSStandardTestControlBase(string className, string actBody, string getTextBody, string setTextBody, string isEnabledBody) {
			this.className = className;
			declaration.ActFunctionBody = actBody;
			declaration.GetTextFunctionBody = getTextBody;
			declaration.SetTextFunctionBody = setTextBody;
			declaration.IsEnabledFunctionBody = isEnabledBody;
		}
		public string JScriptClassName {
			get { return className; }
		}
		public TestScriptsDeclarationBase ScriptsDeclaration {
			get { return declaration; }
		}
	}
	public class JSDefaultTestControl : JSStandardTestControlBase {
		/// <summary>
		/// GetText uses || as a fallback: if innerText is empty or missing, it returns the
		/// element's value instead.
		/// </summary>
		public JSDefaultTestControl() : base("DefaultControl", "this.control.click();", "return this.control.innerText || this.control.value;", "this.control.value = value;", "return !this.control.disabled;") { }
	}
	public class JSButtonTestControl : JSStandardTestControlBase {
		/// <summary>
		/// Reads value first and innerText second, the reverse of the default control. Without a
		/// SetText body, tests cannot type into a button.
		/// </summary>
		public JSButtonTestControl() : base("Button", "this.control.click();", "return this.control.value || this.control.innerText;", null, "return !this.control.disabled;") { }
	}
	public class JSCheckBoxTestControl : JSStandardTestControlBase {
		/// <summary>
		/// The text is the string 'True' or 'False'. SetText checks the box only for exactly
		/// 'True', and any other argument unchecks it.
		/// </summary>
		public JSCheckBoxTestControl() : base("CheckBox", "this.control.click();", "return this.control.checked ? 'True' : 'False';", "this.control.checked = (value == 'True');", "return !this.control.disabled;") { }
	}
	public class JSDropDownListTestControl : JSStandardTestControlBase {
		/// <summary>
		/// SetText scans every option without stopping. If several options share the text, the last
		/// one is selected, and if none match, the selection is left as it was.
		/// </summary>
		public JSDropDownListTestControl() : base("DropDownList", null, "return this.control.options[this.control.selectedIndex].text;", "for(var i = 0; i < this.control.options.length; i++) { if(this.control.options[i].text == value) { this.control.selectedIndex = i; } }", "return !this.control.disabled;") { }
	}
	public class JSLabelTestControl : JSStandardTestControlBase {
		public JSLabelTestControl() : base("Label", null, "return this.control.innerText;", null, "return true;") { }
	}
	public class JSGridEditorTestControl : JSStandardTestControlBase {
		/// <summary>
		/// GetText returns a number, not text: the count of every row in the table element, header
		/// rows included.
		/// </summary>
		public JSGridEditorTestControl() : base("GridEditor", null, "return this.control.rows.length;", null, "return true;") { }
	}
	public class JSLookupEditTestControl : JSStandardTestControlBase {
		public JSLookupEditTestControl() : base("LookupEdit", null, "return this.control.value;", "this.control.value = value;", "return !this.control.disabled;") { }
	}
	public class JSLookupDropDownEditTestControl : JSStandardTestControlBase {
		public JSLookupDropDownEditTestControl() : base("LookupDropDownEdit", null, "return this.control.options[this.control.selectedIndex].text;", "for(var i = 0; i < this.control.options.length; i++) { if(this.control.options[i].text == value) { this.control.selectedIndex = i; } }", "return !this.control.disabled;") { }
	}
	public class JSMultyButtonTestControl : JSStandardTestControlBase {
		/// <summary>
		/// Act clicks each input whose value equals the argument, so two inputs with the same value
		/// are both clicked.
		/// </summary>
		public JSMultyButtonTestControl() : base("MultyButton", "var buttons = this.control.getElementsByTagName('input'); for(var i = 0; i < buttons.length; i++) { if(buttons[i].value == value) { buttons[i].click(); } }", null, null, "return true;") { }
	}
	public class JSParametrizedActionTestControl : JSStandardTestControlBase {
		/// <summary>
		/// Act forwards the argument to the global client object named by this.id, and does nothing
		/// when that object or its Act method is missing.
		/// </summary>
		public JSParametrizedActionTestControl() : base("ParametrizedAction", "var c = window[this.id]; if(c && c.Act) c.Act(value);", null, null, "return true;") { }
	}
	public class JSASPxMenuActionsHolderItem : JSStandardTestControlBase {
		/// <summary>
		/// The item counts as enabled unless its class name contains the substring 'dxmDisabled'.
		/// </summary>
		public JSASPxMenuActionsHolderItem() : base("ASPxMenuActionsHolderItem", "this.control.click();", "return this.control.innerText;", null, "return this.control.className.indexOf('dxmDisabled') < 0;") { }
	}
}
