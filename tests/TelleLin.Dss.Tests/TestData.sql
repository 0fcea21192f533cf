-- The tests' rows. Identity columns count from 1 in the order of the rows.
INSERT INTO dbo.DepartmentInfo (DepartmentName, ParentID, ReportLevel, IsReceiveBusiness) VALUES
    (N'总部', 0, 1, 1), (N'一部', 1, 2, 1), (N'二部', 1, 2, 1), (N'一组', 2, 3, 1), (N'财务', 1, 2, 0)
GO
INSERT INTO dbo.Users (UserName, DepartmentID, RecordIsDelete) VALUES
    (N'U1', 4, 0), (N'U2', 2, 0), (N'U3', 3, 0), (N'U4', 3, 1)
GO
INSERT INTO dbo.SalesOrderDayReport (ReportTime, ReportLevel, CommonID, OrderTotal, PayAmount, RecordIsDelete) VALUES
    ('2026-12-01', 2, 2, 3, 300.50, 0), ('2026-12-02', 2, 2, 2, 200, 0), ('2026-12-01', 2, 3, 4, 400, 0),
    ('2026-12-03', 2, 3, 1, 100, 0), ('2026-12-01', 2, 3, 9, 900, 1), ('2026-12-01', 4, 1, 2, 20, 0)
GO
INSERT INTO dbo.CallDetailsDayReport (ReportTime, ReportLevel, CommonID, CellTotal, ConnectTotal, SecondTotal, CallType) VALUES
    ('2026-12-01', 2, 2, 40, 30, 3600, 1), ('2026-12-02', 2, 3, 20, 10, 600, 2)
GO
INSERT INTO dbo.CustomerSaleFunnel (ReportTime, ReportLevel, CommonID, SSTID, SaleStageName, StageCustomerNum) VALUES
    ('2026-12-01', 2, 2, 1, N'下单', 10), ('2026-12-01', 2, 2, 2, N'审核', 8), ('2026-12-02', 2, 2, 3, N'进款', 6), ('2026-12-01', 2, 3, 1, N'下单', 4)
GO
INSERT INTO dbo.CustomerSource (SourceName, ParentID) VALUES
    (N'直播', 0), (N'电话', 0), (N'展会', 0), (N'网络', 0), (N'搜索', 4), (N'官网', 4)
GO
INSERT INTO dbo.RecordingInfoLiveReport (InfoLevel, SourceId, ReportTime, ReportHour, EnteringNum) VALUES
    (1, 1, '2026-12-01', 1, 6), (2, 5, '2026-12-02', 2, 4)
GO
INSERT INTO dbo.MarketingBusinessType (ParentID, BusinessName, RecordIsDelete) VALUES
    (0, N'软件', 0), (0, N'硬件', 0), (1, N'办公', 0), (0, N'停用', 1)
GO
INSERT INTO dbo.BusinessInfoReport (ReportTime, InfoCode, Level1, Level1Name, InfoLevel, SourceName, ContractNumber) VALUES
    ('2026-12-01', N'I1', 1, N'软件', 1, N'直播', N'HT1'), ('2026-12-01', N'I2', 1, N'软件', 2, N'官网', NULL),
    ('2026-12-02', N'I3', 2, N'硬件', 1, N'直播', N'HT2')
GO
INSERT INTO dbo.DataDictionary (DDType, DDName, DDCode, RecordIsDelete) VALUES
    (N'T', N'甲', N'A', 0), (N'T', N'乙', N'B', 0), (N'U', N'丙', N'C', 0)
GO
