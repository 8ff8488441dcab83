/*
 * Declares the handler delegates for the events that test for an activating key and then process
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraEditors;

namespace DevExpress.AgEditors.Settings {
    public delegate void GetIsActivatingKeyEventHandler(object sender, GetIsActivatingKeyEventArgs e);
    public delegate void ProcessActivatingKeyEventHandler(object sender, ProcessActivatingKeyEventArgs e);
}
