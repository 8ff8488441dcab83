using System;
using System.Collections.Generic;

namespace DevExpress.XtraSpellChecker.Native {
	/// <summary>
	/// Reads and writes the text of one control for the spell checker.
	/// </summary>
	public interface ISpellCheckTextController {
		string Text { get; set; }
	}
	/// <summary>
	/// Which text controller class serves which control class. A controller class has a public
	/// constructor taking the control; a control class without its own registration uses the one
	/// of its nearest registered base class.
	/// </summary>
	public class SpellCheckTextControllersManager {
		static readonly SpellCheckTextControllersManager defaultManager = new SpellCheckTextControllersManager();
		public static SpellCheckTextControllersManager Default { get { return defaultManager; } }
		readonly Dictionary<Type, Type> controllerTypes = new Dictionary<Type, Type>();
		public void RegisterClass(Type controlType, Type controllerType) {
			if(!typeof(ISpellCheckTextController).IsAssignableFrom(controllerType))
				throw new ArgumentException(controllerType.FullName + " is no ISpellCheckTextController");
			controllerTypes[controlType] = controllerType;
		}
		public ISpellCheckTextController CreateController(object control) {
			for(Type type = control.GetType(); type != null; type = type.BaseType) {
				Type controllerType;
				if(controllerTypes.TryGetValue(type, out controllerType))
					return (ISpellCheckTextController)Activator.CreateInstance(controllerType, control);
			}
			return null;
		}
	}
}
