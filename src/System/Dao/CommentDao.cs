/*
 * Reads comments from O2O_System_Comment, either one by ID or as a filtered, paged list joined to
 * the owner who wrote each one. GetList builds a WHERE fragment and a parameter list in step,
 * splices both into a two-statement batch, and reads the page from the first result table and the
 * total from the second.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Common;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.Mall.Common.Query;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObteLix.O2O.System.Dao
{
    public class CommentDao : NSDAOBase
    {
        public CommentDao()
        {
            this.TableName = "O2O_System_Comment";
        }

        /// <summary>
        /// 使用id获取Entity 对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CommentEntity GetEntity(int id)
        {
            string querySql = "SELECT a.* FROM O2O_System_Comment a WHERE ID = @ID";

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.Int, 4, id);

            DataTable dt = new DataTable();
            DataSource.Query(querySql, paramList, dt);

            NSList<CommentEntity> entityList = new NSList<CommentEntity>(dt);

            // When no row has this ID the list is empty and FirstOrDefault returns null.
            return entityList.FirstOrDefault();
        }

        public NSList<CommentEntity> GetList(CommentQuery query)
        {
            string filter = string.Empty;
            ParameterList paramList = new ParameterList();
            // Each filter appends its condition and its parameter together, so the SQL and the
            // ParameterList stay in step.
            if (query.TargetID != 0)
            {
                filter += " AND a.TargetID = @TargetID";
                paramList.addParameter("@TargetID", SqlDbType.Int, 4, query.TargetID);
            }

            if (query.CommentType != Common.Enum.CommentType.None)
            {
                filter += " AND a.TypeID = @CommentType";
                paramList.addParameter("@CommentType", SqlDbType.Int, 4, query.CommentType);
            }

            if (query.Score>0)
            {
                filter += " AND a.Score = @Score";
                paramList.addParameter("@Score", SqlDbType.Int, 4, query.Score);
            }

            if (!string.IsNullOrEmpty(query.OwnerInfo))
            {
                filter += " AND (b.OwnerName LIKE @OwnerInfo OR b.MobilePhone LIKE @OwnerInfo)";
                // The text is wrapped in % so it matches anywhere in the name or phone, e.g. 138
                // matches any phone containing 138.
                paramList.addParameter("@OwnerInfo", SqlDbType.VarChar, 0,"%"+ query.OwnerInfo+"%");
            }

            // The year bounds skip unset dates: DateTime.MinValue has year 1 and MaxValue year
            // 9999, so neither adds a condition.
            if (query.BeginTime.Year > 1900 && query.BeginTime.Year < 9999)
            {
                filter += " AND a.CreateTime >= @BeginTime";
                paramList.addParameter("@BeginTime", SqlDbType.DateTime, 0, query.BeginTime);
            }

            if (query.EndTime.Year > 1900 && query.EndTime.Year < 9999)
            {
                filter += " AND a.CreateTime <= @EndTime";
                paramList.addParameter("@EndTime", SqlDbType.DateTime, 0, query.EndTime);
            }

            // {0} receives the filter and {1} the sort column; ROW_NUMBER numbers the filtered
            // rows by that column to give the _index used for paging.
            string querySql = @"
SELECT t.* FROM
(
    SELECT a.*,b.NickName AS OwnerName,b.MobilePhone AS OwnerPhone,ROW_NUMBER() OVER (ORDER BY a.{1}) _index 
    FROM O2O_System_Comment a 
    JOIN O2O_Customer_Owner b ON a.CreateUserID = b.ID    
    WHERE  1 = 1 {0} 
) t
WHERE 1 = 1";
            // An End of 0 turns paging off and returns all matching rows; otherwise, e.g., Begin
            // 11 and End 20 keep rows 11 to 20.
            if (query.Pager.End != 0)
            {
                querySql += string.Format(" AND t._index BETWEEN {0} AND {1}", query.Pager.Begin, query.Pager.End);
            }
            // A second statement counts every filtered row, ignoring paging, to give the total.
            querySql += " ORDER BY {1}" + @"
SELECT COUNT(1) FROM O2O_System_Comment a 
JOIN O2O_Customer_Owner b ON a.CreateUserID = b.ID
WHERE 1 = 1" + filter;

            string orderBy = query.Pager.OrderBy;
            // Only a single-word column name, optionally bracketed and followed by ASC or DESC, is
            // accepted, e.g. CreateTime DESC; anything else, or null, sorts by ID.
            if (orderBy == null || !Regex.IsMatch(orderBy, @"^\[?\w+\]?(\s+(ASC|DESC))?$", RegexOptions.IgnoreCase))
            {
                orderBy = "ID";
            }

            querySql = string.Format(querySql, filter, orderBy);

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(querySql, paramList, ds);

            // Tables[0] is the page of rows and Tables[1] holds the single count cell used as
            // RecodeCount.
            return new NSList<CommentEntity>(ds.Tables[0])
            {
                RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0])
            };
        }
    }
}
