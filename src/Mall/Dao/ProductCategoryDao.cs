/*
 * Reads and writes rows of O2O_Mall_ProductCategory, a self-referencing tree in which each row
 * points to its parent through ParentID and top-level rows carry ParentID 0. Every method builds a
 * SQL string, binds values through a ParameterList and hands both to the inherited DataSource, and
 * NSList maps any rows returned back into ProductCategoryEntity. Delete and ExistsProduct walk the
 * same recursive subtree, so ExistsProduct reports whether the branch Delete would remove still
 * holds a product with IsCanceled = 0.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Entity;

namespace ObteLix.O2O.Mall.Dao {
    public class ProductCategoryDao : NSDAOBase {
        public ProductCategoryDao() {
            this.TableName = "O2O_Mall_ProductCategory";
        }

        /// <summary>
        /// Self-joins the table to pick up the parent's Name as ParentName; for a top-level row the
        /// LEFT JOIN finds no parent and ParentName comes back null. Returns null when no row has
        /// the given ID.
        /// </summary>
        public ProductCategoryEntity GetEntity(int id) {
            string sql = @"
SELECT a.*,b.Name AS ParentName
FROM O2O_Mall_ProductCategory a 
LEFT JOIN O2O_Mall_ProductCategory b ON a.ParentID = b.ID
WHERE a.ID = @ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 4, id);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            NSList<ProductCategoryEntity> list = new NSList<ProductCategoryEntity>(dt);
            return list.FirstOrDefault();
        }

        public ReturnCode Add(ProductCategoryEntity entity) {
            string sql = @"
INSERT INTO O2O_Mall_ProductCategory(ParentID,Name,Remark,PicID,OrderID,CreateUserID,CreateTime,UpdateUserID,UpdateTime)
VALUES (@ParentID,@Name,@Remark,@PicID,@OrderID,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime)
SELECT @@IDENTITY";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentID", SqlDbType.Int, 4, entity.ParentID);
            pl.addParameter("@Name", SqlDbType.NVarChar, 200, entity.Name);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, entity.Remark);
            pl.addParameter("@PicID", SqlDbType.BigInt, 8, entity.PicID);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            pl.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            pl.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(sql, pl, dt);
            if (returnCode.Code == 100 && dt.Rows.Count == 1) {
                entity.ID = dt.Rows[0][0].CNullToInt64();
            }
            return returnCode;
        }

        /// <summary>
        /// Rewrites every editable column of the row matched by ID. CreateUserID and CreateTime are
        /// not in the SET list, so they keep their original values.
        /// </summary>
        public ReturnCode Update(ProductCategoryEntity entity) {
            string sql = @"
UPDATE O2O_Mall_ProductCategory
SET ParentID = @ParentID,
    Name = @Name,
    Remark = @Remark,
    OrderID = @OrderID,
    UpdateUserID = @UpdateUserID,
    UpdateTime = @UpdateTime,
    PicID = @PicID
WHERE ID = @ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParentID", SqlDbType.Int, 4, entity.ParentID);
            pl.addParameter("@Name", SqlDbType.NVarChar, 200, entity.Name);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, entity.Remark);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            pl.addParameter("@ID", SqlDbType.Int, 4, entity.ID);
            pl.addParameter("@PicID", SqlDbType.BigInt, 8, entity.PicID);
            return DataSource.Execute(sql, pl);
        }

        public NSList<ProductCategoryEntity> GetList(CategoryQuery query) {
            string strWhere = string.Empty;
            ParameterList pl = new ParameterList();
            // A keyword takes precedence: when one is given, the ParentID filter is dropped and
            // the search spans every level of the tree. For example, KeyWord "tea" binds '%tea%'
            // and matches any name containing it.
            if (!string.IsNullOrEmpty(query.KeyWord)) {
                strWhere += " AND a.Name LIKE @KeyWord";
                pl.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }
            else {
                // If the bound ParentID reaches SQL as NULL, the first branch matches every row.
                // Otherwise only the direct children of that parent are returned.
                strWhere += " AND (@ParentID IS NULL OR a.ParentID = @ParentID)";
                pl.addParameter("@ParentID", SqlDbType.Int, 4, query.ParentID);
            }
            // HasChildren is worked out per row: 1 when at least one other row names this row as
            // its parent, else 0.
            string sql = @"
SELECT a.*,
       CASE 
           WHEN EXISTS(SELECT 1 FROM O2O_Mall_ProductCategory b WHERE b.ParentID = a.ID) Then 1 
           Else 0
       End
       As HasChildren
FROM O2O_Mall_ProductCategory a WHERE  1 = 1 {0}";
            // The conditions built above go after WHERE 1 = 1, which lets each condition start
            // with AND.
            sql = string.Format(sql, strWhere, query.Pager.OrderBy);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return new NSList<ProductCategoryEntity>(dt);
        }

        /// <summary>
        /// The recursive CTE starts from the given ID and repeatedly adds rows whose ParentID is
        /// already in the set. The whole branch, the category and all its descendants, is then
        /// deleted in one statement. Products pointing at these categories are not touched here.
        /// </summary>
        public ReturnCode Delete(int id) {
            string sql = @"
WITH t AS
(
	SELECT ID FROM O2O_Mall_ProductCategory WHERE ID = @ID
	UNION ALL
	SELECT a.ID FROM O2O_Mall_ProductCategory a JOIN t ON a.ParentID = t.ID
)
DELETE a FROM O2O_Mall_ProductCategory a JOIN t ON a.ID = t.ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 4, id);
            return DataSource.Execute(sql, pl);
        }


        /// <summary>
        /// Starts from rows with ParentID = 0 as Layer 1, and each recursive step adds one level.
        /// The result is a flat list sorted by Layer, then OrderID, so every parent appears before
        /// its children. Rows whose parent chain never reaches a ParentID 0 row are not returned.
        /// </summary>
        public List<ProductCategoryEntity> GetTree() {
            string sql = @"
WITH cte AS 
(
	SELECT 1 AS Layer,ID,ParentID,Name,OrderID 
	FROM dbo.O2O_Mall_ProductCategory  WHERE ParentID = 0
	UNION   ALL
	SELECT cte.Layer+1, b.ID,b.ParentID,b.Name,b.OrderID 
	FROM dbo.O2O_Mall_ProductCategory b INNER JOIN cte ON b.ParentID= cte.ID
)   
SELECT * FROM cte ORDER BY Layer, OrderID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return new NSList<ProductCategoryEntity>(dt);
        }

        /// <summary>
        /// Uses the same subtree walk as Delete. Returns true when the category or any descendant
        /// is referenced by a product with IsCanceled = 0.
        /// </summary>
        public bool ExistsProduct(int id) {
            string sql = @"
WITH t AS
(
	SELECT ID FROM O2O_Mall_ProductCategory WHERE ID = @ID
	UNION ALL
	SELECT a.ID FROM O2O_Mall_ProductCategory a JOIN t ON a.ParentID = t.ID
)
SELECT 1 WHERE EXISTS(SELECT 1 FROM t JOIN O2O_Mall_Product b ON b.ProductCategoryID = t.ID AND b.IsCanceled = 0)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 4, id);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt.Rows.Count > 0;
        }
    }
}
