/*
 * Data access for community topics, replies, likes, topic types and the reply blacklist. Each
 * method builds a parameterized SQL batch, or names a stored procedure, and runs it through
 * COSystemLib.DataSource. The paged admin lists append optional filter clauses to a string and
 * format the ordering and row bounds into the SQL text. They read two result sets: the page rows,
 * then a total count stored in RecodeCount. The app-facing methods check the return code and, when
 * it is negative, throw with the first returned cell as the message. Methods share no instance
 * state, so they may be called in any order.
 */
using System;
using System.Linq;
using ObteLix.O2O.Community.Entity;
using ObteLix.O2O.Community.Query;
using COSystemLib.Base;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace ObteLix.O2O.Community.Dao
{
    /// <summary>
    /// Holds no fields: every method creates its own ParameterList and result container per call.
    /// </summary>
    public class CommunityDao
    {
        /// <summary>
        /// Accepts an ORDER BY list only if every comma-separated term is one column name of
        /// letters, digits or underscores, optionally followed by ASC or DESC in any case. Anything
        /// else throws ArgumentException. For example, "CreateTime DESC, ID" passes, while "t1.ID"
        /// (dot) or "ID DESC x" (three words) fails. The string is returned unchanged, so callers
        /// can format it straight into the SQL text.
        /// </summary>
        private static string CheckOrderBy(string orderBy)
        {
            if (string.IsNullOrWhiteSpace(orderBy))
                throw new ArgumentException("orderBy");

            // A trailing or doubled comma yields an empty term, which splits into zero parts and
            // is rejected.
            foreach (string term in orderBy.Split(','))
            {
                string[] parts = term.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts.Length > 2 || !parts[0].All(c => char.IsLetterOrDigit(c) || c == '_'))
                    throw new ArgumentException("orderBy");
                if (parts.Length == 2
                    && !parts[1].Equals("ASC", StringComparison.OrdinalIgnoreCase)
                    && !parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("orderBy");
            }

            return orderBy;
        }
        /// <summary>
        /// 根据query 来查询该小区下社区的话题列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<TopicEntity> GetList(TopicQuery query)
        {
            // Filters are appended as " AND ..." fragments after the fixed "where 1 = 1", so any
            // subset of them still forms valid SQL.
            string sqlFilter = string.Empty;
            ParameterList parameters = new ParameterList();

            // 筛选内容
            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                sqlFilter += " AND Content LIKE @KeyWord";
                // The wildcards go into the value rather than the SQL, so the keyword "rain"
                // matches any content containing "rain". A % or _ inside the keyword still acts as
                // a LIKE wildcard.
                parameters.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }
            
            // 开始时间
            if (query.BeginTime.Year > 1900 && query.BeginTime.Year < 9999)
            {
                // The year window skips a time left at DateTime.MinValue (year 1) or MaxValue
                // (year 9999), so an unset bound adds no filter.
                sqlFilter += " AND t1.CreateTime >= @BeginTime";
                parameters.addParameter("@BeginTime", SqlDbType.DateTime, 0, query.BeginTime);
            }

            // 结束时间
            if (query.EndTime.Year > 1900 && query.EndTime.Year < 9999)
            {
                sqlFilter += " AND t1.CreateTime <= @EndTime";
                parameters.addParameter("@EndTime", SqlDbType.DateTime, 0, query.EndTime);
            }


            // 隔离小区所有话题
            if (!query.Role.IsAdmin)
            {
                // Non-admins see topics whose comma-separated PrecinctID list contains 0 or one of
                // the role's precincts. Wrapping the column in commas makes LIKE match whole items
                // only. For example, the stored value "3,12" becomes ",3,12," and matches role
                // precinct 12 through "%,12,%", while role precinct 1 does not match it.
                sqlFilter += " AND ( (',' +t1.PrecinctID +','   like '%,0,%')";//公共话题

                // Each role precinct gets its own numbered parameter (@RolePrecinctID0,
                // @RolePrecinctID1, ...), OR-ed into the group opened above. An empty PrecinctIDs
                // string still splits into one element, giving one empty parameter.
                string[] precinctids = query.Role.PrecinctIDs.Split(',');
                for (int i = 0; i < precinctids.Length; i++)
                {
                    sqlFilter += " OR  ( ',' + t1.PrecinctID + ','   like '%,' + @RolePrecinctID" + i + " + ',%')";
                    parameters.addParameter("@RolePrecinctID" + i, SqlDbType.NVarChar, 0, precinctids[i]);
                }
                // Closes the group opened with the public-topic test, so the OR terms stay bound
                // together and cannot bypass the other AND filters.
                sqlFilter += ")";
            }
           

            // The filter names t1 (both statements alias the topic table so): unqualified PrecinctID
            // and CreateTime were ambiguous with the joined owner and precinct tables.
            // Two result sets: the page rows, then the total row count under the same filter. {1}
            // is the checked order, each column under t1, and {2} and {3} are the inclusive
            // 1-based row bounds, so Begin 11 and End 20 return the second page of ten.
            string sql = @"
            select * from (
                SELECT  t1.*,
                        (select Count( distinct O2O_Community_Favour.OwnerID)  from O2O_Community_Favour where O2O_Community_Favour.TopicID = t1.ID ) as CommendSum,
                        (select COUNT(O2O_Community_Reply.ID) from O2O_Community_Reply where O2O_Community_Reply.TopicID = t1.ID) as ReplySum,
                        O2O_Customer_Owner.NickName as OwnerName,O2O_Customer_Owner.MobilePhone as OwnerMobile,O2O_Property_Precinct.PrecinctName as  PrecinctName ,
                        (select COUNT(O2O_Community_BlackList.id) from O2O_Community_BlackList where O2O_Community_BlackList.OwnerID = O2O_Customer_Owner.ID) as isBlack ,
                        ROW_NUMBER() OVER (ORDER BY t1.{1}) _index 
                    from O2O_Community_Topic t1 
                    left join O2O_Customer_Owner on t1.OwnerID = O2O_Customer_Owner.ID
                    left join O2O_Property_Precinct on t1.PrecinctID = O2O_Property_Precinct.ID
                    where 1 = 1 {0}
            ) t2 where _index BETWEEN {2} AND {3}  ORDER BY _index
            SELECT COUNT(id) from O2O_Community_Topic t1 where 1 = 1 {0}
            ";

            // {0} appears in both statements, so the page and the count see the same rows. After
            // the check, the regex prefixes each column that follows a comma. For example,
            // "CreateTime DESC, ID" becomes "CreateTime DESC,t1.ID", which gives "ORDER BY
            // t1.CreateTime DESC,t1.ID".
            sql = string.Format(sql,
                sqlFilter,
                Regex.Replace(CheckOrderBy(query.Pager.OrderBy), @",\s*", ",t1."),
                query.Pager.Begin,
                query.Pager.End);

            
            DataSet ds = new DataSet();
            // QueryDataSet fills one table per SELECT, so Tables[0] is the page and Tables[1]
            // holds the single count row. Its return code is not checked here.
            COSystemLib.DataSource.QueryDataSet(sql, parameters, ds);

           
            NSList<TopicEntity> list = new NSList<TopicEntity>(ds.Tables[0]);
            // RecodeCount is the total across all pages under the filter, not the number of rows
            // on this page.
            list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return list;
        }


        /// <summary>
        /// 根据话题ID  获取该话题下所有评论
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public NSList<TopicReplyEntity> GetTopicReplyList(TopicReplyQuery query)
        {
            // sqlFilter is never extended in this method, so {0} formats to nothing in both
            // statements.
            string sqlFilter = string.Empty;
            ParameterList parameters = new ParameterList();

            // 筛选话题ID
            parameters.addParameter("@TopicID", SqlDbType.Int, 0, query.TopicID);

            // Returns the replies of one topic, paged by _index as in GetList. The count statement
            // uses the unaliased reply table with the same TopicID condition, so its total matches
            // the paged rows.
            string sql = @"
            select * from (
                select t1.* 
                ,O2O_Customer_Owner.NickName as OwnerName,O2O_Customer_Owner.MobilePhone as OwnerMobile,
                (select COUNT(O2O_Community_BlackList.id) from O2O_Community_BlackList where O2O_Community_BlackList.OwnerID = O2O_Customer_Owner.ID) as isBlack
                ,ROW_NUMBER() OVER (ORDER BY t1.{1}) _index 
                from O2O_Community_Reply t1
                left join O2O_Customer_Owner on t1.OwnerID = O2O_Customer_Owner.ID
                where TopicID = @TopicID {0}
            ) t2 where _index BETWEEN {2} AND {3}  ORDER BY _index
            SELECT COUNT(id) from O2O_Community_Reply where TopicID = @TopicID  {0}
            ";

            // Uses the same order check and t1. prefixing as GetList. Begin and End are 1-based
            // inclusive row numbers.
            sql = string.Format(sql,
                sqlFilter,
                Regex.Replace(CheckOrderBy(query.Pager.OrderBy), @",\s*", ",t1."),
                query.Pager.Begin,
                query.Pager.End);


            DataSet ds = new DataSet();
            COSystemLib.DataSource.QueryDataSet(sql, parameters, ds);


            NSList<TopicReplyEntity> list = new NSList<TopicReplyEntity>(ds.Tables[0]);
            list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return list;
        }

        /// <summary>
        /// 查询社区话题分类
        /// </summary>
        /// <returns></returns>
        public NSList<TopicTypeEntity> GetTopicTypeList()
        {
            ParameterList parameters = new ParameterList();

         
            // Two statements: every topic type with no filter, paging or ordering, then their
            // count for RecodeCount.
            string sql = @"
            select * from O2O_Community_Type
            select count(ID) from O2O_Community_Type
            ";

            DataSet ds = new DataSet();
            COSystemLib.DataSource.QueryDataSet(sql, parameters, ds);


            NSList<TopicTypeEntity> list = new NSList<TopicTypeEntity>(ds.Tables[0]);
            list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return list;
        }


        /// <summary>
        /// 查询黑名单用户
        /// </summary>
        /// <returns></returns>
        public NSList<Customer.Entity.OwnerEntity> GetTopicBlackList()
        {
            ParameterList parameters = new ParameterList();


            // The left join plus "ID is not null" drops blacklist rows whose owner row no longer
            // exists. distinct collapses an owner listed more than once, and the count uses
            // distinct IDs so it agrees with the returned rows.
            string sql = @"
            select distinct O2O_Customer_Owner.* from O2O_Community_BlackList 
                left join O2O_Customer_Owner on O2O_Community_BlackList.ownerID = O2O_Customer_Owner.ID
                where O2O_Customer_Owner.ID is not null
            select count(distinct O2O_Customer_Owner.ID) from O2O_Community_BlackList 
                left join O2O_Customer_Owner on O2O_Community_BlackList.ownerID = O2O_Customer_Owner.ID
                where O2O_Customer_Owner.ID is not null
            ";

            DataSet ds = new DataSet();
            COSystemLib.DataSource.QueryDataSet(sql, parameters, ds);


            NSList<Customer.Entity.OwnerEntity> list = new NSList<Customer.Entity.OwnerEntity>(ds.Tables[0]);
            list.RecodeCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return list;
        }


        /// <summary>
        /// 创建社区话题分类
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddType(TopicTypeEntity entity)
        {
            // New types are always stored with PrecinctID 0, which queryTopicTypeList returns for
            // every precinct, with OrderIndex 100 and the server's current time. SELECT @@IDENTITY
            // returns the new key as a one-row result.
            string sql = @"
        INSERT INTO [O2O_Community_Type]
           ([PrecinctID]
           ,[TypeDescription]
           ,[ContentDescription]
           ,[Name]
           ,[PicID]
           ,[CreateTime]
           ,[OrderIndex])
        VALUES
           (0
           ,@TypeDescription
           ,@ContentDescription
           ,@Name
           ,@PicID
           ,GETDATE()
           ,100)
        SELECT @@IDENTITY
            ";
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@TypeDescription", SqlDbType.NVarChar, 200, entity.TypeDescription);
            parameters.addParameter("@ContentDescription", SqlDbType.NVarChar, 200, entity.ContentDescription);
            parameters.addParameter("@Name", SqlDbType.NVarChar, 100, entity.Name);
            parameters.addParameter("@PicID", SqlDbType.BigInt, 8, entity.PicID);
            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode returnCode = COSystemLib.DataSource.Query(sql, parameters, dt);
            // The new ID is written back only when the code is 100 and exactly one row came back.
            // Otherwise entity.ID keeps its old value, and the caller must inspect the returned
            // code.
            if (returnCode.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0][0]);
            }

            return returnCode;
        }

        /// <summary>
        /// 添加话题黑名单
        /// </summary>
        /// <param name="OwnerID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddBlackList(int OwnerID)
        {
            // Each call inserts a new row without checking for an existing one. GetTopicBlackList
            // shows a repeated owner once via distinct, and DeleteTopicBlackList removes all of
            // that owner's rows together.
            string sql = @"
        INSERT INTO [O2O_Community_BlackList]
           ([OwnerID]
           ,[CreateTime])
        VALUES
           (
            @OwnerID
           ,GETDATE()
            )
            ";
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@OwnerID", SqlDbType.BigInt, 0, OwnerID);
          
            DataTable dt = new DataTable();
            return COSystemLib.DataSource.Query(sql, parameters, dt);
        }

        /// <summary>
        /// 发表话题
        /// </summary>
        /// <param name="communityTopicEntitiy"></param>
        public DataTable publishTopic(Common.CommunityTopicEntitiy communityTopicEntitiy)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@OwnerID", SqlDbType.BigInt, 0, communityTopicEntitiy.OwnerID);
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 0, communityTopicEntitiy.PrecinctID);
            parameters.addParameter("@TypeID", SqlDbType.BigInt, 0, communityTopicEntitiy.TypeID);
            parameters.addParameter("@Title", SqlDbType.VarChar, 100, communityTopicEntitiy.Title);
            parameters.addParameter("@Content", SqlDbType.VarChar, 1000, communityTopicEntitiy.Content);
            parameters.addParameter("@Pic", SqlDbType.BigInt, 0, communityTopicEntitiy.Pic);

            DataTable dataTable = new DataTable();

            // The procedure's result fills dataTable, and the whole table is returned on success.
            // On a negative code, the first cell of that table becomes the exception message,
            // which is empty when no rows came back.
            ReturnCode rc = COSystemLib.DataSource.RunProc("O2O_Community_PublishTopic", parameters, dataTable);

            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(dataTable.Rows[0][0]);
                }
                throw new Exception(message);
            }

            return dataTable;
        }
        

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <returns></returns>
        public DataTable queryTopicTypeList(long PrecinctID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);

            // Returns the types for one precinct plus the shared ones stored with PrecinctID 0, as
            // AddType creates them. They are sorted by highest OrderIndex first, then newest first
            // among equal indexes.
            string sql = @"
                select * from dbo.O2O_Community_Type where (PrecinctID = @PrecinctID or PrecinctID = 0)
                order by OrderIndex desc ,createtime desc
            ";
            
            DataTable returnDt = new DataTable();

            ReturnCode rc = COSystemLib.DataSource.Query(sql, parameters, returnDt);

            // A negative code throws, using the first cell of whatever rows were returned as the
            // message.
            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (returnDt != null && returnDt.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(returnDt.Rows[0][0]);
                }
                throw new Exception(message);
            }

            return returnDt;
        }

        /// <summary>
        /// 获取话题列表
        /// </summary>
        /// <param name="queryCode8094"></param>
        /// <returns></returns>
        public DataTable queryTopicList(Common.QueryCode8094 queryCode8094)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 0, queryCode8094.PrecinctID);
            // PageIndex is 0-based and both bounds are inclusive. For example, PageIndex 2 with
            // PageSize 10 gives @Begin 21 and @End 30, the third page of ten.
            parameters.addParameter("@Begin", SqlDbType.BigInt, 0, queryCode8094.PageIndex * queryCode8094.PageSize + 1 );
            parameters.addParameter("@End", SqlDbType.BigInt, 0, (queryCode8094.PageIndex + 1) * queryCode8094.PageSize);
            // @OwnenID is always bound, because IsCommend in the select list uses it even when the
            // own-topics filter is off.
            parameters.addParameter("@OwnenID", SqlDbType.Int, 0, queryCode8094.OwnerID);


            string sqlFilter = string.Empty;
            // 仅自己的话题
            if (queryCode8094.IsSelf != 0)
            {
                // Any nonzero IsSelf limits the list to the given owner's own topics.
                sqlFilter += " AND O2O_Community_Topic.OwnerID = @OwnenID";
            }
            // 话题分类
            if (queryCode8094.TypeID != 0)
            {
                sqlFilter += " AND O2O_Community_Topic.TypeID = @TypeID";
                // @TypeID is only added when the filter references it; a TypeID of 0 means all
                // types.
                parameters.addParameter("@TypeID", SqlDbType.Int, 0, queryCode8094.TypeID);
            }

            // Topics of one precinct are numbered newest first. IsCommend is 1 when the given
            // owner has any like on the topic, otherwise 0. CommendSum counts distinct likers, so
            // repeated likes by one owner count once. The batch ends with a count statement under
            // the same filter.
            string sql = @"
            SELECT * FROM (
                select ROW_NUMBER() OVER(ORDER BY O2O_Community_Topic.createTime DESC) AS Num,
                    O2O_Community_Topic.*,
	                O2O_Community_Type.Name as TypeName, O2O_Community_Type.PicID as TypePic ,
	                O2O_Customer_Owner.HeadPicID  as OwnerHeadPic, O2O_Customer_Owner.NickName as OwnerName,
	                (select CASE COUNT(O2O_Community_Favour.ID) WHEN 0 then 0 else 1 end  from O2O_Community_Favour where O2O_Community_Favour.TopicID = O2O_Community_Topic.ID and O2O_Community_Favour.OwnerID = @OwnenID) as IsCommend,
	                (select Count( distinct O2O_Community_Favour.OwnerID)  from O2O_Community_Favour where O2O_Community_Favour.TopicID = O2O_Community_Topic.ID ) as CommendSum,
                    (select COUNT(O2O_Community_Reply.ID) from O2O_Community_Reply where O2O_Community_Reply.TopicID = O2O_Community_Topic.ID) as ReplySum
                from dbo.O2O_Community_Topic 
                left join O2O_Community_Type on O2O_Community_Topic.TypeID = O2O_Community_Type.ID
                left join O2O_Customer_Owner on O2O_Community_Topic.OwnerID = O2O_Customer_Owner.ID
                where O2O_Community_Topic.PrecinctID = @PrecinctID {0}
            ) t
	        WHERE t.Num BETWEEN @Begin AND @End

	        select count(id)
                from dbo.O2O_Community_Topic 
                where O2O_Community_Topic.PrecinctID = @PrecinctID {0}
            ";

            // Only {0} is formatted into the text; the page bounds travel as the @Begin and @End
            // parameters.
            sql = string.Format(sql, sqlFilter);

            DataTable returnDt = new DataTable();

            ReturnCode rc = COSystemLib.DataSource.Query(sql, parameters, returnDt);

            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (returnDt != null && returnDt.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(returnDt.Rows[0][0]);
                }
                throw new Exception(message);
            }

            return returnDt;
        }

        /// <summary>
        /// 获取话题详情
        /// </summary>
        /// <param name="TopicID"></param>
        /// <param name="OwnerID"></param>
        /// <returns></returns>
        public DataSet queryTopicDetail(long TopicID, long OwnerID)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@TopicID", SqlDbType.BigInt, 0, TopicID);
            parameters.addParameter("@OwnerID", SqlDbType.BigInt, 0, OwnerID);
            
            // Three result sets for one topic: first the topic row with type, author and like data
            // (IsCommend relative to OwnerID); second its replies, newest first; third its likes,
            // with each liker's nickname. ReplyOwnerName is the nickname of the author of the
            // reply named by ReplyID, and is null when no reply has that ID.
            string sql = @"
                select O2O_Community_Topic.*,
	                O2O_Community_Type.Name as TypeName, O2O_Community_Type.PicID as TypePic ,
	                O2O_Customer_Owner.HeadPicID  as OwnerHeadPic, O2O_Customer_Owner.NickName as OwnerName,
	                (select CASE COUNT(O2O_Community_Favour.ID) WHEN 0 then 0 else 1 end  from O2O_Community_Favour where O2O_Community_Favour.TopicID = O2O_Community_Topic.ID and O2O_Community_Favour.OwnerID = @OwnerID) as IsCommend,
	                (select Count( distinct O2O_Community_Favour.OwnerID)  from O2O_Community_Favour where O2O_Community_Favour.TopicID = O2O_Community_Topic.ID ) as CommendSum,
                    (select COUNT(O2O_Community_Reply.ID) from O2O_Community_Reply where O2O_Community_Reply.TopicID = O2O_Community_Topic.ID) as ReplySum
	            from O2O_Community_Topic 
	            left join O2O_Community_Type on O2O_Community_Topic.TypeID = O2O_Community_Type.ID
                left join O2O_Customer_Owner on O2O_Community_Topic.OwnerID = O2O_Customer_Owner.ID
                where O2O_Community_Topic.ID = @TopicID
                order by O2O_Community_Topic.CreateTime desc

                select O2O_Community_Reply.* 
                    ,O2O_Customer_Owner.HeadPicID  as OwnerHeadPic, O2O_Customer_Owner.NickName as OwnerName,
                    (select ParentOwner.NickName from O2O_Customer_Owner ParentOwner where ParentOwner.ID = (select replyParent.OwnerID from  O2O_Community_Reply replyParent where replyParent.ID = O2O_Community_Reply.ReplyID)) as ReplyOwnerName
                from O2O_Community_Reply 
                left join O2O_Customer_Owner on O2O_Community_Reply.OwnerID = O2O_Customer_Owner.ID
                where TopicID = @TopicID
                order by O2O_Community_Reply.CreateTime desc


                select distinct O2O_Community_Favour.*
	                ,O2O_Customer_Owner.HeadPicID  as OwnerHeadPic, O2O_Customer_Owner.NickName as OwnerName from O2O_Community_Favour 
                left join O2O_Customer_Owner on O2O_Community_Favour.OwnerID = O2O_Customer_Owner.ID
                where TopicID = @TopicID
                order by O2O_Community_Favour.CreateTime desc
            ";

            
            DataSet ds= new DataSet();

            ReturnCode rc = COSystemLib.DataSource.QueryDataSet(sql, parameters, ds);

            // The message lookup checks table count and row count in turn, because a failed call
            // may leave the DataSet without tables.
            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]);
                }
                throw new Exception(message);
            }

            return ds;
        }

        /// <summary>
        /// 回复话题
        /// </summary>
        /// <param name="queryCode8098"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddCommunityReply(Common.QueryCode8098 queryCode8098)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryCode8098.OwnerID);
            parameters.addParameter("@ReplyID", SqlDbType.BigInt, 0, queryCode8098.ReplyID);
            parameters.addParameter("@TopicID", SqlDbType.BigInt, 0, queryCode8098.TopicID);
            parameters.addParameter("@Content", SqlDbType.NVarChar, 500, queryCode8098.Content );



            // The batch first counts blacklist rows for the owner; if any exist, it selects one
            // message row and returns before inserting. Otherwise it inserts the reply. If the
            // ReplyTopicPoint setting is nonzero, it adds that many points and logs a record with
            // ProcessType 4. The old total is read before the update, so with a total of 50 and a
            // setting of 5, the record stores 50 before and 55 after.
            string sql = @"

            DECLARE @isBlack int 
	        select @isBlack = COUNT(ID) from O2O_Community_BlackList where OwnerID = @OwnerID
	        if @isBlack > 0
	        BEGIN
		        SELECT '该用户无法发布'
		        RETURN
	        END
            INSERT INTO [O2O_Community_Reply]
                   ([TopicID]
                   ,[ReplyID]
                   ,[Content]
                   ,[OwnerID]
                   ,[CreateTime])
             VALUES
                   (@TopicID
                   ,@ReplyID
                   ,@Content
                   ,@OwnerID
                   ,getdate())

            DECLARE @PreossPoint int 
	        select @PreossPoint = SettingValue from O2O_Customer_Point_Setting where SettingKey = 'ReplyTopicPoint'
	        if(@PreossPoint != 0)
	        begin
		        DECLARE @CurrentUserTotalPoint int
                select @CurrentUserTotalPoint = TotalPoint from O2O_Customer_Owner where O2O_Customer_Owner.ID = @OwnerID

                update O2O_Customer_Owner set TotalPoint = (TotalPoint + @PreossPoint) where O2O_Customer_Owner.ID = @OwnerID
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
               ,4
               ,'社区评论奖励积分'
               ,0
               ,''
               ,@PreossPoint
               ,@CurrentUserTotalPoint
               ,@CurrentUserTotalPoint + @PreossPoint
               ,getdate())
	        end
            ";
            
            DataTable returnDt = new DataTable();

            ReturnCode rc = COSystemLib.DataSource.Query(sql, parameters, returnDt);

            string message = string.Empty;
            // A successful batch selects nothing, so any returned row means the blacklist branch
            // ran, and its text becomes the exception message. rc itself is not checked before
            // being returned.
            if (returnDt != null && returnDt.Rows.Count > 0)
            {
                message = PublicFuction.CNullToStr(returnDt.Rows[0][0]);
                throw new Exception (message);
            }

            return rc;
        }

        /// <summary>
        /// 话题点赞
        /// </summary>
        /// <param name="queryCode8099"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode AddCommunityCommend(Common.QueryCode8099 queryCode8099)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryCode8099.OwnerID);
            parameters.addParameter("@TopicID", SqlDbType.BigInt, 0, queryCode8099.TopicID);

            // Each call inserts a new like row. CommendSum counts distinct owners and IsCommend
            // only tests for any row, so a repeated like changes neither value.
            string sql = @"
            INSERT INTO [O2O_Community_Favour]
                   ([TopicID]
                   ,[OwnerID]
                   ,[CreateTime])
             VALUES
                   (@TopicID
                   ,@OwnerID
                   ,getdate())
            ";

            DataTable returnDt = new DataTable();

            ReturnCode rc = COSystemLib.DataSource.Query(sql, parameters, returnDt);

            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (returnDt != null && returnDt.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(returnDt.Rows[0][0]);
                }
                throw new Exception(message);
            }

            return rc;
        }

        /// <summary>
        /// 取消点赞
        /// </summary>
        /// <param name="queryCode8099"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeleteCommunityCommend(Common.QueryCode8099 queryCode8099)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryCode8099.OwnerID);
            parameters.addParameter("@TopicID", SqlDbType.BigInt, 0, queryCode8099.TopicID);

            // Removes every like row this owner has on the topic, including repeats left by
            // AddCommunityCommend.
            string sql = @"
            Delete from [O2O_Community_Favour]
             where OwnerID = @OwnerID and TopicID = @TopicID
            ";

            DataTable returnDt = new DataTable();

            ReturnCode rc = COSystemLib.DataSource.Query(sql, parameters, returnDt);

            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (returnDt != null && returnDt.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(returnDt.Rows[0][0]);
                }
                throw new Exception(message);
            }

            return rc;
        }

        /// <summary>
        /// 删除话题
        /// </summary>
        /// <param name="queryCode8103"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeleteCommunityTopic(Common.QueryCode8103 queryCode8103)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryCode8103.OwnerID);
            parameters.addParameter("@TopicID", SqlDbType.BigInt, 0, queryCode8103.TopicID);

            // Both OwnerID and ID must match, so an owner can delete only a topic they wrote; a
            // mismatch deletes no row.
            string sql = @"
            Delete from [O2O_Community_Topic]
             where OwnerID = @OwnerID and ID = @TopicID
            ";

            DataTable returnDt = new DataTable();

            ReturnCode rc = COSystemLib.DataSource.Query(sql, parameters, returnDt);

            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (returnDt != null && returnDt.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(returnDt.Rows[0][0]);
                }
                throw new Exception(message);
            }

            return rc;
        }


        /// <summary>
        /// 删除话题
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeleteTopic(int id)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.Int,4,id);


            // Deletes by ID alone, with no owner check, and removes the topic's replies in the
            // same batch.
            string sql = @"
                Delete from [O2O_Community_Topic]
                 where  ID = @ID

                Delete from [O2O_Community_Reply]
                 where TopicID = @ID
            ";

            // Execute's ReturnCode is passed straight back; this method throws nothing of its own.
            return COSystemLib.DataSource.Execute(sql, parameters);
        }

        /// <summary>
        /// 删除话题评论
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeleteTopicReply(int id)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.Int, 4, id);


            // Only the reply with this ID is removed; other replies whose ReplyID points to it
            // keep that value.
            string sql = @"
                Delete from [O2O_Community_Reply]
                 where  ID = @ID
            ";

            return COSystemLib.DataSource.Execute(sql, parameters);
        }

        /// <summary>
        /// 删除话题分类
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeleteTopicType(int id)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.Int, 4, id);


            // Topics of this type keep their TypeID, so the left join in queryTopicList gives them
            // a null TypeName.
            string sql = @"
                Delete from [O2O_Community_Type]
                 where  ID = @ID
            ";

            return COSystemLib.DataSource.Execute(sql, parameters);
        }

        /// <summary>
        /// 删除话题黑名单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeleteTopicBlackList(int id)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.Int, 4, id);


            // The id is matched against OwnerID, not the blacklist row's own ID, so every
            // blacklist entry for that owner is removed.
            string sql = @"
                Delete from [O2O_Community_BlackList]
                 where  OwnerID = @ID
            ";

            return COSystemLib.DataSource.Execute(sql, parameters);
        }

        /// <summary>
        /// 删除话题评论
        /// </summary>
        /// <param name="queryCode8104"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode DeleteCommunityReply(Common.QueryCode8104 queryCode8104)
        {
            ParameterList parameters = new ParameterList();

            parameters.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryCode8104.OwnerID);
            parameters.addParameter("@ReplyID", SqlDbType.BigInt, 0, queryCode8104.ReplyID);

            // Both OwnerID and reply ID must match, so an owner can remove only a reply they
            // wrote; DeleteTopicReply deletes by ID alone.
            string sql = @"
            Delete from [O2O_Community_Reply]
             where OwnerID = @OwnerID and ID = @ReplyID
            ";

            DataTable returnDt = new DataTable();

            ReturnCode rc = COSystemLib.DataSource.Query(sql, parameters, returnDt);

            if (rc.Code < 0)
            {
                string message = string.Empty;
                if (returnDt != null && returnDt.Rows.Count > 0)
                {
                    message = PublicFuction.CNullToStr(returnDt.Rows[0][0]);
                }
                throw new Exception(message);
            }

            return rc;
        }
    }
}
