/*
 * Reads, saves, cancels and lists shops through ShopDao, and keeps each shop's Alipay and WeiXin
 * payment configurations in step with it. Get attaches both configurations with one
 * PayConfigService query per pay type. Save writes the shop first; only if that returns Code 100
 * does it save or delete each configuration, depending on whether its required fields are filled,
 * and then merge the two results.
 */
using System;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.OleDb;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Common.Enum;

namespace ObteLix.O2O.Mall.Service
{
    /// <summary>
    /// 店铺服务
    /// </summary>
    public class ShopService
    {
        #region 实体
        /// <summary>
        /// 获取店铺实体
        /// </summary>
        /// <param name="id">店铺ID</param>
        /// <returns></returns>
        public ShopEntity Get(int id)
        {
            ShopEntity model = dao.GetEntity(id);

            if (model != null)
            {
                // There are two separate lookups, one per pay type, each keyed by shop ID alone.
                model.PayConfig = new PayConfigService().Query(new PayConfigQuery() { ShopID = id, PayType = (int)PayType.支付宝 });

                model.WxPayConfig = new PayConfigService().Query(new PayConfigQuery() { ShopID = id, PayType = (int)PayType.WeiXin });
            }

            return model;
        }
        #endregion 实体

        #region 新增/编辑
        /// <summary>
        /// 保存店铺信息
        /// </summary>
        /// <param name="entity">店铺信息实体</param>
        /// <returns></returns>
        public ReturnCode Save(ShopEntity entity)
        {
            // The current user ID is cast to int before both the create and update fields are
            // stamped.
            entity.CreateUserID = entity.UpdateUserID = (int)SystemUsers.UserID;
            entity.CreateTime = entity.UpdateTime = DateTime.Now;

            ReturnCode rcode;

            if (entity.ID != 0)
            {
                rcode = dao.Update(entity);
            }
            else
            {
                // Only new shops get RecommendIndex "4"; updates keep whatever the caller sent.
                entity.RecommendIndex = "4";

                rcode = dao.Add(entity);
            }

            // If the shop itself fails to save, its ReturnCode is returned and no payment
            // configuration is touched.
            if (rcode.Code == 100)
            {
                //目前暂定：一种支付方式只能有一种支付配置
                //支付宝
                PayConfigEntity payConfig = entity.PayConfig ?? new PayConfigEntity();
                // When PayConfig is null, an empty entity is used; it fails the field check below,
                // so any stored Alipay configuration is deleted.
                payConfig.PayType = (int)PayType.支付宝;
                // ShopID is read from entity.ID after the shop save, so a new shop's configuration
                // uses whatever ID that save left on the entity.
                payConfig.ShopID = entity.ID;

                // All five Alipay fields must be filled in to save; if any one is empty, or there is
                // no Alipay configuration, the stored one is deleted.
                if (!String.IsNullOrEmpty(payConfig.SellerEmail)
                    && !String.IsNullOrEmpty(payConfig.Partner)
                    && !String.IsNullOrEmpty(payConfig.AlipayKey)
                    && !String.IsNullOrEmpty(payConfig.RSAPrivateKey)
                    && !String.IsNullOrEmpty(payConfig.RSAPublicKey))
                {
                    rcode = new PayConfigService().Save(payConfig);
                }
                else
                {
                    rcode = new PayConfigService().Delete(payConfig);
                }

                //wxpayConfig  微信
                //自定义二维码（扫码支付模式一）需要appid secret partnerkey
                PayConfigEntity wxpayConfig = entity.WxPayConfig ?? new PayConfigEntity();
                // The WeiXin entity is prepared the same way as the Alipay one, so a null
                // WxPayConfig also becomes an empty entity.
                wxpayConfig.PayType = (int)PayType.WeiXin;
                wxpayConfig.ShopID = entity.ID;

                // A failed Alipay step is still reported when the WeChat step succeeds.
                ReturnCode alipayCode = rcode;
                // WeiXin needs SellerEmail, Partner and MD5Key filled; if any of them is empty,
                // its stored configuration is deleted.
                if (!String.IsNullOrEmpty(wxpayConfig.SellerEmail)
                    && !String.IsNullOrEmpty(wxpayConfig.Partner)
                    && !String.IsNullOrEmpty(wxpayConfig.MD5Key))
                {
                    rcode = new PayConfigService().Save(wxpayConfig);
                }
                else
                {
                    rcode = new PayConfigService().Delete(wxpayConfig);
                }
                // A negative Alipay code wins. Alipay -1 with WeiXin 100 returns -1, while Alipay
                // 100 with WeiXin -1 returns WeiXin's -1.
                if (alipayCode.Code < 0)
                {
                    rcode = alipayCode;
                }
            }

            return rcode;
        }
        #endregion 新增/编辑

        #region 注销
        /// <summary>
        /// 注销店铺
        /// </summary>
        /// <param name="id">店铺ID</param>
        /// <returns></returns>
        public ReturnCode Cancel(int id)
        {
            // Any order under the shop blocks cancellation; otherwise the current
            // SystemUsers.UserID is passed as the canceling user.
            if (dao.ExistsOrder(id))
            {
                return new ReturnCode() { Summary = "该店铺下存在订单！" };
            }
            else
                return dao.Cancel(id, SystemUsers.UserID);
        }
        #endregion 注销

        #region 列表
        /// <summary>
        /// 获取店铺列表数据
        /// </summary>
        /// <param name="query">店铺查询类</param>
        /// <returns></returns>
        public NSList<ShopEntity> GetList(ShopQuery query)
        {
            return dao.GetList(query);
        }
        #endregion 列表

        #region 变量
        /// <summary>
        /// 店铺数据库层
        /// </summary>
        private readonly ShopDao dao = new ShopDao();
        #endregion 变量
    }
}
