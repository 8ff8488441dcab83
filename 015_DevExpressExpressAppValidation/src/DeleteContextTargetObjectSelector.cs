/*
 * Selects for delete-context validation only objects the session has marked deleted or queued for
 * deletion.
 */
using DevExpress.Xpo;
using DevExpress.Persistent.Validation;

namespace DevExpress.ExpressApp.Validation {
    public class DeleteContextTargetObjectSelector : ValidationTargetObjectSelector {
        protected override bool NeedToValidateObject(Session session, object targetObject) {
            return session.IsObjectMarkedDeleted(targetObject) || session.IsObjectToDelete(targetObject);
        }
    }
}
