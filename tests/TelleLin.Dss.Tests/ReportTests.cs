/*
 * Runs each report provider of TelleLin.Dss.Data over a short range starting at First and checks
 * the rows it returns, joined into strings so that one assertion covers every column. Days builds
 * the common parameters: one day, report level 2, optional department and user. Several tests also
 * check what a provider writes back into the InputParameters it was given: CallType set to -1, a
 * non-positive DepartmentID or an InfoLevel of -1 turned into null, and an EndTime equal to
 * StartTime moved one day later. Invariant formatting keeps decimals such as 500.50
 * culture-independent.
 */
using System;
using System.Linq;
using TelleLin.Dss.Data;
using TelleLin.Dss.Data.Business;
using TelleLin.Dss.Data.RecordingInfoLive;
using Xunit;
using static System.FormattableString;
using CallsProvider = TelleLin.Dss.Data.Calls.DayReportProvider;
using SaleFunnelProvider = TelleLin.Dss.Data.SaleFunnel.DayReportProvider;
using SalesProvider = TelleLin.Dss.Data.Sales.DayReportProvider;

namespace TelleLin.Dss.Tests
{
    /// <summary>The report providers of TelleLin.Dss.Data, over the tests' rows.</summary>
    [Collection("Database")]
    public class ReportTests
    {
        /// <summary>
        /// Day on which the range of every test starts.
        /// </summary>
        static readonly DateTime First = new DateTime(2026, 12, 1);

        static InputParameters Days(int? departmentID = null, int? userID = null, int level = 2)
        {
            // The range is First to the next day; level 2 groups rows by the two departments below
            // the top one.
            return new InputParameters { StartTime = First, EndTime = First.AddDays(1), ReportLevel = level, DepartmentID = departmentID, UserID = userID };
        }

        [Fact]
        public void SalesDayReportSumsTheRangeAtTheLevel()
        {
            var rows = new SalesProvider().GetData(Days());
            // Orders and paid amounts summed per level-2 department over the day.
            Assert.Equal(new[] { "一部 5 500.50", "二部 4 400.00" }, rows.Select(r => Invariant($"{r.CommonName} {r.OrderTotal} {r.PayAmount}")));
        }

        [Fact]
        public void DepartmentFilterTakesItsWholeSubtree()
        {
            var sales = new SalesProvider();
            // Department 1 is the top one, so its subtree covers both level-2 departments.
            Assert.Equal(new[] { "一部", "二部" }, sales.GetData(Days(1)).Select(r => r.CommonName));
            Assert.Equal(new[] { "一部" }, sales.GetData(Days(2)).Select(r => r.CommonName));
            // At level 4 with department 2, the rows are per user: U1 sits in department 4, a
            // child of 2.
            Assert.Equal(new[] { "U1" }, sales.GetData(Days(2, null, 4)).Select(r => r.CommonName));
            // Department 3 has no rows at level 4, so the result is empty.
            Assert.Empty(sales.GetData(Days(3, null, 4)));
            Assert.Equal(new[] { "U1" }, sales.GetData(Days(null, 1, 4)).Select(r => r.CommonName));
        }

        [Fact]
        public void UserSelectListHasFourBranches()
        {
            var sales = new SalesProvider();
            // For a department, the list starts with the -1 placeholder and then the users of its
            // subtree, each prefixed with the name of their own department.
            Assert.Equal(new[] { "-1 请选择", "2 (一部)U2", "1 (一组)U1" }, sales.GetUsersData(Days(2)).Select(r => r.Value + " " + r.Text));
            Assert.Equal(new[] { "1 (一组)U1" }, sales.GetUsersData(Days(2, 1)).Select(r => r.Value + " " + r.Text));
            // User 3 lies outside department 2's subtree, so nothing is returned.
            Assert.Empty(sales.GetUsersData(Days(2, 3)));
            // A user alone gives one entry whose value is their department's ReportLevel, "2|3",
            // and whose text is the department name.
            Assert.Equal(new[] { "2|3 二部" }, sales.GetUsersData(Days(null, 3)).Select(r => r.Value + " " + r.Text));
            // -1 for both gives every user after the placeholder.
            Assert.Equal(new[] { "-1 请选择", "2 (一部)U2", "3 (二部)U3", "1 (一组)U1" }, sales.GetUsersData(Days(-1, -1)).Select(r => r.Value + " " + r.Text));
        }

