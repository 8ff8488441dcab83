/*
 * Tests the ORM end to end against an in-memory store. The store sits behind a wrapper that counts
 * read calls, and one SimpleDataLayer is built per test-class instance. Most tests write through a
 * UnitOfWork, then read back through a fresh Session, so each assertion checks what was persisted
 * and not an in-memory copy. The AddCustomer helper seeds a committed customer with orders. The
 * read counter lets tests assert how many selects delayed loading and prefetching cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Exceptions;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using Xunit;

namespace Xpo.Tests {
	public class OrmTests {
		/// <summary>
		/// Forwards every IDataStore call to its own InMemoryDataStore and increments Selects only
		/// in SelectData, so the counter measures reads and ignores schema updates and writes.
		/// </summary>
		class CountingStore : IDataStore {
			public readonly InMemoryDataStore Store = new InMemoryDataStore();
			public int Selects;
			public AutoCreateOption AutoCreateOption { get { return Store.AutoCreateOption; } }
			public UpdateSchemaResult UpdateSchema(bool dontCreate, params DBTable[] tables) { return Store.UpdateSchema(dontCreate, tables); }
			public SelectedData SelectData(params SelectStatement[] selects) { Selects++; return Store.SelectData(selects); }
			public ModificationResult ModifyData(params ModificationStatement[] dml) { return Store.ModifyData(dml); }
		}
		readonly CountingStore counting = new CountingStore();
		readonly InMemoryDataStore store;
		readonly SimpleDataLayer layer;
		/// <summary>
		/// The layer wraps the counter, while store is the same underlying InMemoryDataStore.
		/// Queries sent straight to store skip both the counter and the layer's schema handling.
		/// xUnit builds a new instance per test, so each test starts with an empty database.
		/// </summary>
		public OrmTests() {
			store = counting.Store;
			layer = new SimpleDataLayer(counting);
		}
		/// <summary>
		/// Orders added through the Orders collection get their Customer set by the association.
		/// The returned object belongs to a disposed unit of work, so callers use only its Oid to
		/// reload it elsewhere.
		/// </summary>
		Customer AddCustomer(string name, params decimal[] amounts) {
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				Customer c = new Customer(uow) { Name = name };
				foreach(decimal amount in amounts)
					c.Orders.Add(new Order(uow) { Amount = amount });
				uow.CommitChanges();
				return c;
			}
		}
		[Fact]
		public void MapsClassesAndCreatesTablesOnFirstUse() {
			XPClassInfo ci = layer.Dictionary.GetClassInfo(typeof(Customer));
			Assert.True(ci.KeyProperty.IsIdentity);
			Assert.Equal("OID", ci.KeyProperty.MappingField);
			Assert.Equal(ci, ci.GetMember("Partner").ReferenceType);
			Assert.Equal(typeof(Order), ci.GetMember("Orders").CollectionElementType.ClassType);
			Assert.True(ci.GetMember("Notes").IsDelayed);
			Assert.True(ci.IsGCRecordObject && ci.IsTypedObject);
			DBTable table = XPDictionary.CollectTables(new[] { ci, layer.Dictionary.GetClassInfo(typeof(VipCustomer)) }).Single();
			Assert.Equal(50, table.GetColumn("Name").Size);
			Assert.NotNull(table.GetColumn("Level"));
			Assert.True(table.Indexes.Single().IsUnique);
			// No table exists until the first commit through the layer creates it, so a raw select
			// on Customer throws at this point.
			Assert.Throws<SchemaCorrectionNeededException>(() => store.SelectData(new SelectStatement("Customer")));
			AddCustomer("Ann");
			Assert.Single(store.SelectData(new SelectStatement("Customer")).ResultSet[0].Rows);
		}
		[Fact]
		public void SavesReferencedNewObjectsFirstAndWritesIdentitiesAndLocks() {
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				Order order = new Order(uow) { Amount = 5 };
				Customer customer = new Customer(uow) { Name = "Bob", Kind = Kind.Wholesale };
				order.Customer = customer;
				uow.CommitChanges();
				Assert.True(customer.Oid > 0 && order.Oid > 0);
				Assert.False(uow.IsNewObject(order));
				customer.Name = "Bobby";
				uow.CommitChanges();
			}
			using(Session session = new Session(layer)) {
				Order order = session.FindObject<Order>(CriteriaOperator.Parse("[Customer.Name] = 'Bobby'"));
				Assert.Equal(Kind.Wholesale, order.Customer.Kind);
				Assert.Equal(1, layer.Dictionary.GetClassInfo(typeof(Customer)).OptimisticLockField.GetValue(order.Customer));
			}
		}
		[Fact]
		public void BreaksReferenceCyclesWhenSaving() {
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				Customer a = new Customer(uow) { Name = "A" };
				Customer b = new Customer(uow) { Name = "B", Partner = a };
				a.Partner = b;
				uow.CommitChanges();
			}
			using(Session session = new Session(layer)) {
				Customer a = session.FindObject<Customer>(new BinaryOperator("Name", "A"));
				Assert.Equal("B", a.Partner.Name);
				Assert.Same(a, a.Partner.Partner);
			}
		}
		[Fact]
		public void QueriesByCriteriaSortingAndKey() {
			Customer ann = AddCustomer("Ann", 30, 10, 20);
			AddCustomer("Cid");
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				new VipCustomer(uow) { Name = "Vic", Level = 2 };
				uow.CommitChanges();
			}
			using(Session session = new Session(layer)) {
				// The criteria cross the association through Customer.Name. The order of 10 fails
				// "> 10", leaving 30 and 20 in descending order.
				XPCollection<Order> orders = new XPCollection<Order>(session, CriteriaOperator.Parse("[Amount] > 10 And [Customer.Name] = 'Ann'"), new SortProperty("Amount", SortingDirection.Descending));
				Assert.Equal(new[] { 30m, 20m }, orders.Select(o => o.Amount));
				// Adding an order to the loaded collection places it by the current sort without
				// re-querying. The order of 25 lands between 30 and 20 even though it has no
				// customer and would not match the criteria.
				orders.Add(new Order(session) { Amount = 25 });
				Assert.Equal(new[] { 30m, 25m, 20m }, orders.Select(o => o.Amount));
				orders.Sorting = new SortingCollection(new SortProperty("Amount", SortingDirection.Ascending));
				Assert.Equal(new[] { 20m, 25m, 30m }, orders.Select(o => o.Amount));
				Customer loaded = session.GetObjectByKey<Customer>(ann.Oid);
				Assert.Equal(3, loaded.Orders.Count);
				// Vic is stored in Customer's table but comes back typed as VipCustomer. The base
				// query counts Ann, Cid and Vic (3), and the subclass query returns only Vic.
				Assert.IsType<VipCustomer>(session.FindObject<Customer>(new BinaryOperator("Name", "Vic")));
				Assert.Equal(3, new XPCollection<Customer>(session).Count);
				Assert.Equal("Vic", new XPCollection<VipCustomer>(session).Single().Name);
				Assert.Throws<InvalidPropertyPathException>(() => session.FindObject<Customer>(CriteriaOperator.Parse("[Nope] = 1")));
			}
		}
		[Fact]
		public void SubclassInItsOwnTableLoadsAndDeletesWithItsBaseClass() {
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				Customer c = new Customer(uow) { Name = "Ann" };
				c.Orders.Add(new Order(uow) { Amount = 30 });
				c.Orders.Add(new ReturnOrder(uow) { Amount = 20 });
				uow.CommitChanges();
			}
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				// The base-class query returns the ReturnOrder as well, and the association yields
				// it with its own type.
				Assert.Equal(new[] { 20m, 30m }, new XPCollection<Order>(uow, null, new SortProperty("Amount", SortingDirection.Ascending)).Select(o => o.Amount));
				Customer ann = uow.FindObject<Customer>(null);
				Assert.IsType<ReturnOrder>(ann.Orders.Single(o => o.Amount == 20));
				// Deleting Ann cascades through the aggregated Orders, so no ReturnOrder remains
				// afterwards.
				uow.Delete(ann);
				uow.CommitChanges();
			}
			using(Session session = new Session(layer))
				Assert.Empty(new XPCollection<ReturnOrder>(session));
		}
		[Fact]
		public void ReferenceToASubclassInItsOwnTableLoadsThatObject() {
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				new Order(uow) { Amount = 10 };
				// LastOrder is typed Order but holds a ReturnOrder, and the reload must resolve
				// that row to its amount of 20.
				new Customer(uow) { Name = "Ann", LastOrder = new ReturnOrder(uow) { Amount = 20 } };
				uow.CommitChanges();
			}
			using(Session session = new Session(layer))
				Assert.Equal(20m, session.FindObject<Customer>(null).LastOrder.Amount);
		}
		[Fact]
		public void DeletingAnObjectClearsTheReferencesOfItsAssociationCollections() {
			Customer bob;
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				Customer ann = new Customer(uow) { Name = "Ann" };
				bob = new Customer(uow) { Name = "Bob", Partner = ann };
				uow.CommitChanges();
				// Deleting Ann clears Bob's Partner both in memory and in the stored row.
				uow.Delete(ann);
				uow.CommitChanges();
				Assert.Null(bob.Partner);
			}
			using(Session session = new Session(layer))
				Assert.Null(session.GetObjectByKey<Customer>(bob.Oid).Partner);
		}
		[Fact]
		public void CriteriaWithAggregatesAreEvaluatedInMemory() {
			AddCustomer("Ann", 30, 10, 20);
			AddCustomer("Cid", 40);
			using(Session session = new Session(layer))
				Assert.Equal("Ann", new XPCollection<Customer>(session, CriteriaOperator.Parse("[Orders][[Amount] > 15].Count() > 1")).Single().Name);
		}
		[Fact]
		public void LoadsOneObjectPerKeyAndDelayedMembersOnDemand() {
			Customer saved;
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				saved = new Customer(uow) { Name = "Dee", Notes = "long text" };
				new Customer(uow) { Name = "Eve", Notes = "other", Referrer = new Customer(uow) { Name = "Ref" } };
				uow.CommitChanges();
			}
			using(Session session = new Session(layer)) {
				XPClassInfo ci = session.GetClassInfo<Customer>();
				Customer c = session.GetObjectByKey<Customer>(saved.Oid);
				// The key lookup and the criteria lookup return the same instance, because the
				// session keeps one object per key.
				Assert.Same(c, session.FindObject<Customer>(new BinaryOperator("Name", "Dee")));
				int selects = counting.Selects;
				Assert.Equal("long text", c.Notes);
				Assert.Equal("long text", c.Notes);
				// Reading Notes twice costs exactly one select, so the first read caches the
				// value.
				Assert.Equal(selects + 1, counting.Selects);
				List<Customer> all = new XPCollection<Customer>(session).ToList();
				selects = counting.Selects;
				// One PreFetch select loads Notes and Referrer for all three customers. After
				// that, neither Eve's values nor Dee's null Referrer trigger another read.
				session.PreFetch(all, "Notes", "Referrer");
				Assert.Equal("other", all.Single(x => x.Name == "Eve").Notes);
				Assert.Equal("Ref", all.Single(x => x.Name == "Eve").Referrer.Name);
				Assert.Null(c.Referrer);
				Assert.Equal(selects + 1, counting.Selects);
				// The object type record resolves both ways, by class info and by its own Oid, to
				// the same instance.
				XPObjectType type = session.TypesManager.GetObjectType(ci);
				Assert.Same(type, session.TypesManager.GetObjectType(type.Oid));
				Assert.Equal(typeof(Customer), type.SystemType);
			}
		}
		[Fact]
		public void DeletesWithBookkeepingAndHidesDeletedRows() {
			Customer ann = AddCustomer("Ann", 1, 2);
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				Customer c = uow.GetObjectByKey<Customer>(ann.Oid);
				Order first = c.Orders[0];
				uow.Delete(c);
				Assert.True(uow.IsObjectToDelete(c) && uow.IsObjectToDelete(first));
				// The customer plus its two aggregated orders make three pending deletions.
				Assert.Equal(3, uow.GetObjectsToDelete().Count);
				uow.CommitChanges();
				Assert.True(uow.IsObjectMarkedDeleted(c));
				Assert.Empty(uow.GetObjectsToDelete());
			}
			using(Session session = new Session(layer)) {
				Assert.Null(session.FindObject<Customer>(null));
				// Deleted rows stay in storage. FindObject skips them, but GetObjects with
				// selectDeleted set to true still returns Ann's row.
				Assert.Single(session.GetObjects(session.GetClassInfo<Customer>(), null, null, 0, true, false).Cast<Customer>());
				Tag tag = new Tag { Text = "t" };
				session.Save(tag);
				Assert.NotEqual(Guid.Empty, tag.Id);
				session.Delete(tag);
				// Tag has no deletion-marker column, so deleting it removes the row itself.
				Assert.Empty(store.SelectData(new SelectStatement("Tag")).ResultSet[0].Rows);
			}
		}
		[Fact]
		public void NestedUnitOfWorkCommitsIntoParent() {
			Customer ann = AddCustomer("Ann");
			using(UnitOfWork uow = new UnitOfWork(layer)) {
				Customer parentCopy = uow.GetObjectByKey<Customer>(ann.Oid);
				using(NestedUnitOfWork nested = new NestedUnitOfWork(uow)) {
					// The nested unit loads its own copy, so the parent's object keeps "Ann" until
					// the nested commit pushes the change up.
					Customer c = nested.GetObjectByKey<Customer>(ann.Oid);
					Assert.NotSame(parentCopy, c);
					c.Name = "Anna";
					new Order(nested) { Amount = 7, Customer = c };
					Assert.Equal("Ann", parentCopy.Name);
					nested.CommitChanges();
				}
				Assert.Equal("Anna", parentCopy.Name);
				// After the nested commit the parent holds two pending saves: the renamed customer
				// and the new order. Nothing reaches the store until the parent commits.
				Assert.Equal(2, uow.GetObjectsToSave().Count);
				uow.CommitChanges();
			}
			using(Session session = new Session(layer))
				Assert.Equal(7m, session.FindObject<Order>(CriteriaOperator.Parse("[Customer.Name] = 'Anna'")).Amount);
		}
		[Fact]
		public void LockConflictFailsTheWholeBatch() {
			Customer ann = AddCustomer("Ann");
			using(UnitOfWork first = new UnitOfWork(layer))
			using(UnitOfWork second = new UnitOfWork(layer)) {
				first.GetObjectByKey<Customer>(ann.Oid).Name = "First";
				Customer c = second.GetObjectByKey<Customer>(ann.Oid);
				c.Name = "Second";
				new Customer(second) { Name = "New" };
				first.CommitChanges();
				Assert.Throws<LockingException>(() => second.CommitChanges());
				Assert.Equal(0, second.GetClassInfo<Customer>().OptimisticLockField.GetValue(c));
			}
			using(Session session = new Session(layer)) {
				Assert.Equal("First", session.GetObjectByKey<Customer>(ann.Oid).Name);
				Assert.Null(session.FindObject<Customer>(new BinaryOperator("Name", "New")));
			}
		}
		[Fact]
		public void IdentityMapRejectsAnotherObjectWithTheSameKey() {
			using(Session session = new Session(layer)) {
				StrongObjectIdentityMap map = new StrongObjectIdentityMap(layer);
				map.Add(new Customer(session), 1);
				// A second, different object registered under the same key 1 is rejected.
				Assert.Throws<ObjectCacheException>(() => map.Add(new Customer(session), 1));
			}
		}
		[Fact]
		public void StateGuardTypeResolverQueryDataAndHelpers() {
			using(Session session = new Session(layer)) {
				// While this state is entered, FindObject throws. Leave must be called with the
				// same state to restore normal queries.
				SessionStateStack.Enter(session, SessionState.GetObjectsNonReenterant);
				Assert.Throws<InvalidOperationException>(() => session.FindObject<Customer>(null));
				SessionStateStack.Leave(session, SessionState.GetObjectsNonReenterant);
				XPClassInfo ci = session.GetClassInfo<Order>();
				Assert.Equal(typeof(string), CriteriaTypeResolver.ResolveType(ci, CriteriaOperator.Parse("[Customer.Name]")));
				// A reference property resolves to the referenced class's key type, which for
				// Customer's Oid is int. Summing decimal amounts resolves to decimal.
				Assert.Equal(typeof(int), CriteriaTypeResolver.ResolveType(ci, CriteriaOperator.Parse("[Customer.Partner]")));
				Assert.Equal(typeof(decimal), CriteriaTypeResolver.ResolveType(ci, CriteriaOperator.Parse("[Customer.Orders].Sum([Amount])")));
			}
			Customer ann = AddCustomer("Ann");
			List<Customer> captured = new List<Customer> { ann };
			decimal limit = 5;
			// ConstantCompiler reads the limit through a field expression on a StrongBox, and it
			// prints as the literal 5m. InOperatorCompiler turns the captured list of customers
			// into their keys.
			CriteriaOperator criteria = CriteriaOperator.And(
				new BinaryOperator(new OperandProperty("Amount"), new ConstantCompiler(layer.Dictionary, Expression.Field(Expression.Constant(new StrongBox<decimal>(limit)), "Value")), BinaryOperatorType.Greater),
				new InOperatorCompiler(layer.Dictionary, new OperandProperty("Customer"), Expression.Constant(captured)));
			Assert.Equal("[Amount] > 5m And [Customer] In (" + ann.Oid + ")", criteria.ToString());
			XPQueryData data = new XPQueryData { Criteria = criteria, Top = 3,
				Sorting = new SortingCollection(new SortProperty("[Amount]", SortingDirection.Descending)) };
			// The query data is written to XML and read back, and the test checks that criteria,
			// top count and sort property all survive.
			XmlSerializer serializer = new XmlSerializer(typeof(XPQueryData));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, data);
			XPQueryData back = (XPQueryData)serializer.Deserialize(new StringReader(writer.ToString()));
			Assert.Equal(data.Criteria, back.Criteria);
			Assert.Equal(3, back.Top);
			Assert.Equal("[Amount]", back.Sorting[0].PropertyName);
			// Enum values are stored as their underlying type, so "Green" converts to (short)2.
			Assert.Equal((short)2, new EnumsConverter(typeof(ShortEnum)).ConvertToStorageType("Green"));
		}
		enum ShortEnum : short { Red = 1, Green = 2 }
	}
}
