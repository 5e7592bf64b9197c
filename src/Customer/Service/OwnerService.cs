/*
 * Passes owner reads, point settings, and balance and point histories straight to OwnerDao, and
 * adds its own logic in two places. Changing an address status writes through the dao, then sends
 * a text notice to the owner and returns the result of that send. Adding an owner address first
 * checks that the owner exists. If the precinct's company has a server address, it then posts the
 * owner's phone and house to that server and takes the first number returned as the status before
 * storing the address.
 */
using COSystemLib.Base;
using ObteLix.O2O.Common;
using ObteLix.O2O.Customer.Common.Enum;
using ObteLix.O2O.Customer.Common.Query;
using ObteLix.O2O.Customer.Dao;
using ObteLix.O2O.Customer.Entity;
using ObteLix.O2O.Property.Entity;
using ObteLix.O2O.Property.Service;
using ObteLix.O2O.System.Common.Enum;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.System.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ObteLix.O2O.Customer.Service
{
    public class OwnerService
    {
        /// <summary>
        /// One OwnerDao is created per service instance and shared by every method, including
        /// GetNoticeMessage.
        /// </summary>
        private readonly OwnerDao dao = new OwnerDao();

        /// <summary>
        /// 获取Owner
        /// <summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OwnerEntity Get(int id)
        {
            return dao.Get(id);
        }

        /// <summary>
        /// 获取Owner列表
        /// <summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<OwnerEntity> GetList(OwnerQuery query)
        {
            return dao.GetList(query);
        }

        /// <summary>
        /// 获取积分设置
        /// <summary>
        /// <returns></returns>
        public PointSettingViewEntity GetPointSettingView()
        {
            return dao.GetPointSettingView();
        }

        /// <summary>
        /// 保存积分设置
        /// <summary>
        /// <returns></returns>
        public ReturnCode SavePointSetting(PointSettingViewEntity entity)
        {
            return dao.SavePointSetting(entity);
        }

        /// <summary>
        /// 余额栏住列表
        /// <summary>
        /// <returns></returns>
        public NSList<OwnerBalanceRecordEntity> GetBalanceRecordList(CustomerBalanceQuery query)
        {
            return dao.GetBalanceRecordList(query);
        }

        /// <summary>
        /// 积分栏住列表
        /// <summary>
        /// <returns></returns>
        public NSList<OwnerPointRecordEntity> GetPointRecordList(CustomerPointQuery query)
        {
            return dao.GetPointRecordList(query);
        }

        /// <summary>
        /// 修改地址认证状态
        /// <summary>
        /// <param name="addressid"></param>
        /// <param name="addressStatus">addressStatusEntity</param>
        /// <returns></returns>
        public ReturnCode ChangeAddressStatus(int ownerid, int addressid, AddressStatus addressStatus, long userid)
        {
            var rsObj = dao.ChangeAddressStatus(addressid, addressStatus, userid);
            // On any code other than 100, the dao's result is returned unchanged and no notice is
            // sent. When the notice is sent, the send result replaces the dao's result, so the
            // caller sees the outcome of the message even though the status change has already
            // gone through.
            if (rsObj.Code == 100)//表明修改成功后，进行消息推送
            {
                var messageEntity = GetNoticeMessage(ownerid, addressid, addressStatus);

                rsObj = new MessageService().SendMessage(messageEntity);
            }
            return rsObj;
        }

        /// <summary>
        /// 修改金额
        /// <summary>
        /// <returns></returns>
        public ReturnCode EditBalance(int ownerid, string processType, decimal num, string memo)
        {
            return dao.EditBalance(ownerid, processType, num, memo);
        }

        #region 添加业主填写地址认证信息时---进行同步动作
        public DataTable AddOwnerAddress(QueryCode8009 queryEntity, int status)
        {
            //1、先查询此业主是否存在，不存在则抛出异常
            OwnerEntity ownerEntity = this.Get(queryEntity.OwnerID);
            if (ownerEntity == null)
            {
                // Throwing here stops before any server call or insert, so no address is written
                // for an unknown owner.
                throw new Exception("该业主不存在！");
            }
            //2、通知物业服务器
            //查询该小区所属物业公司是否配置了服务器，若配置了，则同步到对应的服务器
            PrecinctService precinctService = new PrecinctService();
            PrecinctEntity precinctEntity = precinctService.Get(queryEntity.PrecinctID);
            // A missing precinct or company, or a company whose ServerAddress is null or empty,
            // skips the sync, and the address is stored with the status that was passed in.
            if (precinctEntity != null)
            {
                CompanyService companyService = new CompanyService();
                CompanyEntity companyEntity = companyService.Get(precinctEntity.CompanyID);
                if (companyEntity != null && !string.IsNullOrEmpty(companyEntity.ServerAddress))
                {
                    //开始同步业主地址
                    var csPost = new ServerPost(companyEntity.ServerAddress);
                    var dic = new { MobilePhone = ownerEntity.MobilePhone, HouseID = queryEntity.HouseID };
                    List<int> result = csPost.Post<List<int>>("47", dic);
                    // The server's list decides the stored status: the first element wins. An
                    // empty list gives 0, because FirstOrDefault returns the int default. Either
                    // way, the status argument is overridden.
                    status = result.FirstOrDefault();

                }
            }
            return dao.AddOwnerAddress(queryEntity, status);
        }

        public DataTable AddOwnerAddress(QueryCode8009 queryEntity)
        {
            // This overload starts the status at AddressStatus.未认证, and the server sync in the
            // other overload may still replace it.
            int status = (int)AddressStatus.未认证;
            return AddOwnerAddress(queryEntity, status);
        }
        #endregion

        private MessageEntity GetNoticeMessage(int ownerid, int addressid, AddressStatus addressStatus)
        {
            // The text is the address name from the dao wrapped in double quotes, followed by the
            // status enum name; for an address named A with status 未认证, it reads 您的住址"A"未认证.
            // OwnerIDs holds only this one owner ID as a string, so the notice targets a single
            // owner.
            MessageEntity message = new MessageEntity
            {
                PushKind = PushKind.Text,
                RuleCategory = RuleCategory.住址认证变化通知,
                OwnerIDs = ownerid.ToString(),
                Content = "您的住址" + "\"" + dao.GetAddressName(addressid) + "\"" + addressStatus.ToString(),
            };
            return message;
        }
    }
}
