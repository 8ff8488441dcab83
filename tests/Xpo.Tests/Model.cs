/*
 * Defines the persistent model the ORM tests map and query. Customer has a unique 50-character
 * name, a kind, a self-referencing partner association, delayed-loaded notes and referrer, and an
 * aggregated collection of orders. VipCustomer shares its parent's table, and ReturnOrder extends
 * Order. Tag is a plain class with a generated Guid key. Setters go through SetPropertyValue or
 * SetDelayedPropertyValue so the owning session records each change.
 */
using System;
using DevExpress.Xpo;

namespace Xpo.Tests {
	public enum Kind { Retail, Wholesale }
	public class Customer : XPObject {
		public Customer(Session session) : base(session) { }
		string name;
		/// <summary>
		/// The tests expect a Name column of size 50 and exactly one index on the Customer table,
		/// which is unique.
		/// </summary>
		[Size(50), Indexed(Unique = true)]
		public string Name {
			get { return name; }
			set { SetPropertyValue("Name", ref name, value); }
		}
		Kind kind;
		public Kind Kind {
			get { return kind; }
			set { SetPropertyValue("Kind", ref kind, value); }
		}
		Customer partner;
		/// <summary>
		/// Both Partner and Partners use "Customer-Partners", so they are the reference end and the
		/// collection end of one self-association.
		/// </summary>
		[Association("Customer-Partners")]
		public Customer Partner {
			get { return partner; }
			set { SetPropertyValue("Partner", ref partner, value); }
		}
		/// <summary>
		/// Delayed members are read on first access rather than with the row, which costs one extra
		/// select.
		/// </summary>
		[Delayed]
		public string Notes {
			get { return GetDelayedPropertyValue<string>("Notes"); }
			set { SetDelayedPropertyValue("Notes", value); }
		}
		[Delayed]
		public Customer Referrer {
			get { return GetDelayedPropertyValue<Customer>("Referrer"); }
			set { SetDelayedPropertyValue("Referrer", value); }
		}
		/// <summary>
		/// Aggregated makes deleting a customer also delete its orders.
		/// </summary>
		[Association("Customer-Orders"), Aggregated]
		public XPCollection<Order> Orders { get { return GetCollection<Order>("Orders"); } }
		[Association("Customer-Partners")]
		public XPCollection<Customer> Partners { get { return GetCollection<Customer>("Partners"); } }
		Order lastOrder;
		public Order LastOrder {
			get { return lastOrder; }
			set { SetPropertyValue("LastOrder", ref lastOrder, value); }
		}
	}
	/// <summary>
	/// Level is stored as a column in Customer's table, so collecting tables for both classes
	/// yields one table.
	/// </summary>
	[MapInheritance(MapInheritanceType.ParentTable)]
	public class VipCustomer : Customer {
		public VipCustomer(Session session) : base(session) { }
		int level;
		public int Level {
			get { return level; }
			set { SetPropertyValue("Level", ref level, value); }
		}
	}
	public class Order : XPObject {
		public Order(Session session) : base(session) { }
		decimal amount;
		public decimal Amount {
			get { return amount; }
			set { SetPropertyValue("Amount", ref amount, value); }
		}
		Customer customer;
		[Association("Customer-Orders")]
		public Customer Customer {
			get { return customer; }
			set { SetPropertyValue("Customer", ref customer, value); }
		}
	}
	public class ReturnOrder : Order {
		public ReturnOrder(Session session) : base(session) { }
	}
	/// <summary>
	/// Tag does not derive from XPObject, so a session saves and deletes it through Session.Save
	/// and Session.Delete.
	/// </summary>
	[Persistent]
	public class Tag {
		[Key(true)]
		public Guid Id;
		public string Text;
	}
}
