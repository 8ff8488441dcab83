using System;
using DevExpress.Data.Filtering;

namespace DevExpress.ExpressApp.Filtering {
	// A criteria text of the model, parsed for the objects of a type.
	public class LocalizedCriteriaWrapper {
		private readonly Type objectType;
		private readonly string criteria;
		private CriteriaOperator criteriaOperator;
		public LocalizedCriteriaWrapper(Type objectType, string criteria) {
			this.objectType = objectType;
			this.criteria = criteria;
			criteriaOperator = string.IsNullOrEmpty(criteria) ? null : CriteriaOperator.Parse(criteria);
		}
		public Type ObjectType {
			get { return objectType; }
		}
		public CriteriaOperator CriteriaOperator {
			get { return criteriaOperator; }
		}
		// Parses the text again, so parameters take their current values.
		public void UpdateParametersValues() {
			criteriaOperator = string.IsNullOrEmpty(criteria) ? null : CriteriaOperator.Parse(criteria);
		}
	}
}
