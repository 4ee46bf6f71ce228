/*
 * Checks that FR users added through the service are listed by name with distinct IDs, and that
 * every entity set of the model can be queried and is empty.
 */
using System.Linq;
using Xunit;

namespace SelmeLor.Tests
{
    public class DatabaseTests : TestBase
    {
        [Fact]
        public void AddedFRUsersAreListedWithTheirNames()
        {
            Service.AddFR("Anna", "pw1");
            Service.AddFR("Ben", "pw2");

            var users = Service.GetFRUsers();

            Assert.Equal(new[] { "Anna", "Ben" }, users.Select(x => x.Name).OrderBy(x => x));
            Assert.Equal(2, users.Select(x => x.UserID).Distinct().Count());
        }

        [Fact]
        public void EveryEntitySetOfTheModelCanBeQueried()
        {
            using (var db = Db())
            {
                // Properties with a generic type are taken as the entity sets; the cast to
                // IQueryable<object> works through covariance and needs entity types that are
                // reference types.
                foreach (var set in typeof(WELDETECEntities).GetProperties().Where(p => p.PropertyType.IsGenericType))
                {
                    var query = (IQueryable<object>)set.GetValue(db);
                    Assert.Empty(query.ToList());
                }
            }
        }
    }
}
