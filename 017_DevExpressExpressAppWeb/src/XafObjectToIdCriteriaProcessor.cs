/*
 * Walks a criteria tree and, in place, replaces each operand value that the object space maps to a
 * key with that key.
 */
using System.Web.UI;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.ExpressApp.Web {
	public class XafObjectToIdCriteriaProcessor : CriteriaToBasicStyleParameterlessProcessor {
		private ObjectSpace objectSpace;
		public XafObjectToIdCriteriaProcessor(ObjectSpace objectSpace) {
			this.objectSpace = objectSpace;
		}
		public override object Visit(OperandValue operand) {
			object key = objectSpace.GetKeyValue(operand.Value);
			// When GetKeyValue returns null, the operand keeps its original value.
			if(key != null) {
				operand.Value = key;
			}
			return base.Visit(operand);
		}
		public void ProcessCriteria(CriteriaOperator criteriaOperator) {
			Process(criteriaOperator);
		}
	}
}
