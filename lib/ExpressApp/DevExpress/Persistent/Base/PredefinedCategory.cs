/*
 * Lists the predefined category names that actions can be grouped under.
 */
using System;

namespace DevExpress.Persistent.Base {
	public enum PredefinedCategory {
		Unspecified, Edit, RecordEdit, View, Export, Reports, Search, Filters, Tools, ObjectsCreation,
		RecordsNavigation, Options, Save, Close, Exit, Menu, OpenObject, Print, PopupActions, Diagnostic,
		Appearance, Export2, Help, Link, Unlink, FullTextSearch, Filter, Undo
	}
}
