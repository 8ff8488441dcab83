using System.Windows;
using System.ComponentModel;


namespace System.ComponentModel {

    /*
     * EventHandlerList implements a sparse list of delegates.  It is
     * a simple abstraction that allows widespread use of many
     * many events without having to pay the RAM cost of a field for
     * each of them.  This is useful only because these events are
     * infrequently used.
     */
    public sealed class EventHandlerList : IDisposable {
	
	private ListEntry head;

        public EventHandlerList() { }
    
        /// <summary>
        /// Setting replaces the whole delegate for the key. Setting null keeps the entry, now with
        /// a null handler.
        /// </summary>
        public Delegate this[object key] {
            get {
		ListEntry found = null;

                found = Find(key);
                if (found != null) return found.handler;
                return null;
            }
	    set {
		ListEntry found = Find(key);
                if (found != null) {
                    found.handler = value;
                }
                else {
                    // New keys are put at the head of the list, so Find checks the newest entries
                    // first.
                    head = new ListEntry(key, value, head);
                }
            }
        }

	public void AddHandler(object key, Delegate value) {
	    ListEntry found = Find(key);
	    if (found != null)
		found.handler = Delegate.Combine(found.handler, value);
	    else
		head = new ListEntry(key, value, head);
        }

	/// <summary>
	/// Merges by key, combining with handlers already present. A null list throws
	/// NullReferenceException.
	/// </summary>
	public void AddHandlers(EventHandlerList listToAddFrom) {
            ListEntry currentListEntry = listToAddFrom.head;

            while (currentListEntry != null) {
                    AddHandler(currentListEntry.key, 
                               currentListEntry.handler);
                    currentListEntry = currentListEntry.next;
            }
        }

	public void Dispose() {
            head = null;
        }

	/// <summary>
	/// Delegate.Remove may leave a null handler, but the entry is never unlinked.
	/// </summary>
	public void RemoveHandler(object key, Delegate value) {
	    ListEntry found = Find(key);
	    if (found != null)
		found.handler = Delegate.Remove(found.handler, value);
	}

	/// <summary>
	/// Linear search. Keys match by reference (object ==), not Equals, so lookups must pass the
	/// same key instance.
	/// </summary>
	private ListEntry Find(object key) {
	    ListEntry found = head;
	    while (found != null) {
                if (found.key == key) break;
                found = found.next;
            }
            return found;
        }

	private sealed class ListEntry {
	    internal ListEntry next;
	    internal object key;
	    internal Delegate handler;
	    
	    public ListEntry(object key, Delegate handler, ListEntry next) {
		this.next = next;		
		this.key = key;
		this.handler = handler;
	    }
	}
    }
}
