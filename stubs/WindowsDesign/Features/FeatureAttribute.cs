// Stand-in for Microsoft.Windows.Design.Features.FeatureAttribute of the WPF designer: attaches a feature
// provider (such as a DefaultInitializer) to a type.
using System;

namespace Microsoft.Windows.Design.Features {
	public sealed class FeatureAttribute : Attribute {
		readonly Type featureProviderType;
		public FeatureAttribute(Type featureProviderType) {
			if(featureProviderType == null)
				throw new ArgumentNullException("featureProviderType");
			this.featureProviderType = featureProviderType;
		}
		public Type FeatureProviderType { get { return featureProviderType; } }
	}
}
