/*
 * Persistent classes for the web example. Department links to many Contact objects through the
 * "Department-Contacts" association, and it also holds a separate Head reference. ContactFilter
 * stores a name and a criteria string whose editor is built over Contact through the
 * non-persistent DataType property. Every setter goes through SetPropertyValue, which stores the
 * value and reports the change to the session.
 */
using System;
using DevExpress.Persistent.Base;
using DevExpress.Xpo;

namespace WebApp.BusinessObjects {
	/// <summary>
	/// Person is 0 and Company is 1, the values a filter on Kind compares.
	/// </summary>
	public enum ContactKind { Person, Company }
	[DefaultClassOptions, NavigationItem("Directory")]
	public class Department : XPObject {
		private string title;
		private int office;
		/// <summary>
		/// Head is a plain reference that nothing in this class ties to the Contacts collection, so
		/// the head need not be a member of the department.
		/// </summary>
		private Contact head;
		public Department(Session session) : base(session) { }
		public Contact Head {
			get { return head; }
			set { SetPropertyValue("Head", ref head, value); }
		}
		public string Title {
			get { return title; }
			set { SetPropertyValue("Title", ref title, value); }
		}
		public int Office {
			get { return office; }
			set { SetPropertyValue("Office", ref office, value); }
		}
		/// <summary>
		/// The association name must match the one on Contact.Department for the two ends to pair.
		/// </summary>
		[Association("Department-Contacts")]
		public XPCollection<Contact> Contacts {
			// The collection is taken by the property's name, so the string must stay "Contacts"
			// if the property is renamed.
			get { return GetCollection<Contact>("Contacts"); }
		}
	}
	[DefaultClassOptions, NavigationItem("Directory")]
	public class Contact : XPObject {
		private string name;
		private DateTime birthday;
		private int rank;
		private decimal salary;
		private TimeSpan workTime;
		private bool active;
		private ContactKind kind;
		private string password;
		private byte[] notes;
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
		public decimal Salary {
			get { return salary; }
			set { SetPropertyValue("Salary", ref salary, value); }
		}
		public TimeSpan WorkTime {
			get { return workTime; }
			set { SetPropertyValue("WorkTime", ref workTime, value); }
		}
		public bool Active {
			get { return active; }
			set { SetPropertyValue("Active", ref active, value); }
		}
		public ContactKind Kind {
			get { return kind; }
			set { SetPropertyValue("Kind", ref kind, value); }
		}
		public string Password {
			get { return password; }
			set { SetPropertyValue("Password", ref password, value); }
		}
		public byte[] Notes {
			get { return notes; }
			set { SetPropertyValue("Notes", ref notes, value); }
		}
		[Association("Department-Contacts")]
		public Department Department {
			get { return department; }
			set { SetPropertyValue("Department", ref department, value); }
		}
	}
	// A saved filter of the contacts, edited with the criteria editor.
	[DefaultClassOptions, NavigationItem("Directory")]
	public class ContactFilter : XPObject {
		private string name;
		private string criteria;
		public ContactFilter(Session session) : base(session) { }
		public string Name {
			get { return name; }
			set { SetPropertyValue("Name", ref name, value); }
		}
		/// <summary>
		/// NonPersistent keeps the property out of storage, and Browsable(false) hides it from
		/// editors.
		/// </summary>
		[NonPersistent, System.ComponentModel.Browsable(false)]
		public Type DataType {
			get { return typeof(Contact); }
		}
		/// <summary>
		/// Names DataType as the member giving the criteria's object type, so the criteria editor
		/// offers Contact's properties.
		/// </summary>
		[DevExpress.ExpressApp.Editors.CriteriaObjectTypeMember("DataType")]
		public string Criteria {
			get { return criteria; }
			set { SetPropertyValue("Criteria", ref criteria, value); }
		}
	}
}
