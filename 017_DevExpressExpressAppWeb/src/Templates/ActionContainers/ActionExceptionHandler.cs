/*
 * Reports an action's exception as the page error through ErrorHandling.SetPageError and marks it
 * handled; an exception that is already handled, including by an earlier call, is left alone.
 */
using System;
using DevExpress.ExpressApp.Actions;

namespace DevExpress.ExpressApp.Web.Templates.ActionContainers {
    public static class ActionExceptionHandler {
        public static void HandleException(HandleExceptionEventArgs e) {
            if(!e.Handled) {
                ErrorHandling.SetPageError(e.Exception);
                e.Handled = true;
            }
        }
    }
}
