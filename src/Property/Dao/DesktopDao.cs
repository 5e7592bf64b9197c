/*
 * Stores and reads home-page configuration rows for a precinct in O2O_System_PrecinctDesktop, and
 * keeps a product link table in step with rows of category RuleCategory.商品多选. Add and Update first
 * write the desktop row. Then, if the row's TValue holds a JSON array of {id, name} objects, they
 * run a second batch that writes one O2O_Mall_PrecinctDesktopProducts row per product. GetList
 * returns one page of filtered rows plus the total count in one round trip. DeleteProducts edits
 * TValue as a comma-separated id list and leaves the link table as it is.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Common.Enum;
using ObteLix.O2O.Property.Common.Query;
using ObteLix.O2O.Property.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace ObteLix.O2O.Property.Dao
{
    /// <summary>
    /// Each method builds its own SQL text and ParameterList and runs it through DataSource; no
    /// state is kept between calls beyond TableName.
    /// </summary>
    public class DesktopDao : NSDAOBase
    {
        public DesktopDao()
        {
            TableName = "O2O_System_PrecinctDesktop";
        }

        /// <summary>
        /// Returns the row with this ID, or null when the query yields no row, because
        /// FirstOrDefault on an empty NSList gives null.
        /// </summary>
        public DesktopEntity GetEntity(int id)
        {
            string sql = "SELECT a.* FROM O2O_System_PrecinctDesktop a WHERE ID = @ID";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ID", SqlDbType.Int, 4, id);
            DataTable table = new DataTable();
            DataSource.Query(sql, parameter, table);

            NSList<DesktopEntity> list = new NSList<DesktopEntity>(table);
            return list.FirstOrDefault();
        }


        /// <summary>
        /// Inserts the row, writes the new identity back into entity.ID, and for RuleCategory.商品多选
        /// links each product in the TValue JSON. The return code is the insert's code, or the
        /// product batch's code when that batch runs.
        /// </summary>
        public ReturnCode Add(DesktopEntity entity)
        {
            // The trailing SELECT @@IDENTITY makes the batch return one row holding the new ID,
            // which is why Query with a DataTable is used rather than Execute.
            string sql = @"
INSERT INTO O2O_System_PrecinctDesktop(PrecinctID,Category,IconID,TKey,TValue,CreateUserID,CreateTime,UpdateUserID,UpdateTime,IsHome,OrderID,SectionKey)
VALUES (@PrecinctID,@Category,@IconID,@TKey,@TValue,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime,@IsHome,@OrderID,@SectionKey)
SELECT @@IDENTITY";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@PrecinctID", SqlDbType.Int, 4, entity.PrecinctID);
            parameter.addParameter("@Category", SqlDbType.TinyInt, 1, entity.Category);
            parameter.addParameter("@IconID", SqlDbType.BigInt, 8, entity.IconID);
            parameter.addParameter("@TKey", SqlDbType.NVarChar, 50, entity.TKey);
            parameter.addParameter("@TValue", SqlDbType.NVarChar, 0, entity.TValue);
            parameter.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            parameter.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            parameter.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            parameter.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            parameter.addParameter("@IsHome", SqlDbType.Int, 4, entity.IsHome);
            parameter.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            parameter.addParameter("@SectionKey", SqlDbType.NVarChar, 50, entity.SectionKey);
            DataTable table = new DataTable();
            ReturnCode rc = DataSource.Query(sql, parameter, table);
            // The product step runs only when the insert returned code 100 and exactly one
            // identity row came back; otherwise rc is returned as is and entity.ID is left
            // unchanged.
            if (rc.Code == 100 && table.Rows.Count == 1)
            {
                entity.ID = PublicFuction.CNullToInt64(table.Rows[0][0]);
                //第三个分类时,插入商品
                if (entity.Category == RuleCategory.商品多选 && entity.TValue != "")
                {
                    // The first list is replaced at once by the deserialized one. TValue must be a
                    // JSON array of objects whose id field is an int, e.g. [{"id":5,"name":"x"}];
                    // a JSON null gives a null list and the product step is skipped.
                    List<DeskTopTvalueEntity> desktopvalue = new List<DeskTopTvalueEntity>();
                    desktopvalue = JsonConvert.DeserializeObject<List<DeskTopTvalueEntity>>(entity.TValue);
                    if (desktopvalue != null)
                    {
                        StringBuilder sql_pro = new StringBuilder();
                        // For each product, one guarded statement is appended to a single batch.
                        // The ids come from an int field and entity.ID from the identity, so only
                        // numbers are formatted into the text.
                        for (int k = 0; k < desktopvalue.Count; k++)
                        {
                            // The guard makes a repeated id harmless: for [{"id":5},{"id":5}] the
                            // first statement inserts the link and the second finds it and does
                            // nothing.
                            sql_pro.AppendFormat(" if not exists(select 1 from O2O_Mall_PrecinctDesktopProducts where PrecinctDesktopID={0} and ProductID={1} ) ", entity.ID, desktopvalue[k].id);
                            sql_pro.AppendFormat(" insert into O2O_Mall_PrecinctDesktopProducts (PrecinctDesktopID,ProductID,IsCanceled,CreateDate,ModifyDate,UserID) ");
                            sql_pro.AppendFormat(" select {0},{1},0,GETDATE(),GETDATE(),{2} ", entity.ID, desktopvalue[k].id, entity.CreateUserID);
                        }
                        // This overwrites the insert's return code, so a caller sees the product
                        // batch's result; the desktop row stays inserted even if this batch fails.
                        rc = DataSource.Execute(sql_pro.ToString(), null);
                    }
                }

            }
            return rc;
        }


        /// <summary>
        /// 引用其他项目的首页配置项
        /// </summary>
        public ReturnCode Import(int toPrecinctid, int fromPrecinctid)
        {
            // Copies every row of fromPrecinctid into toPrecinctid, keeping category, icon, key,
            // value, order and the original create/update users and times. Nothing is removed from
            // the target first, so calling it twice gives the rows twice. Product link rows are
            // not copied, so copied RuleCategory.商品多选 rows have none.
            string sql = @"
        INSERT INTO O2O_System_PrecinctDesktop  
        (PrecinctID,Category,IconID,TKey,TValue,CreateUserID,CreateTime,UpdateUserID,UpdateTime,IsHome,OrderID,SectionKey)
        select @toPrecinctid,Category,IconID,TKey,TValue,CreateUserID,CreateTime,UpdateUserID,UpdateTime,IsHome,OrderID,SectionKey
        from O2O_System_PrecinctDesktop where PrecinctID = @fromPrecinctid";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@toPrecinctid", SqlDbType.Int, 4, toPrecinctid);
            parameter.addParameter("@fromPrecinctid", SqlDbType.Int, 4, fromPrecinctid);
            DataTable table = new DataTable();
            return DataSource.Query(sql, parameter, table);
        }


        /// <summary>
        /// Rewrites the editable columns of the row with entity.ID; PrecinctID, Category, IconID
        /// and the create fields are not changed. entity.Category is still read to decide whether
        /// the product links are rebuilt, so the caller must set it to the row's category.
        /// </summary>
        public ReturnCode Update(DesktopEntity entity)
        {
            string sql = @"
UPDATE O2O_System_PrecinctDesktop 
SET TKey = @TKey,
    TValue = @TValue,    
    UpdateUserID = @UpdateUserID,
    UpdateTime = @UpdateTime,
    IsHome = @IsHome,
    OrderID = @OrderID,
    SectionKey = @SectionKey
WHERE ID = @ID";
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@TKey", SqlDbType.NVarChar, 50, entity.TKey);
            parameter.addParameter("@TValue", SqlDbType.NVarChar, 0, entity.TValue);
            parameter.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            parameter.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            parameter.addParameter("@IsHome", SqlDbType.Int, 4, entity.IsHome);
            parameter.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            parameter.addParameter("@SectionKey", SqlDbType.NVarChar, 50, entity.SectionKey);
            parameter.addParameter("@ID", SqlDbType.Int, 4, entity.ID);

            ReturnCode rc = DataSource.Execute(sql, parameter);
            // Unlike Add, there is no row-count check here: the rebuild runs whenever the update
            // returned code 100, even if no row matched the ID.
            if (rc.Code == 100 && entity.Category == RuleCategory.商品多选 && entity.TValue != "")
            {
                List<DeskTopTvalueEntity> desktopvalue = new List<DeskTopTvalueEntity>();
                desktopvalue = JsonConvert.DeserializeObject<List<DeskTopTvalueEntity>>(entity.TValue);
                if (desktopvalue != null)
                {
                    StringBuilder sql_pro = new StringBuilder();
                    // The delete leads the batch, so the links are replaced rather than merged.
                    // For example, TValue "[]" deserializes to an empty list and leaves only the
                    // delete, which clears every link of the row.
                    sql_pro.AppendFormat(" delete from O2O_Mall_PrecinctDesktopProducts where PrecinctDesktopID={0}", entity.ID);
                    for (int k = 0; k < desktopvalue.Count; k++)
                    {
                        sql_pro.AppendFormat(" insert into O2O_Mall_PrecinctDesktopProducts (PrecinctDesktopID,ProductID,IsCanceled,CreateDate,ModifyDate,UserID) ");
                        // UserID is taken from entity.CreateUserID, not UpdateUserID, so the
                        // caller must fill CreateUserID on updates as well.
                        sql_pro.AppendFormat(" select {0},{1},0,GETDATE(),GETDATE(),{2} ", entity.ID, desktopvalue[k].id, entity.CreateUserID);
                    }
                    rc = DataSource.Execute(sql_pro.ToString(), null);
                }
            }
            return rc;
        }

        /// <summary>
        /// Builds the WHERE clause from the query's optional filters. Each active filter adds an
        /// AND term and its parameter: empty KeyWord or SectionKey, PrecinctID 0, a null IsHome and
        /// RuleCategory.None add nothing.
        /// </summary>
        public NSList<DesktopEntity> GetList(DesktopQuery query)
        {
            string whereString = string.Empty;
            ParameterList parameter = new ParameterList();

            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                whereString += " AND a.Name LIKE @KeyWord";
                // KeyWord is wrapped in % on both sides, so "lob" matches any Name that contains
                // it.
                parameter.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }
            if (query.PrecinctID != 0)
            {
                whereString += " AND a.PrecinctID = @PrecinctID";
                parameter.addParameter("@PrecinctID", SqlDbType.Int, 4, query.PrecinctID);
            }
            if (query.IsHome.HasValue)
            {
                whereString += " AND a.IsHome = @IsHome";
                parameter.addParameter("@IsHome", SqlDbType.Int, 4, query.IsHome);
            }
            if (query.RuleCategory != RuleCategory.None)
            {
                whereString += " AND a.Category = @Category";
                parameter.addParameter("@Category", SqlDbType.Int, 4, query.RuleCategory);
            }
            if (!string.IsNullOrEmpty(query.SectionKey))
            {
                whereString += " AND a.SectionKey = @SectionKey";
                parameter.addParameter("@SectionKey", SqlDbType.NVarChar, 50, query.SectionKey);
            }
            // {0} is the WHERE text, {1}/{2} the inclusive row range and {3} the sort. ROW_NUMBER
            // numbers the filtered rows, and the outer query keeps one page. With Begin 11 and End
            // 20 it returns rows 11 to 20 in sort order. The second SELECT reuses {0}, so its
            // count covers every matching row, not just the page.
            string sql = @"
SELECT t.*,b.UserName AS CreateUserName ,(select SectionName from O2O_System_PrecinctDesktopCategory where O2O_System_PrecinctDesktopCategory.SectionKey = t.SectionKey) as SectionName FROM
( 
    SELECT a.*,ROW_NUMBER() OVER (ORDER BY {3}) _index FROM O2O_System_PrecinctDesktop a WHERE  1 = 1 {0} 
) t
LEFT JOIN System_Users b ON t.CreateUserID = b.UserID
WHERE t._index BETWEEN {1} AND {2}
ORDER BY t._index
SELECT COUNT(1) FROM O2O_System_PrecinctDesktop a WHERE 1 = 1 {0}";
            // Begin and End are formatted in as numbers. Only the sort text can carry words, which
            // is why it passes through CheckOrderBy first.
            sql = string.Format(sql, whereString, query.Pager.Begin, query.Pager.End, CheckOrderBy(query.Pager.OrderBy));
            DataSet ds = new DataSet();
            // Both SELECTs run in one batch sharing the same parameters, so Tables[0] is the page
            // and Tables[1] holds the single total-count row.
            DataSource.QueryDataSet(sql, parameter, ds);
            NSList<DesktopEntity> list = new NSList<DesktopEntity>(ds.Tables[0]);
            list.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return list;
        }         

        /// <summary>
        /// Accepts a comma list of sort terms, each an optional table prefix, a column name (either
        /// may be in square brackets) and an optional ASC/DESC in any case. For example "a.OrderID
        /// DESC, [ID]" passes, while "OrderID; x" or "ID + 1" throws. Null and empty text also
        /// throw, so callers must always give a sort.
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
        /// 删除商品
        /// </summary>
        /// <param name="ids"></param>
        public ReturnCode DeleteProducts(string ids, string PrecinctDesktopID)
        {
            // Starts at code 100, so when nothing is removed the method reports code 100 without
            // touching the database.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            string sql = "";

            // ids is a comma-separated list of product ids, and each id is removed from TValue by
            // its own UPDATE.
            string[] productIds = ids.Split(',');
            if (productIds.Length > 0 && PrecinctDesktopID.Length > 0)
            {
                // The loop stops at the first empty entry: "5,,7" removes only 5, and "" splits to
                // one empty entry and removes nothing.
                for (int i = 0; i < productIds.Length && productIds[i] != ""; i++)
                {
                    // The list is padded with commas so only the whole id goes; the padding is then cut off.
                    sql = @"
            UPDATE O2O_System_PrecinctDesktop 
            SET 
                TValue = SUBSTRING(replace(','+TValue+',',','+@TValue+',',','), 2, ABS(LEN(replace(','+TValue+',',','+@TValue+',',','))-2))    
            WHERE ID = @ID";
                    ParameterList parameter = new ParameterList();
                    parameter.addParameter("@TValue", SqlDbType.NVarChar, 0, productIds[i]);
                    parameter.addParameter("@ID", SqlDbType.Int, 4, PrecinctDesktopID);
                    // Each pass overwrites rc, so the result reflects the last UPDATE only.
                    rc = DataSource.Execute(sql, parameter);
                }
            }
            return rc;
        }

        /// <summary>
        /// Target of the TValue JSON in Add and Update; Json.NET matches property names without
        /// regard to case, so "ID" also fills id. Only id is read by this code.
        /// </summary>
        public class DeskTopTvalueEntity
        {
            public int id;
            public string name;
        }
    }
}
