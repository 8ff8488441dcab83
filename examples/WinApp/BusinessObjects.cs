/*
 * Persistent Department and Contact classes joined one-to-many through the "Department-Contacts"
 * association, which is named on both ends. Each setter goes through SetPropertyValue, which
 * stores the value and reports the change to the session.
 */
using System;
using DevExpress.Persistent.Base;
using DevExpress.Xpo;

namespace WinApp.BusinessObjects {
	public enum ContactKind { Person, Company }
	[DefaultClassOptions]
	public class Department : XPObject {
		private string title;
		public Department(Session session) : base(session) { }
		public string Title {
			get { return title; }
			set { SetPropertyValue("Title", ref title, value); }
		}
		/// <summary>
		/// The collection end of the association; its name must match the one on
		/// Contact.Department.
		/// </summary>
		[Association("Department-Contacts")]
		public XPCollection<Contact> Contacts {
			// The collection is taken by the property's name, so the string must follow any
			// rename.
			get { return GetCollection<Contact>("Contacts"); }
		}
	}
	[DefaultClassOptions]
	public class Contact : XPObject {
		private string name;
		private DateTime birthday;
		private int rank;
		private bool active;
		private ContactKind kind;
		private Department department;
		public Contact(Session session) : base(session) { }
		public string Name {
			get { return name; }
			set { SetPropertyValue("Name", ref name, value); }
		}
		public DateTime Birthday {
			get { return birthday; }
			set { SetPropertyValue("Birthday", ref birthday, value); }
		}
		public int Rank {
			get { return rank; }
			set { SetPropertyValue("Rank", ref rank, value); }
		}
		public bool Active {
			get { return active; }
			set { SetPropertyValue("Active", ref active, value); }
		}
		public ContactKind Kind {
			get { return kind; }
			set { SetPropertyValue("Kind", ref kind, value); }
		}
		/// <summary>
		/// The reference end of the association. Setting it places the contact in that department's
		/// Contacts collection.
		/// </summary>
		[Association("Department-Contacts")]
		public Department Department {
			get { return department; }
			set { SetPropertyValue("Department", ref department, value); }
		}
	}
}
