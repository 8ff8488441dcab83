/*
 * Declares types that exist only to point users of their names to the editors that replace them.
 * Each is marked Obsolete with the error flag set, so any code that references one fails to
 * compile, and the compiler message names the type to use instead. Browsable(false) hides each
 * type from designers. None derives from an editor base or has members beyond a constructor that
 * ignores its arguments, so none of them can act as an editor.
 */
using System;

namespace DevExpress.ExpressApp.Web.Editors.Standard {
	/// <exclude/>
	[Obsolete("Use BooleanPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebBooleanPropertyEditor {
		/// <summary>
		/// Takes the same (Type, DictionaryNode) arguments as the BooleanPropertyEditor constructor
		/// and discards them, so the type holds no state.
		/// </summary>
		public WebBooleanPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use ByteArrayPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebByteArrayPropertyEditor {
		public WebByteArrayPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use DateTimePropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebDateTimePropertyEditor {
		/// <summary>
		/// Has the same shape as the DateTimePropertyEditor constructor and stores nothing.
		/// </summary>
		public WebDateTimePropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use DecimalPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebDecimalPropertyEditor {
		public WebDecimalPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use DefaultPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebDefaultPropertyEditor {
		public WebDefaultPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use DropDownListPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public abstract class WebDropDownListPropertyEditor {
		/// <summary>
		/// Because the type is abstract, it could only be created through a subclass, and the
		/// error-level Obsolete attribute also stops any subclass from compiling.
		/// </summary>
		public WebDropDownListPropertyEditor(Type objectType, DictionaryNode info) { }		
	}
	/// <exclude/>
	[Obsolete("Use EnumPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebEnumPropertyEditor {
		public WebEnumPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use FloatPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebFloatPropertyEditor {
		public WebFloatPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use IntegerPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebIntPropertyEditor {
		public WebIntPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use LookupPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebLookupPropertyEditor {
		public WebLookupPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use ObjectPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebObjectPropertyEditor {
		public WebObjectPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use ProtectedContentPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebProtectedContentPropertyEditor {
		public WebProtectedContentPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use StringPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebStringPropertyEditor {
		/// <summary>
		/// Mirrors the StringPropertyEditor constructor arguments without passing them anywhere.
		/// </summary>
		public WebStringPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use TextBoxPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public abstract class WebTextBoxPropertyEditor {
		/// <summary>
		/// Abstract like the drop-down type above, and its constructor likewise ignores both
		/// arguments.
		/// </summary>
		public WebTextBoxPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use TimeSpanPropertyEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebTimeSpanPropertyEditor {
		public WebTimeSpanPropertyEditor(Type objectType, DictionaryNode info) { }
	}
	/// <exclude/>
	[Obsolete("Use GridListEditor instead", true)]
	[System.ComponentModel.Browsable(false)]
	public class WebListEditor {
		/// <summary>
		/// Unlike the property editor types here, this constructor takes only the DictionaryNode.
		/// </summary>
		public WebListEditor(DictionaryNode info) { }
	}
}
