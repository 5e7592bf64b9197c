/*
 * Reads and writes shop categories in a single table that forms a tree through ParentID, where
 * GetTree treats rows with ParentID 0 as roots. Single rows, filtered flat lists and the whole
 * tree are read into DataTables and wrapped as NSList entities, and Add writes the new identity
 * back onto the entity it was given. Delete and ExistsShop both walk a recursive CTE from one ID
 * down through all of its descendants, so both cover the same subtree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Entity;

namespace ObteLix.O2O.Mall.Dao
{
    public class ShopCategoryDao : NSDAOBase
    {
        public ShopCategoryDao()
        {
            // TableName is handed to the NSDAOBase base class, while the queries below name the
            // table directly.
            TableName = "O2O_Mall_ShopCategory";
        }

        #region 获取实体属性

        /// <summary>
        /// 获取分类类型
        /// </summary>
        /// <returns></returns>
        public ShopCategoryEntity GetEntity(int id)
        {
            // The self LEFT JOIN supplies the parent's TypeName as ParentName; a row whose
            // ParentID matches no row still comes back, with ParentName null.
            string sql = @"
SELECT a.*,b.TypeName AS ParentName
FROM O2O_Mall_ShopCategory a 
LEFT JOIN O2O_Mall_ShopCategory b ON a.ParentID = b.ID
WHERE a.ID = @ID";
            var pars = new ParameterList();
            pars.addParameter("@ID", SqlDbType.Int, 4, id);

            var dt = new DataTable();
            DataSource.Query(sql, pars, dt);
            var list = new NSList<ShopCategoryEntity>(dt);
            // Returns null when no row has this ID.
            return list.FirstOrDefault();
        }

        #endregion

        #region 增删改
        public ReturnCode Add(ShopCategoryEntity entity)
        {
            // SELECT @@IDENTITY runs in the same batch, so the statement returns the new row's ID
            // as a single one-column row.
            string sql = @"
INSERT INTO O2O_Mall_ShopCategory(ParentID,TypeName,PicID,OrderID,CreateUserID,CreateTime,UpdateUserID,UpdateTime)
VALUES (@ParentID,@TypeName,@PicID,@OrderID,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime)
SELECT @@IDENTITY";

            var pars = new ParameterList();
            pars.addParameter("@ParentID", SqlDbType.Int, 4, entity.ParentID);
            pars.addParameter("@TypeName", SqlDbType.NVarChar, 200, entity.TypeName);
            pars.addParameter("@PicID", SqlDbType.BigInt, 8, entity.PicID);
            pars.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);

            pars.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            pars.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            pars.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pars.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);

            var dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, pars, dt);
            // The ID is copied only when the code is 100 and exactly one row came back; otherwise
            // entity.ID is left unchanged, and rc is returned either way.
            if (rc.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = dt.Rows[0][0].CNullToInt64();
            }
            return rc;
        }

        public ReturnCode Update(ShopCategoryEntity entity)
        {
            // Every column is overwritten, including CreateUserID and CreateTime, so the entity
            // must carry the original creation values or they are replaced.
            string sql = @"
UPDATE O2O_Mall_ShopCategory
SET     ParentID = @ParentID,
       TypeName = @TypeName,
       PicID = @PicID,
       OrderID = @OrderID,
       CreateUserID = @CreateUserID,
       CreateTime = @CreateTime,
       UpdateUserID = @UpdateUserID,
       UpdateTime = @UpdateTime
WHERE ID = @ID";

            var pars = new ParameterList();
            pars.addParameter("@ParentID", SqlDbType.Int, 4, entity.ParentID);
            pars.addParameter("@TypeName", SqlDbType.NVarChar, 200, entity.TypeName);
            pars.addParameter("@PicID", SqlDbType.BigInt, 8, entity.PicID);
            pars.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);

            pars.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            pars.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            pars.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pars.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);

            pars.addParameter("@ID", SqlDbType.Int, 4, entity.ID);

            return DataSource.Execute(sql, pars);

        }
        #endregion

        public NSList<ShopCategoryEntity> GetList(CategoryQuery query)
        {
            string strWhere = string.Empty;
            var pars = new ParameterList();
            // Keyword search and the parent filter exclude each other: a keyword such as "tea"
            // becomes '%tea%' and is matched at every level of the tree, whatever ParentID holds.
            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                strWhere += " AND a.TypeName LIKE @KeyWord";
                pars.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }
            else
            {
                // If @ParentID arrives as NULL, the first condition matches every row; otherwise
                // only direct children of that parent are returned.
                strWhere += " AND (@ParentID IS NULL OR a.ParentID = @ParentID)";
                pars.addParameter("@ParentID", SqlDbType.Int, 4, query.ParentID);
            }
            // HasChildren is 1 when any row names this one as its parent, else 0.
            string sql = @"
SELECT a.*,
       CASE 
           WHEN EXISTS(SELECT 1 FROM O2O_Mall_ShopCategory b WHERE b.ParentID = a.ID) Then 1 
           Else 0
       End
       As HasChildren
FROM O2O_Mall_ShopCategory a WHERE  1 = 1 {0}";
            sql = string.Format(sql, strWhere, query.Pager.OrderBy);

            DataTable dt = new DataTable();
            DataSource.Query(sql, pars, dt);
            return new NSList<ShopCategoryEntity>(dt);
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            // The anchor selects @ID and the recursive part keeps adding the children of rows
            // already found. Deleting 5, with child 8 and grandchild 12, removes 5, 8 and 12 in
            // one statement. An unknown ID deletes nothing.
            string sql = @"
WITH t AS
(
	SELECT ID FROM O2O_Mall_ShopCategory WHERE ID = @ID
	UNION ALL
	SELECT a.ID FROM O2O_Mall_ShopCategory a JOIN t ON a.ParentID = t.ID
)
DELETE a FROM O2O_Mall_ShopCategory a JOIN t ON a.ID = t.ID";
            var pars = new ParameterList();
            pars.addParameter("@ID", SqlDbType.Int, 4, id);
            return DataSource.Execute(sql, pars);
        }

        /// <summary>
        /// 获取目录树
        /// </summary>
        /// <returns></returns>
        public List<ShopCategoryEntity> GetTree()
        {
            // Layer is 1 for roots and grows by one per level, and rows are sorted by Layer then
            // OrderID, so every parent precedes its children. Rows not reachable from a ParentID 0
            // root are left out.
            string sql = @"
WITH cte AS 
(
	SELECT 1 AS Layer,ID,ParentID,TypeName,OrderID 
	FROM dbo.O2O_Mall_ShopCategory  WHERE ParentID = 0
	UNION   ALL
	SELECT cte.Layer+1, b.ID,b.ParentID,b.TypeName,b.OrderID 
	FROM dbo.O2O_Mall_ShopCategory b INNER JOIN cte ON b.ParentID= cte.ID
)   
SELECT * FROM cte ORDER BY Layer, OrderID";
            var dt = new DataTable();
            // The query takes no parameters, so null is passed for the list.
            DataSource.Query(sql, null, dt);
            return new NSList<ShopCategoryEntity>(dt);
        }


        #region 是否存在商家
        /// <summary>
        /// 是否存在商家
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ExistsShop(int id)
        {
            // This is the same descendant walk as Delete. The result is true when any shop with
            // IsCanceled 0 belongs to this category or to any category below it.
            string sql = @"
WITH t AS
(
	SELECT ID FROM O2O_Mall_ShopCategory WHERE ID = @ID
	UNION ALL
	SELECT a.ID FROM O2O_Mall_ShopCategory a JOIN t ON a.ParentID = t.ID
)
SELECT 1 WHERE EXISTS(SELECT 1 FROM t JOIN O2O_Mall_Shop b ON b.ShopCategoryID = t.ID AND b.IsCanceled = 0)";
            var pars = new ParameterList();
            pars.addParameter("@ID", SqlDbType.Int, 4, id);
            var dt = new DataTable();
            DataSource.Query(sql, pars, dt);
            // SELECT 1 WHERE EXISTS yields either one row or none.
            return dt.Rows.Count > 0;
        }
        #endregion
    }
}
