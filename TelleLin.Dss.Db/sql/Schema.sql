-- The database of TelleLin.Dss: the tables that DssEntity maps and that the report procedures read,
-- the department tree function and the report procedures. T-SQL for SQL Server; batches end with GO.

CREATE TABLE [dbo].[DepartmentInfo] (
    [DepartmentID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [DepartmentName] NVARCHAR(50) NOT NULL,
    [ParentID] INT NOT NULL,
    [DepartmentCode] NVARCHAR(50) NULL,
    [OAID] INT NULL,
    [ReportLevel] INT NULL,
    [RecordIsDelete] BIT NOT NULL DEFAULT 0,
    [RecordCreateTime] DATETIME2 NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [RecordUpdateTime] DATETIME2 NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [ContractCode] NVARCHAR(10) NULL,
    [IsDisplay] BIT NULL,
    [OLID] INT NULL,
    [IsReceiveBusiness] BIT NOT NULL DEFAULT 0,
    [Remark] NVARCHAR(500) NULL,
    [CreatedUser] INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[Users] (
    [UserID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserName] NVARCHAR(50) NULL,
    [DepartmentID] INT NULL,
    [FinanceCode] NVARCHAR(20) NULL,
    [RecordIsDelete] BIT NOT NULL DEFAULT 0,
    [RecordCreateTime] DATETIME2 NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [RecordUpdateTime] DATETIME2 NOT NULL DEFAULT CURRENT_TIMESTAMP
)
GO
CREATE TABLE [dbo].[SalesOrderDayReport] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ReportTime] DATETIME NULL,
    [ReportLevel] INT NULL,
    [CommonID] INT NULL,
    [OrderTotal] INT NOT NULL DEFAULT 0,
    [PayAmount] DECIMAL(9,2) NOT NULL DEFAULT 0,
    [OrderAmount] DECIMAL(9,2) NOT NULL DEFAULT 0,
    [IncomeUserTotal] INT NULL,
    [RefundOrderTotal] INT NOT NULL DEFAULT 0,
    [RefundPayAmount] DECIMAL(9,2) NOT NULL DEFAULT 0,
    [RefundOrderAmount] DECIMAL(9,2) NOT NULL DEFAULT 0,
    [Workers] INT NULL,
    [KpiValue] DECIMAL(9,2) NULL,
    [KpiEfficiency] DECIMAL(9,2) NULL,
    [KpiRate] DECIMAL(9,2) NULL,
    [SalesEfficiency] DECIMAL(9,2) NULL,
    [SalesCalculateCost] DECIMAL(18,2) NULL,
    [SalesProfits] DECIMAL(18,2) NULL,
    [IncomeUserRate] DECIMAL(9,2) NULL,
    [RecordIsDelete] BIT NOT NULL DEFAULT 0,
    [RecordCreateTime] DATETIME2 NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [RecordUpdateTime] DATETIME2 NOT NULL DEFAULT CURRENT_TIMESTAMP
)
GO
CREATE TABLE [dbo].[CallDetailsDayReport] (
    [TCRID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ReportTime] DATETIME NULL,
    [ReportLevel] INT NOT NULL,
    [CommonID] INT NULL,
    [TelExtend] NVARCHAR(50) NULL,
    [CellTotal] INT NOT NULL DEFAULT 0,
    [ConnectTotal] INT NOT NULL DEFAULT 0,
    [SecondTotal] INT NOT NULL DEFAULT 0,
    [AvgConnectSecond] INT NULL,
    [ConnectRate] DECIMAL(18,2) NULL,
    [CallType] INT NULL,
    [RecordIsDelete] BIT NOT NULL DEFAULT 0,
    [RecordCreateTime] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [RecordUpdateTime] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)
GO
CREATE TABLE [dbo].[CustomerSource] (
    [SourceID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SourceName] NVARCHAR(50) NULL,
    [ParentID] INT NOT NULL,
    [SourceCode] NVARCHAR(50) NULL,
    [DisplayOrder] INT NULL,
    [RecordIsDelete] BIT NOT NULL DEFAULT 0,
    [RecordCreateTime] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [RecordUpdateTime] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)
