/*
 * Event plumbing for object and session notifications: change reasons, handler delegates and
 * argument classes. The argument classes take their values only through constructors and expose
 * them read-only, so handlers can inspect but not replace the object, collection or session. A
 * ClassInfoEventHandler delegate is also placed in the metadata namespace.
 */
using System;
using System.Collections;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo {
	public enum ObjectChangeReason { PropertyChanged, Reset, Delete, EndEdit, CancelEdit, BeginEdit, BeforePropertyDescriptorChangeWithinBeginEdit }
	public delegate void ObjectChangeEventHandler(object sender, ObjectChangeEventArgs e);
	public delegate void ObjectManipulationEventHandler(object sender, ObjectManipulationEventArgs e);
	public class ObjectManipulationEventArgs: EventArgs {
		readonly object theObject;
		readonly Session session;
		public object Object {
			get { return theObject; }
		}
		public Session Session {
			get { return session; }
		}
		/// <summary>
		/// This constructor leaves the session field unset, so Session returns null.
		/// </summary>
		public ObjectManipulationEventArgs(object theObject) {
			this.theObject = theObject;
		}
		public ObjectManipulationEventArgs(Session session, object theObject) {
			this.theObject = theObject;
			this.session = session;
		}
	}
	public delegate void ObjectsManipulationEventHandler(object sender, ObjectsManipulationEventArgs e);
	public class ObjectsManipulationEventArgs: EventArgs {
		readonly ICollection objects;
		readonly Session session;
		public ICollection Objects {
			get { return objects; }
		}
		public Session Session {
			get { return session; }
		}
		/// <summary>
		/// The collection reference is stored as passed, not copied.
		/// </summary>
		public ObjectsManipulationEventArgs(Session session, ICollection objects) {
			this.session = session;
			this.objects = objects;
		}
	}
	public delegate void SessionManipulationEventHandler(object sender, SessionManipulationEventArgs e);
	public class SessionManipulationEventArgs: EventArgs {
		/// <summary>
		/// The field is not readonly, but only the constructor assigns it.
		/// </summary>
		Session session;
		public Session Session {
			get { return session; }
		}
		public SessionManipulationEventArgs(Session session) {
			this.session = session;
		}
	}
}
namespace DevExpress.Xpo.Metadata {
	public delegate void ClassInfoEventHandler(object sender, ClassInfoEventArgs e);
}
