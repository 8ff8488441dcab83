/*
 * Two-member enumeration for picking a GUID generation mode; holds no logic.
 */
namespace DevExpress.Xpo {
	public enum GuidGenerationMode { FrameworkDefault, UuidCreateSequential }
}