GO
CREATE TABLE [dbo].[RecordingInfoLiveReport] (
    [BLDID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InfoLevel] INT NULL,
    [Level1] INT NULL,
    [Level2] INT NULL,
    [SourceId] INT NULL,
    [ReportTime] DATETIME NULL,
    [ReportHour] INT NULL,
    [TypeName] NVARCHAR(50) NULL,
    [EnteringNum] INT NULL
)
GO
CREATE TABLE [dbo].[MarketingBusinessType] (
    [BTID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ParentID] INT NOT NULL,
    [BusinessName] NVARCHAR(50) NULL,
    [BusinessCode] NVARCHAR(50) NULL,
    [RecordIsDelete] BIT NOT NULL DEFAULT 0,
    [RecordCreateTime] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [RecordUpdateTime] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    [ContractCode] NVARCHAR(10) NULL,
    [OrderIndex] INT NULL,
    [FinanceCode] NVARCHAR(20) NULL,
    [ATID] INT NULL,
    [IsEnableInput] BIT NOT NULL DEFAULT 0
)
GO
CREATE TABLE [dbo].[DataDictionary] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [DDType] NVARCHAR(50) NULL,
    [DDName] NVARCHAR(50) NULL,
    [DDCode] NVARCHAR(50) NULL,
    [DisplayOrder] INT NULL,
    [RecordIsDelete] BIT NULL,
    [RecordCreateTime] DATETIME NULL,
    [RecordUpdateTime] DATETIME NULL
)
GO
CREATE TABLE [dbo].[CustomerSaleFunnel] (
    [CSFID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ReportTime] DATETIME NULL,
    [ReportLevel] INT NULL,
    [CommonID] INT NULL,
    [SSTID] INT NULL,
    [SaleStageName] NVARCHAR(50) NULL,
    [StageCustomerNum] INT NULL,
    [SaleFunnelNum] INT NULL,
    [StageChangeRate] DECIMAL(18,4) NULL,
    [TradesucceedRate] DECIMAL(18,4) NULL,
    [RecordIsDelete] BIT NULL DEFAULT 0,
    [RecordCreateTime] DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
    [RecordUpdateTime] DATETIME NULL DEFAULT CURRENT_TIMESTAMP
)
GO
CREATE TABLE [dbo].[BusinessInfoReport] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ReportTime] DATETIME NULL,
    [InfoCode] NVARCHAR(50) NULL,
    [Level1] INT NULL,
    [Level1Name] NVARCHAR(50) NULL,
    [Level2] INT NULL,
    [Level2Name] NVARCHAR(50) NULL,
    [InfoCreateTime] NVARCHAR(30) NULL,
    [AssignTime] NVARCHAR(30) NULL,
    [ReceiveTime] NVARCHAR(30) NULL,
    [VisitTime] NVARCHAR(30) NULL,
    [InfoLevel] INT NULL,
    [SourceUrl] NVARCHAR(200) NULL,
    [SourceName] NVARCHAR(50) NULL,
    [AssignDepartment] NVARCHAR(50) NULL,
    [AssignUser] NVARCHAR(50) NULL,
    [CustomerCode] NVARCHAR(50) NULL,
    [HistoryVisitTimes] INT NOT NULL DEFAULT 0,
    [SignerNameCode] NVARCHAR(50) NULL,
    [SignerName] NVARCHAR(50) NULL,
    [SignerAddress] NVARCHAR(200) NULL,
    [SignerType] NVARCHAR(20) NULL,
    [ContractNumber] NVARCHAR(50) NULL,
    [OrderAmount] DECIMAL(18,2) NULL,
    [OrderPayStatus] NVARCHAR(20) NULL,
    [OrderCreateTime] NVARCHAR(30) NULL,
    [ExamineTime] NVARCHAR(30) NULL,
    [PayFiirstTime] NVARCHAR(30) NULL,
    [PayAmount] DECIMAL(18,2) NULL,
    [OrderType] NVARCHAR(20) NULL,
    [HistoryNum] INT NOT NULL DEFAULT 0,
    [HistoryAmount] DECIMAL(18,2) NOT NULL DEFAULT 0,
    [HistoryTradesNum] INT NOT NULL DEFAULT 0
)
GO

-- The department and every department under it through ParentID.
CREATE FUNCTION [dbo].[GetDeparmentChild] (@DepartmentID INT)
RETURNS TABLE
AS
RETURN
WITH Tree AS (
    SELECT DepartmentID, DepartmentName, ParentID FROM dbo.DepartmentInfo WHERE DepartmentID = @DepartmentID
    UNION ALL
    SELECT D.DepartmentID, D.DepartmentName, D.ParentID FROM dbo.DepartmentInfo D INNER JOIN Tree T ON D.ParentID = T.DepartmentID
)
SELECT DepartmentID, DepartmentName, ParentID FROM Tree
GO

