-- Sample rows for the example: a small department tree, its users and three days of reports.
-- Identity columns count from 1 in the order of the rows.
INSERT INTO dbo.DepartmentInfo (DepartmentName, ParentID, ReportLevel, IsReceiveBusiness) VALUES
    (N'总公司', 0, 1, 1),      -- 1
    (N'销售一部', 1, 2, 1),    -- 2
    (N'销售二部', 1, 2, 1),    -- 3
    (N'一部一组', 2, 3, 1),    -- 4
    (N'财务部', 1, 2, 0)       -- 5
GO
INSERT INTO dbo.Users (UserName, DepartmentID, RecordIsDelete) VALUES
    (N'张三', 4, 0), (N'李四', 2, 0), (N'王五', 3, 0), (N'赵六', 5, 0), (N'钱七', 3, 1)
GO
-- Departments 2 and 3 report at level 2; users 1 to 3 at level 4.
INSERT INTO dbo.SalesOrderDayReport (ReportTime, ReportLevel, CommonID, OrderTotal, PayAmount, OrderAmount, RefundOrderTotal) VALUES
    ('2026-12-01', 2, 2, 3, 300.50, 320.00, 0), ('2026-12-02', 2, 2, 2, 200.00, 200.00, 1), ('2026-12-03', 2, 2, 1, 99.99, 99.99, 0),
    ('2026-12-01', 2, 3, 4, 410.00, 450.00, 0), ('2026-12-02', 2, 3, 1, 80.00, 80.00, 0),
    ('2026-12-01', 4, 1, 2, 150.00, 160.00, 0), ('2026-12-02', 4, 2, 1, 50.00, 50.00, 0), ('2026-12-01', 4, 3, 3, 330.00, 330.00, 0)
GO
INSERT INTO dbo.CallDetailsDayReport (ReportTime, ReportLevel, CommonID, CellTotal, ConnectTotal, SecondTotal, CallType) VALUES
    ('2026-12-01', 2, 2, 40, 30, 3600, 1), ('2026-12-02', 2, 2, 20, 10, 1200, 2), ('2026-12-01', 2, 3, 25, 20, 2000, 1),
    ('2026-12-01', 4, 1, 15, 12, 1440, 1), ('2026-12-02', 4, 3, 10, 5, 300, 2)
GO
INSERT INTO dbo.CustomerSaleFunnel (ReportTime, ReportLevel, CommonID, SSTID, SaleStageName, StageCustomerNum, SaleFunnelNum) VALUES
    ('2026-12-01', 2, 2, 1, N'下单', 10, 10), ('2026-12-01', 2, 2, 2, N'审核', 8, 10), ('2026-12-01', 2, 2, 3, N'进款', 6, 10),
    ('2026-12-01', 2, 2, 4, N'确认', 5, 10), ('2026-12-01', 2, 2, 5, N'收货', 4, 10),
    ('2026-12-02', 2, 3, 1, N'下单', 6, 6), ('2026-12-02', 2, 3, 2, N'审核', 5, 6), ('2026-12-02', 2, 3, 3, N'进款', 3, 6),
    ('2026-12-02', 4, 1, 1, N'下单', 4, 4), ('2026-12-02', 4, 1, 2, N'审核', 2, 4)
GO
INSERT INTO dbo.CustomerSource (SourceName, ParentID, DisplayOrder) VALUES
    (N'直播', 0, 1), (N'电话', 0, 2), (N'展会', 0, 3), (N'网络', 0, 4), (N'搜索引擎', 4, 1), (N'官网', 4, 2)
GO
INSERT INTO dbo.RecordingInfoLiveReport (InfoLevel, SourceId, ReportTime, ReportHour, TypeName, EnteringNum) VALUES
    (1, 1, '2026-12-01', 1, N'直播', 6), (1, 1, '2026-12-01', 2, N'直播', 3), (2, 5, '2026-12-02', 1, N'搜索引擎', 4),
    (2, 5, '2026-12-02', 3, N'搜索引擎', 2), (1, 6, '2026-12-03', 2, N'官网', 5)
GO
INSERT INTO dbo.MarketingBusinessType (ParentID, BusinessName, BusinessCode, RecordIsDelete) VALUES
    (0, N'软件', N'RJ', 0), (0, N'硬件', N'YJ', 0), (1, N'办公软件', N'RJ01', 0), (0, N'停用业务', N'TY', 1)
GO
INSERT INTO dbo.BusinessInfoReport (ReportTime, InfoCode, Level1, Level1Name, InfoLevel, SourceName, AssignUser, CustomerCode, ContractNumber, OrderAmount) VALUES
    ('2026-12-01', N'I001', 1, N'软件', 1, N'直播', N'张三', N'C001', N'HT001', 1200.00),
    ('2026-12-01', N'I002', 1, N'软件', 2, N'官网', N'李四', N'C002', NULL, NULL),
    ('2026-12-02', N'I003', 2, N'硬件', 1, N'直播', N'王五', N'C003', N'HT002', 800.00),
    ('2026-12-02', N'I004', 2, N'硬件', 1, N'电话', N'王五', N'C004', NULL, NULL),
    ('2026-12-03', N'I005', 1, N'软件', 2, N'电话', N'张三', N'C005', N'HT003', 300.00)
GO
INSERT INTO dbo.DataDictionary (DDType, DDName, DDCode, DisplayOrder, RecordIsDelete) VALUES
    (N'CallType', N'呼入', N'1', 1, 0), (N'CallType', N'呼出', N'2', 2, 0), (N'PayStatus', N'已付款', N'PAID', 1, 0)
GO