        [Fact]
        public void DepartmentSelectListIsWholeOrOneSubtree()
        {
            var sales = new SalesProvider();
            // ReportLevel joins level and ID, so "3|4" is 一组 at level 3; the top department's
            // parent is -1.
            Assert.Equal(new[] { "1 -1 总部 1|1", "2 1 一部 2|2", "3 1 二部 2|3", "4 2 一组 3|4" },
                sales.GetDepartmentData(Days()).Select(r => $"{r.ID} {r.ParentID} {r.Text} {r.ReportLevel}"));
            // Department 2 yields itself and its child 4.
            Assert.Equal(new[] { "2", "4" }, sales.GetDepartmentData(Days(2)).Select(r => r.ID));
        }

        [Fact]
        public void CallsDayReportTakesEveryCallType()
        {
            var param = Days();
            param.CallType = 2;
            var rows = new CallsProvider().GetData(param).ToList();
            // Worked rates: 一部 has 30 of 40 calls connected, 0.75, and 3600 s over 30 connects is
            // 120; 二部 gives 10/20 = 0.50 and 600/10 = 60.
            Assert.Equal(new[] { "一部 40 30 3600s 120 0.75 全部", "二部 20 10 600s 60 0.50 全部" },
                rows.Select(r => Invariant($"{r.CommonName} {r.CellTotal} {r.ConnectTotal} {r.SecondTotalStr} {r.AvgConnectSecond} {r.ConnectRate} {r.CallTypestr}")));
            // The provider overwrote CallType 2 with -1, which is why every type appears as 全部.
            Assert.Equal(-1, param.CallType);
        }

        [Fact]
        public void SaleFunnelReportCountsStagesOneToFive()
        {
            var rows = new SaleFunnelProvider().GetDataFunnel(Days()).ToList();
            // Stages 4 and 5 have no rows and come out as 0.
            Assert.Equal(new[] { "一部 10 8 6 0 0", "二部 4 0 0 0 0" },
                rows.Select(r => $"{r.CommonName} {r.FunnelNum1} {r.FunnelNum2} {r.FunnelNum3} {r.FunnelNum4} {r.FunnelNum5}"));
        }

        [Fact]
        public void SaleStageDayReportHasARowPerStage()
        {
            var rows = new SaleFunnelProvider().GetData(Days()).ToList();
            // One row per department and stage that has customers; stages without any give no row.
            Assert.Equal(new[] { "一部 下单 10", "一部 审核 8", "一部 进款 6", "二部 下单 4" }, rows.Select(r => $"{r.DepartmentName} {r.SaleStageName} {r.StageCustomerNum}"));
        }

        [Fact]
        public void CustomerSourcesAreTheChildrenOfSourceFour()
        {
            Assert.Equal(new[] { "搜索", "官网" }, new RecordingInfoLiveProvider().GetCustomerSource().Select(s => s.SourceName));
        }

        [Fact]
        public void InfoLiveReportGivesEachHoursShare()
        {
            var param = new InputParameters { StartTime = First, EndTime = First.AddDays(1), InfoLevel = 1 };
            var rows = new RecordingInfoLiveProvider().GetRecordingInfoLiveReport(param).ToList();
            // With InfoLevel 1, hour 1 has 6 entered and 6 assigned, so the rate is 6 / 6 =
            // 1.0000.
            Assert.Equal(new[] { "1 6 6 1.0000" }, rows.Select(r => Invariant($"{r.ReportHour} {r.EnteringNum} {r.AssignNum} {r.InfoLiveRate}")));
        }

