/*
 * Reads and writes mall activity rows in O2O_Mall_Activity and reads participant rows from
 * O2O_Mall_ActivityOwnerRelation through the DataSource member of NSDAOBase. GetList builds a
 * WHERE fragment and its parameters from the query, then places them in a paged ROW_NUMBER
 * statement followed by a count statement. The first result set becomes the returned list and the
 * second sets its RecodeCount. BuildOrderBy turns the caller's sort text into bracketed column
 * names used for both the row numbering and the final ordering. Cancel sets IsCancel to 1 instead
 * of deleting, and GetList leaves out such rows.
 */
using System;
using System.Data;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Common.Query;

namespace ObteLix.O2O.Mall.Dao
{
    public class ActivityDao : NSDAOBase
    {
        public ActivityDao()
            : base()
        {
            this.TableName = "O2O_Mall_Activity";
        }

        public ActivityEntity GetEntity(long id)
        {
            string sql = @"
SELECT * from O2O_Mall_Activity
WHERE ID = @ID";

            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);


            // The table is passed to Query to receive the rows. FirstOrDefault gives the first
            // entity, or the default value when no row has this ID.
            DataTable dt = new DataTable();
            DataSource.Query(sql, pList, dt);

            NSList<ActivityEntity> entities = new NSList<ActivityEntity>(dt);
            return entities.FirstOrDefault();
        }

        public NSList<ActivityEntity> GetList(ActivityQuery query)
        {
            // Every fragment starts with " AND" so it can follow the fixed "isCancel != 1"
            // predicate in both statements below.
            string condition = string.Empty;
            ParameterList pList = new ParameterList();

            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                condition += " AND Title LIKE @KeyWord";
                pList.addParameter("@KeyWord", SqlDbType.NVarChar,0, '%' + query.KeyWord + '%');
            }
            // The join window is compared with the server clock: 1 keeps activities whose window
            // has not opened, 2 those open now, and 3 those already closed. Any other value adds
            // no filter.
            if (query.isJoin == 1)
            {
                condition += " AND JoinBeginTime > GETDATE() ";
            }
            else if (query.isJoin == 2)
            {
                condition += " AND JoinBeginTime < GETDATE()  and GETDATE() < JoinEndTime";
            }
            else if (query.isJoin == 3)
            {
                condition += " AND GETDATE() > JoinEndTime ";
            }

            // Only years 1901 to 9998 count as set, so an unset DateTime (year 1) adds no bound.
            if (query.BeginTime.Year > 1900 && query.BeginTime.Year < 9999)
            {
                condition += " AND CreateDate >= @BeginTime";
                pList.addParameter("@BeginTime", SqlDbType.DateTime, 0, query.BeginTime);
            }
            if (query.EndTime.Year > 1900 && query.EndTime.Year < 9999)
            {
                condition += " AND CreateDate <= @EndTime";
                pList.addParameter("@EndTime", SqlDbType.DateTime, 0, query.EndTime);
            }

            // PrecinctID holds a comma-separated list. Wrapping it in commas makes each LIKE match
            // whole entries only: for "3,17" the text becomes ",3,17,", which matches "%,17,%" but
            // not "%,7,%". Rows whose list contains 0 are visible to every non-admin role.
            if (!query.Role.IsAdmin)
            {
                condition += " AND ( (',' +PrecinctID +','   like '%,0,%')";
                // For Role.PrecinctIDs "3,7" this adds @PrecinctID0 = '3' and @PrecinctID1 = '7',
                // each OR'ed inside the parentheses opened above.
                string[] precinctIDs = query.Role.PrecinctIDs.Split(',');
                for (int i = 0; i < precinctIDs.Length; i++)
                {
                    condition += " OR  ( ',' + PrecinctID + ','   like '%,' + @PrecinctID" + i + " + ',%')";
                    pList.addParameter("@PrecinctID" + i, SqlDbType.NVarChar, 0, precinctIDs[i]);
                }
                condition += ")";
            }