-- Day reports: the rows from @StartTime to @EndTime (both days included) at @ReportLevel, not
-- deleted, summed per CommonID. A row's CommonID is a department when a department of that ID has
-- the row's level, else a user. A NULL parameter filters nothing.
CREATE PROCEDURE [dbo].[Q_SalesOrderDayReport]
    @StartTime DATETIME, @EndTime DATETIME, @ReportLevel INT, @DepartmentID INT, @UserID INT
AS
SELECT R.CommonID, CAST(MAX(R.ReportLevel) AS INT) AS ReportLevel,
    CAST(COALESCE(D.DepartmentName, U.UserName) AS NVARCHAR(50)) AS CommonName,
    CAST(SUM(R.OrderTotal) AS INT) AS OrderTotal,
    CAST(SUM(R.PayAmount) AS DECIMAL(18,2)) AS PayAmount,
    CAST(SUM(R.OrderAmount) AS DECIMAL(18,2)) AS OrderAmount,
    CAST(SUM(R.IncomeUserTotal) AS INT) AS IncomeUserTotal,
    CAST(SUM(R.RefundOrderTotal) AS INT) AS RefundOrderTotal,
    CAST(SUM(R.RefundPayAmount) AS DECIMAL(18,2)) AS RefundPayAmount,
    CAST(SUM(R.RefundOrderAmount) AS DECIMAL(18,2)) AS RefundOrderAmount
FROM dbo.SalesOrderDayReport R
LEFT JOIN dbo.DepartmentInfo D ON D.DepartmentID = R.CommonID AND D.ReportLevel = R.ReportLevel
LEFT JOIN dbo.Users U ON D.DepartmentID IS NULL AND U.UserID = R.CommonID
WHERE R.RecordIsDelete = 0 AND R.ReportTime >= @StartTime AND R.ReportTime <= @EndTime
    AND (@ReportLevel IS NULL OR R.ReportLevel = @ReportLevel)
    AND (@DepartmentID IS NULL OR COALESCE(D.DepartmentID, U.DepartmentID) IN (SELECT DepartmentID FROM dbo.GetDeparmentChild(@DepartmentID)))
    AND (@UserID IS NULL OR (D.DepartmentID IS NULL AND R.CommonID = @UserID))
GROUP BY R.CommonID, D.DepartmentName, U.UserName
ORDER BY R.CommonID
GO

-- As Q_SalesOrderDayReport. @CallType -1 or NULL takes every call type; CallTypestr says N'全部'
-- (all) then, else the type's number.
CREATE PROCEDURE [dbo].[PR_Q_CallsDetailsDayReport]
    @StartTime DATETIME, @EndTime DATETIME, @ReportLevel INT, @DepartmentID INT, @UserID INT, @CallType INT
AS
SELECT R.CommonID, CAST(MAX(R.ReportLevel) AS INT) AS ReportLevel,
    CAST(COALESCE(D.DepartmentName, U.UserName) AS NVARCHAR(50)) AS CommonName,
    CAST(SUM(R.CellTotal) AS INT) AS CellTotal,
    CAST(SUM(R.ConnectTotal) AS INT) AS ConnectTotal,
    CAST(SUM(R.SecondTotal) AS INT) AS SecondTotal,
    CAST(SUM(R.SecondTotal) / NULLIF(SUM(R.ConnectTotal), 0) AS INT) AS AvgConnectSecond,
    CAST(SUM(R.ConnectTotal) * 1.0 / NULLIF(SUM(R.CellTotal), 0) AS DECIMAL(18,2)) AS ConnectRate,
    CAST(@CallType AS INT) AS CallType,
    CONVERT(NVARCHAR(20), SUM(R.SecondTotal)) + N's' AS SecondTotalStr,
    CONVERT(NVARCHAR(20), SUM(R.SecondTotal) / NULLIF(SUM(R.ConnectTotal), 0)) + N's' AS AvgConnectSecondstr,
    CAST(CASE WHEN @CallType IS NULL OR @CallType = -1 THEN N'全部' ELSE CONVERT(NVARCHAR(10), @CallType) END AS NVARCHAR(10)) AS CallTypestr
FROM dbo.CallDetailsDayReport R
LEFT JOIN dbo.DepartmentInfo D ON D.DepartmentID = R.CommonID AND D.ReportLevel = R.ReportLevel
LEFT JOIN dbo.Users U ON D.DepartmentID IS NULL AND U.UserID = R.CommonID
WHERE R.RecordIsDelete = 0 AND R.ReportTime >= @StartTime AND R.ReportTime <= @EndTime
    AND (@ReportLevel IS NULL OR R.ReportLevel = @ReportLevel)
    AND (@DepartmentID IS NULL OR COALESCE(D.DepartmentID, U.DepartmentID) IN (SELECT DepartmentID FROM dbo.GetDeparmentChild(@DepartmentID)))
    AND (@UserID IS NULL OR (D.DepartmentID IS NULL AND R.CommonID = @UserID))
    AND (@CallType IS NULL OR @CallType = -1 OR R.CallType = @CallType)
