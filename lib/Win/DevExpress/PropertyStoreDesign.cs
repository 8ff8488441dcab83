using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace DevExpress
{
	/// <summary>
	/// Settings of a design-time tool, kept as string values under one key of HKEY_CURRENT_USER.
	/// Restore reads the key into memory, the Restore*Property calls read from there, AddProperty
	/// sets a value in memory and Store writes all values back.
	/// </summary>
	public class PropertyStoreDesign
	{
		private string registryPath;
		private Dictionary<string, object> properties = new Dictionary<string, object>();

		public PropertyStoreDesign(string registryPath)
		{
			this.registryPath = registryPath;
		}
		public void Restore()
		{
			properties.Clear();
			using(RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath, false))
			{
				if(key == null)
					return;
				foreach(string name in key.GetValueNames())
					properties[name] = key.GetValue(name);
			}
		}
		public object RestoreProperty(string name, object defaultValue)
		{
			object value;
			return properties.TryGetValue(name, out value) && value != null ? value : defaultValue;
		}
		public bool RestoreBoolProperty(string name, bool defaultValue)
		{
			bool value;
			return bool.TryParse(RestoreProperty(name, defaultValue).ToString(), out value) ? value : defaultValue;
		}
		public void AddProperty(string name, object value)
		{
			properties[name] = value;
		}
		public void Store()
		{
			using(RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath))
			{
				foreach(KeyValuePair<string, object> property in properties)
					key.SetValue(property.Key, property.Value == null ? String.Empty : property.Value.ToString());
			}
		}
	}
}
