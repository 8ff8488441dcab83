using System;

namespace DevExpress.Utils {
	public interface ISupportObjectChanged {
		event EventHandler Changed;
	}
	public interface IAssignableCollection {
		void Assign(IAssignableCollection source);
	}
	/// <summary>
	/// How a collection keeps an item from being added twice: not at all, by a linear search, or
	/// by a hash set kept beside the list.
	/// </summary>
	public enum DXCollectionUniquenessProviderType {
		None,
		MinimizeMemoryUsage,
		MaximizePerformance
	}
}
