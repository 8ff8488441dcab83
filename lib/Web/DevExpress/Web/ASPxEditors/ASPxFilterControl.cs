/*
 * Implements a web filter editor over a criteria expression kept as text in view state. On every
 * render and every callback, an operations object reparses FilterExpression into a criteria tree.
 * That object flattens the tree into a list of clauses, each a property compared with values,
 * whose list positions are the indices the client sends back. A callback names an operation, a
 * clause index and parameters; Execute changes the tree in place, and the resulting string is
 * stored back into FilterExpression. Columns, found by property name through IFilterControlOwner,
 * supply the property types used for default values, text conversion and choice lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data.Filtering;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxEditors.FilterControl;
using DevExpress.Web.ASPxEditors.Localization;
using IFilterColumn = DevExpress.Web.ASPxEditors.ASPxFilterControl.FilterControl.IFilterColumn;

namespace DevExpress.Web.ASPxEditors {
	/// <summary>
	/// The type a column reports decides the default value of a new condition, how typed text is
	/// converted and whether a list of items is offered.
	/// </summary>
	public abstract class FilterControlColumn : ASPxFilterControl.FilterControl.IFilterColumn {
		public string PropertyName { get; set; }
		public string DisplayName { get; set; }
		protected internal virtual Type GetPropertyType() {
			return typeof(string);
		}
		Type ASPxFilterControl.FilterControl.IFilterColumn.PropertyType {
			get { return GetPropertyType(); }
		}
		string ASPxFilterControl.FilterControl.IFilterColumn.PropertyName {
			get { return PropertyName; }
		}
	}
	public class FilterControlEditColumn : FilterControlColumn {
		EditPropertiesBase propertiesEdit;
		public EditPropertiesBase PropertiesEdit {
			get {
				// The properties are created on first read through the virtual factory, and the
				// same instance is returned after that.
				if(propertiesEdit == null)
					propertiesEdit = CreateEditProperties();
				return propertiesEdit;
			}
		}
		protected virtual EditPropertiesBase CreateEditProperties() {
			return new TextBoxProperties();
		}
		// The choices of an editor that lists them (a lookup's objects by key), or null.
		internal ListEditItemCollection GetItems() {
			// An editor is built from the properties only to read its items; an editor that is not
			// a combo box yields null.
			ASPxComboBox combo = PropertiesEdit.CreateEdit(new CreateEditorArgs(null)) as ASPxComboBox;
			return combo == null ? null : combo.Items;
		}
	}
	public class FilterControlTextColumn : FilterControlEditColumn {
	}
	public class FilterControlDateColumn : FilterControlEditColumn {
		protected internal override Type GetPropertyType() {
			return typeof(DateTime);
		}
		protected override EditPropertiesBase CreateEditProperties() {
			return new DateEditProperties();
		}
	}
	public class FilterControlCheckColumn : FilterControlEditColumn {
		protected internal override Type GetPropertyType() {
			return typeof(bool);
		}
		protected override EditPropertiesBase CreateEditProperties() {
			return new CheckBoxProperties();
		}
	}
	public class FilterControlSpinEditColumn : FilterControlEditColumn {
		public FilterControlSpinEditColumn() {
			// Reading PropertiesSpinEdit creates the properties through CreateEditProperties,
			// which must return SpinEditProperties for the cast to succeed. The default Integer
			// mode makes the column report decimal.
			PropertiesSpinEdit.NumberType = SpinEditNumberType.Integer;
		}
		public SpinEditProperties PropertiesSpinEdit {
			get { return (SpinEditProperties)PropertiesEdit; }
		}
		protected internal override Type GetPropertyType() {
			// Float mode reports double; Integer mode reports decimal.
			return PropertiesSpinEdit.NumberType == SpinEditNumberType.Float ? typeof(double) : typeof(decimal);
		}
		protected override EditPropertiesBase CreateEditProperties() {
			return new SpinEditProperties();
		}
	}
	public class FilterControlColumnCollection : IEnumerable {
		readonly List<FilterControlColumn> columns = new List<FilterControlColumn>();
		public int Count {
			get { return columns.Count; }
		}
		public FilterControlColumn this[int index] {
			get { return columns[index]; }
		}
		public void Add(FilterControlColumn column) {
			columns.Add(column);
		}
		public void Clear() {
			columns.Clear();
		}
		public IEnumerator GetEnumerator() {
			return columns.GetEnumerator();
		}
	}
	public abstract class WebFilterOperationsBase {
		/// <summary>
		/// Parsed tree of the expression. Clauses hold operand objects from this same tree, so
		/// changing a clause value edits what GetCriteriaString writes out.
		/// </summary>
		CriteriaOperator criteria;
		readonly List<WebFilterClauseNode> clauses = new List<WebFilterClauseNode>();
		protected WebFilterOperationsBase(IFilterControlOwner owner, string criteria) {
			Owner = owner;
			// A null or empty expression gives no criteria and no clauses.
			this.criteria = String.IsNullOrEmpty(criteria) ? null : CriteriaOperator.Parse(criteria);
			Collect(this.criteria, null);
		}
		protected IFilterControlOwner Owner { get; private set; }
		public IList<WebFilterClauseNode> Clauses {
			get { return clauses; }
		}
		/// <summary>
		/// Walks the tree depth-first, recording a clause for each supported condition and its
		/// immediate parent group, so clause indices follow the expression from left to right. For
		/// example, "A = 1 And (B = 2 Or C In (3, 4))" puts A at 0, B at 1 and C at 2. Conditions
		/// of other shapes get no clause.
		/// </summary>
		void Collect(CriteriaOperator node, GroupOperator parent) {
			GroupOperator group = node as GroupOperator;
			if(!ReferenceEquals(group, null)) {
				foreach(CriteriaOperator operand in group.Operands)
					Collect(operand, group);
				return;
			}
			BinaryOperator binary = node as BinaryOperator;
			// Only a property on the left compared with a value on the right qualifies; "5 = A" or
			// "A = B" is skipped.
			if(!ReferenceEquals(binary, null) && binary.LeftOperand is OperandProperty && binary.RightOperand is OperandValue) {
				clauses.Add(new WebFilterClauseNode(binary, (OperandProperty)binary.LeftOperand, new List<OperandValue> { (OperandValue)binary.RightOperand }, binary.OperatorType.ToString()) { Parent = parent });
				return;
			}
			InOperator inOperator = node as InOperator;
			if(!ReferenceEquals(inOperator, null) && inOperator.LeftOperand is OperandProperty) {
				List<OperandValue> values = new List<OperandValue>();
				// Operands of the In list that are not values are skipped, so ValueCount can be
				// smaller than the list.
				foreach(CriteriaOperator operand in inOperator.Operands)
					if(operand is OperandValue)
						values.Add((OperandValue)operand);
				clauses.Add(new WebFilterClauseNode(inOperator, (OperandProperty)inOperator.LeftOperand, values, "In") { Parent = parent });
			}
		}
		// A reference's column offers its objects; the condition keeps the chosen key.
		internal ListEditItemCollection GetItems(string propertyName) {
			FilterControlEditColumn column = GetColumnByPropertyName(propertyName) as FilterControlEditColumn;
			Type type = GetTypeByPropertyName(propertyName);
			// Items are offered only for edit columns whose type is a class other than string.
			// Otherwise the result is null and values are typed as text.
			return column != null && type.IsClass && type != typeof(string) ? column.GetItems() : null;
		}
		public IFilterColumn GetColumnByPropertyName(string propertyName) {
			return Owner.GetColumnByPropertyName(propertyName);
		}
		public Type GetTypeByPropertyName(string propertyName) {
			IFilterColumn column = GetColumnByPropertyName(propertyName);
			// A property with no matching column is treated as a string.
			return column == null ? typeof(string) : column.PropertyType;
		}
		/// <summary>
		/// Unknown operations and clause indices outside the list do nothing. An index is
		/// meaningful only against clauses built from the same expression that was rendered.
		/// </summary>
		internal void Execute(string operation, int clauseIndex, string[] parameters) {
			if(operation == "ChangeValue" && clauseIndex >= 0 && clauseIndex < clauses.Count)
				ChangeValue(clauses[clauseIndex], parameters);
			if(operation == "Remove" && clauseIndex >= 0 && clauseIndex < clauses.Count)
				Remove(clauses[clauseIndex]);
			if(operation == "AddCondition" && parameters.Length == 2)
				AddCondition(parameters[0], (BinaryOperatorType)Enum.Parse(typeof(BinaryOperatorType), parameters[1]));
		}
		/// <summary>
		/// The new condition compares the property with its type's empty value; it is joined to the
		/// filter with And.
		/// </summary>
		void AddCondition(string propertyName, BinaryOperatorType operatorType) {
			Type type = GetTypeByPropertyName(propertyName);
			// A string column gets "", a decimal column 0m, a bool column false and a DateTime
			// column its default; other reference types get null.
			object value = type == typeof(string) ? "" : type.IsValueType ? Activator.CreateInstance(type) : null;
			BinaryOperator condition = new BinaryOperator(new OperandProperty(propertyName), new OperandValue(value), operatorType);
			// Appending to an existing top-level And keeps the expression flat instead of nesting
			// a new group for each added condition.
			GroupOperator group = criteria as GroupOperator;
			if(!ReferenceEquals(group, null) && group.OperatorType == GroupOperatorType.And)
				group.Operands.Add(condition);
			else
				criteria = GroupOperator.Combine(GroupOperatorType.And, new CriteriaOperator[] { criteria, condition });
		}
		/// <summary>
		/// A clause with no parent is the whole expression, so removing it clears the filter.
		/// Afterwards, a top-level group left with one operand is replaced by that operand, and an
		/// empty one by null. For example, removing A from "A = 1 And B = 2" leaves "B = 2". A
		/// nested group keeps its remaining operands as they are.
		/// </summary>
		void Remove(WebFilterClauseNode node) {
			if(ReferenceEquals(node.Parent, null))
				criteria = null;
			else
				node.Parent.Operands.Remove(node.Criteria);
			GroupOperator group = criteria as GroupOperator;
			if(!ReferenceEquals(group, null) && group.Operands.Count < 2)
				criteria = group.Operands.Count == 0 ? null : group.Operands[0];
		}
		/// <summary>
		/// parameters[0] is the value index, parameters[1] the text typed for it.
		/// </summary>
		protected virtual void ChangeValue(WebFilterClauseNode node, string[] parameters) {
			// The value index is parsed with the invariant culture; non-numeric text throws
			// FormatException.
			int index = Int32.Parse(parameters[0], CultureInfo.InvariantCulture);
			Type type = GetTypeByPropertyName(node.FirstOperand.PropertyName);
			object value = parameters[1];
			ListEditItemCollection items = GetItems(node.FirstOperand.PropertyName);
			// With a list, the typed text is looked up among item values; the matching item's
			// Value object is stored, and text with no match stores null.
			if(items != null) {
				ListEditItem item = items.FindByValue(parameters[1]);
				value = item == null ? null : item.Value;
			}
			else if(type != typeof(string) && !String.IsNullOrEmpty(parameters[1]))
				value = type.IsEnum ? Enum.Parse(type, parameters[1]) : Convert.ChangeType(parameters[1], Nullable.GetUnderlyingType(type) ?? type, CultureInfo.CurrentCulture);
			// Writing into the shared OperandValue is what changes the expression.
			node.SetValue(index, value);
		}
		public string GetCriteriaString() {
			// With no criteria the result is "", so FilterExpression becomes empty.
			return ReferenceEquals(criteria, null) ? "" : criteria.ToString();
		}
	}
	public class EditorImages {
	}
	public class EditorStyles {
	}
	/// <summary>
	/// A filter editor: shows the conditions of FilterExpression, one row per clause with an input
	/// per value. Changing a value sends a callback "ChangeValue|clause|index|text", removing a
	/// clause "Remove|clause" and adding one "AddCondition|-1|property|operation"; the operations
	/// object applies it to the expression.
	/// </summary>
	public class ASPxFilterControl : ASPxWebControl, IFilterControlOwner {
		public static class FilterControl {
			/// <summary>
			/// A column the filter can compare: its property and type.
			/// </summary>
			public interface IFilterColumn {
				string PropertyName { get; }
				Type PropertyType { get; }
			}
		}
		readonly FilterControlColumnCollection columns = new FilterControlColumnCollection();
		readonly EditorImages imagesEditors = new EditorImages();
		readonly EditorStyles stylesEditors = new EditorStyles();
		public ASPxFilterControl() : base(HtmlTextWriterTag.Div) { }
		public FilterControlColumnCollection Columns {
			get { return columns; }
		}
		public string FilterExpression {
			// Keeping the expression in view state carries it between requests; each render and
			// each callback rebuild the operations object from it.
			get { return (string)ViewState["FilterExpression"] ?? ""; }
			set { ViewState["FilterExpression"] = value; }
		}
		protected override string GetClientObjectClassName() {
			return "ASPxClientFilterControl";
		}
		/// <summary>
		/// The operations object is created through this virtual factory, so a subclass can supply
		/// its own parsing and change rules.
		/// </summary>
		protected virtual WebFilterOperationsBase CreateOperations(string text) {
			return new WebFilterOperations(this, text);
		}
		protected EditorImages GetImagesEditors() {
			return imagesEditors;
		}
		protected EditorStyles GetStylesEditors() {
			return stylesEditors;
		}
		protected virtual bool GetValueDisplayText(IFilterColumn column, object value, out string displayText) {
			// The display text is HTML-encoded; an override returns its own text through
			// displayText.
			displayText = value == null ? "" : HttpUtility.HtmlEncode(Convert.ToString(value, CultureInfo.CurrentCulture));
			return true;
		}
		protected override void RaiseCallbackEvent(string eventArgument) {
			// The argument splits on '|' into operation, clause index and parameters. For example,
			// "ChangeValue|0|1|abc" runs ChangeValue on clause 0 with parameters ["1", "abc"]. An
			// argument with fewer than two parts is ignored.
			string[] parts = (eventArgument ?? "").Split('|');
			if(parts.Length < 2)
				return;
			WebFilterOperationsBase operations = CreateOperations(FilterExpression);
			operations.Execute(parts[0], parts.Length > 1 ? Int32.Parse(parts[1], CultureInfo.InvariantCulture) : -1, SubArray(parts, 2));
			// Storing the result in view state makes the next render show the changed expression.
			FilterExpression = operations.GetCriteriaString();
		}
		static string[] SubArray(string[] parts, int start) {
			// Math.Max keeps the length at zero when no parameters follow; for example, "Remove|3"
			// gives an empty array.
			string[] result = new string[Math.Max(0, parts.Length - start)];
			Array.Copy(parts, start, result, 0, result.Length);
			return result;
		}
		IFilterColumn IFilterControlOwner.GetColumnByPropertyName(string propertyName) {
			// The first column whose property name matches wins; if none matches, the result is
			// null.
			foreach(FilterControlColumn column in columns)
				if(column.PropertyName == propertyName)
					return column;
			return null;
		}
		protected override void RenderContents(HtmlTextWriter writer) {
			// The rows come from a fresh parse of FilterExpression, and i is the clause index the
			// client's callbacks send back.
			WebFilterOperationsBase operations = CreateOperations(FilterExpression);
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			IList<WebFilterClauseNode> clauses = operations.Clauses;
			for(int i = 0; i < clauses.Count; i++) {
				WebFilterClauseNode clause = clauses[i];
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				IFilterColumn column = ((IFilterControlOwner)this).GetColumnByPropertyName(clause.FirstOperand.PropertyName);
				FilterControlColumn filterColumn = column as FilterControlColumn;
				writer.WriteEncodedText(filterColumn != null && !String.IsNullOrEmpty(filterColumn.DisplayName) ? filterColumn.DisplayName : clause.FirstOperand.PropertyName);
				writer.RenderEndTag();
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.WriteEncodedText(clause.OperationText);
				writer.RenderEndTag();
				ListEditItemCollection items = operations.GetItems(clause.FirstOperand.PropertyName);
				for(int j = 0; j < clause.ValueCount; j++) {
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					// The client call carries clause i, value j and the text entered, which become
					// ChangeValue's clause index and parameters.
					string change = "aspxFCChangeValue('" + ClientID + "'," + i.ToString(CultureInfo.InvariantCulture) + "," + j.ToString(CultureInfo.InvariantCulture) + ",this.value);";
					if(items != null) {
						RenderItems(writer, items, clause.GetValue(j), change);
						writer.RenderEndTag();
						continue;
					}
					string text;
					GetValueDisplayText(column, clause.GetValue(j), out text);
					writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
					// The display text arrives HTML-encoded from GetValueDisplayText, so it is
					// decoded before it becomes the input's value attribute.
					writer.AddAttribute(HtmlTextWriterAttribute.Value, HttpUtility.HtmlDecode(text ?? ""));
					writer.AddAttribute("onchange", change);
					writer.RenderBeginTag(HtmlTextWriterTag.Input);
					writer.RenderEndTag();
					writer.RenderEndTag();
				}
				writer.RenderBeginTag(HtmlTextWriterTag.Td);
				writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "aspxFCCallback('" + ClientID + "','Remove|" + i.ToString(CultureInfo.InvariantCulture) + "');return false;");
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.WriteEncodedText(ASPxEditorsLocalizer.GetString(ASPxEditorsStringId.FilterControl_Remove));
				writer.RenderEndTag();
				writer.RenderEndTag();
				writer.RenderEndTag();
			}
			RenderAddRow(writer);
			writer.RenderEndTag();
			// A hidden field carries the current expression to the client under the "_FE" id.
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_FE");
			writer.AddAttribute(HtmlTextWriterAttribute.Value, FilterExpression);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
		}
		static void RenderItems(HtmlTextWriter writer, ListEditItemCollection items, object value, string change) {
			writer.AddAttribute("onchange", change);
			writer.RenderBeginTag(HtmlTextWriterTag.Select);
			// The blank first option shows nothing selected when the value has no item.
			writer.RenderBeginTag(HtmlTextWriterTag.Option);
			writer.RenderEndTag();
			// Null gives -1, which no item's Index equals, so only the blank option is shown as
			// chosen.
			int selected = value == null ? -1 : items.IndexOfValue(value);
			foreach(ListEditItem item in items) {
				if(item.Index == selected)
					writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
				// The option value is the item's ValueText, the text ChangeValue later looks up
				// among the items.
				writer.AddAttribute(HtmlTextWriterAttribute.Value, item.ValueText);
				writer.RenderBeginTag(HtmlTextWriterTag.Option);
				writer.WriteEncodedText(item.Text ?? "");
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
		// A new condition: a column and an operation chosen from lists.
		void RenderAddRow(HtmlTextWriter writer) {
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_AP");
			writer.RenderBeginTag(HtmlTextWriterTag.Select);
			foreach(FilterControlColumn column in columns) {
				writer.AddAttribute(HtmlTextWriterAttribute.Value, column.PropertyName);
				writer.RenderBeginTag(HtmlTextWriterTag.Option);
				writer.WriteEncodedText(String.IsNullOrEmpty(column.DisplayName) ? column.PropertyName : column.DisplayName);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_AO");
			writer.RenderBeginTag(HtmlTextWriterTag.Select);
			// These options have no value attribute, so the browser takes the option text, the
			// operator's name, as the value, and Execute parses that name back with Enum.Parse.
			foreach(BinaryOperatorType operatorType in new BinaryOperatorType[] { BinaryOperatorType.Equal, BinaryOperatorType.NotEqual, BinaryOperatorType.Greater, BinaryOperatorType.GreaterOrEqual, BinaryOperatorType.Less, BinaryOperatorType.LessOrEqual, BinaryOperatorType.Like }) {
				writer.RenderBeginTag(HtmlTextWriterTag.Option);
				writer.Write(operatorType.ToString());
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderBeginTag(HtmlTextWriterTag.Td);
			writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "aspxFCAddCondition('" + ClientID + "');return false;");
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.WriteEncodedText(ASPxEditorsLocalizer.GetString(ASPxEditorsStringId.FilterControl_AddCondition));
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderEndTag();
		}
		protected override void AddClientObjectProperties(System.Text.StringBuilder script) {
			// The client object gets a callback function that sends its argument to
			// RaiseCallbackEvent.
			if(Page != null)
				script.Append("window['" + ClientID + "'].callback=function(arg){" + GetCallbackReference("arg") + ";};");
		}
	}
}
namespace DevExpress.Web.ASPxEditors.FilterControl {
	using IFilterColumn = DevExpress.Web.ASPxEditors.ASPxFilterControl.FilterControl.IFilterColumn;
	/// <summary>
	/// Supplies the operations object with the column for a property name, or null when there is
	/// none.
	/// </summary>
	public interface IFilterControlOwner {
		IFilterColumn GetColumnByPropertyName(string propertyName);
	}
	/// <summary>
	/// One condition of the filter: a property compared with one or more values.
	/// </summary>
	public class WebFilterClauseNode {
		/// <summary>
		/// The condition node itself; Remove uses it to find the condition among its parent's
		/// operands.
		/// </summary>
		readonly CriteriaOperator criteria;
		/// <summary>
		/// OperandValue objects shared with the parsed tree, so SetValue changes the expression.
		/// </summary>
		readonly List<OperandValue> values;
		internal WebFilterClauseNode(CriteriaOperator criteria, OperandProperty property, List<OperandValue> values, string operationText) {
			this.criteria = criteria;
			FirstOperand = property;
			this.values = values;
			OperationText = operationText;
		}
		public OperandProperty FirstOperand { get; private set; }
		public int ValueCount {
			get { return values.Count; }
		}
		public string OperationText { get; private set; }
		internal CriteriaOperator Criteria {
			get { return criteria; }
		}
		/// <summary>
		/// The group that directly holds this condition, or null when the condition is the whole
		/// expression.
		/// </summary>
		internal GroupOperator Parent { get; set; }
		public object GetValue(int index) {
			return values[index].Value;
		}
		public void SetValue(int index, object value) {
			values[index].Value = value;
		}
	}
	public class WebFilterOperations : WebFilterOperationsBase {
		public WebFilterOperations(IFilterControlOwner owner, string criteria) : base(owner, criteria) { }
	}
}
