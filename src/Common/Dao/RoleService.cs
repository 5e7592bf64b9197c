/*
 * Answers role and scope questions about one account by querying the O2O_Property_Account table
 * and its right tables through DataSource. The account name is fixed at construction and bound as
 * @Account in every query, and only active rows (Status = 1) count. Each call runs a fresh query
 * and caches nothing; AccountRole wraps these methods and caches their results. Yes-or-no answers
 * fall back to false when no row matches, the company id falls back to 0, and list answers come
 * back as empty arrays.
 */
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Common.Enum;

namespace ObteLix.O2O.Common.Dao
{
    /// <summary>
    /// 角色相关服务
    /// </summary>
    public class RoleService
    {
        /// <summary>
        /// Every method binds this value as an NVarChar(50) parameter.
        /// </summary>
        private string account;
        public RoleService(string account) {
            this.account = account;
        }

        /// <summary>
        /// 判断是否管理员
        /// </summary>
        public bool IsAdmin()
        {
            // This is an existence check: any active row of the admin category makes the result
            // true, so duplicate rows still give true. IsCompanyAdmin runs the same query with the
            // company category instead.
            string sql = @"SELECT 1 FROM dbo.O2O_Property_Account WHERE Account = @Account AND Status = 1 AND Category = @Category";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 50, account);
            pl.addParameter("@Category", SqlDbType.Int, 4, AccoutCategory.Admin);
            DataTable dt =  new DataTable();
            DataSource.Query(sql, pl, dt);

            return (dt.Rows.Count > 0);
        }

        /// <summary>
        /// 判断是否是公司管理员
        /// </summary>
        public bool IsCompanyAdmin()
        {
            string sql = @"SELECT 1 FROM dbo.O2O_Property_Account WHERE Account = @Account AND Status = 1 AND Category = @Category";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 50, account);
            pl.addParameter("@Category", SqlDbType.Int, 4, AccoutCategory.Company);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            return (dt.Rows.Count > 0);
        }

        /// <summary>
        /// 获取账户所属公司的编号
        /// </summary>
        public int GetCompany()
        {
            string sql = @"SELECT TOP 1 CompanyID FROM dbo.O2O_Property_Account WHERE Account = @Account AND Status = 1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 50, account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            int res = 0;
            // TOP 1 caps the result at one row, so this reads that row when it exists; with zero
            // rows the result stays 0.
            if (dt.Rows.Count == 1) {
                res = PublicFuction.CNullToInt(dt.Rows[0]["CompanyID"]);
            }
            return res;
        }

        /// <summary>
        /// 获取账户拥有的楼盘列表
        /// </summary>
        public int[] GetPrecincts()
        {
            // The first branch lists precincts granted to the account directly. The second adds
            // every precinct of the account's company, but only when the account has the company
            // category. UNION drops duplicates, so a precinct reached both ways appears once. The
            // result column takes the first branch's name, PrecinctID, which is why the lookup
            // below uses that name even for ids from the Precinct table's ID column.
            string sql = @"
SELECT b.PrecinctID FROM dbo.O2O_Property_Account a 
JOIN dbo.O2O_Property_PrecinctAccountRight b ON a.ID = b.AccountID
WHERE a.Account = @Account AND Status = 1
UNION
SELECT b.ID FROM dbo.O2O_Property_Account a 
JOIN dbo.O2O_Property_Precinct b ON a.CompanyID = b.CompanyID
WHERE a.Account = @Account AND a.Status = 1 AND a.Category = @Category";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 50, account);
            pl.addParameter("@Category", SqlDbType.Int, 4, AccoutCategory.Company);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            return dt.Rows.Cast<DataRow>().Select(row => PublicFuction.CNullToInt(row["PrecinctID"])).ToArray();
        }


        /// <summary>
        /// 商户拥有的商铺列表
        /// </summary>
        public int[] GetOwnerShops()
        {
            // Only direct shop grants count here, whereas GetShops also follows precinct grants.
            string sql = @"SELECT b.ShopID FROM dbo.O2O_Property_Account a 
JOIN dbo.O2O_Property_ShopAccountRight b ON a.ID = b.AccountID
WHERE a.Account = @Account AND Status = 1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 50, account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            return dt.Rows.Cast<DataRow>().Select(row => PublicFuction.CNullToInt(row["ShopID"])).ToArray();
        }

        /// <summary>
        /// 账户拥有的商铺列表
        /// </summary>
        public int[] GetShops()
        {
            // Combines shops linked to the account's precincts, counting only links with
            // CheckStatus = 1, with shops granted to the account directly. UNION removes a shop
            // that appears in both.
            string sql = @"
SELECT c.ShopID FROM dbo.O2O_Property_Account a 
JOIN dbo.O2O_Property_PrecinctAccountRight b ON a.ID = b.AccountID
JOIN dbo.O2O_Mall_ShopPrecinctRealation c ON b.PrecinctID = c.PrecinctID
WHERE a.Account = @Account AND a.Status = 1 AND c.CheckStatus = 1
UNION
SELECT b.ShopID FROM dbo.O2O_Property_Account a 
JOIN dbo.O2O_Property_ShopAccountRight b ON a.ID = b.AccountID
WHERE a.Account = @Account AND Status = 1";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.NVarChar, 50, account);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            return dt.Rows.Cast<DataRow>().Select(row => PublicFuction.CNullToInt(row["ShopID"])).ToArray();
        }

    }
}
