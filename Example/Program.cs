/*
 * Runs the report providers, the data dictionary provider, the generic repository and the WhereIn
 * extension against fixed inputs, and prints what they return as a heading per job and one
 * indented line per row. The report calls get their filters from Range, so they all ask for 1 to 3
 * December 2026 at report level 2 and differ only in the department or user filter. The data
 * dictionary part works on one entry in a fixed order (check, add, check, edit, read, delete), so
 * each step sees what the step before left. The last part calls the repository and WhereIn
 * directly on Users and DataDictionary entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelleLin.Dss.Data;
using TelleLin.Dss.Data.Business;
using TelleLin.Dss.Data.DataDictionarys;
using TelleLin.Dss.Data.RecordingInfoLive;
using TelleLin.Dss.Db;
using CallsProvider = TelleLin.Dss.Data.Calls.DayReportProvider;
using SaleFunnelProvider = TelleLin.Dss.Data.SaleFunnel.DayReportProvider;
using SalesProvider = TelleLin.Dss.Data.Sales.DayReportProvider;

namespace Example
{
    /// <summary>
    /// Does the caller's part: builds InputParameters, calls each job once and prints the rows.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each call builds a new object, so no job can see a change another job made to its
        /// filters. Leaving both filters null gives an unfiltered range; Range(2) filters on
        /// department 2 only, Range(null, 3) on user 3 only, and Range(2, 1) sets both.
        /// </summary>
        static InputParameters Range(int? departmentID = null, int? userID = null)
        {
            return new InputParameters { StartTime = new DateTime(2026, 12, 1), EndTime = new DateTime(2026, 12, 3), ReportLevel = 2, DepartmentID = departmentID, UserID = userID };
        }

        public static void Main()
        {
            var sales = new SalesProvider();
            Show("sales order day report", sales.GetData(Range()), r => $"{r.CommonName}: {r.OrderTotal} orders, paid {r.PayAmount}, ordered {r.OrderAmount}");
            // The four GetUsersData calls cover each mix of the two filters: department only,
            // both, user only and neither.
            Show("user select list, department 2", sales.GetUsersData(Range(2)), r => $"{r.Value} {r.Text}");
            Show("user select list, department 2 and user 1", sales.GetUsersData(Range(2, 1)), r => $"{r.Value} {r.Text}");
            Show("user select list, user 3", sales.GetUsersData(Range(null, 3)), r => $"{r.Value} {r.Text}");
            Show("user select list, no filter", sales.GetUsersData(Range()), r => $"{r.Value} {r.Text}");
            Show("department select list", sales.GetDepartmentData(Range()), r => $"{r.ID} (parent {r.ParentID}) {r.Text} {r.ReportLevel}");
            Show("department select list, department 2", sales.GetDepartmentData(Range(2)), r => $"{r.ID} {r.Text}");
            Show("calls day report", new CallsProvider().GetData(Range()).ToList(), r => $"{r.CommonName}: {r.CellTotal} calls, {r.ConnectTotal} connected, {r.SecondTotalStr}, rate {r.ConnectRate}, {r.CallTypestr}");
            var funnel = new SaleFunnelProvider();
            Show("sale funnel report", funnel.GetDataFunnel(Range()).ToList(), r => $"{r.CommonName}: {r.FunnelNum1}/{r.FunnelNum2}/{r.FunnelNum3}/{r.FunnelNum4}/{r.FunnelNum5}");
            Show("customer sale stage day report", funnel.GetData(Range()).ToList(), r => $"{r.CommonName} {r.SaleStageName}: {r.StageCustomerNum}");
            var live = new RecordingInfoLiveProvider();
            Show("customer source list", live.GetCustomerSource().ToList(), r => $"{r.SourceID} {r.SourceName}");
            Show("info entry timeliness report", live.GetRecordingInfoLiveReport(new InputParameters { StartTime = new DateTime(2026, 12, 1), EndTime = new DateTime(2026, 12, 3), InfoLevel = -1, SourceId = 0 }).ToList(),
                r => $"hour {r.ReportHour}: {r.EnteringNum} of {r.AssignNum}, rate {r.InfoLiveRate}");
            var business = new BusinessReportProvider();
            var day = new DateTime(2026, 12, 1);
            // The two business reports use different windows from the same start day: AddDays(2)
            // gives 1 to 3 December for the info report, and AddDays(3) gives 1 to 4 December for
            // the conversion report.
            Show("business info report", business.GetData(new InputParameters { StartTime = day, EndTime = day.AddDays(2) }), r => $"{r.InfoCode} {r.Level1Name} {r.SourceName} {r.ContractNumber} {r.OrderAmount}");
            Show("info-to-order conversion report", business.GetRateData(new InputParameters { StartTime = day, EndTime = day.AddDays(3), InfoLevel = -1 }), r => $"{r.BusinessName}: {r.OrderNum} of {r.Num}, rate {r.Rate}, main {r.MainOrderNum} of {r.MainNum}");
            // An InputParameters with nothing set: every nullable filter is null and the int
            // fields are 0.
            Show("business type select list", business.GetBTIDData(new InputParameters()), r => $"{r.ID} {r.Text}");

            var dictionary = new DataDictionaryProvider();
            var entry = new DataDictionary { DDType = "PayStatus", DDName = "未付款", DDCode = "UNPAID", DisplayOrder = 2 };
            Console.WriteLine($"data dictionary: duplicate before adding: {dictionary.DataDictionaryISExist(entry)}");
            // The edit, read and delete below all use entry.Id as it stands after this add, so
            // they must stay after it and in this order.
            Console.WriteLine($"data dictionary: add: {dictionary.AddDataDictionary(entry)}, id {entry.Id}");
            Console.WriteLine($"data dictionary: duplicate after adding: {dictionary.DataDictionaryISExist(entry)}");
            // Only DisplayOrder changes, from 2 to 3, so the read-back line shows whether the edit
            // was stored.
            entry.DisplayOrder = 3;
            Console.WriteLine($"data dictionary: edit: {dictionary.EditDataDictionary(entry)}");
            var read = dictionary.GetDataDictionary(entry.Id);
            Console.WriteLine($"data dictionary: read one: {read.Id} {read.DDType} {read.DDName} {read.DDCode} order {read.DisplayOrder}");
            Console.WriteLine($"data dictionary: delete: {dictionary.DelDataDictionary(entry.Id)}");
            Show("data dictionary: list", new DataDictionaryProvider().GetDataDictionaryList(new DataDictionary()).ToList(), r => $"{r.Id} {r.DDType} {r.DDName} {r.DDCode}");
            Show("data dictionary: search by type", new DataDictionaryProvider().GetDataDictionaryList(new DataDictionary { DDType = "CallType" }).ToList(), r => $"{r.Id} {r.DDName}");
            Show("users matching a filter", new TelleLin.Dss.Data.test.TestData().GetUsersList(u => u.DepartmentID == 3), r => $"{r.UserID} {r.UserName} deleted {r.RecordIsDelete}");

            var users = new BaseRepository<Users>();
            Console.WriteLine($"repository: count of users not deleted: {users.Count(u => !u.RecordIsDelete)}");
            // The value Add returns is kept because the next line deletes that same entity,
            // through a second repository instance.
            var scratch = new BaseRepository<DataDictionary>().Add(new DataDictionary { DDType = "Scratch", DDName = "临时" });
            Console.WriteLine($"repository: delete entry {scratch.Id}: {new BaseRepository<DataDictionary>().Delete(scratch)}");
            Show("repository: top 2 users by name", users.FindList(2, u => !u.RecordIsDelete, u => u.UserName, true).ToList(), r => $"{r.UserID} {r.UserName}");
            // Each FindListByPage call fills total through its out parameter, so it is printed
            // right after each call, before the next one overwrites it.
            int total;
            Show("repository: page 2 of users, 2 a page", users.FindListByPage(2, 2, out total, u => !u.RecordIsDelete, u => u.UserID, true).ToList(), r => $"{r.UserID} {r.UserName}");
            Console.WriteLine($"  total {total}");
            // The null is cast to a list of filter expressions so the compiler picks the
            // FindListByPage overload that takes a list; an untyped null would fit the
            // single-filter overload as well.
            Show("repository: page 1 of users, no filter list", users.FindListByPage(1, 3, out total, (IList<System.Linq.Expressions.Expression<Func<Users, bool>>>)null, u => u.UserID, false).ToList(), r => $"{r.UserID} {r.UserName}");
            Console.WriteLine($"  total {total}");
            Show("repository: raw SQL with an entity's properties", new BaseRepository<DataDictionary>().FindListBySqlQuery("SELECT * FROM dbo.DataDictionary WHERE DDType = @DDType", new DataDictionary { DDType = "CallType" }).ToList(), r => $"{r.Id} {r.DDName}");
            // Both WhereIn queries are enumerated by ToList inside the using block, while the
            // DssEntity context is still open; it is disposed at the closing brace.
            using (var db = new DssEntity())
            {
                // WhereIn is called two ways: with the values as separate arguments here, and with
                // them in one list on the next line.
                Show("where in, values", db.Users.WhereIn(u => u.UserID, 1, 3).ToList(), r => $"{r.UserID} {r.UserName}");
                Show("where in, list", db.Users.WhereIn(u => u.DepartmentID, new List<int?> { 2, 5 }).ToList(), r => $"{r.UserID} {r.UserName}");
            }
        }

        /// <summary>
        /// Prints the job name, then each row through line, indented by two spaces; when rows is
        /// empty only the heading appears. rows is walked once, in the order it yields.
        /// </summary>
        static void Show<T>(string job, IEnumerable<T> rows, Func<T, string> line)
        {
            Console.WriteLine(job);
            foreach (var row in rows) Console.WriteLine("  " + line(row));
        }
    }
}
