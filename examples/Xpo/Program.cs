/*
 * Runs three sessions over one SimpleDataLayer wrapping an InMemoryDataStore, so objects committed
 * in one session are read by the next while the program runs. The first unit of work saves Ann
 * with orders of 120 and 35, and Bob with an order of 60. The second queries the orders and
 * deletes Ann. A plain Session then lists what is left.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace XpoExample {
	public class Customer : XPObject {
		public Customer(Session session) : base(session) { }
		string name;
		public string Name {
			get { return name; }
			set { SetPropertyValue("Name", ref name, value); }
		}
		/// <summary>
		/// Aggregated makes the orders part of their customer, so deleting Ann below also deletes
		/// her two orders.
		/// </summary>
		[Association("Customer-Orders"), Aggregated]
		public XPCollection<Order> Orders { get { return GetCollection<Order>("Orders"); } }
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
	/// <summary>
	/// Maps two related classes to an in-memory data store, saves, queries and deletes them, and
	/// prints what it reads back.
	/// </summary>
	static class Program {
		static void Main() {
			IDataLayer layer = new SimpleDataLayer(new InMemoryDataStore());
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				Customer ann = new Customer(uow) { Name = "Ann" };
				// Adding to the collection sets each Order's Customer through the association.
				ann.Orders.Add(new Order(uow) { Amount = 120 });
				ann.Orders.Add(new Order(uow) { Amount = 35 });
				// Setting Customer from the Order side puts this order into Bob's Orders; it is
				// not kept in a variable, but CommitChanges still saves it because it was created
				// in this unit of work.
				new Order(uow) { Amount = 60, Customer = new Customer(uow) { Name = "Bob" } };
				uow.CommitChanges();
				Console.WriteLine("Saved Ann with key {0}, her orders with keys {1} and {2}", ann.Oid, ann.Orders[0].Oid, ann.Orders[1].Oid);
			}
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				CriteriaOperator criteria = CriteriaOperator.Parse("[Amount] > 50");
				Console.WriteLine("Orders where " + criteria + ", by amount:");
				// Of the amounts 120, 35 and 60, only 60 and 120 pass the criteria, so Bob's order
				// prints first, then Ann's.
				foreach(Order order in new XPCollection<Order>(uow, criteria, new SortProperty("Amount", SortingDirection.Ascending)))
					Console.WriteLine("  {0} {1} for {2}", order.Oid, order.Amount, order.Customer.Name);
				Customer ann = uow.FindObject<Customer>(new BinaryOperator("Name", "Ann"));
				// Ann has her two orders here.
				Console.WriteLine("Ann has {0} orders; deleting Ann", ann.Orders.Count);
				uow.Delete(ann);
				uow.CommitChanges();
			}
			using(Session session = new Session(layer)) {
				Console.WriteLine("Customers left:");
				foreach(Customer customer in new XPCollection<Customer>(session))
					Console.WriteLine("  {0} with {1} orders", customer.Name, customer.Orders.Count);
				// Only Bob remains, with one order, so one order is counted.
				Console.WriteLine("Orders left: {0}", new XPCollection<Order>(session).Count);
			}
		}
	}
}