        [Fact]
        public void BusinessInfoReportFiltersByBusinessType()
        {
            var business = new BusinessReportProvider();
            // Two days, so rows of the second day are included; OrderBy makes the check
            // independent of the provider's order.
            var all = business.GetData(new InputParameters { StartTime = First, EndTime = First.AddDays(2) });
            Assert.Equal(new[] { "I1", "I2", "I3" }, all.Select(r => r.InfoCode).OrderBy(c => c));
            var software = business.GetData(new InputParameters { StartTime = First, EndTime = First.AddDays(2), BusinessLevel = 1 });
            // BusinessLevel 1 drops I3.
            Assert.Equal(new[] { "I1", "I2" }, software.Select(r => r.InfoCode).OrderBy(c => c));
        }

        [Fact]
        public void ConversionReportRatesOrdersPerBusinessType()
        {
            var rows = new BusinessReportProvider().GetRateData(new InputParameters { StartTime = First, EndTime = First.AddDays(2), InfoLevel = 2 });
            // InfoLevel 2 leaves only 硬件: 1 info with 1 order, rate 1.0000.
            Assert.Equal(new[] { "硬件 1 1 1.0000 1 1" }, rows.Select(r => Invariant($"{r.BusinessName} {r.Num} {r.OrderNum} {r.Rate} {r.MainNum} {r.MainOrderNum}")));
        }

        [Fact]
        public void SameDayRangeIsWidenedByOneDay()
        {
            var param = new InputParameters { StartTime = First, EndTime = First };
            var business = new BusinessReportProvider();
            Assert.Equal(new[] { "I1", "I2" }, business.GetData(param).Select(r => r.InfoCode).OrderBy(c => c));
            // The provider widened the equal dates by writing First plus one day into
            // param.EndTime.
            Assert.Equal(First.AddDays(1), param.EndTime);
            // InfoLevel -1 applies no type filter; 软件 has 2 infos and 1 order, so 1 / 2 = 0.5000.
            Assert.Equal(new[] { "软件 2 1 0.5000 1 1" }, business.GetRateData(new InputParameters { StartTime = First, EndTime = First, InfoLevel = -1 })
                .Select(r => Invariant($"{r.BusinessName} {r.Num} {r.OrderNum} {r.Rate} {r.MainNum} {r.MainOrderNum}")));
        }

        [Fact]
        public void NonPositiveIdsAndLevelMinusOneFilterNothing()
        {
            // Department 0 and user -1 filter nothing: both level-2 rows remain.
            Assert.Equal(2, new SalesProvider().GetData(Days(0, -1)).Count);
            var param = Days(0, -3);
            Assert.Equal(2, new CallsProvider().GetData(param).Count());
            // The calls provider wrote null back in place of the non-positive DepartmentID.
            Assert.Null(param.DepartmentID);
            Assert.Equal(2, new SaleFunnelProvider().GetDataFunnel(Days(-1, 0)).Count());
            var live = new InputParameters { StartTime = First, EndTime = First.AddDays(1), InfoLevel = -1, SourceId = 0 };
            // Without a level or source filter both hours appear, with AssignNum 10 in each,
            // unlike the 6 in the InfoLevel 1 test.
            Assert.Equal(new[] { "1 6 10", "2 4 10" }, new RecordingInfoLiveProvider().GetRecordingInfoLiveReport(live).Select(r => $"{r.ReportHour} {r.EnteringNum} {r.AssignNum}"));
            // The provider turned InfoLevel -1 into null.
            Assert.Null(live.InfoLevel);
        }

        [Fact]
        public void BusinessTypeSelectListHasTopLevelTypesNotDeleted()
        {
            // Empty parameters still give both top-level types not marked deleted, ordered by ID.
            Assert.Equal(new[] { "1 软件", "2 硬件" }, new BusinessReportProvider().GetBTIDData(new InputParameters()).Select(r => r.ID + " " + r.Text));
        }
    }
}
