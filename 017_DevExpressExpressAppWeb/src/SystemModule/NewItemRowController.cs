/*
 * Obsolete abstract controller whose only behavior is limiting itself to list views.
 */
using System;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.Web.SystemModule {
	[Obsolete("This controller isn't used more.")]
	public abstract class NewItemRowController : ViewController  {
		public NewItemRowController() {
			TargetViewType = ViewType.ListView;
		}
	}
}
