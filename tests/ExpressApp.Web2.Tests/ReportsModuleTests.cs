using DevExpress.ExpressApp.Reports.Web;
using Xunit;

namespace ExpressApp.Web2.Tests {
	public class ReportsModuleTests {
#pragma warning disable 618
		// The obsolete options are views of the current ones.
		[Fact]
		public void ObsoleteOptionsFollowCurrentOnes() {
			ReportsAspNetModule module = new ReportsAspNetModule();
			Assert.True(module.ShowReportInPreviewWindowAction);
			module.DefaultPreviewFormat = ReportOutputType.Pdf;
			Assert.False(module.ShowReportInPreviewWindowAction);
			module.ShowReportInPreviewWindowAction = false;
			Assert.Equal(ReportOutputType.Mht, module.DefaultPreviewFormat);
			module.ShowStrictOutputTypeActions = true;
			Assert.True(module.ShowFormatSpecificPreviewActions);
		}
#pragma warning restore 618
	}
}
