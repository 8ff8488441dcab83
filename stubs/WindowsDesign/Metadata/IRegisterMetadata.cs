// Stand-in for Microsoft.Windows.Design.Metadata.IRegisterMetadata of the WPF designer: the designer
// calls Register on each implementation it finds in a control library's design assembly.
namespace Microsoft.Windows.Design.Metadata {
	public interface IRegisterMetadata {
		void Register();
	}
}
