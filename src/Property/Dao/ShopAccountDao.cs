/*
 * Grants user accounts rights to a shop and pages through those grants. Add resolves user IDs to
 * account names in one batch, creates any missing property account with Category 3 and CompanyID
 * 0, then links accounts to the shop. GetList pages the links with ROW_NUMBER and returns the
 * total from a second result set. Only numeric IDs and a checked column list from the caller are
 * spliced into the SQL.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Property.Entity;
using System;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;

namespace ObteLix.O2O.Property.Dao
{
    public class ShopAccountDao : NSDAOBase
    {
        public ShopAccountDao()
        {
            TableName = "O2O_Property_ShopAccountRight";
        }

        /// <summary>
        /// Shop accounts all sit under CompanyID 0. An account is created only if none exists with
        /// that name and company 0, and only company-0 accounts receive the grant. Existing grants
        /// for the shop are skipped, so repeating a call adds nothing.
        /// </summary>
        public ReturnCode Add(int shopid, string userids, long opuserid)
        {
            // Only numeric entries from userids reach the IN list. With none it reads "IN (NULL)"
            // and adds nothing.
            string sql = @"
DECLARE @tbAccount TABLE
(
    Account VARCHAR(50)
)

INSERT INTO @tbAccount SELECT Account FROM System_Users WHERE UserID IN (" + ToIdList(userids) + @")


INSERT INTO O2O_Property_Account (Category, Account, Password, Status, IsAdmin, CreateUserID, CreateTime, UpdateUserID, UpdateTime, CompanyID)
    SELECT 3, a.Account, '', 1, 0, @UserID, GETDATE(), @UserID, GETDATE(), 0
    FROM System_Users a 
    LEFT JOIN O2O_Property_Account b ON a.Account = b.Account AND b.CompanyID = 0
    JOIN @tbAccount c ON a.Account = c.Account
    WHERE b.ID IS NULL
            
INSERT INTO O2O_Property_ShopAccountRight(ShopID,AccountID,CreateTime,CreateUserID)
    SELECT @ShopID, a.ID, GETDATE(), @UserID 
    FROM O2O_Property_Account a
    LEFT JOIN  O2O_Property_ShopAccountRight b ON a.ID = b.AccountID AND b.ShopID = @ShopID
    JOIN @tbAccount c ON a.Account = c.Account
    WHERE  b.ID IS NULL and a.CompanyID = 0";
            ParameterList param = new ParameterList();
            param.addParameter("@ShopID", SqlDbType.Int, 4, shopid);
            // opuserid is stamped as creator and updater of the new rows.
            param.addParameter("@UserID", SqlDbType.BigInt, 0, opuserid);
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// ShopID 0 lists grants for all shops. Begin and End are inclusive row numbers, and End 0
        /// gives an empty page but still a count. For example, the ordering "ID DESC" becomes "a.ID
        /// DESC".
        /// </summary>
        public NSList<ShopAccountEntity> GetList(QueryBase query)
        {
            string sqlwhere = string.Empty;
            ParameterList param = new ParameterList();
            if (query.ShopID != 0)
            {
                sqlwhere += " AND a.ShopID = @ShopID";
                param.addParameter("@ShopID", SqlDbType.Int, 4, query.ShopID);
            }
            string sql = @"
SELECT t.ID,t.CreateTime,t.AccountName,t.Account,b.UserName AS CreateUserName FROM
( 
    SELECT a.ID,a.CreateUserID,a.CreateTime,c.UserName AS AccountName,c.Account,ROW_NUMBER() OVER (ORDER BY {1}) _index 
    FROM O2O_Property_ShopAccountRight a
         JOIN O2O_Property_Account b ON a.AccountID = b.ID
         JOIN dbo.System_Users c ON b.Account = c.Account 
    WHERE  1 = 1 {0} 
) t
Join System_Users b ON t.CreateUserID = b.UserID
WHERE t._index BETWEEN {2} AND {3}
ORDER BY t._index
SELECT COUNT(1) FROM O2O_Property_ShopAccountRight a WHERE 1 = 1" + sqlwhere;
            // OrderByText throws before the query when OrderBy is null or is not a plain column
            // list. Each column not already qualified gets the alias a.
            sql = string.Format(sql, sqlwhere, Regex.Replace(OrderByText(query.Pager.OrderBy), @"(^|,)\s*(?=[\w\[\]]+(\s|,|$))", "$1a."), query.Pager.Begin, query.Pager.End);
            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, param, ds);
            // Table 0 holds the page, and table 1 the total under the same filter.
            return new NSList<ShopAccountEntity>(ds.Tables[0]) { RecodeCount = ds.Tables[1].Rows[0][0].CNullToInt() };
        }

        /// <summary>
        /// Keeps the trimmed comma-separated entries that parse as long. None gives "NULL".
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", (ids ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => { long parsed; return long.TryParse(s, out parsed); }).DefaultIfEmpty("NULL"));
        }

        /// <summary>
        /// Passes only comma-separated plain column terms such as "a.ID desc, [CreateTime]".
        /// Anything else throws ArgumentException.
        /// </summary>
        private static string OrderByText(string orderBy)
        {
            const string term = @"\s*(\[?[A-Za-z_]\w*\]?\.)?\[?[A-Za-z_]\w*\]?(\s+(ASC|DESC))?\s*";
            if (orderBy == null || !Regex.IsMatch(orderBy, "^" + term + "(," + term + ")*$", RegexOptions.IgnoreCase))
                throw new ArgumentException("Invalid order by expression.", "orderBy");
            return orderBy;
        }

    }
}
