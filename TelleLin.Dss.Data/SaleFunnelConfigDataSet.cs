namespace TelleLin.Dss.Data.SaleFunnelConfigDataSetTableAdapters
{
}
