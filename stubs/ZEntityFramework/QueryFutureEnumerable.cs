// Stand-in for Z.EntityFramework.Plus query futures (QueryFutureExtensions.Future): the query is
// deferred and runs once, when its result is first enumerated (the real library sends all pending
// futures in one round trip; here each runs on its own).
using System.Collections;

namespace Z.EntityFramework.Plus
{
    public class QueryFutureEnumerable<T> : IEnumerable<T>
    {
        private readonly Lazy<List<T>> _result;

        public QueryFutureEnumerable(IQueryable<T> query)
        {
            _result = new Lazy<List<T>>(() => query.ToList());
        }

        public IEnumerator<T> GetEnumerator() => _result.Value.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class QueryFutureExtensions
    {
        public static QueryFutureEnumerable<T> Future<T>(this IQueryable<T> query) => new QueryFutureEnumerable<T>(query);
    }
}
