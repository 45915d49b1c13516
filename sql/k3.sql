-- 金蝶K3数据库（配置名 K3Connection）中本项目自己的对象
-- 取批次：该物料第一个有库存的批次
create procedure h_p_Kf_GetBatchNo_K3 @HMaterID bigint
as
select top 1 HBatchNo from h_v_K3_BatchStock where HMaterID=@HMaterID and HQty>0 order by HBatchNo
GO
