using System;
using System.Collections.Generic;

namespace DevExpress.ExpressApp.Localization {
	// The texts of one group of messages, by name.
	public abstract class XafResourceLocalizer {
		public abstract string GetLocalizedString(string name);
		public virtual void Activate() { }
	}
	// Exception messages of one id enumeration, from the localizer of the type argument.
	public class ExceptionLocalizerTemplate<TLocalizer, TId> where TLocalizer : XafResourceLocalizer, new() {
		private static TLocalizer instance;
		public static TLocalizer Instance {
			get {
				if(instance == null) {
					instance = new TLocalizer();
				}
				return instance;
			}
			set { instance = value; }
		}
		public static string GetExceptionMessage(TId exceptionId, params object[] args) {
			string template = Instance.GetLocalizedString(exceptionId.ToString());
			return args != null && args.Length > 0 ? string.Format(template, args) : template;
		}
	}
	public enum ExceptionId { ViewNodeIsNull }
	public class SystemExceptionResourceLocalizer : XafResourceLocalizer {
		private static readonly Dictionary<string, string> texts = new Dictionary<string, string>();
		static SystemExceptionResourceLocalizer() {
			texts[ExceptionId.ViewNodeIsNull.ToString()] = "The '{0}' view is not found in the application model";
		}
		public override string GetLocalizedString(string name) {
			string result;
			return texts.TryGetValue(name, out result) ? result : name;
		}
	}
}
