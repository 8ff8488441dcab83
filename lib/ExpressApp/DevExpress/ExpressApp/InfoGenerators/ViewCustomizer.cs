using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.ExpressApp.NodeWrappers;

namespace DevExpress.ExpressApp.InfoGenerators {
	// Visits each view node of the model whose name is the wrapper type's NodeName.
	public abstract class ViewCustomizer<T> where T : NodeWrapper {
		protected abstract void OnView(T info);
		public void Customize(Dictionary model) {
			DictionaryNode views = model.RootNode.FindChildNode("Views");
			if(views == null) {
				return;
			}
			FieldInfo nodeNameField = typeof(T).GetField("NodeName", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			string nodeName = nodeNameField != null ? (string)nodeNameField.GetValue(null) : null;
			foreach(DictionaryNode view in new List<DictionaryNode>(views.ChildNodes)) {
				if(nodeName == null || view.Name == nodeName) {
					OnView((T)Activator.CreateInstance(typeof(T), view));
				}
			}
		}
	}
}
