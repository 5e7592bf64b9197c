/*
 * Reads, saves and deletes payment configurations through PayConfigDao. Save and Delete both first
 * look up an existing configuration with the same ID, shop, precinct, company and pay type. Save
 * updates a match, keeping its stored MD5Key for non-WeiXin types; with no match it creates a new
 * row filled with addresses built from the ServerAddress app setting and fixed signing values.
 * Delete removes the match when there is one.
 */
using System.Configuration;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.OleDb;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Common.Enum;
using System.Web;


namespace ObteLix.O2O.Mall.Service
{
    /// <summary>
    /// 支付配置服务
    /// </summary>
    public class PayConfigService
    {
        #region 实体
        /// <summary>
        /// 获取支付配置实体
        /// </summary>
        /// <param name="id">支付配置ID</param>
        /// <returns></returns>
        public PayConfigEntity Get(int id)
        {
            // Same as Query, with only the ID set.
            return dao.Query(new PayConfigQuery() { ID = id });
        }

        /// <summary>
        /// 查询实体
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public PayConfigEntity Query(PayConfigQuery query)
        {
            return dao.Query(query);
        }
        #endregion 实体

        #region 新增/编辑
        /// <summary>
        /// 保存支付配置
        /// </summary>
        /// <param name="entity">支付配置实体</param>
        /// <returns></returns>
        public ReturnCode Save(PayConfigEntity entity)
        {
            ReturnCode rcode = null;

            //检查是否已存在
            //目前暂定：一种支付方式只能有一种支付配置
            PayConfigEntity model = Query(new PayConfigQuery() { ID = entity.ID, ShopID = entity.ShopID, PrecinctID = entity.PrecinctID, CompanyID = entity.CompanyID, PayType = entity.PayType });

            if (model != null)
            {
                // The update targets the matched row by taking over its ID.
                entity.ID = model.ID;

                //微信支付不用改密钥
                if (entity.PayType != (int)PayType.WeiXin)
                {
                    // For other pay types the caller's MD5Key is discarded and the stored one is
                    // kept; WeiXin keys always come from the caller.
                    entity.MD5Key = model.MD5Key;
                }

                rcode = dao.Update(entity);
            }
            else
            {
                string serverAddress = ConfigurationSettings.AppSettings["ServerAddress"];

                // The paths are appended to ServerAddress as they are, with no separator added, so
                // the setting's own trailing character decides the final address.
                entity.NotifyUrl = serverAddress + "O2OAsynNotify.aspx";
                entity.CallBackUrl = serverAddress + "web/callBack.html";
                entity.MerchantUrl = serverAddress + "web/callBack.html";
                entity.NWPartner = "01";
                entity.ObtelixServeeUrl = serverAddress + "newseeserver.aspx";

                //微信支付不用改密钥
                if (entity.PayType != (int)PayType.WeiXin)
                {
                    // New non-WeiXin configurations take their key from the PayMD5Key app setting
                    // rather than from the caller.
                    entity.MD5Key = ConfigurationSettings.AppSettings["PayMD5Key"];
                }

                entity.SignType = "0001";
                entity.InputCharset = "utf-8";
                entity.PrecinctShortName = "";

                rcode = dao.Add(entity);
            }

            return rcode;
        }
        #endregion 新增/编辑

        #region 删除
        /// <summary>
        /// 删除支付配置
        /// </summary>
        /// <param name="entity">支付配置实体</param>
        /// <returns></returns>
        public ReturnCode Delete(PayConfigEntity entity)
        {
            // Starting at Code 100 means deleting a configuration that does not exist reports 100,
            // so callers that chain on 100 carry on.
            ReturnCode rcode = new ReturnCode() { Code = 100 };

            // As in Save, PayType is part of this lookup; the configuration found is deleted.
            PayConfigEntity model = Query(new PayConfigQuery() { ID = entity.ID, ShopID = entity.ShopID, PrecinctID = entity.PrecinctID, CompanyID = entity.CompanyID, PayType = entity.PayType });

            if (model != null)
            {
                // The matched row's own ID is deleted, not the caller's, with 0 as the second
                // argument.
                rcode = dao.Delete(model.ID, 0);
            }

            return rcode;
        }

        #endregion 删除

        #region 变量
        /// <summary>
        /// 支付配置数据库层
        /// </summary>
        private readonly PayConfigDao dao = new PayConfigDao();
        #endregion 变量
    }
}
