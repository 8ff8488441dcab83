/*
 * Checks that Workflow extensions count as installed for a Visual Studio version only when that
 * version's registry lists the Workflow project type and also holds a Packages key for the package
 * that the project type names.
 */
using DevExpress.ExpressApp.TemplateWizard;
using Xunit;

namespace Tools.Tests {
	public class TemplateWizardTests {
		[Fact]
		public void WorkflowExtensionsNeedProjectTypeAndItsPackage() {
			const string packageGuid = "{AAAA0000-1111-2222-3333-444455556666}";
			using(var key = TestRegistry.LocalMachine(@"SOFTWARE\Microsoft\VisualStudio\9.0\Projects\{" + VSComponentsValidator.WWFProjectVB + "}"))
				key.SetValue("Package", packageGuid.ToLower());
			using(var key = TestRegistry.LocalMachine(@"SOFTWARE\Microsoft\VisualStudio\8.0\Projects\{" + VSComponentsValidator.WWFProjectCS + "}"))
				key.SetValue("Package", packageGuid);
			TestRegistry.LocalMachine(@"SOFTWARE\Microsoft\VisualStudio\9.0\Packages\" + packageGuid).Close();
			Assert.True(VSComponentsValidator.IsWWFExtensionsInstalled("9.0"));
			// Under 8.0 the project type names the package, but 8.0 has no Packages key for it.
			// Under 10.0 neither key exists, so both versions are expected to fail.
			Assert.False(VSComponentsValidator.IsWWFExtensionsInstalled("8.0"));
			Assert.False(VSComponentsValidator.IsWWFExtensionsInstalled("10.0"));
		}
	}
}
