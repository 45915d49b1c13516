-- Stand-in for the K3 ERP database's views, which belong to K3, not to this project: the
-- SQL Server stand-in creates them as tables with a few rows for the example and the tests.
create table h_v_K3_Employee (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_Employee values (1,'E001','张三'),(2,'E002','李四')
GO
create table h_v_K3_Department (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_Department values (1,'D01','生产部'),(2,'D02','仓储部')
GO
create table h_v_K3_Warehouse (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_Warehouse values (1,'W01','原料仓'),(2,'W02','成品仓')
GO
create table h_v_K3_Customer (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_Customer values (1,'C001','华东客户'),(2,'C002','华南客户')
GO
create table h_v_K3_Group (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_Group values (1,'G01','一组'),(2,'G02','二组')
GO
create table h_v_K3_Process (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_Process values (1,'P01','下料'),(2,'P02','焊接')
GO
create table h_v_K3_SellStyle (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_SellStyle values (1,'S01','现销'),(2,'S02','赊销')
GO
create table h_v_K3_SettleStyle (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_SettleStyle values (1,'J01','现金'),(2,'J02','电汇')
GO
create table h_v_K3_Supplier (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_Supplier values (1,'V001','钢材供应商'),(2,'V002','五金供应商')
GO
create table h_v_K3_Unit (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_Unit values (1,'PCS','个'),(2,'KG','千克')
GO
create table h_v_K3_MaterType (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_MaterType values (1,'T01','原材料'),(2,'T02','半成品')
GO
create table h_v_K3_ICMOBill (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_ICMOBill values (1,'WORK000001','生产订单1'),(2,'WORK000002','生产订单2')
GO
create table h_v_K3_MateOutBill (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_MateOutBill values (1,'SOUT000001','领料单1'),(2,'SOUT000002','领料单2')
GO
create table h_v_Kf_MateOutRequestBill (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_Kf_MateOutRequestBill values (1,'LLSQ000001','领料申请1'),(2,'LLSQ000002','领料申请2')
GO
-- HUnitID 99 of the second material has no unit row
create table h_v_K3_Material (HItemID int, HNumber varchar(50), HName varchar(100), HModel varchar(100), HUnitID int, HQtyDecimal int, HPriceDecimal int);
insert into h_v_K3_Material values (1,'M001','螺栓','M8*20',1,2,4),(2,'M002','垫片','8mm',99,0,2)
GO
create table h_v_K3_Currency (HItemID int, HNumber varchar(50), HName varchar(100), HExRate decimal(18,6));
insert into h_v_K3_Currency values (1,'RMB','人民币',1),(2,'USD','美元',7.1)
GO
create table h_v_K3_StockPlace (HItemID int, HNumber varchar(50), HName varchar(100));
insert into h_v_K3_StockPlace values (1,'SP01','A区'),(2,'SP02','B区'),(3,'SP03','C区')
GO
create table h_v_K3_StockPlaceRelation (HMaterID int, HSPID int);
insert into h_v_K3_StockPlaceRelation values (1,2),(1,3)
GO
create table h_v_K3_BatchStock (HMaterID int, HBatchNo varchar(50), HQty decimal(18,6));
insert into h_v_K3_BatchStock values (1,'B001',0),(1,'B002',5),(1,'B003',8),(2,'B001',0)
GO
