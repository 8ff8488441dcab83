/*
 * Checks that a stored settings text that is not well-formed XML loads as null diffs, with
 * ResponseCapture supplying the session the storage uses.
 */
using System.Web;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.Web;
using Xunit;

namespace ExpressApp.Web2.Tests {
	// Per-user settings kept in the session.
	public class UserSettingsTests {
		[Fact]
		public void UnreadableDiffsLoadAsNone() {
			using(new ResponseCapture()) {
				SessionAndCookiesKeyValueStorage.Instance.Save("Broken_Settings", "<ListView><Columns>");
				Assert.Null(new WebControlUserDiffsStore().LoadDiffs("Broken_Settings"));
			}
		}
	}
}
