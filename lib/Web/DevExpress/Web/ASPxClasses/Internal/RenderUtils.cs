using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;

namespace DevExpress.Web.ASPxClasses.Internal {
	/// <summary>
	/// Rendering helpers that depend on the current request.
	/// </summary>
	public static partial class RenderUtils {
		static readonly Regex ieVersion = new Regex(@"MSIE (\d+)", RegexOptions.CultureInvariant);
		/// <summary>
		/// True when the current request comes from Internet Explorer 6 or older (its user agent
		/// says "MSIE n" with n below 7); false outside a request.
		/// </summary>
		public static bool IsIEVersionLessThan7 {
			get {
				HttpContext context = HttpContext.Current;
				if (context == null || context.Request.UserAgent == null)
					return false;
				Match match = ieVersion.Match(context.Request.UserAgent);
				return match.Success && Int32.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) < 7;
			}
		}
	}
}
