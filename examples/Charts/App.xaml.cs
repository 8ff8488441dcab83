using System.Windows;

namespace ChartsExample {
	public partial class App : Application {
	}
}
