/*
 * Selects for save-context validation only objects neither marked deleted nor queued for deletion,
 * the complement of the delete selector.
 */
using DevExpress.Xpo;
using DevExpress.Persistent.Validation;

namespace DevExpress.ExpressApp.Validation {
    public class SaveContextTargetObjectSelector : ValidationTargetObjectSelector {
        protected override bool NeedToValidateObject(Session session, object targetObject) {
            return !session.IsObjectMarkedDeleted(targetObject) && !session.IsObjectToDelete(targetObject);
        }
    }
}
