/*
 * Tracks a session's active operations as bit flags in its _StateStack field and guards entry into
 * each new one. ThrowIfCantEnter picks, for each new state, a mask of states that may not already
 * be active, always adding the new state itself so that none is re-entered. Enter checks and then
 * sets the bit, Leave clears bits without any check, and IsInAnyOf tests for overlap. Because this
 * is a bit set, leaving restores nothing about order, and leaving an inactive state changes
 * nothing.
 */
using System;
using DevExpress.Xpo;

namespace DevExpress.Xpo.Helpers {
	public static class SessionStateStack {
		public static void ThrowIfCantEnter(Session session, SessionState newState) {
			SessionState prohibitedState;
			switch (newState) {
				case SessionState.BeginTransaction:
				case SessionState.CommitTransactionNonReenterant:
				case SessionState.RollbackTransaction:
				case SessionState.LoadingObjectsIntoNestedUow:
				case SessionState.ReceivingObjectsFromNestedUow:
					prohibitedState = SessionState.ProhibitedGeneric;
					break;
				case SessionState.GetObjectsNonReenterant:
				case SessionState.CancelEdit:
					prohibitedState = SessionState.ProhibitedForGetObjects;
					break;
				case SessionState.CommitChangesToDataLayer:
				case SessionState.CreateObjectLoadingEnforcer:
				case SessionState.OptimistickLockFieldsProcessing:
				case SessionState.ApplyIdentities:
					// With the later OR, this forbids only re-entering the same state.
					prohibitedState = newState;
					break;
				case SessionState.SessionObjectsToSaveOrDeleteChanging:
					prohibitedState = SessionState.ProhibitedSessionObjectsToSaveOrDeleteChanging;
					break;
				default:
					// Any value not listed here is rejected before the stack is checked.
					throw new ArgumentException("Unexpected state " + newState.ToString(), "newState");
			}
			prohibitedState |= newState;
			// Example: with BeginTransaction active, entering it again overlaps the mask
			// ProhibitedGeneric OR BeginTransaction and throws.
			if ((session._StateStack & prohibitedState) != 0) {
				string exceptionText = string.Format("Entering the '{0}' state from the '{1}' state is prohibited. The current state is '{2}'.", 
					newState, session._StateStack & prohibitedState, session._StateStack);
				// The extra hint is added only for GetObjectsNonReenterant, and loading states are
				// checked before saving states.
				if (newState == SessionState.GetObjectsNonReenterant) {
					if (SessionStateStack.IsInAnyOf(session, SessionState.LoadingStates)) {
						exceptionText += " Most probably, you are trying to initiate an object loading operation while the previous object loading operation isn't yet completed. " +
							"Please postpone your operation until the Session.ObjectsLoaded or IXPObject.OnLoaded event is fired (while Session.IsObjectsLoading is true).";
					} else if (SessionStateStack.IsInAnyOf(session, SessionState.SavingStates)) {
						exceptionText += " Most probably, you are trying to initiate an object loading operation while the previous object saving operation isn't yet completed. " +
							"Please postpone your operation until the Session.ObjectsSaved or IXPObject.OnSaved event is fired (while Session.IsObjectsSaving is true).";
					}
				}
				throw new InvalidOperationException(exceptionText);
			}
		}
		public static void Enter(Session session, SessionState newState) {
			ThrowIfCantEnter(session, newState);
			session._StateStack |= newState;
		}
		public static void Leave(Session session, SessionState state) {
			session._StateStack = session._StateStack & ~state;
		}
		public static bool IsInAnyOf(Session session, SessionState states) {
			return (session._StateStack & states) != 0;
		}
	}
}
