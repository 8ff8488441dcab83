/*
 * Holds one BaseEdit, fixed at construction.
 */
using DevExpress.AgEditors;

namespace DevExpress.AgEditors.Utils {
  public class EditDataContext {
    public EditDataContext(BaseEdit edit) {
      Edit = edit; 
    }
    public BaseEdit Edit { get; private set; }
  }
}
