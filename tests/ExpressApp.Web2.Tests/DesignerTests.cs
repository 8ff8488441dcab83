using DevExpress.ExpressApp.Templates;
using DevExpress.ExpressApp.Web.Templates.ActionContainers;
using Xunit;

namespace ExpressApp.Web2.Tests {
	// The action container's design-time preview, as its designer asks the helper for it (Mono's
	// System.Design has no working ControlDesigner, so the designer itself is not constructed).
	public class DesignerTests {
		[Fact]
		public void ActionContainerShowsLinksPreviewWithItsId() {
			WebActionContainer container = new WebActionContainer();
			container.ContainerId = "Tools";
			container.ContainerStyle = ActionContainerStyle.Links;
			container.ImageTextStyle = ActionItemPaintStyle.Caption;
			string html = new WebActionContainerDesignerHelper(container).GetDesignTimeHtml();
			Assert.Contains("<tr><td>Tools</td></tr>", html);
			Assert.Contains("text-decoration: underline\">Action2</td>", html);
			Assert.DoesNotContain(">img</td>", html);
		}
	}
}
