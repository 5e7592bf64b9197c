/*
 * Grants user accounts rights to a precinct and pages through those grants. Add runs one SQL batch
 * that turns user IDs into account names, creates any missing property accounts for the precinct's
 * company, then links those accounts to the precinct. GetList pages the links with ROW_NUMBER and
 * returns the total from a second result set. The two private helpers limit caller strings spliced
 * into the SQL to numeric IDs and a checked column list.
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
    public class PrecinctAccountDao : NSDAOBase
    {
        public PrecinctAccountDao()
        {
            TableName = "O2O_Property_PrecinctAccountRight";
        }

        /// <summary>
        /// Accounts already present for the same name and company, and grants that already exist
        /// for this precinct, are skipped by the LEFT JOIN ... IS NULL filters, so repeating a call
        /// with the same users adds nothing. Grants go only to accounts of the precinct's company
        /// or accounts with IsAdmin = 1.
        /// </summary>
        public ReturnCode Add(int precinctid,string userids,long opuserid)
        {
            // userids goes through ToIdList, so only numeric entries reach the IN list. If no
            // entry survives, it reads "IN (NULL)" and adds nothing.
            string sql = @"
DECLARE @tbAccount TABLE
(
    Account VARCHAR(50)
)

INSERT INTO @tbAccount SELECT Account FROM System_Users WHERE UserID IN (" + ToIdList(userids) + @")

DECLARE @CompanyID INT
SELECT @CompanyID = CompanyID FROM dbo.O2O_Property_Precinct WHERE ID = @PrecinctID 

INSERT INTO O2O_Property_Account (Category, Account, Password, Status, IsAdmin, CreateUserID, CreateTime, UpdateUserID, UpdateTime, CompanyID)
    SELECT 0, a.Account, '', 1, 0, @UserID, GETDATE(), @UserID, GETDATE(), @CompanyID 
    FROM System_Users a 
    LEFT JOIN O2O_Property_Account b ON a.Account = b.Account AND b.CompanyID = @CompanyID
    JOIN @tbAccount c ON a.Account = c.Account
    WHERE b.ID IS NULL
            
INSERT INTO O2O_Property_PrecinctAccountRight(PrecinctID,AccountID,CreateTime,CreateUserID)
    SELECT @PrecinctID, a.ID, GETDATE(), @UserID 
    FROM O2O_Property_Account a
    LEFT JOIN  O2O_Property_PrecinctAccountRight b ON a.ID = b.AccountID AND b.PrecinctID = @PrecinctID
    JOIN @tbAccount c ON a.Account = c.Account
    WHERE (CompanyID = @CompanyID OR IsAdmin = 1) AND b.ID IS NULL";
            // opuserid becomes @UserID and is stamped as creator and updater of every new row.
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.Int, 4, precinctid);
            param.addParameter("@UserID", SqlDbType.BigInt, 0, opuserid);
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// PrecinctID 0 lists grants for all precincts. For the ordering, "CreateTime DESC, ID"
        /// becomes "a.CreateTime DESC,a.ID", while "c.UserName" keeps its alias because the dot
        /// stops the match.
        /// </summary>
        public NSList<PrecinctAccountEntity> GetList(QueryBase query)
        {
            string sqlwhere = string.Empty;
            ParameterList param = new ParameterList();
            if (query.PrecinctID != 0)
            {
                sqlwhere += " AND a.PrecinctID = @PrecinctID";
                param.addParameter("@PrecinctID", SqlDbType.Int, 4, query.PrecinctID);
            }
            // Begin and End are inclusive row numbers, so Begin 11 and End 20 give the second page
            // of ten. End 0 gives an empty page but still a count. The count query gets the filter
            // by concatenation and ignores paging.
            string sql = @"
SELECT t.ID,t.CreateTime,t.AccountName,t.Account,b.UserName AS CreateUserName FROM
( 
    SELECT a.ID,a.CreateUserID,a.CreateTime,c.UserName AS AccountName,c.Account,ROW_NUMBER() OVER (ORDER BY {1}) _index 
    FROM O2O_Property_PrecinctAccountRight a
         JOIN O2O_Property_Account b ON a.AccountID = b.ID
         JOIN dbo.System_Users c ON b.Account = c.Account 
    WHERE  1 = 1 {0} 
) t
Join System_Users b ON t.CreateUserID = b.UserID
WHERE t._index BETWEEN {2} AND {3}
ORDER BY t._index
SELECT COUNT(1) FROM O2O_Property_PrecinctAccountRight a WHERE 1 = 1" + sqlwhere;
            // OrderByText throws ArgumentException before any query runs when OrderBy is null or
            // is not a plain column list. Each column not already qualified gets the alias a.
            sql = string.Format(sql, sqlwhere, Regex.Replace(OrderByText(query.Pager.OrderBy), @"(^|,)\s*(?=[\w\[\]]+(\s|,|$))", "$1a."), query.Pager.Begin, query.Pager.End);
            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, param, ds);
            // Table 0 holds the page and table 1 the single total.
            return new NSList<PrecinctAccountEntity>(ds.Tables[0]) { RecodeCount = ds.Tables[1].Rows[0][0].CNullToInt() };
        }

        /// <summary>
        /// Keeps only the comma-separated entries that parse as long, trimmed. "3, x,5" gives
        /// "3,5", and null or no number gives "NULL".
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", (ids ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => { long parsed; return long.TryParse(s, out parsed); }).DefaultIfEmpty("NULL"));
        }

        /// <summary>
        /// Accepts only comma-separated terms, each an optional plain or bracketed qualifier, an
        /// identifier and an optional ASC or DESC, case-insensitive. "a.ID desc, [Name]" passes.
        /// Parentheses, quotes or semicolons make it throw.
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