            // {0} is the condition, {1} the sort columns, and {2} and {3} inclusive row numbers.
            // For example, Begin 11 and End 20 return rows 11 to 20. The count statement uses the
            // same condition, so RecodeCount is the total before paging.
            string sql = @"
            select * from (
                SELECT t1.* ,ROW_NUMBER() OVER (ORDER BY t1.{1}) _index from O2O_Mall_Activity t1 where isCancel != 1 {0}
            ) t2 where _index BETWEEN {2} AND {3}  ORDER BY {1}
            SELECT COUNT(id) from O2O_Mall_Activity where isCancel != 1 {0}
            ";
            sql = string.Format(sql, condition, BuildOrderBy(query.Pager.OrderBy), query.Pager.Begin, query.Pager.End);


            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pList, ds);

            NSList<ActivityEntity> list = new NSList<ActivityEntity>(ds.Tables[0]);
            list.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return list;
        }

        /// <summary>
        /// Accepts a comma-separated list whose items are a single column name, optionally followed
        /// by ASC or DESC. For example, "CreateDate desc, [Title]" becomes "[CreateDate] DESC,
        /// [Title]". Empty input, an empty item as in "Title,", or an item with extra words throws
        /// ArgumentException.
        /// </summary>
        private static string BuildOrderBy(string orderBy)
        {
            if (string.IsNullOrWhiteSpace(orderBy))
                throw new ArgumentException("Sort expression is empty.", "orderBy");

            string[] items = orderBy.Split(',');
            string[] parts = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                string[] tokens = items[i].Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                string direction = string.Empty;
                int count = tokens.Length;
                // A direction token is removed from the count, so exactly one token must remain
                // for the item to be accepted.
                if (count == 2 && (string.Equals(tokens[1], "ASC", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(tokens[1], "DESC", StringComparison.OrdinalIgnoreCase)))
                {
                    direction = " " + tokens[1].ToUpperInvariant();
                    count = 1;
                }
                if (count != 1)
                    throw new ArgumentException("Invalid sort expression.", "orderBy");

                string column = tokens[0];
                // Existing brackets are stripped so the name is not quoted twice. Any "]" left
                // inside is doubled before re-wrapping, so "a]b" becomes "[a]]b]".
                if (column.Length > 2 && column.StartsWith("[") && column.EndsWith("]"))
                    column = column.Substring(1, column.Length - 2);
                parts[i] = "[" + column.Replace("]", "]]") + "]" + direction;
            }
            return string.Join(", ", parts);
        }

        /// <summary>
        /// Returns every non-cancelled participant row for one activity without paging. The second
        /// statement gives the same count as RecodeCount. Here cancellation is the text 'yes', not
        /// 1.
        /// </summary>
        public NSList<ActivityJoinEntity> GetJoinList(ActivityJoinQuery query)
        {
            ParameterList pList = new ParameterList();

            string sql = @"
            SELECT * FROM O2O_Mall_ActivityOwnerRelation WHERE isCancel != 'yes' and ActivityID = @ActivityID 
            SELECT COUNT(id) from O2O_Mall_ActivityOwnerRelation WHERE  isCancel != 'yes' and ActivityID = @ActivityID 
            ";
            pList.addParameter("@ActivityID", SqlDbType.BigInt, 8, query.ActivityID);

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pList, ds);

            NSList<ActivityJoinEntity> list = new NSList<ActivityJoinEntity>(ds.Tables[0]);
            list.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return list;
        }

        
        /// <summary>
        /// Marks the activity cancelled, after which the isCancel filter in GetList no longer
        /// returns it.
        /// </summary>
        public ReturnCode Cancel(int id)
        {
            string sqlText = @"
            UPDATE O2O_Mall_Activity 
            SET IsCancel = 1
            WHERE ID = @ID";

            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.Int, 4, id);



            return DataSource.Execute(sqlText, pList);
        }

        /// <summary>
        /// CurrentJoinSum starts at 0 and CreateDate comes from the server clock. IsCancel is not
        /// set here.
        /// </summary>
        public ReturnCode Add(ActivityEntity entity)
        {
            string sqlText = @"
     INSERT INTO [O2O_Mall_Activity]
           ([PrecinctID],[Title],[Pic],[Price],[OriginalPrice],[CurrentJoinSum]
           ,[MaxJoinSum],[JoinBeginTime],[JoinEndTime],[JoinExplain],[CreateDate])
     VALUES
           (@PrecinctID,@Title,@Pic,@Price,@OriginalPrice,0
           ,@MaxJoinSum,@JoinBeginTime,@JoinEndTime,@JoinExplain,GETDATE())";
            ParameterList pList = new ParameterList();
            pList.addParameter("@PrecinctID", SqlDbType.NVarChar, 1024, entity.PrecinctID);
            pList.addParameter("@Title", SqlDbType.NVarChar, 256, entity.Title);
            pList.addParameter("@Pic", SqlDbType.Int, 8, entity.Pic);
            pList.addParameter("@Price", SqlDbType.Decimal, 9, entity.Price);
            pList.addParameter("@OriginalPrice", SqlDbType.Decimal, 9, entity.OriginalPrice);
            pList.addParameter("@MaxJoinSum", SqlDbType.Int, 4, entity.MaxJoinSum);
            pList.addParameter("@JoinBeginTime", SqlDbType.DateTime, 0, entity.JoinBeginTime);
            pList.addParameter("@JoinEndTime", SqlDbType.DateTime, 0, entity.JoinEndTime);
            pList.addParameter("@JoinExplain", SqlDbType.NText, 0, entity.JoinExplain);


            DataTable dt = new DataTable();
            return DataSource.Query(sqlText, pList, dt);
        }

        /// <summary>
        /// Rewrites the editable fields and leaves CurrentJoinSum, CreateDate and IsCancel
        /// unchanged.
        /// </summary>
        public ReturnCode Update(ActivityEntity entity)
        {
            string sqlText = @"
UPDATE [O2O_Mall_Activity]
   SET
      [Title] = @Title
      ,[PrecinctID] = @PrecinctID
      ,[Pic] = @Pic
      ,[Price] = @Price
      ,[OriginalPrice] = @OriginalPrice
      ,[MaxJoinSum] = @MaxJoinSum
      ,[JoinBeginTime] = @JoinBeginTime
      ,[JoinEndTime] = @JoinEndTime
      ,[JoinExplain] = @JoinExplain
 WHERE ID = @ID";

            ParameterList pList = new ParameterList();
            pList.addParameter("@Title", SqlDbType.NVarChar, 256, entity.Title);
            pList.addParameter("@Pic", SqlDbType.Int, 8, entity.Pic);
            pList.addParameter("@Price", SqlDbType.Decimal, 9, entity.Price);
            pList.addParameter("@OriginalPrice", SqlDbType.Decimal, 9, entity.OriginalPrice);
            pList.addParameter("@MaxJoinSum", SqlDbType.Int, 4, entity.MaxJoinSum);
            pList.addParameter("@JoinBeginTime", SqlDbType.DateTime, 0, entity.JoinBeginTime);
            pList.addParameter("@JoinEndTime", SqlDbType.DateTime, 0, entity.JoinEndTime);
            pList.addParameter("@JoinExplain", SqlDbType.NText, 0, entity.JoinExplain);


            // @ID and @PrecinctID are added after the others, in a different order from the SQL
            // text. They are referenced by name there.
            pList.addParameter("@ID", SqlDbType.Int, 8, entity.ID);
            pList.addParameter("@PrecinctID", SqlDbType.NVarChar, 1024, entity.PrecinctID); 

            return DataSource.Execute(sqlText, pList);
        }
    }
}
