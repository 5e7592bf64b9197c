/*
 * Answers scope questions for an account name passed on each call. It queries the account,
 * precinct-right and shop-user tables through DataSource, and only active rows count. Unlike
 * RoleService it holds no state, and its list methods return comma-joined strings rather than
 * arrays. RoleEntity calls these methods on demand and caches the results.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Common.Enum;

namespace ObteLix.O2O.Common.Role
{
    /// <summary>
    /// 商户角色数据访问
    /// </summary>
    public class OwnerDao
    {
        /// <summary>
        /// 判断是否管理员
        /// </summary>
        public bool IsAdmin(string account)
        {
            // An account counts as admin only when an active row has Category AccoutCategory.Admin.
            // If the account is missing or inactive, the result is false.
            string sql = @"SELECT TOP 1 Category FROM dbo.O2O_Property_Account WHERE Account = @Account AND Status = 1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 0, account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            bool res = false;
            if (dt.Rows.Count == 1) {
                // The Category value and the enum's integer value are compared as strings. A null
                // Category becomes an empty string and so never matches.
                res = dt.Rows[0]["Category"].ToString() == ((int)AccoutCategory.Admin).ToString();
            }
            return res;
        }

        /// <summary>
        /// 获取商户所属公司编号
        /// </summary>
        public int GetCompanyID(string account)
        {
            string sql = @"SELECT TOP 1 CompanyID FROM dbo.O2O_Property_Account WHERE Account = @Account AND Status = 1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 0, account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            int res = 0;
            // With zero rows the result stays 0.
            if (dt.Rows.Count == 1) {
                res = PublicFuction.CNullToInt(dt.Rows[0]["CompanyID"]);
            }
            return res;
        }

        /// <summary>
        /// 获取商户拥有的楼盘编号列表
        /// </summary>
        public string GetPrecinctIDs(string account)
        {
            // Only direct precinct grants count here; company membership adds nothing, unlike
            // RoleService.GetPrecincts.
            string sql = @"
SELECT b.PrecinctID FROM dbo.O2O_Property_Account a 
JOIN dbo.O2O_Property_PrecinctAccountRight b ON a.ID = b.AccountID
WHERE a.Account = @Account AND Status = 1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 0, account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            // Example: rows 5 and 9 build "5,9," and trim to "5,9". No rows give an empty string,
            // not "-1".
            string res = "";
            foreach (DataRow row in dt.Rows) {
                res += row["PrecinctID"].ToString() + ",";
            }
            return res.TrimEnd(',');
        }

        /// <summary>
        /// 获取商户拥有的商铺编号列表
        /// </summary>
        public string GetShopIDs(string account)
        {
            // Shops come from the shop-user table, not from the account-right tables that
            // RoleService reads.
            string sql = @"SELECT ShopID FROM dbo.O2O_Mall_ShopUser WHERE Account = @Account AND Status = 1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 0, account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            string res = "";
            foreach (DataRow row in dt.Rows) {
                res += row["ShopID"].ToString() + ",";
            }
            return res.TrimEnd(',');
        }
    }
}
