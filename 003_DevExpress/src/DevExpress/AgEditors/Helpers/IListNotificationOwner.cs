/*
 * Declares a callback through which a list owner receives ListChangedEventArgs notifications.
 */
using System.ComponentModel;
namespace DevExpress.AgEditors.Helpers {
    public interface IListNotificationOwner {
        void OnCollectionChanged(ListChangedEventArgs e);
    }
}