GROUP BY R.CommonID, D.DepartmentName, U.UserName
ORDER BY R.CommonID
GO

-- As Q_SalesOrderDayReport, with the customers of sale stages (SSTID) 1 to 5 in FunnelNum1 to
-- FunnelNum5. @FunnelRow above 0 returns at most that many rows, the widest funnels first.
CREATE PROCEDURE [dbo].[PR_Q_CustomerSaleFunnelDayReport]
    @StartTime DATETIME, @EndTime DATETIME, @ReportLevel INT, @DepartmentID INT, @UserID INT, @FunnelRow INT
AS
SELECT TOP (CASE WHEN @FunnelRow > 0 THEN @FunnelRow ELSE 2147483647 END)
    R.CommonID, CAST(MAX(R.ReportLevel) AS INT) AS ReportLevel,
    CAST(COALESCE(D.DepartmentName, U.UserName) AS NVARCHAR(50)) AS CommonName,
    CAST(COALESCE(D.DepartmentName, UD.DepartmentName) AS NVARCHAR(50)) AS DepartmentName,
    CAST(SUM(CASE WHEN R.SSTID = 1 THEN R.StageCustomerNum ELSE 0 END) AS INT) AS FunnelNum1,
    CAST(SUM(CASE WHEN R.SSTID = 2 THEN R.StageCustomerNum ELSE 0 END) AS INT) AS FunnelNum2,
    CAST(SUM(CASE WHEN R.SSTID = 3 THEN R.StageCustomerNum ELSE 0 END) AS INT) AS FunnelNum3,
    CAST(SUM(CASE WHEN R.SSTID = 4 THEN R.StageCustomerNum ELSE 0 END) AS INT) AS FunnelNum4,
    CAST(SUM(CASE WHEN R.SSTID = 5 THEN R.StageCustomerNum ELSE 0 END) AS INT) AS FunnelNum5
FROM dbo.CustomerSaleFunnel R
LEFT JOIN dbo.DepartmentInfo D ON D.DepartmentID = R.CommonID AND D.ReportLevel = R.ReportLevel
LEFT JOIN dbo.Users U ON D.DepartmentID IS NULL AND U.UserID = R.CommonID
LEFT JOIN dbo.DepartmentInfo UD ON UD.DepartmentID = U.DepartmentID
WHERE (R.RecordIsDelete IS NULL OR R.RecordIsDelete = 0) AND R.ReportTime >= @StartTime AND R.ReportTime <= @EndTime
    AND (@ReportLevel IS NULL OR R.ReportLevel = @ReportLevel)
    AND (@DepartmentID IS NULL OR COALESCE(D.DepartmentID, U.DepartmentID) IN (SELECT DepartmentID FROM dbo.GetDeparmentChild(@DepartmentID)))
    AND (@UserID IS NULL OR (D.DepartmentID IS NULL AND R.CommonID = @UserID))
GROUP BY R.CommonID, D.DepartmentName, U.UserName, UD.DepartmentName
ORDER BY FunnelNum1 DESC, R.CommonID
GO

-- As Q_SalesOrderDayReport, one row per CommonID and sale stage.
CREATE PROCEDURE [dbo].[PR_Q_CustomerSaleDayReport]
    @StartTime DATETIME, @EndTime DATETIME, @ReportLevel INT, @DepartmentID INT, @UserID INT
AS
SELECT R.CommonID, CAST(MAX(R.ReportLevel) AS INT) AS ReportLevel, R.SSTID, R.SaleStageName,
    CAST(COALESCE(D.DepartmentName, U.UserName) AS NVARCHAR(50)) AS CommonName,
    CAST(COALESCE(D.DepartmentName, UD.DepartmentName) AS NVARCHAR(50)) AS DepartmentName,
    CAST(SUM(R.StageCustomerNum) AS INT) AS StageCustomerNum,
    CAST(SUM(R.SaleFunnelNum) AS INT) AS SaleFunnelNum
