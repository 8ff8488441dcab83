using System;
using System.IO;
using Microsoft.Win32;

namespace Tools.Tests {
	// Mono keeps the registry in files: MONO_REGISTRY_PATH moves HKEY_LOCAL_MACHINE into a
	// private folder, so the tests never touch the machine's own store. Mono reads the variable
	// once, before the first registry access, so every test of this assembly shares one folder.
	public static class TestRegistry {
		public static readonly string Root;
		static TestRegistry() {
			Root = Path.Combine(Path.GetTempPath(), "tools-tests-registry-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Root);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Root);
		}
		public static RegistryKey LocalMachine(string path) {
			return Registry.LocalMachine.CreateSubKey(path);
		}
	}
}
