  /*
   * Provides data access for owner accounts: registration, login, SMS codes, profile, house and
   * delivery addresses, bank cards, feedback and app launches, plus admin views of owner lists,
   * point settings, balance and point ledgers, and express orders. Most public methods fill a
   * ParameterList, call a stored procedure through DataSource.RunProc into a fresh DataTable, and
   * raise an Exception whose text is the table's first cell when the return code signals failure.
   * The rest send inline SQL through DataSource.Query, QueryDataSet or Execute. The list queries
   * read two result sets: the rows, then a total count. The class keeps no fields, so every call
   * stands alone, and GetVerifyCode is the only caller of CreateRandomPwd.
   */
  using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using COSystemLib.Base;
using ObteLix.O2O.Customer.Common.Query;
using ObteLix.O2O.Customer.Entity;
using COSystemLib;
using COSystemLib.Ado;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Customer.Dao
{
    using System = global::System;
    /// <summary>
    /// OwnerDao
    /// </summary>
    public class OwnerDao
    {
        #region 生成验证码
        /// <summary>
        /// 生成验证码
        /// </summary>
        /// <param name="length">指定验证码的长度</param>
        /// <returns></returns>
        private string CreateRandomPwd(int length)
        {
            // Builds a string of decimal digits only, one per requested position. A length of zero
            // or less skips the loop and returns an empty string.
            System.Text.StringBuilder randomPwd = new System.Text.StringBuilder();
            char[] cha = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                // The four-byte buffer is reused on every pass. Each GetBytes call overwrites all
                // four bytes before they are read, so no value carries over from one digit to the
                // next.
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    rng.GetBytes(buffer);
                    // The four bytes are read as an unsigned 32-bit number and reduced modulo 10
                    // to index the digit table. For example, a value of 4000000007 gives remainder
                    // 7 and appends cha[7], the character '7'.
                    randomPwd.Append(cha[BitConverter.ToUInt32(buffer, 0) % 10]);
                }
            }
            return randomPwd.ToString();
        }
        #endregion
        #region 上传头像插入数据库

        /// <summary>
        /// 上传头像插入数据库
        /// /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable UploadHead(ObteLix.O2O.Common.HouseQueryBase queryEntity)
        {
            // A new file id is taken from SystemFile and bound as the head picture id beside the
            // owner id. The long id goes into an Int parameter.
            long fileId = new SystemFile().getFileId();
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@HeadPicID", SqlDbType.Int, 0, fileId);
            DataTable dt = new System.Data.DataTable();
            // RunProc fills dt with the result set the procedure returns. The ReturnCode it hands
            // back decides success or failure.
            ReturnCode Code = DataSource.RunProc("O2O_Customer_UploadHead", pList, dt);

            // A negative Code means failure. The first cell of the first row becomes the exception
            // text, and a null or empty table gives an empty message. Zero or positive codes
            // return the table unchanged. The stored-procedure methods below use the same check,
            // except GetVerifyCode.
            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion
        #region 获取验证码
        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable GetVerifyCode(ObteLix.O2O.Common.OwnerQueryBase queryEntity)
        {
            // Each call makes a new six-digit code, so a repeated request passes a fresh code to
            // the procedure instead of reusing an earlier one.
            string smsCode = CreateRandomPwd(6);
            ParameterList pListCode = new ParameterList();
            pListCode.addParameter("@MobilePhone", SqlDbType.VarChar, 20, queryEntity.MobilePhone);
            pListCode.addParameter("@SMSCode", SqlDbType.VarChar, 10, smsCode);
            // Type is forwarded unchanged as a TinyInt, so its value must fit 0 to 255. This
            // method gives it no meaning of its own.
            pListCode.addParameter("@Type", SqlDbType.TinyInt, 0, queryEntity.Type);

            DataTable dtCode = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetVerifyCode", pListCode, dtCode);

            // Unlike the other procedure calls here, only a strictly positive Code counts as
            // success. Zero falls into the else branch and throws, just like a negative code, and
            // no SMS is sent in that case.
            if (Code.Code > 0)
            {
                //发送短信验证
                string strMessage = new SystemParamValue().getParamValue("20000000", "1");
                // The stored template must use {0} as the slot for the code. For example, a
                // template containing {0} receives the six digits made above, while a template
                // that refers to {1} makes string.Format throw, because only one argument is
                // supplied.
                string msg = string.Format(strMessage,smsCode);

                //消息机制
                SystemSendMobile ssm = new SystemSendMobile();
                // Code is reassigned to the send result, so the check below tests the SMS step
                // rather than the procedure. On a successful send, the table filled by the
                // procedure is what the caller gets back.
                Code = ssm.PrepareToSend(queryEntity.MobilePhone, msg);

                if (Code.Code < 0)
                {
                    throw new Exception("发送验证码失败");
                }
            }
            else
            {
                // The procedure's error text, if it returned any rows, is read from the first
                // cell. An empty or missing table leaves the message empty.
                string errorMsg = string.Empty;
                if (dtCode != null && dtCode.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dtCode.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dtCode;
        }
        #endregion
        #region 业主注册
        /// <summary>
        /// 业主注册
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable OwnerRegister(ObteLix.O2O.Common.OwnerQueryBase queryEntity)
        {
            // The registration procedure receives the phone, SMS code, password, house and
            // identity fields. This method does no validation of its own, so the procedure alone
            // can reject a wrong code or an existing phone, and only through a negative Code.
            ParameterList pList = new ParameterList();
            pList.addParameter("@MobilePhone", SqlDbType.VarChar, 20, queryEntity.MobilePhone);
            pList.addParameter("@SMSCode", SqlDbType.VarChar, 20, queryEntity.SMSCode);
            pList.addParameter("@Password", SqlDbType.VarChar, 50, queryEntity.Password);
            pList.addParameter("@HouseID", SqlDbType.VarChar, 50, queryEntity.HouseID);
            pList.addParameter("@HouseName", SqlDbType.VarChar, 200, queryEntity.HouseName);
            pList.addParameter("@CustomerName", SqlDbType.VarChar, 50, queryEntity.CustomerName);
            pList.addParameter("@IDNumber", SqlDbType.VarChar, 50, queryEntity.IDNumber);
            // PrecinctID is bound as BigInt here, while the notice methods below bind it as Int.
            pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, queryEntity.PrecinctID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_OwnerRegister", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg=string.Empty;
                if (dt!=null && dt.Rows.Count>0)
                {
                    errorMsg=PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 注销业主账号
        /// <summary>
        /// 注销业主账号
        /// </summary>
        /// <param name="OwnerID"></param>
        /// <returns></returns>
        public DataTable OwnerLogout(O2OQueryEntity queryEntity)
        {
            // Only the OwnerID is sent. What happens to the account is decided entirely inside the
            // procedure.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_OwnerLogout", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 修改业主手机号码
        /// <summary>
        /// 修改业主手机号码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable OwnerChangeMobilePhone(ObteLix.O2O.Common.OwnerQueryBase queryEntity)
        {
            // The current number, the new number and the SMS code go to the procedure together.
            // This method does not decide which number the code is checked against.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@MobilePhone", SqlDbType.VarChar, 20, queryEntity.MobilePhone);
            pList.addParameter("@NewMobilePhone", SqlDbType.VarChar, 20, queryEntity.NewMobilePhone);
            pList.addParameter("@SMSCode", SqlDbType.VarChar, 20, queryEntity.SMSCode);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_OwnerChangeMobilePhone", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 业主登录
        /// <summary>
        /// 业主登录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable OwnerLogin(ObteLix.O2O.Common.OwnerQueryBase queryEntity)
        {
            // The account is limited to a VarChar(20) parameter and the password to VarChar(50).
            // The row returned on success is passed back to the caller as it is.
            ParameterList pList = new ParameterList();
            pList.addParameter("@Account", SqlDbType.VarChar, 20, queryEntity.Account);
            pList.addParameter("@Password", SqlDbType.VarChar, 50, queryEntity.Password);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_OwnerLogin", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 找回密码
        /// <summary>
        /// 找回密码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable OwnerResetPassword(ObteLix.O2O.Common.OwnerQueryBase queryEntity)
        {
            // No OwnerID is passed. The phone number is the only account key this method supplies,
            // together with the SMS code and the new password.
            ParameterList pList = new ParameterList();
            pList.addParameter("@MobilePhone", SqlDbType.VarChar, 20, queryEntity.MobilePhone);
            pList.addParameter("@SMSCode", SqlDbType.VarChar, 20, queryEntity.SMSCode);
            pList.addParameter("@Password", SqlDbType.VarChar, 50, queryEntity.Password);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_OwnerResetPassword", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 修改密码
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable OwnerModifyPassword(ObteLix.O2O.Common.OwnerQueryBase queryEntity)
        {
            // The old and new passwords are both sent. A mismatch of the old one only raises an
            // exception here if the procedure reports it with a negative Code.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@OldPassword", SqlDbType.VarChar, 50, queryEntity.OldPassword);
            pList.addParameter("@NewPassword", SqlDbType.VarChar, 50, queryEntity.NewPassword);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_OwnerModifyPassword", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 获取业主资料
        /// <summary>
        /// 获取业主资料
        /// /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetOwnerInfo(ObteLix.O2O.Common.HouseQueryBase queryEntity)
        {
            // OwnerID and OpenID come from the same query entity and are both forwarded. Which one
            // the lookup uses is left to the procedure.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@OpenID", SqlDbType.VarChar, 200, queryEntity.OpenID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerInfo", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 修改业主资料
        /// <summary>
        /// 修改业主资料
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public DataTable ModifyOwnerInfo(ObteLix.O2O.Common.OwnerInfoQuery queryEntity)
        {
            // NickName and OwnerName are bound as NVarChar, so characters outside ASCII are kept.
            // Birthday is a ten-character VarChar, enough for a value such as yyyy-MM-dd.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@NickName", SqlDbType.NVarChar, 50, queryEntity.NickName);
            pList.addParameter("@OwnerName", SqlDbType.NVarChar, 50, queryEntity.OwnerName);
            pList.addParameter("@Sex", SqlDbType.TinyInt, 0, queryEntity.Sex);
            pList.addParameter("@Birthday", SqlDbType.VarChar, 10, queryEntity.Birthday);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_ModifyOwnerInfo", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 获取业主通知统计
        /// <summary>
        /// 获取业主通知统计
        /// </summary>
        /// <param name="OwnerID"></param>
        /// <returns></returns>
        public DataTable GetOwnerNoticeCount(ObteLix.O2O.Common.HouseQueryBase queryEntity)
        {
            // PrecinctID, OwnerID and the LngLat text are sent. Whatever counts the procedure
            // produces come back as rows of the table.
            ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@LngLat", SqlDbType.NVarChar, 50, queryEntity.LngLat);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerNoticeCount", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion
        #region 获取业主通知列表
        /// <summary>
        /// 获取业主通知列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetOwnerNoticeList(ObteLix.O2O.Common.NoticeQuery queryEntity, out int total)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@Category", SqlDbType.TinyInt, 0, queryEntity.Category);
            pList.addParameter("@LngLat", SqlDbType.NVarChar, 50, queryEntity.LngLat);
            // PageIndex and PageSize are bound as NVarChar(10) strings here, whereas
            // GetOwnerAddressList sends them as Int.
            pList.addParameter("@PageIndex", SqlDbType.NVarChar, 10, queryEntity.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.NVarChar, 10, queryEntity.PageSize);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerNoticeList", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            // The out total is set from the return code itself, so the procedure's non-negative
            // return value is the number reported to the caller. It is assigned only after the
            // failure check, and when an exception is thrown no total reaches the caller.
            total = Code.Code;
            return dt;
        }
        #endregion
        #region 检查业主手机是否存在
        /// <summary>
        /// 检查用户手机是否存在
        /// </summary>
        /// <param name="OwnerID"></param>
        /// <returns></returns>
        public DataTable CheckMobilePhoneIsExist(string MobilePhone)
        {
            // Takes the raw phone string rather than a query entity. Whether the number exists is
            // read by the caller from the returned table.
            ParameterList pList = new ParameterList();
            pList.addParameter("@MobilePhone", SqlDbType.VarChar, 20, MobilePhone);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_CheckMobilePhoneIsExist", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion

        #region 推送开关

        /// <summary>
        /// 推送开关
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable SwitchIsReceivePush(ObteLix.O2O.Common.QueryCode8067 queryEntity)
        {
            // IsReceivePush is bound as TinyInt, so the entity's value must fit 0 to 255.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@IsReceivePush", SqlDbType.TinyInt, 0, queryEntity.IsReceivePush);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_SwitchIsReceivePush", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion

        #region 获取业主地址列表
        /// <summary>
        /// 获取业主地址列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable GetOwnerAddressList(ObteLix.O2O.Common.O2OQueryEntity queryEntity, out int total)
        {
            // Paging values are bound as Int here.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@PageIndex", SqlDbType.Int, 0, queryEntity.PageIndex);
            pList.addParameter("@PageSize", SqlDbType.Int, 0, queryEntity.PageSize);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerAddressList", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            // As in GetOwnerNoticeList, total is the procedure's return value once the failure
            // check has passed.
            total = Code.Code;
            return dt;
        }
        #endregion
        #region 业主绑定房屋信息
        /// <summary>
        /// 业主绑定房屋信息
        /// </summary>
        /// <param name="queryEntity">入参实体</param>
        /// <param name="status">入参状态</param>
        /// <returns></returns>
        public DataTable AddOwnerAddress(ObteLix.O2O.Common.QueryCode8009 queryEntity, int status)
        {
            // Status is a separate argument rather than a field of the entity, so the caller
            // chooses the state of the new binding. MobilePhone is allowed up to 100 characters
            // here, against 20 in the account methods.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@HouseID", SqlDbType.BigInt, 0, queryEntity.HouseID);
            pList.addParameter("@OwnerName", SqlDbType.NVarChar, 50, queryEntity.OwnerName);
            pList.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            pList.addParameter("@MobilePhone", SqlDbType.VarChar, 100, queryEntity.MobilePhone);
            pList.addParameter("@Status", SqlDbType.Int, 0, status);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_AddOwnerAddress", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 获取业主地址明细
        /// <summary>
        /// 获取业主地址明细
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetOwnerAddressDetail(ObteLix.O2O.Common.AddressQueryBase queryEntity)
        {
            ParameterList pList = new ParameterList();
            // Only AddressID is sent, and the detail comes back as rows in the table.
            pList.addParameter("@AddressID", SqlDbType.Int, 0, queryEntity.AddressID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerAddressDetail", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion
        #region 设置默认地址
        /// <summary>
        /// 设置默认地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable ModifyOwnerAddress(ObteLix.O2O.Common.AddressQueryBase queryEntity)
        {
            ParameterList pList = new ParameterList();
            // OwnerID, AddressID and HouseID are all passed when setting the default address.
            // HouseID goes as BigInt, while the two ids go as Int.
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@AddressID", SqlDbType.Int, 0, queryEntity.AddressID);
            pList.addParameter("@HouseID", SqlDbType.BigInt, 0, queryEntity.HouseID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_ModifyOwnerAddress", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 删除地址
        /// <summary>
        /// 删除地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable DeleteOwnerAddress(ObteLix.O2O.Common.AddressQueryBase queryEntity)
        {
            ParameterList pList = new ParameterList();
            // The owner id travels with the address id, so the procedure receives both the owner
            // and the address to remove.
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@AddressID", SqlDbType.Int, 0, queryEntity.AddressID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_DeleteOwnerAddress", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion

        #region 添加配送地址
        /// <summary>
        /// 添加配送地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable AddOwnerDeliveryAddress(ObteLix.O2O.Common.OwnerDeliveryAddressQuery queryEntity)
        {
            // Every delivery field is copied into its own parameter, and IsDefault goes as a
            // TinyInt. If another address stops being the default, that happens in the procedure,
            // not here.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@ContactName", SqlDbType.VarChar, 200, queryEntity.ContactName);
            pList.addParameter("@ContactPhone", SqlDbType.VarChar, 50, queryEntity.ContactPhone);
            pList.addParameter("@ProvinceID", SqlDbType.Int, 0, queryEntity.ProvinceID);
            pList.addParameter("@CityID", SqlDbType.Int, 0, queryEntity.CityID);
            pList.addParameter("@AreaID", SqlDbType.Int, 0, queryEntity.AreaID);
            pList.addParameter("@StreetID", SqlDbType.Int, 0, queryEntity.StreetID);
            pList.addParameter("@Address", SqlDbType.VarChar, 200, queryEntity.Address);
            pList.addParameter("@IsDefault", SqlDbType.TinyInt, 0, queryEntity.IsDefault);
            pList.addParameter("@ZipCode", SqlDbType.VarChar, 20, queryEntity.ZipCode);
            pList.addParameter("@Email", SqlDbType.VarChar, 50, queryEntity.Email);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_AddOwnerDeliveryAddress", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion

        #region 修改配送地址
        /// <summary>
        /// 修改配送地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable ModifyOwnerDeliveryAddress(ObteLix.O2O.Common.OwnerDeliveryAddressQuery queryEntity)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            // Uses the same parameter set as AddOwnerDeliveryAddress, plus DeliveryAddressID,
            // which picks the row to update.
            pList.addParameter("@DeliveryAddressID", SqlDbType.Int, 0, queryEntity.DeliveryAddressID);
            pList.addParameter("@ContactName", SqlDbType.VarChar, 200, queryEntity.ContactName);
            pList.addParameter("@ContactPhone", SqlDbType.VarChar, 50, queryEntity.ContactPhone);
            pList.addParameter("@ProvinceID", SqlDbType.Int, 0, queryEntity.ProvinceID);
            pList.addParameter("@CityID", SqlDbType.Int, 0, queryEntity.CityID);
            pList.addParameter("@AreaID", SqlDbType.Int, 0, queryEntity.AreaID);
            pList.addParameter("@StreetID", SqlDbType.Int, 0, queryEntity.StreetID);
            pList.addParameter("@Address", SqlDbType.VarChar, 200, queryEntity.Address);
            pList.addParameter("@IsDefault", SqlDbType.TinyInt, 0, queryEntity.IsDefault);
            pList.addParameter("@ZipCode", SqlDbType.VarChar, 20, queryEntity.ZipCode);
            pList.addParameter("@Email", SqlDbType.VarChar, 50, queryEntity.Email);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_ModifyOwnerDeliveryAddress", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion

        #region 删除配送地址
        /// <summary>
        /// 删除配送地址
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable DeleteOwnerDeliveryAddress(ObteLix.O2O.Common.OwnerDeliveryAddressQuery queryEntity)
        {
            ParameterList pList = new ParameterList();
            // Only DeliveryAddressID is passed. Unlike DeleteOwnerAddress, no OwnerID goes with
            // it.
            pList.addParameter("@DeliveryAddressID", SqlDbType.Int, 0, queryEntity.DeliveryAddressID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_DeleteOwnerDeliveryAddress", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 获取配送地址列表
        /// <summary>
        /// 获取配送地址列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetOwnerDeliveryAddressList(ObteLix.O2O.Common.HouseQueryBase queryEntity)
        {
            ParameterList pList = new ParameterList();
            // The list is requested by OwnerID alone, with no paging values and no total returned.
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerDeliveryAddressList", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion
        #region 绑定业主银行卡
        /// <summary>
        /// 绑定业主银行卡
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable AddOwnerBankCard(CustomerBankCard queryEntity)
        {
            // Card number, holder name, phone, identity number and bank type are bound as VarChar
            // with lengths 32, 64, 32, 64 and 32. Each value is passed as the entity holds it.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@BankCardNo", SqlDbType.VarChar, 32, queryEntity.BankCardNo);
            pList.addParameter("@PersonName", SqlDbType.VarChar, 64, queryEntity.PersonName);
            pList.addParameter("@PhoneNo", SqlDbType.VarChar, 32, queryEntity.PhoneNo);
            pList.addParameter("@IDCardNo", SqlDbType.VarChar, 64, queryEntity.IDCardNo);
            pList.addParameter("@BankType", SqlDbType.VarChar, 32, queryEntity.BankType);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_AddCustomerBankCard", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 删除银行卡
        /// <summary>
        /// 删除银行卡
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable DeleteOwnerBankCard(QueryCode8087 queryEntity)
        {
            ParameterList pList = new ParameterList();
            // The entity's OwnerBankCardID feeds the @BankCardID parameter, and the owner id goes
            // alongside it.
            pList.addParameter("@BankCardID", SqlDbType.Int, 0, queryEntity.OwnerBankCardID);
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_DeleteOwnerBankCard", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 添加银行卡付款记录
        /// <summary>
        /// 添加银行卡付款记录
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable AddOwnerBankCardPayRecord(CustomerBankCardPayRecord queryEntity)
        {
            ParameterList pList = new ParameterList();
            // Status and MessageSeq are bound as strings. OrderID is BigInt, while BankCardID is
            // Int.
            pList.addParameter("@BankCardID", SqlDbType.Int, 0, queryEntity.BankCardID);
            pList.addParameter("@OrderID", SqlDbType.BigInt, 0, queryEntity.OrderID);
            pList.addParameter("@Status", SqlDbType.VarChar, 32, queryEntity.Status);
            pList.addParameter("@MessageSeq", SqlDbType.VarChar, 128, queryEntity.MessageSeq);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_AddCustomerBankCardPayRecord", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 获取银行卡付款记录
        /// <summary>
        /// 获取银行卡付款记录
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetOwnerBankCardPayRecordList(int BankCardID,long OrderID)
        {
            // Both ids are always passed. How a zero value for either is treated is up to the
            // procedure.
            ParameterList pList = new ParameterList();
            pList.addParameter("@BankCardID", SqlDbType.Int, 0, BankCardID);
            pList.addParameter("@OrderID", SqlDbType.BigInt, 0, OrderID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerBankCardPayRecordList", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion
        #region 获取银行卡列表
        /// <summary>
        /// 获取银行卡列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetOwnerBankCardList(QueryCode8085 queryEntity)
        {
            ParameterList pList = new ParameterList();
            // The card list is requested by OwnerID alone, with no paging.
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerBankCardList", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion

        #region 获取银行卡明细
        /// <summary>
        /// 获取银行卡明细
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetOwnerBankCardDetail(long BankCardID)
        {
            ParameterList pList = new ParameterList();
            // BankCardID arrives as a long but is bound as a four-byte Int parameter.
            pList.addParameter("@BankCardID", SqlDbType.Int, 0, BankCardID);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_GetOwnerBankCardDetail", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }

        #endregion
        #region APP问题反馈(8038)
        /// <summary>
        /// APP问题反馈方法
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8038(ObteLix.O2O.Common.QueryCode8038 queryEntity)
        {
            // Title and contact are capped at NVarChar(50) and the content at NVarChar(200).
            // Longer input must be shortened by the caller or the procedure.
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@Title", SqlDbType.NVarChar, 50, queryEntity.Title);
            pList.addParameter("@ContactInfo", SqlDbType.NVarChar, 50, queryEntity.ContactInfo);
            pList.addParameter("@Content", SqlDbType.NVarChar, 200, queryEntity.Content);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_AddAppFeedback", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion

        #region APP启动记录方法(8039)
        /// <summary>
        /// APP启动记录方法
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8039(ObteLix.O2O.Common.QueryCode8039 queryEntity)
        {
            // OperationAction is a TinyInt. The device, OS and version fields are NVarChar(100),
            // and the app name and version are NVarChar(50).
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            pList.addParameter("@OperationAction", SqlDbType.TinyInt, 0, queryEntity.OperationAction);
            pList.addParameter("@DeviceName", SqlDbType.NVarChar, 100, queryEntity.DeviceName);
            pList.addParameter("@DeviceOS", SqlDbType.NVarChar, 100, queryEntity.DeviceOS);
            pList.addParameter("@OSVersion", SqlDbType.NVarChar, 100, queryEntity.OSVersion);
            pList.addParameter("@AppName", SqlDbType.NVarChar, 50, queryEntity.AppName);
            pList.addParameter("@AppVersion", SqlDbType.NVarChar, 50, queryEntity.AppVersion);

            DataTable dt = new System.Data.DataTable();
            ReturnCode Code = DataSource.RunProc("O2O_Customer_AddAppLaunch", pList, dt);

            if (Code.Code < 0)
            {
                string errorMsg = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    errorMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                throw new Exception(errorMsg);
            }
            return dt;
        }
        #endregion

        #region 获取业主列表

        /// <summary>
        /// 获取业主列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<OwnerEntity> GetList(OwnerQuery query)
        {
            // The filter is built as SQL text whose conditions each start with AND, each with its
            // own parameter. The text fills the {0} slot of both the page query and the count
            // query, so the two apply identical conditions.
            string whereSql = string.Empty;
            ParameterList pList = new ParameterList();

            // A PrecinctID of 0 turns the precinct filter off.
            if (query.PrecinctID != 0)
            {
                whereSql += " AND a.PrecinctID = @PrecinctID";
                pList.addParameter("@PrecinctID", System.Data.SqlDbType.Int, 4, query.PrecinctID);
            }

            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                whereSql += " AND (a.MobilePhone LIKE @KeyWord OR a.NickName LIKE @KeyWord)";
                // The keyword is wrapped in % signs for a contains match, and one @KeyWord
                // parameter serves both the phone and the nickname tests. For example, KeyWord 138
                // becomes %138% and matches any phone or nickname containing 138.
                pList.addParameter("@KeyWord", System.Data.SqlDbType.NVarChar, 0, "%" + query.KeyWord + "%");
            }

            // AddressStatus.None turns this filter off. Any other value tests the joined address
            // row, so owners with no address drop out, because their b.Status is NULL and never
            // equals the parameter.
            if (query.AddressStatus != ObteLix.O2O.Customer.Common.Enum.AddressStatus.None)
            {
                whereSql += " AND b.Status = @AddressStatus";
                pList.addParameter("@AddressStatus", System.Data.SqlDbType.Int, 4, query.AddressStatus);
            }

            //增加系统账号可视小区控制
            if (!query.Role.IsAdmin)
            {
                // For a role that is not admin, the role's PrecinctIDs text is inserted into an IN
                // list. This keeps only owners whose own PrecinctID appears in it, so the text
                // must read as a comma-separated list of ids.
                whereSql += " AND a.PrecinctID IN(" + query.Role.PrecinctIDs + ")";
            }

            // The LEFT JOIN yields one row per owner-address pair, so an owner with two addresses
            // appears and is counted twice. An owner with no address gets AddressID 0 and
            // AddressStatus -1. LastActiveTime is the newest launch time with OperationAction 0.
            // ROW_NUMBER numbers the rows by the requested order, and BETWEEN keeps an inclusive
            // slice of them.
            string sql = @"
SELECT t.*    
FROM
(
    SELECT *,ROW_NUMBER() OVER (ORDER BY {1}) _index 
    FROM
    (
        SELECT a.*,       
               ISNULL(b.ID, 0) AS AddressID,b.HouseName,ISNULL(CAST(b.STATUS AS INT), -1) AS AddressStatus,
               (
                 SELECT TOP 1 c.CreateTime
                 FROM O2O_System_AppLaunch c
                 WHERE a.ID = c.OwnerID AND OperationAction = 0
                 ORDER BY CreateTime DESC
               ) AS LastActiveTime,  
               d.PrecinctName
        FROM O2O_Customer_Owner a
        LEFT JOIN O2O_Customer_OwnerAddress b ON a.ID = b.OwnerID --AND b.HouseID IN (SELECT HouseID FROM O2O_Property_HouseInfo WHERE AncestorID LIKE '%|' + CONVERT(VARCHAR(10), a.PrecinctID) + '|%')
        LEFT JOIN O2O_Property_Precinct d ON b.PrecinctID = d.ID
        WHERE  1 = 1 {0}
    ) t1
) t
WHERE t._index BETWEEN {2} AND {3}
ORDER BY {1}

SELECT COUNT(1) FROM O2O_Customer_Owner a
LEFT JOIN O2O_Customer_OwnerAddress b ON a.ID = b.OwnerID --AND b.HouseID IN (SELECT HouseID FROM O2O_Property_HouseInfo WHERE AncestorID LIKE '%|' + CONVERT(VARCHAR(10), a.PrecinctID) + '|%')
WHERE 1 = 1 {0}";

            // {1} receives Pager.OrderBy for both ROW_NUMBER and the final ORDER BY, and {2} and
            // {3} receive Pager.Begin and Pager.End. With Begin 21 and End 30 the page holds rows
            // 21 to 30 inclusive, ten rows. The count query skips the precinct join, which changes
            // no count, because the filter only touches tables a and b.
            sql = string.Format(sql, whereSql, query.Pager.OrderBy, query.Pager.Begin, query.Pager.End);

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pList, ds);

            // Tables[0] holds the page rows and Tables[1] holds the single count cell, which goes
            // into RecodeCount for the caller's paging.
            NSList<OwnerEntity> list = new NSList<OwnerEntity>(ds.Tables[0])
            {
                RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };
            return list;
        }

        #endregion

        #region 获取积分设置
        /// <summary>
        /// 获取积分设置
        /// </summary>
        /// <returns></returns>
        public PointSettingViewEntity GetPointSettingView()
        {
            // Reads every setting row, with no filter. The rows are matched to view properties by
            // SettingKey below.
            string sql = @"
            SELECT * from O2O_Customer_Point_Setting
            ";
            ParameterList pList = new ParameterList();
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            NSList<PointSettingEntity> list = new NSList<PointSettingEntity>(dt);

            PointSettingViewEntity view = new PointSettingViewEntity();

            // Each key is compared with case-sensitive ordinal equality. An unknown key is
            // ignored, and a missing key leaves its property at its default value. If a key
            // appears twice, the later row wins because it overwrites the earlier value.
            foreach (PointSettingEntity item in list)
            {
                if ("RegisterPoint".Equals(item.SettingKey))
                {
                    view.RegisterPoint = item.SettingValue;
                }
                else if ("LoginPoint".Equals(item.SettingKey))
                {
                    view.LoginPoint = item.SettingValue;
                }
                else if ("BuyPoint".Equals(item.SettingKey))
                {
                    view.BuyPoint = item.SettingValue;
                }
                else if ("ReplyProductPoint".Equals(item.SettingKey))
                {
                    view.ReplyProductPoint = item.SettingValue;
                }
                else if ("PubTopicPoint".Equals(item.SettingKey))
                {
                    view.PubTopicPoint = item.SettingValue;
                }
                else if ("ReplyTopicPoint".Equals(item.SettingKey))
                {
                    view.ReplyTopicPoint = item.SettingValue;
                }
            }
            return view;
        }
        #endregion

        #region 保存积分设置
        /// <summary>
        /// 保存积分设置
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode SavePointSetting(PointSettingViewEntity entity)
        {
            // Empties the whole table and then refills it with exactly six rows, one for each key
            // that GetPointSettingView recognizes. Any other key is therefore removed by every
            // save. The setting names are fixed labels, and CreateTime comes from the server
            // clock. All seven statements go to the server as one batch.
            string sql = @"
                delete from O2O_Customer_Point_Setting
                
                insert into O2O_Customer_Point_Setting (SettingName,SettingKey,SettingValue,CreateTime,CreatUserID)
                    values('商品购物积分','BuyPoint',@BuyPoint,getdate(),@CreateUserID)
                
                insert into O2O_Customer_Point_Setting (SettingName,SettingKey,SettingValue,CreateTime,CreatUserID)
                    values('用户签到积分','LoginPoint',@LoginPoint,getdate(),@CreateUserID)

                insert into O2O_Customer_Point_Setting (SettingName,SettingKey,SettingValue,CreateTime,CreatUserID)
                    values('社区发帖积分','PubTopicPoint',@PubTopicPoint,getdate(),@CreateUserID)

                insert into O2O_Customer_Point_Setting (SettingName,SettingKey,SettingValue,CreateTime,CreatUserID)
                    values('用户注册积分','RegisterPoint',@RegisterPoint,getdate(),@CreateUserID)

                insert into O2O_Customer_Point_Setting (SettingName,SettingKey,SettingValue,CreateTime,CreatUserID)
                    values('商品评论积分','ReplyProductPoint',@ReplyProductPoint,getdate(),@CreateUserID)

                insert into O2O_Customer_Point_Setting (SettingName,SettingKey,SettingValue,CreateTime,CreatUserID)
                    values('社区评论积分','ReplyTopicPoint',@ReplyTopicPoint,getdate(),@CreateUserID)
            ";
            ParameterList pList = new ParameterList();
            pList.addParameter("@BuyPoint", SqlDbType.Int, 0, entity.BuyPoint);
            pList.addParameter("@LoginPoint", SqlDbType.Int, 0, entity.LoginPoint);
            pList.addParameter("@PubTopicPoint", SqlDbType.Int, 0, entity.PubTopicPoint);
            pList.addParameter("@RegisterPoint", SqlDbType.Int, 0, entity.RegisterPoint);
            pList.addParameter("@ReplyProductPoint", SqlDbType.Int, 0, entity.ReplyProductPoint);
            pList.addParameter("@ReplyTopicPoint", SqlDbType.Int, 0, entity.ReplyTopicPoint);
            pList.addParameter("@CreateUserID", SqlDbType.Int, 0, entity.CreateUserID);
            DataTable dt = new DataTable();
            // The ReturnCode of the batch is returned directly. dt is passed to Query, but its
            // contents are never read.
            return DataSource.Query(sql, pList, dt);
        }
        #endregion

        #region 获取余额记录列表

        /// <summary>
        /// 获取余额记录列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<OwnerBalanceRecordEntity> GetBalanceRecordList(CustomerBalanceQuery query)
        {
            string whereSql = string.Empty;
            ParameterList pList = new ParameterList();

            // Uses the same paging scheme as GetList, over O2O_Customer_Process_Record, with the
            // count in a second result set.
            string sql = @"
           SELECT t.*    
            FROM
            (
                SELECT *,ROW_NUMBER() OVER (ORDER BY {1}) _index 
                FROM
                (
                     select * from O2O_Customer_Process_Record
                    WHERE  1 = 1 {0} 
                ) t1
            ) t
            WHERE t._index BETWEEN {2} AND {3}
            ORDER BY {1}
            select count(id) from O2O_Customer_Process_Record where  1 = 1 {0} 
            ";


            // OwnerID is the only filter and is always added, so both statements always filter on
            // the owner.
            whereSql += " AND OwnerID = @OwnerID ";
            pList.addParameter("@OwnerID", System.Data.SqlDbType.Int, 0, query.OwnerID);
            
            sql = string.Format(sql, whereSql, query.Pager.OrderBy, query.Pager.Begin, query.Pager.End);

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pList, ds);

            NSList<OwnerBalanceRecordEntity> list = new NSList<OwnerBalanceRecordEntity>(ds.Tables[0])
            {
                RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };
            return list;
        }

        #endregion

        #region 获取积分记录列表

        /// <summary>
        /// 获取积分记录列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<OwnerPointRecordEntity> GetPointRecordList(CustomerPointQuery query)
        {
            string whereSql = string.Empty;
            ParameterList pList = new ParameterList();

            // Uses the same paging scheme as GetBalanceRecordList, over O2O_Customer_Point_Record
            // instead of the balance ledger.
            string sql = @"
           SELECT t.*    
            FROM
            (
                SELECT *,ROW_NUMBER() OVER (ORDER BY {1}) _index 
                FROM
                (
                     select * from O2O_Customer_Point_Record
                    WHERE  1 = 1 {0} 
                ) t1
            ) t
            WHERE t._index BETWEEN {2} AND {3}
            ORDER BY {1}
            select count(id) from O2O_Customer_Point_Record where  1 = 1 {0} 
            ";


            // Every page and count is restricted to the single owner, as in the balance version.
            whereSql += " AND OwnerID = @OwnerID ";
            pList.addParameter("@OwnerID", System.Data.SqlDbType.Int, 0, query.OwnerID);

            sql = string.Format(sql, whereSql, query.Pager.OrderBy, query.Pager.Begin, query.Pager.End);

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pList, ds);

            NSList<OwnerPointRecordEntity> list = new NSList<OwnerPointRecordEntity>(ds.Tables[0])
            {
                RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };
            return list;
        }

        #endregion

        #region 获取客户明细

        /// <summary>
        /// 获取客户明细
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public OwnerEntity Get(int id)
        {
            // Matches on the owner's ID by equality. FirstOrDefault returns the first matching
            // row, or the default value when no owner has that ID.
            string sql = "SELECT * FROM O2O_Customer_Owner a WHERE ID = @ID";
            ParameterList pList = new ParameterList();
           
            pList.addParameter("@ID", System.Data.SqlDbType.Int, 4, id);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            NSList<OwnerEntity> list = new NSList<OwnerEntity>(dt);
            return list.FirstOrDefault();
        }

        #endregion

        #region 修改审核状态

        /// <summary>
        /// 修改审核状态
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ReturnCode ChangeAddressStatus(int addressid, ObteLix.O2O.Customer.Common.Enum.AddressStatus addressStatus,long userid)
        {
            // Stamps CheckTime with the server time and CheckUserID with the reviewing user. Only
            // the address row with the given ID is changed.
            string sql = @"
UPDATE O2O_Customer_OwnerAddress 
SET Status = @Status,
    CheckTime = GetDate(),
    CheckUserID = @CheckUserID 
WHERE ID = @ID";

            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", System.Data.SqlDbType.Int, 4, addressid);
            // The enum is bound as Int, so its numeric value is what gets stored in Status.
            pList.addParameter("@Status", System.Data.SqlDbType.Int, 4, addressStatus);
            // userid arrives as a long but is bound as a four-byte Int.
            pList.addParameter("@CheckUserID", System.Data.SqlDbType.Int, 4, userid);

            return DataSource.Execute(sql, pList);
        }
        #endregion

        #region 编辑余额
        /// <summary>
        /// 编辑余额
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode EditBalance(long userid,string processType,decimal num,string memo)
        {
            // @CurrentBalance is decimal(18,2) like TotalBalance: a bare "decimal" is decimal(18,0)
            // and rounded the ledger's ProcessOriginNum/ProcessAfterNum to whole yuan.
            string script = "";
            // processType is matched case-sensitively against sub and add. Any other value leaves
            // script as an empty string.
            if (processType.Equals("sub"))
            {
                // The balance is read into @CurrentBalance before the update, so the ledger row
                // captures the amounts before and after the change. A deduction is stored as
                // ProcessType 4 with a negated amount. For example, TotalBalance 100.00 and num
                // 30.50 record ProcessNum -30.50, origin 100.00 and after 69.50, and leave
                // TotalBalance at 69.50.
                script = @"
            DECLARE @CurrentBalance decimal(18,2)
	        select @CurrentBalance = O2O_Customer_Owner.TotalBalance from O2O_Customer_Owner where O2O_Customer_Owner.ID = @OwnerID
	
            INSERT INTO [O2O_Customer_Process_Record]
			       (
				    [OwnerID]
			       ,[ProcessType]
			       ,[ProcessTypeName]
			       ,[ProcessTargetId]
			       ,[ProcessMemo]
			       ,[ProcessNum]
			       ,[ProcessOriginNum]
			       ,[ProcessAfterNum]
			       ,[CreateTime])
		     VALUES
			       (
			       @OwnerID
			       ,4
			       ,'管理员操作-扣除'
			       ,0
			       ,@memo
			       ,@num * -1
			       ,@CurrentBalance 
			       ,@CurrentBalance - @num
			       ,getdate())

            update O2O_Customer_Owner set TotalBalance = (TotalBalance - @num) where O2O_Customer_Owner.ID = @OwnerID
                ";
            }
            else if (processType.Equals("add"))
            {
                // Mirrors the deduction: ProcessType 5, ProcessNum stored as a positive value, and
                // the after value is @CurrentBalance + @num. For example, a balance of 69.50 plus
                // 20 records origin 69.50 and after 89.50, and TotalBalance becomes 89.50.
                script = @"
            DECLARE @CurrentBalance decimal(18,2)
	        select @CurrentBalance = O2O_Customer_Owner.TotalBalance from O2O_Customer_Owner where O2O_Customer_Owner.ID = @OwnerID
	
            INSERT INTO [O2O_Customer_Process_Record]
			       (
				    [OwnerID]
			       ,[ProcessType]
			       ,[ProcessTypeName]
			       ,[ProcessTargetId]
			       ,[ProcessMemo]
			       ,[ProcessNum]
			       ,[ProcessOriginNum]
			       ,[ProcessAfterNum]
			       ,[CreateTime])
		     VALUES
			       (
			       @OwnerID
			       ,5
			       ,'管理员操作-发放'
			       ,0
			       ,@memo
			       ,@num
			       ,@CurrentBalance
			       ,@CurrentBalance + @num
			       ,getdate())

            update O2O_Customer_Owner set TotalBalance = (TotalBalance + @num) where O2O_Customer_Owner.ID = @OwnerID
                ";
            }
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", System.Data.SqlDbType.Int, 0, userid);
            // num is bound as Decimal with no size given. The same three parameters serve
            // whichever script was chosen.
            pList.addParameter("@num", System.Data.SqlDbType.Decimal, 0, num);
            pList.addParameter("@memo", System.Data.SqlDbType.NVarChar, 256, memo);

            return DataSource.Execute(script, pList);
        }
        #endregion

        #region 获取地址名称

        /// <summary>
        /// 获取地址名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetAddressName(int addressid)
        {
            string name = string.Empty;
            string sql = "SELECT HouseName FROM O2O_Customer_OwnerAddress WHERE ID = @ID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", System.Data.SqlDbType.Int, 4, addressid);

            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);

            // An unknown address id returns an empty string rather than null.
            if (dt.Rows.Count > 0)
            {
                name = dt.Rows[0][0].ToString();
            }
            return name;
        }

        #endregion

        /// <summary>
        /// 获取客户钱包剩余金额
        /// </summary>
        /// <param name="customerID"></param>
        /// <returns></returns>
        public decimal GetCustomerTotalBalance(long OwnerID)
        {
            ParameterList pList = new ParameterList();
            // OwnerID is bound as BigInt. A missing owner leaves the result at 0, which looks the
            // same as a zero balance.
            pList.addParameter("@OwnerID", SqlDbType.BigInt, 4, OwnerID);
            decimal totalBalance = 0;
            string sql = "SELECT TotalBalance FROM O2O_Customer_Owner WHERE ID = @OwnerID ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            if (dt.Rows.Count > 0)
            {
                totalBalance = PublicFuction.CNullToDec(dt.Rows[0][0]);
            }
            return totalBalance;
        }

        /// <summary>
        /// 获取客户积分
        /// </summary>
        /// <param name="customerID"></param>
        /// <returns></returns>
        public int GetCustomerTotalPoint(long OwnerID)
        {
            ParameterList pList = new ParameterList();
            // As in GetCustomerTotalBalance, a missing owner returns 0, which looks the same as an
            // owner with no points.
            pList.addParameter("@OwnerID", SqlDbType.BigInt, 4, OwnerID);
            int totalPoint = 0;
            string sql = "SELECT TotalPoint FROM O2O_Customer_Owner WHERE ID = @OwnerID ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            if (dt.Rows.Count > 0)
            {
                totalPoint = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return totalPoint;
        }

        /// <summary>
        /// 签到添加积分
        /// </summary>
        /// <param name="customerID"></param>
        /// <returns></returns>
        public int LoginAddPoint(long OwnerID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.BigInt, 4, OwnerID);
            int totalPoint = 0;
            // ProcessType 3 marks a sign-in reward. DateDiff(day, CreateTime, getdate()) = 0 holds
            // for any record made on the current server calendar day, so this tells whether
            // today's reward has already been granted.
            string sql = "SELECT 1 FROM O2O_Customer_Point_Record WHERE OwnerID = @OwnerID and DateDiff(day,CreateTime,getdate()) = 0 and ProcessType = 3";

            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            // The reward is granted only when no such record exists. Otherwise the method returns
            // 0, the same value it returns when the configured reward is 0.
            if (dt.Rows.Count == 0)
            {
                ParameterList pList2 = new ParameterList();
                pList2.addParameter("@OwnerID", SqlDbType.BigInt, 4, OwnerID);
                // The batch reads LoginPoint from the settings. If it is non-zero, the batch
                // captures the owner's total before the update, adds the reward, and writes a
                // ledger row with the before and after totals. For example, a total of 120 and
                // LoginPoint 5 record 5, 120 and 125. The final SELECT returns the reward.
                sql = @"
                    DECLARE @ProcessPoint int 
	                select @ProcessPoint = SettingValue from O2O_Customer_Point_Setting where SettingKey = 'LoginPoint'
	                if(@ProcessPoint != 0)
                    BEGIN
                        DECLARE @CurrentUserTotalPoint int
                        select @CurrentUserTotalPoint = TotalPoint from O2O_Customer_Owner
	                    where O2O_Customer_Owner.ID = @OwnerID

                        update O2O_Customer_Owner set TotalPoint = (TotalPoint + @ProcessPoint) where O2O_Customer_Owner.ID = @OwnerID
                        INSERT INTO [O2O_Customer_Point_Record]
		               (
			            [OwnerID]
		               ,[ProcessType]
		               ,[ProcessTypeName]
		               ,[ProcessTargetId]
		               ,[ProcessMemo]
		               ,[ProcessNum]
		               ,[ProcessOriginNum]
		               ,[ProcessAfterNum]
		               ,[CreateTime])
	             VALUES
		               (
		               @OwnerID
		               ,3
		               ,'签到奖励积分'
		               ,0
		               ,''
		               ,@ProcessPoint
		               ,@CurrentUserTotalPoint
		               ,@CurrentUserTotalPoint + @ProcessPoint
		               ,getdate())
                 END
                 SELECT @ProcessPoint
                ";

                DataTable dt2 = new DataTable();
                DataSource.Query(sql, pList2, dt2);
                // The batch always ends with one SELECT, so a row is there to read. Its single
                // cell is the reward granted by this call.
                totalPoint = PublicFuction.CNullToInt(dt2.Rows[0][0]);
            }
            return totalPoint;
        }

        /// <summary>
        /// 验证余额支付密码
        /// </summary>
        /// <param name="customerID"></param>
        public bool VerifyCustomerPaymentPassword(long OwnerID, string Password)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@OwnerID", SqlDbType.BigInt, 4, OwnerID);
            pList.addParameter("@Password", SqlDbType.NVarChar, 50, Password);
            // A row is returned only when both the ID and the stored Password equal the given
            // values, compared under the column's collation. No row means false.
            string sql = "SELECT 1 FROM O2O_Customer_Owner WHERE ID = @OwnerID And Password = @Password ";

            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        #region 余额明细
        /// <summary>
        /// 余额明细
        /// </summary>
        /// <param name="OwnerID"></param>
        /// <returns></returns>
        public NSList<OwnerBalanceRecordEntity> QueryBalanceRecordList(QueryCode8102 query)
        {
            ParameterList pList = new ParameterList();

            pList.addParameter("@OwnerID", System.Data.SqlDbType.BigInt, 0, query.OwnerID);

            // Unpaged: all of the owner's balance records come back newest first. The second
            // statement counts the same rows for RecodeCount.
            string sql = @"
            select * from O2O_Customer_Process_Record where OwnerID = @OwnerID order by createTime desc
            select count(id) from O2O_Customer_Process_Record where OwnerID = @OwnerID

            ";

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pList, ds);

            NSList<OwnerBalanceRecordEntity> list = new NSList<OwnerBalanceRecordEntity>(ds.Tables[0])
            {
                RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };
            return list;
        }
        #endregion

        #region 积分明细
        /// <summary>
        /// 积分明细
        /// </summary>
        /// <param name="OwnerID"></param>
        /// <returns></returns>
        public NSList<OwnerPointRecordEntity> QueryPointRecordList(QueryCode8108 query)
        {
            ParameterList pList = new ParameterList();

            pList.addParameter("@OwnerID", System.Data.SqlDbType.BigInt, 0, query.OwnerID);

            // Unpaged, like QueryBalanceRecordList: all of the owner's point records come back
            // newest first, followed by their count.
            string sql = @"
            select * from O2O_Customer_Point_Record where OwnerID = @OwnerID order by createTime desc
            select count(id) from O2O_Customer_Point_Record where OwnerID = @OwnerID

            ";

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pList, ds);

            NSList<OwnerPointRecordEntity> list = new NSList<OwnerPointRecordEntity>(ds.Tables[0])
            {
                RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };
            return list;
        }

        #endregion

        #region 快递列表
        /// <summary>
        /// 快递列表
        /// </summary>
        /// <param name="OwnerID"></param>
        /// <returns></returns>
        public NSList<OwnerExpressEntity> QueryExpressList(QueryCode8109 query)
        {
            string whereSql = string.Empty;
            ParameterList pList = new ParameterList();

            pList.addParameter("@OwnerID", System.Data.SqlDbType.BigInt, 0, query.OwnerID);

            // A Status of 0 turns the status filter off. Any other value keeps only orders in that
            // status, in both the list and the count.
            if (query.Status != 0)
            {
                whereSql += " AND O2O_Express_Order.Status = @Status";
                pList.addParameter("@Status", System.Data.SqlDbType.Int, 0, query.Status);
            }


            // Express orders are matched to the owner by joining UserMobile to the owner's
            // MobilePhone. Because the WHERE clause tests the owner ID, orders with no matching
            // owner drop out even though the join is LEFT. Both statements share the {0} filter,
            // so the count matches the list.
            string sql = @"
            select * from O2O_Express_Order 
            left join O2O_Customer_Owner on O2O_Customer_Owner.MobilePhone = O2O_Express_Order.UserMobile
            where O2O_Customer_Owner.ID = @OwnerID {0}
            order by O2O_Express_Order.createTime desc

            select count(O2O_Express_Order.id) from O2O_Express_Order 
            left join O2O_Customer_Owner on O2O_Customer_Owner.MobilePhone = O2O_Express_Order.UserMobile
            where O2O_Customer_Owner.ID = @OwnerID {0}
            ";

            // Only the {0} slot is filled. The query has no ordering or paging slots to format.
            sql = string.Format(sql, whereSql);

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pList, ds);

            NSList<OwnerExpressEntity> list = new NSList<OwnerExpressEntity>(ds.Tables[0])
            {
                RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };
            return list;
        }

        #endregion

    }
}
