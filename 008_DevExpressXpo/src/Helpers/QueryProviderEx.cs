/*
 * CreateQuery<T> forwards to the provider's generic CreateQuery and returns the result as a
 * non-generic IQueryable, matching the CreateQueryHandler delegate signature.
 */
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
namespace DevExpress.Xpo.Helpers
{
    public class QueryProviderEx
    {
        public static IQueryable CreateQuery<T>(IQueryProvider provider, Expression e)
        {
            return provider.CreateQuery<T>(e);
        }


        public delegate IQueryable CreateQueryHandler(IQueryProvider provider, Expression e);
    }
}
