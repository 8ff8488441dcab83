/*
 * Carries the HttpContext of the request that failed alongside the message and optional inner
 * exception, exposing it read-only; both constructors store the given context, null included.
 */
using System;
using System.Web;
using System.Web.Hosting;
using DevExpress.Xpo.DB;
using DevExpress.ExpressApp.Web.Utils;
using DevExpress.ExpressApp.Utils;

namespace DevExpress.ExpressApp.Web.TestScripts {
    public class ScriptFileCreatingException : Exception {
        private HttpContext httpContext;
        public HttpContext HttpContext {
            get { return httpContext; }
        }
        public ScriptFileCreatingException(HttpContext httpContext, string message)
            : base(message) { 
            this.httpContext = httpContext;
        }
        public ScriptFileCreatingException(HttpContext httpContext, string message, Exception innerException)
            : base(message, innerException) { 
            this.httpContext = httpContext;
        }
    }
}
