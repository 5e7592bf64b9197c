/*
 * Manages notices in O2O_Property_Notice together with three kinds of linked rows: a rich-text
 * content row keyed by RichTextType.公告 and the notice ID, the precinct relation rows, and, for
 * RuleCategory.商品多选, product link rows. Add and Update write the notice, content and precinct
 * links in one batch, and then rebuild the product links in a second batch from the RuleValue
 * JSON. GetEntity puts the precinct links back together into a comma string. GetList pages with
 * ROW_NUMBER and, for non-admin roles, keeps only notices linked to the role's precincts.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Common.Enum;
using ObteLix.O2O.Property.Common.Enum;
using ObteLix.O2O.Property.Common.Query;
using ObteLix.O2O.Property.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ObteLix.O2O.Property.Dao
{
    /// <summary>
    /// Each method builds its SQL and ParameterList per call and runs it through DataSource; the
    /// class keeps no state beyond TableName.
    /// </summary>
    public class NoticeDao : NSDAOBase
    {
        public NoticeDao()
        {
            TableName = "O2O_Property_Notice";
        }

        /// <summary>
        /// Reads the notice with its rich-text Content and category name, then fills PrecinctIDs
        /// from the relation table. It returns null when no notice matches, and in that case the
        /// second query is skipped.
        /// </summary>
        public NoticeEntity GetEntity(long id)
        {
            string sql = @"
SELECT a.*,b.Content,c.ParamValueName AS CategoryName FROM O2O_Property_Notice a
LEFT JOIN O2O_System_RichText b ON TargetID = a.ID AND TypeID = @TypeID
LEFT JOIN System_ParamValue c ON c.ParamTypeID = 800506 AND a.Category = c.ParamValue 
WHERE a.ID = @NoticeID";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@NoticeID", SqlDbType.Int, 4, id);
            // The same TypeID is used by Add, Update and Delete, so content rows of other types
            // that share the notice's ID as TargetID are never joined.
            parameter.addParameter("@TypeID", SqlDbType.Int, 1, RichTextType.公告);
            DataTable table = new DataTable();
            DataSource.Query(sql, parameter, table);
            NSList<NoticeEntity> list = new NSList<NoticeEntity>(table);
            NoticeEntity entity = list.FirstOrDefault();
            if (entity != null)
            {
                sql = "SELECT PrecinctID FROM O2O_Property_PrecinctNoticeRelation b WHERE NoticeID = @NoticeID";
                parameter = new ParameterList();
                parameter.addParameter("@NoticeID", SqlDbType.Int, 4, id);
                table = new DataTable();
                DataSource.Query(sql, parameter, table);
                string precinctIDs = "";
                // Links to precincts 3 and 8 give "3,8,", which is trimmed to "3,8"; a notice with
                // no links gets "".
                foreach (DataRow dr in table.Rows)
                {
                    precinctIDs += dr["PrecinctID"].ToString() + ",";
                }
                entity.PrecinctIDs = precinctIDs.TrimEnd(',');
            }
            return entity;
        }

        /// <summary>
        /// Inserts the notice, its content and its precinct links in one batch, writes the new ID
        /// into entity.ID, and for RuleCategory.商品多选 then links the products listed in RuleValue.
        /// The return code is the batch's, or the product step's when that step runs.
        /// </summary>
        public ReturnCode Add(NoticeEntity entity)
        {
            // @@IDENTITY is saved into @NoticeID straight after the notice insert, because the
            // next inserts can replace @@IDENTITY; the content and relation rows all need the
            // notice's ID.
            string sql = @"
INSERT INTO O2O_Property_Notice(CategoryKey,Category,Title,SendType,PicID,UserType,CreateUserID,CreateTime,UpdateUserID,UpdateTime,Status,PublishUserID,PublishTime,RuleCategory,IsPush,RuleValue)
VALUES (@CategoryKey,@Category,@Title,@SendType,@PicID,@UserType,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime,@Status,@PublishUserID,@PublishTime,@RuleCategory,@IsPush,@RuleValue)

DECLARE @NoticeID INT = @@IDENTITY

INSERT INTO O2O_System_RichText(TypeID,TargetID,Content)
VALUES (@TypeID,@NoticeID,@Content)
";
            // PrecinctIDs must not be null, since Split is called on it; an empty string yields no
            // relation rows.
            string[] precinctids = entity.PrecinctIDs.Split(',');

            foreach (var precinctid in precinctids)
            {
                int precinctID;
                // Only entries that parse as int are used, so the number joined into the SQL is
                // always an integer. int.TryParse allows surrounding spaces, so "3, 8,x" links
                // precincts 3 and 8 and skips "x".
                if (!int.TryParse(precinctid, out precinctID))
                {
                    continue;
                }
                sql += @"
INSERT INTO O2O_Property_PrecinctNoticeRelation(NoticeID,PrecinctID) VALUES (@NoticeID," + precinctID + ")";
            }
            // Ending with SELECT @NoticeID gives the batch one result row, which the check below
            // needs.
            sql += @"
SELECT @NoticeID";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Category", SqlDbType.TinyInt, 1, entity.Category);
            parameter.addParameter("@Title", SqlDbType.NVarChar, 100, entity.Title);
            parameter.addParameter("@SendType", SqlDbType.Int, 1, entity.SendType);
            parameter.addParameter("@PicID", SqlDbType.BigInt, 8, entity.PicID);
            parameter.addParameter("@UserType", SqlDbType.TinyInt, 1, entity.UserType);
            parameter.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            parameter.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            parameter.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            parameter.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            parameter.addParameter("@Status", SqlDbType.Int, 4, entity.Status);
            parameter.addParameter("@PublishUserID", SqlDbType.Int, 4, entity.PublishUserID);
            parameter.addParameter("@PublishTime", SqlDbType.DateTime, 0, entity.PublishTime);
            parameter.addParameter("@RuleCategory", SqlDbType.Int, 0, entity.RuleCategory);
            parameter.addParameter("@RuleValue", SqlDbType.NVarChar, 0, entity.RuleValue);
            parameter.addParameter("@IsPush", SqlDbType.Bit, 0, entity.IsPush);
            parameter.addParameter("@CategoryKey", SqlDbType.NVarChar, 50, entity.CategoryKey);
            parameter.addParameter("@Content", SqlDbType.NVarChar, 0, entity.Content);
            parameter.addParameter("@TypeID", SqlDbType.Int, 4, RichTextType.公告);
            DataTable table = new DataTable();
            ReturnCode rc = DataSource.Query(sql, parameter, table);
            if (rc.Code == 100 && table.Rows.Count == 1)
            {
                // The product step below needs entity.ID to be set first, since the ID is written
                // into every link row.
                entity.ID = PublicFuction.CNullToInt(table.Rows[0][0]);
                //第三个分类时,插入商品
                if (entity.RuleCategory == RuleCategory.商品多选 && entity.RuleValue != "")
                {
                    List<NoticeRuleValueEntity> noticevalue = new List<NoticeRuleValueEntity>();
                    // RuleValue must be a JSON array of objects with an int id, e.g.
                    // [{"id":5,"name":"x"}]; a JSON null skips the product step.
                    noticevalue = JsonConvert.DeserializeObject<List<NoticeRuleValueEntity>>(entity.RuleValue);
                    if (noticevalue != null)
                    {
                        StringBuilder sql_pro = new StringBuilder();

                        for (int k = 0; k < noticevalue.Count; k++)
                        {
                            // Each product adds a guarded insert, so a repeated id in the array
                            // links the product only once.
                            sql_pro.AppendFormat(" if not exists(select 1 from O2O_Mall_NoticeProducts where NoticeID={0} and ProductID={1} ) ", entity.ID, noticevalue[k].id);
                            sql_pro.AppendFormat(" insert into O2O_Mall_NoticeProducts (NoticeID,ProductID,IsCanceled,CreateDate,ModifyDate,UserID) ");
                            sql_pro.AppendFormat(" select {0},{1},0,GETDATE(),GETDATE(),{2} ", entity.ID, noticevalue[k].id, entity.CreateUserID);
                        }
                        // Overwrites the batch's code; the notice is already saved when this runs,
                        // even if this step fails.
                        rc = DataSource.Execute(sql_pro.ToString(), null);
                    }
                }

            }
            return rc;
        }

        /// <summary>
        /// Updates the notice fields, upserts its content, replaces its precinct links and, for
        /// RuleCategory.商品多选, rebuilds its product links. RuleCategory, SendType, PicID and IsPush
        /// are not written, but entity.RuleCategory still decides whether the product step runs.
        /// </summary>
        public ReturnCode Update(NoticeEntity entity)
        {
            string sql = @"
DECLARE @IsPublish INT = 0
if(@Status = 1 AND (SELECT TOP 1 Status FROM O2O_Property_Notice WHERE ID = @ID) = 1)
    SET @IsPublish = 1

UPDATE O2O_Property_Notice
SET 
    CategoryKey = @CategoryKey,
    Category = @Category,
    Title = @Title,
    UserType = @UserType,
    UpdateUserID = @UpdateUserID,
    UpdateTime = @UpdateTime,
    Status = @Status,
    RuleValue = @RuleValue
WHERE ID = @ID

IF EXISTS(SELECT 1 FROM O2O_System_RichText WHERE TypeID = @TypeID AND TargetID = @ID)
    UPDATE O2O_System_RichText SET Content = @Content WHERE TypeID = @TypeID AND TargetID = @ID
ELSE
    INSERT INTO O2O_System_RichText(TypeID,TargetID,Content)VALUES (@TypeID,@ID,@Content)

if(@IsPublish = 1)
    UPDATE O2O_Property_Notice SET PublishUserID = @PublishUserID,PublishTime = @PublishTime WHERE ID = @ID";

            // All relation rows are deleted and rebuilt from PrecinctIDs, so the list replaces the
            // old links. As in Add, only parseable ints are kept, and PrecinctIDs must not be
            // null.
            sql += @" delete from O2O_Property_PrecinctNoticeRelation where NoticeID = @ID";
            string[] precinctids = entity.PrecinctIDs.Split(',');

            foreach (var precinctid in precinctids)
            {
                int precinctID;
                if (!int.TryParse(precinctid, out precinctID))
                {
                    continue;
                }
                sql += @"
                INSERT INTO O2O_Property_PrecinctNoticeRelation(NoticeID,PrecinctID) VALUES (@ID," + precinctID + ")";
            }
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@Category", SqlDbType.TinyInt, 1, entity.Category);
            parameter.addParameter("@Title", SqlDbType.NVarChar, 100, entity.Title);
            parameter.addParameter("@UserType", SqlDbType.TinyInt, 1, entity.UserType);
            parameter.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            parameter.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            parameter.addParameter("@Status", SqlDbType.Int, 4, entity.Status);
            parameter.addParameter("@PublishUserID", SqlDbType.Int, 4, entity.PublishUserID);
            parameter.addParameter("@PublishTime", SqlDbType.DateTime, 0, entity.PublishTime);
            parameter.addParameter("@ID", SqlDbType.Int, 0, entity.ID);
            parameter.addParameter("@CategoryKey", SqlDbType.NVarChar, 50, entity.CategoryKey);
            parameter.addParameter("@RuleValue", SqlDbType.NVarChar, 0, entity.RuleValue);
            parameter.addParameter("@Content", SqlDbType.NVarChar, 0, entity.Content);
            parameter.addParameter("@TypeID", SqlDbType.Int, 4, RichTextType.公告);
            ReturnCode rc = DataSource.Execute(sql, parameter);

            //第三个分类时,插入商品
            if (rc.Code == 100 && entity.RuleCategory == RuleCategory.商品多选 && entity.RuleValue != "")
            {
                List<NoticeRuleValueEntity> noticevalue = new List<NoticeRuleValueEntity>();
                noticevalue = JsonConvert.DeserializeObject<List<NoticeRuleValueEntity>>(entity.RuleValue);
                if (noticevalue != null)
                {
                    StringBuilder sql_pro = new StringBuilder();
                    // The delete leads the batch, so the product links are replaced; an empty
                    // array "[]" leaves only the delete and clears them all.
                    sql_pro.AppendFormat(" delete from O2O_Mall_NoticeProducts where NoticeID={0}", entity.ID);
                    for (int k = 0; k < noticevalue.Count; k++)
                    {
                        sql_pro.AppendFormat(" insert into O2O_Mall_NoticeProducts (NoticeID,ProductID,IsCanceled,CreateDate,ModifyDate,UserID) ");
                        // UserID comes from entity.CreateUserID, so the caller must fill it on
                        // updates too.
                        sql_pro.AppendFormat(" select {0},{1},0,GETDATE(),GETDATE(),{2} ", entity.ID, noticevalue[k].id, entity.CreateUserID);
                    }
                    rc = DataSource.Execute(sql_pro.ToString(), null);
                }
            }
            return rc;
        }

        /// <summary>
        /// Builds the WHERE clause from optional filters and returns one page plus the total count.
        /// For a non-admin role it also limits rows to notices linked to one of the role's
        /// precincts.
        /// </summary>
        public NSList<NoticeEntity> GetList(NoticeQuery query)
        {
            string whereString = string.Empty;
            ParameterList parameter = new ParameterList();

            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                whereString += " AND a.Title LIKE @KeyWord";
                parameter.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }
            // A date bound is used only for years 1901 to 9998, so an unset DateTime (year 1) or
            // DateTime.MaxValue adds no bound.
            if (query.BeginTime.Year > 1900 && query.BeginTime.Year < 9999)
            {
                whereString += " AND a.PublishTime >= @BeginTime";
                parameter.addParameter("@BeginTime", SqlDbType.DateTime, 0, query.BeginTime);
            }
            if (query.EndTime.Year > 1900 && query.EndTime.Year < 9999)
            {
                whereString += " AND a.PublishTime <= @EndTime";
                parameter.addParameter("@EndTime", SqlDbType.DateTime, 0, query.EndTime);
            }
            // This term is always added: a NULL @Status makes it true for every row, and any other
            // value keeps only that status.
            whereString += " AND (@Status IS NULL OR a.Status = @Status)";
            parameter.addParameter("@Status", SqlDbType.Int, 4, query.Status);
            if (query.Category > 0)
            {
                whereString += " AND a.Category = @Category";
                parameter.addParameter("@Category", SqlDbType.Int, 4, query.Category);
            }
            if (query.SendType != NoticeSendType.None)
            {
                whereString += " AND a.SendType = @SendType";
                parameter.addParameter("@SendType", SqlDbType.Int, 4, query.SendType);
            }
            if (!string.IsNullOrEmpty(query.CategoryKey))
            {
                whereString += " AND a.CategoryKey = @CategoryKey";
                parameter.addParameter("@CategoryKey", SqlDbType.NVarChar, 50, query.CategoryKey);
            }
            if (!query.Role.IsAdmin)
            {
                // ToIdList reduces the role's precinct ids to plain integers before they are
                // joined into the IN list.
                whereString += " AND EXISTS (SELECT 1 FROM O2O_Property_PrecinctNoticeRelation WHERE NoticeID = a.ID AND	PrecinctID IN(" + ToIdList(query.Role.PrecinctIDs) + "))";
            }
            // Here {1} is the sort, checked by CheckOrderBy, and {2}/{3} the inclusive row range.
            // With Begin 1 and End 10 the first ten rows in sort order come back. The COUNT SELECT
            // reuses {0}, so it counts every matching notice, and its value goes to RecodeCount
            // from Tables[1].
            string sql = string.Format(@"
SELECT t.*,b.UserName AS PublishUserName,c.ParamValueName AS CategoryName ,d.CategoryName as CategoryKeyName FROM
(
    SELECT a.*,ROW_NUMBER() OVER (ORDER BY {1}) _index FROM O2O_Property_Notice a WHERE  1 =1 {0}
) t
LEFT JOIN System_Users b ON t.PublishUserID = b.UserID
LEFT JOIN System_ParamValue c ON c.ParamTypeID = 800506 AND t.Category = c.ParamValue 
LEFT JOIN O2O_Property_NoticeCategory d ON d.CategoryKey = t.CategoryKey
WHERE t._index BETWEEN {2} AND {3}
ORDER BY t._index
SELECT COUNT(1) FROM O2O_Property_Notice a WHERE 1 = 1 {0}", whereString, CheckOrderBy(query.Pager.OrderBy), query.Pager.Begin, query.Pager.End);
            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, parameter, ds);
            NSList<NoticeEntity> list = new NSList<NoticeEntity>(ds.Tables[0]);
            list.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return list;
        }

        /// <summary>
        /// Accepts only comma-separated column names, each with an optional table prefix, optional
        /// square brackets and an optional ASC/DESC. For example "a.PublishTime DESC" passes, while
        /// null, empty text or anything with other symbols throws ArgumentException.
        /// </summary>
        private static string CheckOrderBy(string orderBy)
        {
            const string term = @"(\[?\w+\]?\.)?\[?\w+\]?(\s+(ASC|DESC))?";
            if (orderBy == null || !Regex.IsMatch(orderBy, @"^\s*" + term + @"(\s*,\s*" + term + @")*\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("Invalid sort expression.", "orderBy");
            }
            return orderBy;
        }

        /// <summary>
        /// Keeps the entries of the comma-separated text that parse as int and joins them with
        /// commas: "4,abc,9" gives "4,9", and a null value gives "".
        /// </summary>
        private static string ToIdList(object ids)
        {
            List<int> list = new List<int>();
            foreach (string item in Convert.ToString(ids).Split(','))
            {
                int value;
                if (int.TryParse(item, out value))
                {
                    list.Add(value);
                }
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// Deletes the relation rows and the content row before the notice row itself. Product link
        /// rows in O2O_Mall_NoticeProducts are not touched here.
        /// </summary>
        public ReturnCode Delete(int id)
        {
            string sql = @"
DELETE FROM O2O_Property_PrecinctNoticeRelation WHERE NoticeID = @NoticeID
DELETE FROM O2O_System_RichText WHERE TypeID = @TypeID AND TargetID = @NoticeID
DELETE FROM O2O_Property_Notice WHERE ID = @NoticeID";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@NoticeID", SqlDbType.Int, 0, id);
            parameter.addParameter("@TypeID", SqlDbType.Int, 4, RichTextType.公告);

            return DataSource.Execute(sql, parameter);
        }
        /// <summary>
        /// Stores a single-item rule value as JSON text, its two strings escaped as JSON strings.
        /// </summary>
        public ReturnCode SetRuleValue(NoticeEntity entity)
        {
            // JsonConvert.ToString turns each value into a JSON literal, so quotes or backslashes
            // in the name cannot break the object. The result is a single object, not the array
            // that Add and Update deserialize.
            string jsonrulevalue = "{\"ID\":" + JsonConvert.ToString(entity.RuleValueID) + ",\"Name\":" + JsonConvert.ToString(entity.RuleValueName) + "}";
            string sql = "UPDATE O2O_Property_Notice SET RuleValue = @RuleValue WHERE ID = @ID";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ID", SqlDbType.Int, 4, entity.ID);
            parameter.addParameter("@RuleValue", SqlDbType.NVarChar, 0, jsonrulevalue);
            return DataSource.Execute(sql, parameter);
        }

        /// <summary>
        /// Target of the RuleValue JSON in Add and Update; Json.NET matches names without regard to
        /// case, and only id is read.
        /// </summary>
        public class NoticeRuleValueEntity
        {
            public int id;
            public string name;
        }
    }
}
