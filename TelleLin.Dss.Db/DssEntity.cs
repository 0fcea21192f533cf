/*
 * EF context whose DbSet properties list the entity types of its model. OnModelCreating sets the
 * decimal precision of the money and rate columns of SalesOrderDayReport. ContextFactory creates
 * one instance per call context, and BaseRepository works through that instance.
 */
using System.Data.Entity;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;


namespace TelleLin.Dss.Db
{
    public class DssEntity : DbContext
    {
        /// <summary>
        /// The name= form requires a connection string named DssEntity in the configuration file;
        /// EF throws if none is found.
        /// </summary>
        public DssEntity()
            : base("name=DssEntity")
        {
        }

        public virtual DbSet<DepartmentInfo> DepartmentInfo { get; set; }
        public virtual DbSet<SalesOrderDayReport> SalesOrderDayReport { get; set; }
        public virtual DbSet<Users> Users { get; set; }
        public virtual DbSet<CallDetailsDayReport> CallDetailsDayReport { get; set; }
        public virtual DbSet<CustomerSource> CustomerSource { get; set; }
        public virtual DbSet<RecordingInfoLiveReport> RecordingInfoLiveReport { get; set; }
        public virtual DbSet<MarketingBusinessType> MarketingBusinessType { get; set; }
        public virtual DbSet<DataDictionary> DataDictionary { get; set; }

        /// <summary>
        /// EF runs this once when it first builds the model for this context type and caches the
        /// result. Precision 9, 2 means seven digits before the point and two after, so 9999999.99
        /// is the largest value that fits.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.PayAmount)
                .HasPrecision(9, 2);

            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.OrderAmount)
                .HasPrecision(9, 2);

            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.RefundPayAmount)
                .HasPrecision(9, 2);

            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.RefundOrderAmount)
                .HasPrecision(9, 2);

            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.KpiValue)
                .HasPrecision(9, 2);

            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.KpiEfficiency)
                .HasPrecision(9, 2);

            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.KpiRate)
                .HasPrecision(9, 2);

            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.SalesEfficiency)
                .HasPrecision(9, 2);

            modelBuilder.Entity<SalesOrderDayReport>()
                .Property(e => e.IncomeUserRate)
                .HasPrecision(9, 2);
        }
    }
}
