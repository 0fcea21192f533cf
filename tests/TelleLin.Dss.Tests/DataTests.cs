/*
 * Checks the data-dictionary provider, the users list of TestData, the generic BaseRepository and
 * the WhereIn extension against the rows shared by the "Database" collection. Tests that add
 * entries each use their own DDType ("Add", "Edit", "Del", "Repo"), so the filtered list checks of
 * other tests keep matching only the seeded rows. Providers are built through NewProvider, and the
 * repository test calls StandIn.NewCall itself, so reads can go through a fresh context rather
 * than one that still tracks the objects just written.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using TelleLin.Dss.Data.DataDictionarys;
using TelleLin.Dss.Db;
using Xunit;

namespace TelleLin.Dss.Tests
{
    /// <summary>The data dictionary, the users list and the generic repository, over the tests' rows.</summary>
    [Collection("Database")]
    public class DataTests
    {
        /// <summary>
        /// Frees the call's context slot before constructing, so each provider reads through a new
        /// context, as a new web request would.
        /// </summary>
        static DataDictionaryProvider NewProvider()
        {
            StandIn.NewCall();
            return new DataDictionaryProvider();
        }

        /// <summary>
        /// Relies on AddDataDictionary returning true and writing the new key back into entry.Id,
        /// which later reads use.
        /// </summary>
        static int Add(string type, string name, string code)
        {
            var entry = new DataDictionary { DDType = type, DDName = name, DDCode = code };
            Assert.True(NewProvider().AddDataDictionary(entry));
            return entry.Id;
        }

        [Fact]
        public void DictionaryListsAndSearches()
        {
            // Superset rather than Equal, because other tests in the collection add entries, so
            // only the seeded ids 1, 2 and 3 are required.
            Assert.Superset(new HashSet<int> { 1, 2, 3 }, new HashSet<int>(NewProvider().GetDataDictionaryList(new DataDictionary()).Select(d => d.Id)));
            // The order 2, 1 is part of the check, not only the set.
            Assert.Equal(new[] { 2, 1 }, NewProvider().GetDataDictionaryList(new DataDictionary { DDType = "T" }).Select(d => d.Id));
            Assert.Equal(new[] { 2 }, NewProvider().GetDataDictionaryList(new DataDictionary { DDName = "乙" }).Select(d => d.Id));
            Assert.Equal(new[] { 3 }, NewProvider().GetDataDictionaryList(new DataDictionary { DDCode = "C" }).Select(d => d.Id));
            var provider = NewProvider();
            // The earlier "T" query runs on the same provider to show that its filter is not
            // carried into the following "U" query.
            provider.GetDataDictionaryList(new DataDictionary { DDType = "T" }).ToList();
            Assert.Equal(new[] { 3 }, provider.GetDataDictionaryList(new DataDictionary { DDType = "U" }).Select(d => d.Id));
        }

        [Fact]
        public void DictionaryEntryIsAddedAndReadBack()
        {
            int id = Add("Add", "新增", "N1");
            var read = NewProvider().GetDataDictionary(id);
            // Joins the fields into one string so a single assertion covers all four; a new entry
            // reads back with RecordIsDelete false.
            Assert.Equal("Add 新增 N1 False", $"{read.DDType} {read.DDName} {read.DDCode} {read.RecordIsDelete}");
        }

        [Fact]
        public void DictionaryEntryIsEdited()
        {
            int id = Add("Edit", "旧", "E1");
            Assert.True(NewProvider().EditDataDictionary(new DataDictionary { Id = id, DDType = "Edit", DDName = "新", DDCode = "E1" }));
            Assert.Equal("新", NewProvider().GetDataDictionary(id).DDName);
        }

        [Fact]
        public void DeletedEntryIsHiddenAndNoLongerADuplicate()
        {
            int id = Add("Del", "删", "D1");
            Assert.True(NewProvider().DelDataDictionary(id));
            // After deletion the entry drops out of the list even when filtered by its own type.
            Assert.Empty(NewProvider().GetDataDictionaryList(new DataDictionary { DDType = "Del" }));
            // The deleted entry no longer counts as a duplicate, whether checked by all three
            // fields, without a code, or with a different code.
            Assert.False(NewProvider().DataDictionaryISExist(new DataDictionary { DDType = "Del", DDName = "删", DDCode = "D1" }));
            Assert.False(NewProvider().DataDictionaryISExist(new DataDictionary { DDType = "Del", DDName = "删" }));
            Assert.False(NewProvider().DataDictionaryISExist(new DataDictionary { DDType = "Del", DDName = "删", DDCode = "D2" }));
        }

        [Fact]
        public void UsersListMatchesTheFilter()
        {
            // Only U3 and U4 are in department 3, in that order.
            Assert.Equal(new[] { "U3", "U4" }, new Data.test.TestData().GetUsersList(u => u.DepartmentID == 3).Select(u => u.UserName));
        }

        [Fact]
        public void RepositoryAddsUpdatesFindsCountsAndDeletes()
        {
            StandIn.NewCall();
            var repository = new BaseRepository<DataDictionary>();
            var entry = repository.Add(new DataDictionary { DDType = "Repo", DDName = "a" });
            entry.DDName = "b";
            Assert.True(repository.Update(entry));
            StandIn.NewCall();
            repository = new BaseRepository<DataDictionary>();
            Assert.True(repository.Exist(d => d.DDType == "Repo"));
            Assert.Equal("b", repository.Find(d => d.DDType == "Repo").DDName);
            Assert.Equal(1, repository.Count(d => d.DDType == "Repo"));
            // GetEntity loads the row in the repository's own context before Delete, which then
            // reports success.
            Assert.True(repository.Delete(repository.GetEntity(entry.Id)));
            Assert.False(repository.Exist(d => d.DDType == "Repo"));
        }

        [Fact]
        public void FindListTakesTheTopOfTheFilteredRows()
        {
            var users = new BaseRepository<Users>();
            // Top 2 of the rows not marked deleted, by UserID descending: 3, 2, which shows user 4
            // is marked deleted.
            Assert.Equal(new[] { 3, 2 }, users.FindList(2, u => !u.RecordIsDelete, u => u.UserID, false).Select(u => u.UserID));
            var filters = new List<Expression<System.Func<Users, bool>>> { u => u.UserID < 3 };
            // With UserID < 3 only 1 and 2 remain; descending gives 2, 1 and ascending, on the
            // next line, 1, 2.
            Assert.Equal(new[] { 2, 1 }, users.FindList(2, filters, u => u.UserID, false).Select(u => u.UserID));
            Assert.Equal(new[] { 1, 2 }, users.FindList(2, filters, u => u.UserID, true).Select(u => u.UserID));
        }

        [Fact]
        public void PagesCarryTheTotalCount()
        {
            var users = new BaseRepository<Users>();
            int total;
            Assert.Equal(new[] { 3, 4 }, users.FindListByPage(2, 2, out total, u => u.UserID > 0, u => u.UserID, true).Select(u => u.UserID));
            Assert.Equal(4, total);
            Assert.Equal(new[] { 3, 2 }, users.FindListByPage(1, 2, out total, new List<Expression<System.Func<Users, bool>>> { u => !u.RecordIsDelete }, u => u.UserID, false).Select(u => u.UserID));
            Assert.Equal(3, total);
            Assert.Equal(new[] { 4 }, users.FindListByPage(1, 1, out total, (IList<Expression<System.Func<Users, bool>>>)null, u => u.UserID, false).Select(u => u.UserID));
            Assert.Equal(4, total);
        }

        [Fact]
        public void RawSqlTakesTheEntitysPropertiesAsParameters()
        {
            var repository = new BaseRepository<DataDictionary>();
            var sample = new DataDictionary { DDType = "T" };
            // @DDType is bound from the sample's DDType property, and DDCode IS NOT NULL keeps 甲
            // and 乙.
            Assert.Equal(new[] { "甲", "乙" }, repository.FindListBySqlQuery("SELECT * FROM dbo.DataDictionary WHERE DDType = @DDType AND DDCode IS NOT NULL", sample).Select(d => d.DDName));
            // A null entity passes no parameters, so the literal filter alone selects 丙.
            Assert.Equal(new[] { "丙" }, repository.FindListBySqlQuery("SELECT * FROM dbo.DataDictionary WHERE DDType = 'U'", null).Select(d => d.DDName));
            // An unset property is sent as DBNull.Value, not as null.
            Assert.Equal(System.DBNull.Value, repository.GetListSqlParameterByT(sample).Single(p => p.ParameterName == "@DDName").Value);
            // An anonymous object gives one parameter per property, here just DDType.
            Assert.Equal("T", repository.GetListSqlParameterByS(new { DDType = "T" }).Single().Value);
        }

        [Fact]
        public void WhereInKeepsTheListedValues()
        {
            using (var db = new DssEntity())
            {
                // Values passed as params arguments: users 1 and 3 are kept.
                Assert.Equal(new[] { 1, 3 }, db.Users.WhereIn(u => u.UserID, 1, 3).Select(u => u.UserID));
                // A list of nullable values works against a nullable column.
                Assert.Equal(new[] { 2 }, db.Users.WhereIn(u => u.DepartmentID, new List<int?> { 2 }).Select(u => u.UserID));
                // An empty value list matches no rows.
                Assert.Empty(db.Users.WhereIn(u => u.UserID, new int[0]));
            }
        }
    }
}
