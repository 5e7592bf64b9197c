/*
 * Data access for O2O_Mall_Product rows and the two O2O_System_RichText rows tied to each product.
 * One row has TypeID RichTextType.商品 and holds Content; the other has RichTextType.商品规格 and holds
 * Specifications. GetEntity reads both back as subqueries, Add inserts the product and both text
 * rows in one batch, and Update rewrites the product and then updates or inserts each text row.
 * GetList assembles a filtered, paged listing with precinct-specific hot and discount flags and
 * returns the page with a total count. Caller strings placed directly into SQL text first pass
 * through SafeIdList or SafeOrderBy, which strip them down to numbers or a limited character set.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Common.Enum;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Common.Enum;

namespace ObteLix.O2O.Mall.Dao {
    public class ProductDao : NSDAOBase {
        public ProductDao() {
            this.TableName = "O2O_Mall_Product";
        }

        /// <summary>
        /// The shop is joined with an inner JOIN, so a product whose ShopID has no O2O_Mall_Shop
        /// row returns null, just as an unknown ID does. A missing rich-text row gives null content
        /// or Specifications.
        /// </summary>
        public ProductEntity GetEntity(int id) {
            string sql = @"
SELECT a.*
,(select Content from O2O_System_RichText b1 where b1.TargetID = a.ID AND b1.TypeID = @TypeID1) as content
,(select Content from O2O_System_RichText b2 where b2.TargetID = a.ID AND b2.TypeID = @TypeID2) as Specifications
,c.ShopName 
FROM O2O_Mall_Product a
JOIN O2O_Mall_Shop c ON a.ShopID = c.ID
WHERE a.ID = @ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.Int, 4, id);
            pl.addParameter("@TypeID1", SqlDbType.Int, 1, RichTextType.商品);
            pl.addParameter("@TypeID2", SqlDbType.Int, 1, RichTextType.商品规格);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            NSList<ProductEntity> list = new NSList<ProductEntity>(dt);
            return list.FirstOrDefault();
        }

        public ReturnCode Add(ProductEntity entity) {
            string sql = @"
INSERT INTO O2O_Mall_Product(ShopID,ShopCustomCagtegoryID,ProductCategoryID,StandardID,ProductCode,Name,Abstract,PicID,Price,VipPrice,Stock,OrderID,DealCount,IsShelves,CommentCount,Unit,IsCanceled,CreateUserID,CreateTime,UpdateUserID,UpdateTime,OriginalPrice,BuyLimit,Type,Company,PointPrice)
VALUES (@ShopID,@ShopCustomCagtegoryID,@ProductCategoryID,@StandardID,@ProductCode,@Name,@Abstract,@PicID,@Price,@VipPrice,@Stock,@OrderID,@DealCount,@IsShelves,@CommentCount,@Unit,@IsCanceled,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime,@OriginalPrice,@BuyLimit,@Type,@Company,@PointPrice)

DECLARE @ProductID INT = @@IDENTITY

INSERT INTO O2O_System_RichText(TypeID,TargetID,Content)
VALUES (@TypeID1,@ProductID,@Content)

INSERT INTO O2O_System_RichText(TypeID,TargetID,Content)
VALUES (@TypeID2,@ProductID,@Specifications)

SELECT @ProductID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ShopID", SqlDbType.Int, 4, entity.ShopID);
            pl.addParameter("@ShopCustomCagtegoryID", SqlDbType.Int, 4, entity.ShopCustomCagtegoryID);
            pl.addParameter("@ProductCategoryID", SqlDbType.Int, 4, entity.ProductCategoryID);
            pl.addParameter("@StandardID", SqlDbType.Int, 4, entity.StandardID);
            pl.addParameter("@ProductCode", SqlDbType.NVarChar, 20, entity.ProductCode);
            pl.addParameter("@Name", SqlDbType.NVarChar, 200, entity.Name);
            pl.addParameter("@Abstract", SqlDbType.NVarChar, 200, entity.Abstract);
            pl.addParameter("@PicID", SqlDbType.BigInt, 8, entity.PicID);
            pl.addParameter("@Price", SqlDbType.Decimal, 9, entity.Price);
            pl.addParameter("@VipPrice", SqlDbType.Decimal, 9, entity.VipPrice);
            pl.addParameter("@Stock", SqlDbType.Int, 4, entity.Stock);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            pl.addParameter("@DealCount", SqlDbType.Int, 4, entity.DealCount);
            pl.addParameter("@IsShelves", SqlDbType.TinyInt, 1, entity.IsShelves);
            pl.addParameter("@CommentCount", SqlDbType.Int, 4, entity.CommentCount);
            pl.addParameter("@Unit", SqlDbType.NVarChar, 10, entity.Unit);
            pl.addParameter("@IsCanceled", SqlDbType.TinyInt, 1, entity.IsCanceled);
            pl.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            pl.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            pl.addParameter("@OriginalPrice", SqlDbType.Decimal, 9, entity.OriginalPrice);
            pl.addParameter("@BuyLimit", SqlDbType.Int, 4, entity.BuyLimit);
            pl.addParameter("@Type", SqlDbType.Int, 4, entity.Type);
            pl.addParameter("@Company", SqlDbType.NVarChar, 1024, entity.Company);
            pl.addParameter("@PointPrice", SqlDbType.Int, 0, entity.PointPrice);
            pl.addParameter("@Content", SqlDbType.NVarChar, 0, entity.Content);
            pl.addParameter("@TypeID1", SqlDbType.Int, 4, RichTextType.商品);
            pl.addParameter("@Specifications", SqlDbType.NVarChar, 0, entity.Specifications);
            pl.addParameter("@TypeID2", SqlDbType.Int, 4, RichTextType.商品规格);
            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(sql, pl, dt);
            if (returnCode.Code == 100 && dt.Rows.Count == 1) {
                entity.ID = dt.Rows[0][0].CNullToInt64();
            }
            return returnCode;
        }

        /// <summary>
        /// Leaves ShopID, PicID, IsShelves, CommentCount, IsCanceled, CreateUserID and CreateTime
        /// unchanged, since the IsShelves line in the SQL is commented out; shelf status changes
        /// through ChangeStatus. Each rich-text row is updated when it exists and inserted
        /// otherwise, so a product that lacks either row gets one here.
        /// </summary>
        public ReturnCode Update(ProductEntity entity) {
            string sql = @"
UPDATE O2O_Mall_Product
SET ShopCustomCagtegoryID = @ShopCustomCagtegoryID,
    ProductCategoryID = @ProductCategoryID,
    ProductCode = @ProductCode,
    StandardID = @StandardID,
    Name = @Name,
    Abstract = @Abstract,
    Price = @Price,
    VipPrice = @VipPrice,
    Stock = @Stock,
    BuyLimit = @BuyLimit,
    OrderID = @OrderID,
    DealCount = @DealCount,
    --IsShelves = @IsShelves,
    Unit = @Unit,
    UpdateUserID = @UpdateUserID,
    UpdateTime = @UpdateTime,
    OriginalPrice = @OriginalPrice,
    Type = @Type,
    Company = @Company,
    PointPrice = @PointPrice
WHERE ID = @ID

IF EXISTS(SELECT 1 FROM O2O_System_RichText WHERE TypeID = @TypeID1 AND TargetID = @ID)
    UPDATE O2O_System_RichText SET Content = @Content WHERE TypeID = @TypeID1 AND TargetID = @ID
ELSE
    INSERT INTO O2O_System_RichText(TypeID,TargetID,Content)VALUES (@TypeID1,@ID,@Content)

IF EXISTS(SELECT 1 FROM O2O_System_RichText WHERE TypeID = @TypeID2 AND TargetID = @ID)
    UPDATE O2O_System_RichText SET Content = @Specifications WHERE TypeID = @TypeID2 AND TargetID = @ID
ELSE
    INSERT INTO O2O_System_RichText(TypeID,TargetID,Content)VALUES (@TypeID2,@ID,@Specifications)

";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ShopCustomCagtegoryID", SqlDbType.Int, 4, entity.ShopCustomCagtegoryID);
            pl.addParameter("@ProductCategoryID", SqlDbType.Int, 4, entity.ProductCategoryID);
            pl.addParameter("@StandardID", SqlDbType.Int, 4, entity.StandardID);
            pl.addParameter("@Name", SqlDbType.NVarChar, 200, entity.Name);
            pl.addParameter("@Abstract", SqlDbType.NVarChar, 200, entity.Abstract);
            pl.addParameter("@Price", SqlDbType.Decimal, 9, entity.Price);
            pl.addParameter("@VipPrice", SqlDbType.Decimal, 9, entity.VipPrice);
            pl.addParameter("@Stock", SqlDbType.Int, 4, entity.Stock);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            pl.addParameter("@DealCount", SqlDbType.Int, 4, entity.DealCount);
            pl.addParameter("@Unit", SqlDbType.NVarChar, 10, entity.Unit);
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            pl.addParameter("@OriginalPrice", SqlDbType.Decimal, 9, entity.OriginalPrice);
            pl.addParameter("@BuyLimit", SqlDbType.Int, 4, entity.BuyLimit);
            pl.addParameter("@Type", SqlDbType.Int, 4, entity.Type);
            pl.addParameter("@ID", SqlDbType.Int, 4, entity.ID);
            pl.addParameter("@Company", SqlDbType.NVarChar, 1024, entity.Company);
            pl.addParameter("@PointPrice", SqlDbType.Int, 0, entity.PointPrice);
            pl.addParameter("@ProductCode", SqlDbType.NVarChar, 20, entity.ProductCode);
            pl.addParameter("@Content", SqlDbType.NVarChar, 0, entity.Content);
            pl.addParameter("@TypeID1", SqlDbType.Int, 4, RichTextType.商品);
            pl.addParameter("@Specifications", SqlDbType.NVarChar, 0, entity.Specifications);
            pl.addParameter("@TypeID2", SqlDbType.Int, 4, RichTextType.商品规格);
            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// Each optional filter is appended as an " AND ..." fragment, and its parameter is bound
        /// only when the filter is set. Zero IDs, null flags and an empty keyword add no condition.
        /// </summary>
        public NSList<ProductEntity> GetList(ProductQuery query) {
            string strWhere = string.Empty;
            ParameterList pl = new ParameterList();
            // When IsCanceled is null, cancelled and active products are both listed.
            if(query.IsCanceled.HasValue) {
                strWhere += " AND a.IsCanceled = @IsCanceled";
                pl.addParameter("@IsCanceled", SqlDbType.Bit, 0, query.IsCanceled.Value);
            }
            if(query.ShopID != 0) {
                strWhere += " AND a.ShopID = @ShopID";
                pl.addParameter("@ShopID", SqlDbType.Int, 4, query.ShopID);
            }
            if(!string.IsNullOrEmpty(query.KeyWord)) {
                strWhere += " AND a.Name LIKE @KeyWord";
                pl.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }
            if(query.ProductCategoryID != 0) {
                strWhere += " AND a.ProductCategoryID = @ProductCategoryID";
                pl.addParameter("@ProductCategoryID", SqlDbType.Int, 4, query.ProductCategoryID);
            }
            if(query.ShopCustomCagtegoryID != 0) {
                strWhere += " AND a.ShopCustomCagtegoryID = @ShopCustomCagtegoryID";
                pl.addParameter("@ShopCustomCagtegoryID", SqlDbType.Int, 4, query.ShopCustomCagtegoryID);
            }
            // Always bound: a null IsShelves makes the first branch true, so every shelf status
            // passes.
            strWhere += " AND (@IsShelves IS NULL OR a.IsShelves = @IsShelves)";
            pl.addParameter("@IsShelves", SqlDbType.Int, 4, query.IsShelves);

            if(query.IsHot.HasValue) {
                // ISNULL treats a product with no relation row for the precinct as IsHot 0, so
                // IsHot = 0 also selects those products.
                strWhere += " AND ISNULL(b.IsHot,0) = @IsHot";
                pl.addParameter("@IsHot", SqlDbType.Int, 4, query.IsHot.Value);
            }
            if(query.IsDiscount.HasValue) {
                // Produces "c.ID IS NOT NULL" for true, keeping only products with a discount row
                // in the precinct. For false it produces "c.ID IS  NULL", keeping only products
                // without one.
                strWhere += " AND c.ID IS " + (query.IsDiscount.Value ? "NOT" : "") + " NULL";
            }
                // Bound before the check because both LEFT JOINs in both SELECTs use @PrecinctID.
                // With PrecinctID 0, those joins match only relation and discount rows whose
                // PrecinctID is 0, and the EXISTS filter below is skipped.
                pl.addParameter("@PrecinctID", SqlDbType.Int, 4, query.PrecinctID);
            // A non-zero precinct keeps only products of shops linked to it by a relation row with
            // CheckStatus = 1.
            if(query.PrecinctID != 0) {
                strWhere += " AND EXISTS( SELECT 1 FROM O2O_Mall_ShopPrecinctRealation b WHERE a.ShopID = b.ShopID AND b.PrecinctID = @PrecinctID AND b.CheckStatus = 1)";
            }


            //  移除已经被推荐到选中大屏
            if (query.PrecinctDesktopID != 0)
            {
                strWhere += " AND a.ID not in ( select ProductID from O2O_Mall_PrecinctDesktopProducts where PrecinctDesktopID = " + query.PrecinctDesktopID + ")";
            }
            // Non-admin callers see only their own shops. Role.ShopIDs is cleaned by SafeIdList,
            // so "3, 7,x" becomes "3,7".
            if(!query.Role.IsAdmin) {
                strWhere += " AND a.ShopID IN(" + SafeIdList(query.Role.ShopIDs) + ")";
            }



            // Both the page query and the count query keep only shops whose IsSubmitCheck equals
            // ShopSubmitCheck.已审核.
            pl.addParameter("@IsSubmitCheck", SqlDbType.Int, 4, ShopSubmitCheck.已审核);
            // Two result sets come back. The first numbers the filtered rows with ROW_NUMBER over
            // the order column and keeps _index between Begin and End inclusive; for example,
            // Begin 11 and End 20 return rows 11 to 20. The second counts with the same joins and
            // WHERE clause, so the total matches the filter rather than the page.
            string sql = @"
SELECT t.*,c.Name AS ProductCategoryName,d.Name AS ShopCustomCagtegoryName FROM
(
    SELECT a.*,d.ShopName,
           ROW_NUMBER() OVER (ORDER BY a.{1}) _index,
           ISNULL(b.IsHot, 0) AS IsHot,
           (CASE WHEN c.ID IS NULL THEN 0 ELSE 1 END) AS IsDiscount
    FROM O2O_Mall_Product a 
         LEFT JOIN O2O_Mall_PrecinctProductRelation b ON a.ID = b.ProductID AND b.PrecinctID = @PrecinctID
         LEFT JOIN O2O_Mall_DiscountProduct c ON a.ID = c.ProductID AND c.PrecinctID = @PrecinctID
         JOIN O2O_Mall_Shop d ON a.ShopID = d.ID 
    WHERE d.IsSubmitCheck = @IsSubmitCheck {0}
) t
LEFT JOIN O2O_Mall_ProductCategory c ON t.ProductCategoryID = c.ID
LEFT JOIN O2O_Mall_ShopCustomCagtegory d ON t.ShopCustomCagtegoryID = d.ID
WHERE t._index BETWEEN {2} AND {3}           
ORDER BY {1}

SELECT COUNT(1) 
FROM O2O_Mall_Product a
     LEFT JOIN O2O_Mall_PrecinctProductRelation b ON a.ID = b.ProductID AND b.PrecinctID = @PrecinctID
     LEFT JOIN O2O_Mall_DiscountProduct c ON a.ID = c.ProductID AND c.PrecinctID = @PrecinctID
     JOIN O2O_Mall_Shop d ON a.ShopID = d.ID 
WHERE d.IsSubmitCheck = @IsSubmitCheck {0}";
            // {0} takes the filter fragments and {1} the cleaned order column, used after "a."
            // inside ROW_NUMBER and bare in the outer ORDER BY. {2} and {3} take the pager bounds.
            sql = string.Format(sql, strWhere, SafeOrderBy(query.Pager.OrderBy), query.Pager.Begin, query.Pager.End);
            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pl, ds);
            // Tables[0] is the page and Tables[1] holds the single count cell, copied into
            // RecodeCount.
            return new NSList<ProductEntity>(ds.Tables[0]) {
                RecodeCount = ds.Tables[1].Rows[0][0].CNullToInt()
            };
        }

        /// <summary>
        /// Marks the product cancelled instead of deleting the row and stamps UpdateTime with the
        /// server clock. GetList can then filter these rows out through IsCanceled.
        /// </summary>
        public ReturnCode Cancel(int id, long opUserID) {
            string sql = @"
UPDATE O2O_Mall_Product 
SET IsCanceled = 1,
    UpdateUserID = @UpdateUserID,
    UpdateTime = GETDATE() 
WHERE ID = @ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, opUserID);
            pl.addParameter("@ID", SqlDbType.Int, 4, id);
            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// ids is a comma-separated list; parts that do not parse as numbers are dropped by
        /// SafeIdList. Every matched product gets the same IsShelves value.
        /// </summary>
        public ReturnCode ChangeStatus(string ids, int status, long opUserID) {
            string sql = @"
UPDATE O2O_Mall_Product 
SET IsShelves = @IsShelves,
    UpdateUserID = @UpdateUserID,
    UpdateTime = GETDATE() 
WHERE ID IN (" + SafeIdList(ids) + ")";
            ParameterList pl = new ParameterList();
            pl.addParameter("@IsShelves", SqlDbType.Int, 4, status);
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, opUserID);
            return DataSource.Execute(sql, pl);
        }

        /// <summary>
        /// True when any order detail row with IsCanceled = 0 references the product.
        /// </summary>
        public bool ExistsOrder(int productid) {
            string sql = @"SELECT 1 WHERE EXISTS(SELECT 1 FROM dbo.O2O_Mall_OrderDetail WHERE IsCanceled = 0 AND ProductID = @ProductID)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProductID", SqlDbType.Int, 4, productid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise the string is split on commas, each
        /// part is trimmed, and only parts that parse as long are kept, rewritten in canonical
        /// form. For example, "12, 005,abc" becomes "12,5".
        /// </summary>
        private static string SafeIdList(string ids) {
            if (string.IsNullOrEmpty(ids)) {
                return ids;
            }
            List<string> safeIds = new List<string>();
            foreach (string part in ids.Split(',')) {
                long value;
                if (long.TryParse(part.Trim(), out value)) {
                    safeIds.Add(value.ToString());
                }
            }
            return string.Join(",", safeIds);
        }

        /// <summary>
        /// Keeps only letters, digits, underscore, space, comma, dot and square brackets, and drops
        /// every other character. For example, "Price DESC;--" becomes "Price DESC". Null or empty
        /// input is returned unchanged.
        /// </summary>
        private static string SafeOrderBy(string orderBy) {
            if (string.IsNullOrEmpty(orderBy)) {
                return orderBy;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char c in orderBy) {
                if (char.IsLetterOrDigit(c) || c == '_' || c == ' ' || c == ',' || c == '.' || c == '[' || c == ']') {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
