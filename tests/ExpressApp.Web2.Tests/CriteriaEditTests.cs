/*
 * Checks two criteria paths: client callbacks that change a value in ASPxCriteriaEdit's filter on
 * a Rank spin column, and XafObjectToIdCriteriaProcessor putting a persistent object's key in
 * place of the object inside a criteria operator.
 */
using System.Web.UI;
using DevExpress.Data.Filtering;
using DevExpress.ExpressApp;
using DevExpress.ExpressApp.DC;
using DevExpress.ExpressApp.Web;
using DevExpress.ExpressApp.Web.Editors.ASPx;
using DevExpress.Web.ASPxEditors;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Xunit;

namespace ExpressApp.Web2.Tests {
	// The criteria editor's values typed on the client, and an object in criteria replaced by its key.
	public class CriteriaEditTests {
		[Fact]
		public void ValuesTypedAsParametersOrConvertedOutOfRangeDropped() {
			ASPxCriteriaEdit edit = new ASPxCriteriaEdit();
			FilterControlSpinEditColumn rank = new FilterControlSpinEditColumn();
			rank.PropertyName = "Rank";
			edit.Columns.Add(rank);
			int changes = 0;
			edit.FilterExpressionChanged += delegate { changes++; };
			edit.FilterExpression = "[Rank] = 1";
			ICallbackEventHandler callback = edit;
			// A value starting with @ is kept as a quoted string and is not converted to a number.
			callback.RaiseCallbackEvent("ChangeValue|0|0|@CurrentRank");
			Assert.Equal("[Rank] = '@CurrentRank'", edit.FilterExpression);
			callback.RaiseCallbackEvent("ChangeValue|0|0|5");
			// On the spin column, 5 becomes a decimal, written as 5m.
			Assert.Equal("[Rank] = 5m", edit.FilterExpression);
			callback.RaiseCallbackEvent("ChangeValue|0|1|7");
			// The value aimed at operand index 1 is out of range for this expression, so it is
			// dropped and 5m stays.
			Assert.Equal("[Rank] = 5m", edit.FilterExpression);
			Assert.Equal(3, changes);
		}
		[Fact]
		public void ObjectInCriteriaBecomesItsKey() {
			// The object space works over an in-memory XPO store. Committing stores the user
			// before its Oid is compared.
			ObjectSpace objectSpace = new ObjectSpace(new UnitOfWork(new SimpleDataLayer(new InMemoryDataStore())), XafTypesInfo.Instance);
			TestUser user = objectSpace.CreateObject<TestUser>();
			objectSpace.CommitChanges();
			CriteriaOperator criteria = new BinaryOperator("Owner", user);
			// The processor changes the criteria in place, so the same operator now prints the Oid
			// where the object was.
			new XafObjectToIdCriteriaProcessor(objectSpace).ProcessCriteria(criteria);
			Assert.Equal("[Owner] = " + user.Oid, criteria.ToString());
		}
	}
}
