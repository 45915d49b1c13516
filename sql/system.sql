-- 系统数据库（配置名 SysConnection）
create table Xt_AccountPeriod (
    HYear int not null,
    HPeriod int not null,
    HBeginDate datetime,
    HEndDate datetime,
    HEndFlag bit not null default 0,
    primary key (HYear, HPeriod)
)
GO
create table Gy_OpenTmp (
    HItemID int identity(1,1) primary key,
    HNumber varchar(50) not null default '',
    HModel varchar(200) default '',
    HName varchar(200) default '',
    HParentID int default 0,
    HStopflag bit not null default 0
)
GO
create table Xt_FileList (
    HItemID int identity(1,1) primary key,
    HInterID bigint not null,
    HFileSize bigint,
    HFileType varchar(50),
    HPath varchar(500),
    HFileName varchar(200),
    HMaker varchar(50),
    HMakeDate datetime,
    HRemark varchar(500),
    HBillNo varchar(50),
    HBillType varchar(50)
)
GO
create table Xt_Accessories (
    HInterID bigint,
    HBillNo varchar(50),
    HBillType varchar(50),
    HFile varbinary(max)
)
GO
-- 单据内码计数器（ClsPub.CreateBillID）
create table Xt_BillID (
    HItemKey varchar(50) not null primary key,
    HBillID bigint not null
)
GO
-- 取消结帐：重新打开最近一个已结帐的期间
create procedure h_p_Xt_UnCloseAccount
as
update Xt_AccountPeriod set HEndFlag=0
where HYear*100+HPeriod=(select max(HYear*100+HPeriod) from Xt_AccountPeriod where HEndFlag=1)
GO