FROM dbo.CustomerSaleFunnel R
LEFT JOIN dbo.DepartmentInfo D ON D.DepartmentID = R.CommonID AND D.ReportLevel = R.ReportLevel
LEFT JOIN dbo.Users U ON D.DepartmentID IS NULL AND U.UserID = R.CommonID
LEFT JOIN dbo.DepartmentInfo UD ON UD.DepartmentID = U.DepartmentID
WHERE (R.RecordIsDelete IS NULL OR R.RecordIsDelete = 0) AND R.ReportTime >= @StartTime AND R.ReportTime <= @EndTime
    AND (@ReportLevel IS NULL OR R.ReportLevel = @ReportLevel)
    AND (@DepartmentID IS NULL OR COALESCE(D.DepartmentID, U.DepartmentID) IN (SELECT DepartmentID FROM dbo.GetDeparmentChild(@DepartmentID)))
    AND (@UserID IS NULL OR (D.DepartmentID IS NULL AND R.CommonID = @UserID))
GROUP BY R.CommonID, R.SSTID, R.SaleStageName, D.DepartmentName, U.UserName, UD.DepartmentName
ORDER BY R.CommonID, R.SSTID
GO

-- Info entries per ReportHour from @StartTime to @EndTime (both days included); AssignNum is the
-- entries of the whole range and InfoLiveRate the hour's share of them.
CREATE PROCEDURE [dbo].[PR_GetInfoLiveReport]
    @StartTime DATETIME, @EndTime DATETIME, @InfoLevel INT, @SourceId INT
AS
WITH Entries AS (
    SELECT ReportHour, EnteringNum FROM dbo.RecordingInfoLiveReport
    WHERE ReportTime >= @StartTime AND ReportTime <= @EndTime
        AND (@InfoLevel IS NULL OR InfoLevel = @InfoLevel)
        AND (@SourceId IS NULL OR SourceId = @SourceId)
)
SELECT ReportHour, CAST(SUM(EnteringNum) AS INT) AS EnteringNum,
    CAST((SELECT SUM(EnteringNum) FROM Entries) AS INT) AS AssignNum,
    CAST(SUM(EnteringNum) * 1.0 / (SELECT SUM(EnteringNum) FROM Entries) AS DECIMAL(18,4)) AS InfoLiveRate
FROM Entries
GROUP BY ReportHour
ORDER BY ReportHour
GO

-- Business infos from @TimeBegin up to, not including, @TimeEnd; @Level is the business type
-- (Level1), NULL or below 1 for all. @SearchType 2 orders them by source, else by business type.
CREATE PROCEDURE [dbo].[Q_BusinessInfoReport]
    @TimeBegin DATETIME, @TimeEnd DATETIME, @Level INT, @SearchType INT
AS
SELECT R.* FROM dbo.BusinessInfoReport R
WHERE (@TimeBegin IS NULL OR R.ReportTime >= @TimeBegin) AND (@TimeEnd IS NULL OR R.ReportTime < @TimeEnd)
    AND (@Level IS NULL OR @Level < 1 OR R.Level1 = @Level)
ORDER BY CASE WHEN @SearchType = 2 THEN R.SourceName ELSE R.Level1Name END, R.ID
GO

-- The rows of Q_BusinessInfoReport per business type (@SearchType 2: per source): infos, those
-- with an order (a contract number) and their rate; main infos are those of InfoLevel 1.
CREATE PROCEDURE [dbo].[Q_InfoOrderRateReport]
    @TimeBegin DATETIME, @TimeEnd DATETIME, @Level INT, @SearchType INT
AS
SELECT CAST(CASE WHEN @SearchType = 2 THEN R.SourceName ELSE R.Level1Name END AS NVARCHAR(50)) AS BusinessName,
    CAST(COUNT(*) AS INT) AS Num,
    CAST(COUNT(R.ContractNumber) AS INT) AS OrderNum,
    CAST(COUNT(R.ContractNumber) * 1.0 / COUNT(*) AS DECIMAL(18,4)) AS Rate,
    CAST(SUM(CASE WHEN R.InfoLevel = 1 THEN 1 ELSE 0 END) AS INT) AS MainNum,
    CAST(SUM(CASE WHEN R.InfoLevel = 1 AND R.ContractNumber IS NOT NULL THEN 1 ELSE 0 END) AS INT) AS MainOrderNum
FROM dbo.BusinessInfoReport R
WHERE (@TimeBegin IS NULL OR R.ReportTime >= @TimeBegin) AND (@TimeEnd IS NULL OR R.ReportTime < @TimeEnd)
    AND (@Level IS NULL OR @Level < 1 OR R.Level1 = @Level)
GROUP BY CASE WHEN @SearchType = 2 THEN R.SourceName ELSE R.Level1Name END
ORDER BY BusinessName
GO
