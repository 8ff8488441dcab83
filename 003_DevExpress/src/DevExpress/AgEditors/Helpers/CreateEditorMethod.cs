/*
 * Declares a parameterless factory delegate that returns a new BaseEdit editor instance.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.AgEditors;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
namespace DevExpress.AgEditors.Helpers {
    public delegate BaseEdit CreateEditorMethod();
}
