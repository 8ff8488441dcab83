/*
 * Contract for objects that write a file's contents into an ASP.NET HTTP response.
 */
using System.Web;

namespace DevExpress.ExpressApp.Web.Core {
    public interface IFileDownloadSource {
        void WriteOutput(HttpResponse response);

    }
}
