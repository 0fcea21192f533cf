/*
 * Gives the partial DayReportProvider class a public parameterless constructor that runs no setup
 * of its own.
 */
using Newtonsoft.Json;
using TelleLin.Dss.Data.SaleFunnelConfigDataSetTableAdapters;


namespace TelleLin.Dss.Data.SaleFunnel
{
    public partial class DayReportProvider
    {
        public DayReportProvider()
        {
        }
    }
}
