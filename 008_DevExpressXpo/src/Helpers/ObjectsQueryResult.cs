/*
 * Carries an array of collections in a settable property; the constructor stores the given array
 * reference as it is.
 */
using System.Collections.Generic;
using System.Collections;

namespace DevExpress.Xpo.Helpers {
    public class ObjectsQueryResult {
        private ICollection[] results;

        public ICollection[] Results {
            get { return results; }
            set { results = value; }
        }

        public ObjectsQueryResult(ICollection[] results) {
            this.results = results;
        }
    }
}
