/*
 * Keyboard handler service for the grid that wraps the supplied handler and provides no context
 * object: CreateContext returns null.
 */
using DevExpress.Utils.KeyboardHandler;
using DevExpress.Services;
using DevExpress.Services.Implementation;
namespace DevExpress.AgDataGrid {
    public class AgDataGridKeyboardHandlerService : KeyboardHandlerService {
        public AgDataGridKeyboardHandlerService(KeyboardHandler handler)
            : base(handler) {
        }
        public override object CreateContext() {
            return null;
        }
    }
}
