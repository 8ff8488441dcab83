// Stand-in for Microsoft.Windows.Design.Model.DefaultInitializer of the WPF designer: sets the starting
// values of a control the user drops from the toolbox.
namespace Microsoft.Windows.Design.Model {
	public abstract class DefaultInitializer {
		public virtual void InitializeDefaults(ModelItem item) {
		}
	}
}
