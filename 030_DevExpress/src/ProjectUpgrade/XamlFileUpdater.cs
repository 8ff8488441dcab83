/*
 * Rewrites the assembly name inside each quoted xaml attribute value. It tries the namespace form
 * first and the pack path form second. A value with no match, or with a name the helper does not
 * treat as upgradable, is returned unchanged.
 */
using System;
using System.Text.RegularExpressions;

namespace DevExpress.ProjectUpgrade {
	/// <summary>
	/// Renames the suite's assemblies in xaml attribute values: "clr-namespace:X;assembly=A" and
	/// pack paths "/A;component/...".
	/// </summary>
	public class XamlFileUpdater : RegExFileUpdater {
		protected override string[] GetRegExStrings() {
			return new string[] { "=\\s*\"(?<Value>[^\"]*)\"" };
		}
		protected override string MatchPatcher(Match match) {
			string value = match.Groups["Value"].Value;
			Match assembly = Regex.Match(value, RegExConst.RegExXamlAssembly);
			if(!assembly.Success)
				assembly = Regex.Match(value, RegExConst.RegExSourceAssemblyXaml);
			if(!assembly.Success)
				return match.Value;
			string name = assembly.Groups["AssemblyName"].Value.Trim();
			if(!FileUpdaterHelper.IsUpgradable(name))
				return match.Value;
			Group group = assembly.Groups["AssemblyName"];
			// The name is cut out by the group's index and length, so the text around it, such as
			// the "assembly=" prefix, is kept as written.
			string newValue = value.Substring(0, group.Index) + FileUpdaterHelper.GetValidAssemblyName(name) + value.Substring(group.Index + group.Length);
			return match.Value.Replace(value, newValue);
		}
		public override string[] ProcessedExtensions {
			get { return new string[] { "xaml" }; }
		}
	}
}
