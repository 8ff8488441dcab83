/*
 * Two inheritance-mapping choices: parent table or own table.
 */
namespace DevExpress.Xpo {
	public enum MapInheritanceType {
		ParentTable,
		OwnTable
	}
}
