/*
 * Builds named SQL parameter lists from request objects, runs stored procedures or inline SQL
 * through DataSource, and hands back the result table for the mall's shops, products, comments,
 * shopping cart, orders, activities and delivery options. Nearly every method follows one path:
 * fill a ParameterList, run the call into a freshly created DataTable, treat a ReturnCode below
 * zero as failure, and throw an Exception whose message is the first cell of the first returned
 * row, or empty when no row came back. Paged list methods also pass the non-negative ReturnCode
 * back through their total out parameter. OrderCharge instead returns the raw code and throws
 * nothing, and Dao8065 reads a DataSet rather than a single table. Apart from the logger field
 * behind AddLog the class keeps no state between calls, and Dao8083 is the one method that calls
 * another member, using the order number it generated to look up the shop phone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObteLix.O2O.Common;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Log;
using ObteLix.Base;
using System.Transactions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Security.Cryptography;
using Newtonsoft.Json.Converters;
using PanGu;
using ObteLix.O2O.System.Common.Enum;


namespace ObteLix.O2O.Mall.Dao
{
    /// <summary>
    /// ObteLix.O2O.Mall.API.Dao
    /// </summary>
    public class MallAPIDao
    {
        /// <summary>
        /// 获取附近的门店
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable Dao8040(QueryCode8040 queryEntity, out int total)
        {
            // Each name and SqlDbType given here is what reaches O2O_Mall_GetShopList. The third
            // argument is 0 for the fixed-size types and an explicit length for the string and
            // decimal ones, here 50, 200 and 20.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            // The coordinate pair travels as one VarChar(50) string rather than as two numbers, so
            // its text format is whatever the procedure parses; nothing here checks or splits it.
            _Param.addParameter("@LngLat", SqlDbType.VarChar, 50, queryEntity.LngLat);
            _Param.addParameter("@PageIndex", SqlDbType.Int, 0, queryEntity.PageIndex);
            _Param.addParameter("@PageSize", SqlDbType.Int, 0, queryEntity.PageSize);
            _Param.addParameter("@Keyword", SqlDbType.NVarChar, 200, queryEntity.Keyword);
            _Param.addParameter("@ShopCategory", SqlDbType.TinyInt, 0, queryEntity.ShopCategory);
            // The request property and the parameter name are both spelled Distace, so a rename on
            // only one side changes which value reaches the procedure.
            _Param.addParameter("@Distace", SqlDbType.Decimal, 20, queryEntity.Distace);
            _Param.addParameter("@OrderBy", SqlDbType.TinyInt, 0, queryEntity.OrderBy);
            // The table is created before the call and filled by it, so on failure it can still
            // hold the error row that the exception message is read from.
            DataTable shoplist = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetShopList", _Param, shoplist);
            // A negative code is this class's failure signal. The null and row-count checks mean
            // that a failure with no returned row throws an Exception whose message is empty
            // rather than failing on the row index.
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (shoplist != null && shoplist.Rows.Count > 0) msg = PublicFuction.CNullToStr(shoplist.Rows[0][0]);
                throw new Exception(msg);
            }
            // On success the return code itself is the total row count across all pages, while the
            // table holds only the page chosen by PageIndex and PageSize. For example, a code of
            // 57 with PageSize 10 sets total to 57 whatever number of rows this page holds.
            total = rc.Code;
            return shoplist;
        }
        /// <summary>
        /// 获取门店详情
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8041(QueryCode8041 queryEntity)
        {
            // Only the shop id is sent; no owner, precinct or position is passed, so nothing
            // identifying the caller reaches O2O_Mall_GetShopDetail.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            DataTable shopDetail = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetShopDetail", _Param, shopDetail);
            // Same failure rule as the paged methods, but a non-negative code is not passed back;
            // only the table is returned.
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (shopDetail != null && shopDetail.Rows.Count > 0) msg = PublicFuction.CNullToStr(shopDetail.Rows[0][0]);
                throw new Exception(msg);
            }
            return shopDetail;
        }
        /// <summary>
        /// 获取服务评价
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable Dao8042(QueryCode8042 queryEntity, out int total)
        {
            // TargetID is declared BigInt while OwnerID and TypeID are Int. TypeID is the same
            // value that Dao8043 compares against CommentType, so one procedure lists comments for
            // several kinds of target.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@TargetID", SqlDbType.BigInt, 0, queryEntity.TargetID);
            _Param.addParameter("@TypeID", SqlDbType.Int, 0, queryEntity.TypeID);
            _Param.addParameter("@PageIndex", SqlDbType.Int, 0, queryEntity.PageIndex);
            _Param.addParameter("@PageSize", SqlDbType.Int, 0, queryEntity.PageSize);

            DataTable commentlist = new DataTable();
            // The comment procedures sit under the System prefix rather than Mall, yet this call
            // uses the same PageIndex and PageSize paging pair as the shop and product lists.
            ReturnCode rc = DataSource.RunProc("O2O_System_GetCommentList", _Param, commentlist);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (commentlist != null && commentlist.Rows.Count > 0) msg = PublicFuction.CNullToStr(commentlist.Rows[0][0]);
                throw new Exception(msg);
            }
            // As with the shop list, the non-negative return code is handed back as the total
            // number of comments, so the caller can page through them.
            total = rc.Code;
            return commentlist;
        }
        /// <summary>
        /// 添加服务评价
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8043(QueryCode8043 queryEntity)
        {
            // Dao8043 runs up to two procedures in sequence: the comment insert always, then an
            // order-detail update only when the comment targets a product.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@TargetID", SqlDbType.BigInt, 0, queryEntity.TargetID);
            _Param.addParameter("@TypeID", SqlDbType.Int, 0, queryEntity.TypeID);
            // Content is sized NVarChar(200) at the parameter. Score is sent as a plain Int, and
            // this method applies no range check to it.
            _Param.addParameter("@Content", SqlDbType.NVarChar, 200, queryEntity.Content);
            _Param.addParameter("@Score", SqlDbType.Int, 0, queryEntity.Score);

            DataTable result = new DataTable();
            // If this insert fails, the exception is thrown at once and the order-detail update
            // below never runs.
            ReturnCode rc = DataSource.RunProc("O2O_System_AddComment", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }

            //如果评价类型是商品时、更新IsCommented字段
            if (queryEntity.TypeID == (int)CommentType.商品)
            {
                // For product comments TargetID doubles as the ProductID. Together with OrderID it
                // selects the order line whose IsCommented flag is set, and the flag value is
                // always the constant 1 from this method.
                ParameterList _Param_Comment = new ParameterList();
                _Param_Comment.addParameter("@ProductID", SqlDbType.BigInt, 0, queryEntity.TargetID);
                _Param_Comment.addParameter("@OrderID", SqlDbType.BigInt, 0, queryEntity.OrderID);
                _Param_Comment.addParameter("@IsCommented", SqlDbType.Int, 0, 1);
                DataTable commented = new DataTable();
                // This runs only after the insert succeeded. If it fails, the exception reaches
                // the caller with the comment already stored, and this method does nothing to
                // reverse the insert.
                ReturnCode rcComment = DataSource.RunProc("O2O_Mall_UpdateOrderDetail", _Param_Comment, commented);
                if (rcComment.Code < 0)
                {
                    // The table was created just above, so the null test used elsewhere is not
                    // needed; an empty result still gives an empty message.
                    throw new Exception(commented.Rows.Count > 0 ? PublicFuction.CNullToStr(commented.Rows[0][0]) : string.Empty);
                }
            }

            // The caller receives the insert's table, not the update's, so the flag update leaves
            // no trace in the return value.
            return result;
        }
        /// <summary>
        /// 获取门店分类
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8044(QueryCode8044 queryEntity)
        {
            // ShopID alone selects the list. The procedure name is passed exactly as written, with
            // the Cagtegory spelling, and differs from the O2O_Mall_GetShopCustomCagtegory
            // procedure that Dao8052 calls.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            DataTable shopCategory = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetShopCustomCagtegoryList", _Param, shopCategory);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (shopCategory != null && shopCategory.Rows.Count > 0) msg = PublicFuction.CNullToStr(shopCategory.Rows[0][0]);
                throw new Exception(msg);
            }
            return shopCategory;
        }
        /// <summary>
        /// 获取门店类型
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8058(QueryCode8044 queryEntity)
        {
            // No ParameterList is built and null is passed in its place, so nothing from the
            // request object reaches O2O_Mall_GetShopCategoryList.
            DataTable shopCategory = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetShopCategoryList", null, shopCategory);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (shopCategory != null && shopCategory.Rows.Count > 0) msg = PublicFuction.CNullToStr(shopCategory.Rows[0][0]);
                throw new Exception(msg);
            }
            return shopCategory;
        }
        /// <summary>
        /// 获取门店商品
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable Dao8045(QueryCode8045 queryEntity, out int total)
        {
            // Parameters are added in a fixed order, but each is named, so the order matters only
            // for readability; the procedure is shared with Dao8046.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            // QueryType is fixed at 1 here, while Dao8046 calls the same O2O_Mall_GetProductList
            // with 2. This mode sends a shop custom category, a plain keyword and a notice id,
            // which the search mode does not.
            _Param.addParameter("@QueryType", SqlDbType.TinyInt, 0, 1);
            // The request property is spelled ShopCustomCategoryID, but the parameter keeps the
            // Cagtegory spelling used in the procedure's names.
            _Param.addParameter("@ShopCustomCagtegoryID", SqlDbType.Int, 0, queryEntity.ShopCustomCategoryID);
            _Param.addParameter("@PageIndex", SqlDbType.Int, 0, queryEntity.PageIndex);
            _Param.addParameter("@PageSize", SqlDbType.Int, 0, queryEntity.PageSize);
            _Param.addParameter("@OrderBy", SqlDbType.TinyInt, 0, queryEntity.OrderBy);
            _Param.addParameter("@Keyword", SqlDbType.NVarChar, 200, queryEntity.Keyword);
            // NoticeID and the plain @Keyword are sent only in this mode. The keyword search in
            // Dao8046 replaces them with a prebuilt @KeywordSql clause.
            _Param.addParameter("@NoticeID", SqlDbType.Int, 0, queryEntity.NoticeID);

            DataTable productList = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetProductList", _Param, productList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productList != null && productList.Rows.Count > 0) msg = PublicFuction.CNullToStr(productList.Rows[0][0]);
                throw new Exception(msg);
            }
            // Same total-from-return-code rule as the other paged lists.
            total = rc.Code;
            return productList;
        }
        /// <summary>
        /// 通过关键字模糊查询商品
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8046(QueryCode8046 queryEntity, out int total)
        {
            // The list is created before segmentation because the optional @KeywordSql entry is
            // added ahead of the fixed parameters.
            ParameterList _Param = new ParameterList();

            // On every call, Segment.Init runs before a PanGu Segment is created, and DoSegment
            // then splits the raw keyword into words.
            Segment.Init();
            Segment segment = new Segment();

            // The segmenter's result decides whether a keyword filter exists at all. A null or
            // empty collection skips the block below, and then @KeywordSql is never added to the
            // list.
            ICollection<WordInfo> wordInfos = segment.DoSegment(queryEntity.Keyword);

            if (wordInfos != null && wordInfos.Count > 0)
            {
                // The clause starts from the always-false 1<>1 so that each word can be appended
                // with OR without a special case for the first one. Because the loop runs at least
                // once here, the seed alone never reaches the procedure.
                string sqlKeyword = " 1<>1 ";
                foreach (var wordInfo in wordInfos)
                {
                    // Single quotes are doubled because the word is pasted into SQL text rather
                    // than bound as a value. A null word becomes empty, which produces LIKE '%%'.
                    string word = wordInfo.Word == null ? string.Empty : wordInfo.Word.Replace("'", "''");
                    // Trace: the words red and o'k give " 1<>1  OR a.Name LIKE '%red%'  OR a.Name
                    // LIKE '%o''k%' ", so a product matches when its name contains any one of the
                    // words. The text relies on the procedure naming its product table a.
                    sqlKeyword += " OR a.Name LIKE '%" + word + "%' ";
                }

                // The whole clause goes as one NVarChar(1024) string. After the 6-character seed,
                // each word adds 21 characters plus its own length, so two three-letter words make
                // 54 characters.
                _Param.addParameter("@KeywordSql", SqlDbType.NVarChar, 1024, sqlKeyword);
            }

            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            // QueryType 2 selects the search mode of the shared product-list procedure. It takes a
            // product category, a position and a distance instead of a shop custom category.
            _Param.addParameter("@QueryType", SqlDbType.TinyInt, 0, 2);
            _Param.addParameter("@ProductCategoryID", SqlDbType.Int, 0, queryEntity.ProductCategoryID);
            _Param.addParameter("@PageIndex", SqlDbType.Int, 0, queryEntity.PageIndex);
            _Param.addParameter("@PageSize", SqlDbType.Int, 0, queryEntity.PageSize);
            _Param.addParameter("@OrderBy", SqlDbType.TinyInt, 0, queryEntity.OrderBy);
            // LngLat is declared NVarChar here but VarChar in Dao8040, with a size of 50 in both.
            _Param.addParameter("@LngLat", SqlDbType.NVarChar, 50, queryEntity.LngLat);
            _Param.addParameter("@Distance ", SqlDbType.Int, 0, queryEntity.Distance);

            DataTable productList = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetProductList", _Param, productList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productList != null && productList.Rows.Count > 0) msg = PublicFuction.CNullToStr(productList.Rows[0][0]);
                throw new Exception(msg);
            }
            // The return code again becomes the total match count for paging.
            total = rc.Code;
            return productList;
        }
        /// <summary>
        /// 获取商品详情
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8047(QueryCode8047 queryEntity)
        {
            ParameterList _Param = new ParameterList();
            // ProductID is BigInt. The caller's OwnerID is sent with it, so
            // O2O_Mall_GetProductDetail receives both the product and who is asking.
            _Param.addParameter("@ProductID", SqlDbType.BigInt, 0, queryEntity.ProductID);
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            DataTable productDetail = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetProductDetail", _Param, productDetail);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productDetail != null && productDetail.Rows.Count > 0) msg = PublicFuction.CNullToStr(productDetail.Rows[0][0]);
                throw new Exception(msg);
            }
            return productDetail;
        }
        /// <summary>
        /// 获取商品类型
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8059(QueryCode8044 queryEntity)
        {
            // Same parameterless call to O2O_Mall_GetProductCategoryList as Dao8082. The two
            // methods differ only in their request type, and neither request reaches the
            // procedure.
            DataTable category = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetProductCategoryList", null, category);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (category != null && category.Rows.Count > 0) msg = PublicFuction.CNullToStr(category.Rows[0][0]);
                throw new Exception(msg);
            }
            return category;
        }

        /// <summary>
        /// 获取所有的商品分类
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8082(QueryCode8082 queryEntity)
        {
            // Null is passed instead of a parameter list, so the request object has no effect on
            // the call and the result is the procedure's full category output.
            DataTable category = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetProductCategoryList", null, category);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (category != null && category.Rows.Count > 0) msg = PublicFuction.CNullToStr(category.Rows[0][0]);
                throw new Exception(msg);
            }
            return category;
        }
        /// <summary>
        /// 获取门店、商品详情
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8048(QueryCode8048 queryEntity)
        {
            // Type, a TinyInt, is sent with the BigInt TargetID so the procedure can tell which
            // kind of record the id refers to; the same id can mean different records under
            // different types.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@TargetID", SqlDbType.BigInt, 0, queryEntity.TargetID);
            _Param.addParameter("@Type", SqlDbType.TinyInt, 0, queryEntity.Type);
            DataTable richTextDetail = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_System_GetRichText", _Param, richTextDetail);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (richTextDetail != null && richTextDetail.Rows.Count > 0) msg = PublicFuction.CNullToStr(richTextDetail.Rows[0][0]);
                throw new Exception(msg);
            }
            return richTextDetail;
        }
        /// <summary>
        /// 获取特价商品列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8076(QueryCode8076 queryEntity)
        {
            // Dao8076, Dao8110 and Dao8050 send the same three ids, owner, precinct and shop, all
            // as Int, and differ only in the procedure they run.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            DataTable productList = new DataTable();
            // O2O_Mall_GetDiscountProduct gets no paging parameters and no total is passed back,
            // so the table holds the procedure's whole result.
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetDiscountProduct", _Param, productList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productList != null && productList.Rows.Count > 0) msg = PublicFuction.CNullToStr(productList.Rows[0][0]);
                throw new Exception(msg);
            }
            return productList;
        }
        /// <summary>
        /// 热门搜索
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8111(QueryCode8111 queryEntity)
        {
            // These parameters go to DataSource.Query rather than RunProc, together with the
            // inline text below.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0,  queryEntity.OwnerID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);        

            // The query text has no WHERE clause, so the rows returned are the full contents of
            // O2O_Mall_HotSearch, in no order fixed by the query.
            string sql = "select * from O2O_Mall_HotSearch ";
            DataTable hotSearchList = new DataTable();
            // The inline query's ReturnCode is checked with the same negative-code test and
            // first-cell message as the procedure calls.
            ReturnCode re = DataSource.Query(sql,_Param,hotSearchList);
            if (re.Code < 0)
            {
                string msg = string.Empty;
                if (hotSearchList != null && hotSearchList.Rows.Count > 0) msg = PublicFuction.CNullToStr(hotSearchList.Rows[0][0]);
                throw new Exception(msg);
            }
            return hotSearchList;
        }
        /// <summary>
        /// 积分商品
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8110(QueryCode8110 queryEntity)
        {
            // Same three ids as the discount and hot-product lists. Only the procedure,
            // O2O_Mall_GetPointProduct, differs.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);            
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            DataTable productList = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetPointProduct", _Param, productList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productList != null && productList.Rows.Count > 0) msg = PublicFuction.CNullToStr(productList.Rows[0][0]);
                throw new Exception(msg);
            }
            return productList;
        }

        /// <summary>
        /// 获取热门商品
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8050(QueryCode8050 queryEntity)
        {
            // The hot-product list takes owner, precinct and shop and, like the discount and point
            // lists, is not paged.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            DataTable productList = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetHotProduct", _Param, productList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productList != null && productList.Rows.Count > 0) msg = PublicFuction.CNullToStr(productList.Rows[0][0]);
                throw new Exception(msg);
            }
            return productList;
        }
        /// <summary>
        /// 获取热门门店
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8051(QueryCode8051 queryEntity)
        {
            // Only owner and precinct are sent, with no shop id, since the result is itself a list
            // of shops.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            DataTable shopList = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetHotShop", _Param, shopList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (shopList != null && shopList.Rows.Count > 0) msg = PublicFuction.CNullToStr(shopList.Rows[0][0]);
                throw new Exception(msg);
            }
            return shopList;
        }
        /// <summary>
        /// 获取门店自定义分类
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8052(QueryCode8052 queryEntity)
        {
            // This uses O2O_Mall_GetShopCustomCagtegory with owner, precinct and shop, while
            // Dao8044 reads a similarly named list procedure with the shop id alone.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            DataTable shopCustonCategory = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetShopCustomCagtegory", _Param, shopCustonCategory);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (shopCustonCategory != null && shopCustonCategory.Rows.Count > 0) msg = PublicFuction.CNullToStr(shopCustonCategory.Rows[0][0]);
                throw new Exception(msg);
            }
            return shopCustonCategory;
        }

        /// <summary>
        /// 添加产品数量并获取商品数量
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8049(QueryCode8049 queryEntity)
        {
            // Adding to the cart is keyed by owner, shop and product, so the same product can be
            // added under a given shop for a given owner.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            _Param.addParameter("@ProductID", SqlDbType.BigInt, 0, queryEntity.ProductID);
            // ProductCount is sent as VarChar(10) text here, while Dao8054 sends a count as Int,
            // so this procedure receives the quantity as a string.
            _Param.addParameter("@ProductCount", SqlDbType.VarChar, 10, queryEntity.ProductCount);
            //result:int
            //返回:商品在购物车里的数量
            DataTable productCount = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_AddShoppingCart", _Param, productCount);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productCount != null && productCount.Rows.Count > 0) msg = PublicFuction.CNullToStr(productCount.Rows[0][0]);
                throw new Exception(msg);
            }
            return productCount;
        }
        /// <summary>
        /// 获取购物车商品列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8053(QueryCode8053 queryEntity)
        {
            // Only the owner is identified; no @ShopID entry is added at all, unlike Dao8055,
            // which calls the same procedure.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            //0:全部门店(按门店分组)
            _Param.addParameter("@QueryType", SqlDbType.TinyInt, 0, 0);
            DataTable productList = new DataTable();
            // The procedure is shared with Dao8055. The two calls differ only by QueryType, 0 here
            // and 1 there, and by whether a shop id is present.
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetShoppingCartList", _Param, productList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productList != null && productList.Rows.Count > 0) msg = PublicFuction.CNullToStr(productList.Rows[0][0]);
                throw new Exception(msg);
            }
            return productList;
        }
        /// <summary>
        /// 修改购物车商品数量
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8054(QueryCode8054 queryEntity)
        {
            // Owner and product pick the cart line, and ProductCount is the Int quantity handed to
            // the modify procedure. What a zero or negative count does is left to
            // O2O_Mall_ModifyShoppingCartList.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@ProductID", SqlDbType.BigInt, 0, queryEntity.ProductID);
            _Param.addParameter("@ProductCount", SqlDbType.Int, 0, queryEntity.ProductCount);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_ModifyShoppingCartList", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }
        /// <summary>
        /// 按门店查询购物车里的商品
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8055(QueryCode8055 queryEntity)
        {
            // The shop id narrows the cart query, and QueryType is set to 1 below, in contrast to
            // Dao8053.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            //0:全部门店
            //1:按门店分组查询
            _Param.addParameter("@QueryType", SqlDbType.TinyInt, 0, 1);
            DataTable productList = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetShoppingCartList", _Param, productList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productList != null && productList.Rows.Count > 0) msg = PublicFuction.CNullToStr(productList.Rows[0][0]);
                throw new Exception(msg);
            }
            return productList;
        }

        /// <summary>
        /// 根据商品ID获取每个商品已添加购物车数量
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8057(QueryCode8057 queryEntity)
        {
            // A single BigInt ProductID is sent with the owner, so each call asks about one
            // product's quantity in that owner's cart.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@ProductID", SqlDbType.BigInt, 0, queryEntity.ProductID);

            DataTable productCount = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetShoppingCartProductCount", _Param, productCount);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productCount != null && productCount.Rows.Count > 0) msg = PublicFuction.CNullToStr(productCount.Rows[0][0]);
                throw new Exception(msg);
            }

            return productCount;
        }
        /// <summary>
        /// 获取购物车商品总数（折扣商品按1件计算，普通商品按所有商品数量累计）
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8068(QueryCode8068 queryEntity)
        {
            // Only the owner id is sent. The counting rule in the summary is applied by
            // O2O_Mall_GetTotalShoppingCart; nothing in this method computes it.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);

            DataTable productCount = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetTotalShoppingCart", _Param, productCount);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (productCount != null && productCount.Rows.Count > 0) msg = PublicFuction.CNullToStr(productCount.Rows[0][0]);
                throw new Exception(msg);
            }

            return productCount;
        }
        /// <summary>
        /// 添加订单
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8060(QueryCode8060 queryEntity)
        {
            // Dao8060 forwards the checkout choices to O2O_Mall_AddOrder and returns its table
            // unchanged. Amounts, address and delivery window are taken as given and not
            // recomputed here.
            ParameterList _Param = new ParameterList();
            // ShoppingCartIDS is declared VarChar with size 0 and goes as one string, so the
            // chosen cart rows travel as a single text value for the procedure to split.
            _Param.addParameter("@ShoppingCartIDS", SqlDbType.VarChar, 0, queryEntity.ShoppingCartIDS);
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            // The order number comes from the web server's local clock, not the database, as a
            // 17-character yyyyMMddHHmmssfff string: 4 digits for the year, 2 each for month, day,
            // hour, minute and second, and 3 for milliseconds.
            _Param.addParameter("@OrderNo", SqlDbType.NVarChar, 50,DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            // ChargeSum and, further down, UseBalance are sent as Decimal with size 20, exactly as
            // the request carries them.
            _Param.addParameter("@ChargeSum", SqlDbType.Decimal, 20, queryEntity.ChargeSum);
            _Param.addParameter("@OwnerDeliveryAddressID", SqlDbType.Int, 0, queryEntity.OwnerDeliveryAddressID);
            _Param.addParameter("@DistributionType", SqlDbType.TinyInt, 0, queryEntity.DistributionType);
            _Param.addParameter("@DistributionWayID", SqlDbType.Int, 0, queryEntity.DistributionWayID);
            // The delivery dates and times are passed as VarChar(10) strings, so their format is
            // whatever the client sends and the procedure accepts.
            _Param.addParameter("@DistributionStartDate", SqlDbType.VarChar, 10, queryEntity.DistributionStartDate);
            _Param.addParameter("@DistributionEndDate", SqlDbType.VarChar, 10, queryEntity.DistributionEndDate);
            _Param.addParameter("@DistributionStartTime", SqlDbType.VarChar, 10, queryEntity.DistributionStartTime);
            _Param.addParameter("@DistributionEndTime", SqlDbType.VarChar, 10, queryEntity.DistributionEndTime);
            _Param.addParameter("@Remark", SqlDbType.NVarChar, 500, queryEntity.Remark);
            _Param.addParameter("@DistributionTimeID", SqlDbType.TinyInt, 0, queryEntity.DistributionTimeID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            // PayMold is an Int payment choice passed straight through; this method does not
            // interpret it.
            _Param.addParameter("@PayMold", SqlDbType.Int, 0, queryEntity.PayMold);
            _Param.addParameter("@UseBalance", SqlDbType.Decimal, 20, queryEntity.UseBalance);
            DataTable result = new DataTable();
            // On success the procedure's result table goes back to the caller unchanged; the
            // generated order number is not returned separately by this method.
            ReturnCode rc = DataSource.RunProc("O2O_Mall_AddOrder", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }

            return result;
        }

        /// <summary>
        /// 添加订单（到店消费）
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8083(QueryCode8083 queryEntity)
        {
            // The in-store order is created first, then the shop's phone is looked up by the new
            // order number, and a text message is prepared for the shop.
            ParameterList _Param = new ParameterList();
            // The number is held in a local so that the same string is used for the insert, the
            // phone lookup and the message text. Calling DateTime.Now again could yield a later
            // millisecond and a different number.
            string orderNo = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            // ProductID is declared Int for this procedure, while most other product parameters in
            // this class are BigInt.
            _Param.addParameter("@ProductID", SqlDbType.Int, 0, queryEntity.ProductID);
            _Param.addParameter("@OrderNo", SqlDbType.NVarChar, 50, orderNo);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            _Param.addParameter("@ShopID", SqlDbType.Int, 0, queryEntity.ShopID);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_AddOrderForType1", _Param, result);
            
            // If the insert fails, the exception is thrown before any phone lookup or message
            // happens.
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }

            // The lookup must follow a successful insert because it joins on the order row stored
            // under this OrderNo. An exception from the lookup propagates even though the order
            // already exists.
            string phone = queryOrderShopPhone(orderNo);
            // The message is prepared only when the lookup returns a non-null, non-empty phone.
            // Either way the insert's table is what the method returns.
            if (phone != null && !"".Equals(phone))
            {
                //发送预约成功通知

                SystemSendMobile sms = new SystemSendMobile();
                // The message text ends with the order number, so the shop can match the notice to
                // the order row.
                sms.PrepareToSend(phone, "您有一笔订单客户已预约成功，请及时处理。订单编号：" + orderNo);
            }
            return result;
        }

        /// <summary>
        /// 在线预约
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8106(QueryCode8106 queryEntity)
        {
            // Dao8106 sends the delivery fields of Dao8060 plus a single ProductID, but no cart
            // ids, charge, payment mode or balance, to O2O_Mall_AddOrderForType2.
            ParameterList _Param = new ParameterList();

            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@ProductID", SqlDbType.Int, 0, queryEntity.ProductID);
            // The order number is generated inline and not kept, so unlike Dao8083 nothing here
            // can look the new order up by number afterwards.
            _Param.addParameter("@OrderNo", SqlDbType.NVarChar, 50, DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            _Param.addParameter("@OwnerDeliveryAddressID", SqlDbType.Int, 0, queryEntity.OwnerDeliveryAddressID);
            _Param.addParameter("@DistributionType", SqlDbType.TinyInt, 0, queryEntity.DistributionType);
            _Param.addParameter("@DistributionWayID", SqlDbType.Int, 0, queryEntity.DistributionWayID);
            _Param.addParameter("@DistributionStartDate", SqlDbType.VarChar, 10, queryEntity.DistributionStartDate);
            _Param.addParameter("@DistributionEndDate", SqlDbType.VarChar, 10, queryEntity.DistributionEndDate);
            _Param.addParameter("@DistributionStartTime", SqlDbType.VarChar, 10, queryEntity.DistributionStartTime);
            _Param.addParameter("@DistributionEndTime", SqlDbType.VarChar, 10, queryEntity.DistributionEndTime);
            _Param.addParameter("@Remark", SqlDbType.NVarChar, 500, queryEntity.Remark);
            _Param.addParameter("@DistributionTimeID", SqlDbType.TinyInt, 0, queryEntity.DistributionTimeID);
            _Param.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            DataTable result = new DataTable();
            //执行存储过程
            ReturnCode rc = DataSource.RunProc("O2O_Mall_AddOrderForType2", _Param, result);

            // On failure the first cell of the procedure's output becomes the exception message;
            // on success its table is returned and no notice is sent.
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }

            return result;
        }
        /// <summary>
        /// 修改订单
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8084(QueryCode8084 queryEntity)
        {
            // Dao8084 identifies the order by owner and order id and passes the new payment type,
            // address and amounts to O2O_Mall_UpdaeOrder, with the procedure name used exactly as
            // spelled.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            _Param.addParameter("@OrderID", SqlDbType.Int, 0, queryEntity.OrderID);
            _Param.addParameter("@PayType", SqlDbType.Int, 0, queryEntity.PayType);
            // The request's DeliveryAddressID goes out under the parameter name
            // @OwnerDeliveryAddressID, the same name the order-creating methods use.
            _Param.addParameter("@OwnerDeliveryAddressID", SqlDbType.Int, 0, queryEntity.DeliveryAddressID);
            _Param.addParameter("@ChargeSum", SqlDbType.Decimal, 0, queryEntity.ChargeSum);
            _Param.addParameter("@UseBalance", SqlDbType.Decimal, 0, queryEntity.UseBalance);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_UpdaeOrder", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }

            return result;
        }
        /// <summary>
        /// 根据订单状态获取订单列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public DataTable Dao8061(QueryCode8061 queryEntity, out int total)
        {
            // OwnerID is declared BigInt here, although most methods send it as Int. OrderStatus
            // goes as VarChar with size 0, so the status filter is passed as text.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryEntity.OwnerID);
            _Param.addParameter("@OrderStatus", SqlDbType.VarChar, 0, queryEntity.OrderStatus);
            _Param.addParameter("@PageIndex", SqlDbType.Int, 0, queryEntity.PageIndex);
            _Param.addParameter("@PageSize", SqlDbType.Int, 0, queryEntity.PageSize);
            DataTable orderList = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetOrderList", _Param, orderList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (orderList != null && orderList.Rows.Count > 0) msg = PublicFuction.CNullToStr(orderList.Rows[0][0]);
                throw new Exception(msg);
            }
            // Same total-from-return-code rule as the other paged lists, here counting the owner's
            // orders for the requested status.
            total = rc.Code;
            return orderList;
        }
        /// <summary>
        /// 获取订单详情
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8062(QueryCode8062 queryEntity)
        {
            // The order id alone selects the detail, with no owner check in this method.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OrderID", SqlDbType.BigInt, 0, queryEntity.OrderID);
            DataTable orderDetail = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetOrderDetail", _Param, orderDetail);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (orderDetail != null && orderDetail.Rows.Count > 0) msg = PublicFuction.CNullToStr(orderDetail.Rows[0][0]);
                throw new Exception(msg);
            }
            return orderDetail;
        }
        /// <summary>
        /// 删除订单
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8063(QueryCode8063 queryEntity)
        {
            // The delete is keyed only by OrderID, and the procedure's result table is returned as
            // is.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OrderID", SqlDbType.BigInt, 0, queryEntity.OrderID);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_DeleteOrder", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }
        /// <summary>
        /// 获取订单处理记录
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8064(QueryCode8064 queryEntity)
        {
            // Processing records are fetched by order id only; the table is returned in whatever
            // order the procedure produces.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OrderID", SqlDbType.BigInt, 0, queryEntity.OrderID);
            DataTable orderStatusDetailList = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetOrderStatusDetailList", _Param, orderStatusDetailList);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (orderStatusDetailList != null && orderStatusDetailList.Rows.Count > 0) msg = PublicFuction.CNullToStr(orderStatusDetailList.Rows[0][0]);
                throw new Exception(msg);
            }
            return orderStatusDetailList;
        }
        /// <summary>
        /// 获取订单支付信息
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8065(QueryCode8065 queryEntity)
        {
            // PayType is a TinyInt here, while Dao8084 sends a PayType as Int.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OrderID", SqlDbType.BigInt, 0, queryEntity.OrderID);
            _Param.addParameter("@PayType", SqlDbType.TinyInt, 0, queryEntity.PayType);

            // A DataSet is used because the procedure can return more than one table. On success
            // the first table holds the payment configuration.
            DataSet payConfig = new DataSet();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetPayConfigByPayType", _Param, payConfig);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                // On failure the message is read from the second table, and only when more than
                // one table came back; otherwise the exception carries an empty message.
                if (payConfig != null && payConfig.Tables.Count > 1) msg = PublicFuction.CNullToStr(payConfig.Tables[1].Rows[0][0]);
                throw new Exception(msg);
            }
            // Only Tables[0] is returned to the caller, so any further tables from the procedure
            // are dropped.
            return payConfig.Tables[0];
        }
        /// <summary>
        /// 设置订单屏蔽状态
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8066(QueryCode8066 queryEntity)
        {
            // No flag value is sent, only the order id, so O2O_Mall_SetOrderIsShow alone decides
            // the new IsShow state. Dao8079 counts only orders with IsShow = 1.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OrderID", SqlDbType.BigInt, 0, queryEntity.OrderID);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_SetOrderIsShow", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }
        /// <summary>
        /// 订单支付处理
        /// </summary>
        /// <param name="OutTradeNo"></param>
        /// <param name="TradeNo"></param>
        /// <param name="TradeStatus"></param>
        /// <returns></returns>
        public int OrderCharge(string OutTradeNo, string TradeNo, string TradeStatus)
        {
            // The payment callback's three strings are sized 50, 200 and 10 at the parameters, and
            // the trade status is passed through as text.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OutTradeNo", SqlDbType.NVarChar, 50, OutTradeNo);
            _Param.addParameter("@TradeNo", SqlDbType.NVarChar, 200, TradeNo);
            _Param.addParameter("@TradeStatus", SqlDbType.NVarChar, 10, TradeStatus);
            DataTable result = new DataTable();
            // The result table is filled but never read; only the ReturnCode matters to this
            // method.
            ReturnCode rc = DataSource.RunProc("O2O_Mall_OrderPayCharge", _Param, result);
            // Unlike the Dao methods, nothing is thrown here. The raw code is returned, negative
            // values included, so callers must test its sign themselves.
            return rc.Code;
        }
        /// <summary>
        /// 订单操作
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable OrderHandle(QueryCode8072 queryEntity)
        {
            // Action, a TinyInt, chooses the operation applied to the order, and Remark is sized
            // NVarChar(500); both go straight to O2O_Mall_OrderHandle.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OrderID", SqlDbType.BigInt, 0, queryEntity.OrderID);
            _Param.addParameter("@Remark", SqlDbType.NVarChar, 500, queryEntity.Remark);
            _Param.addParameter("@Action", SqlDbType.TinyInt, 0, queryEntity.Action);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_OrderHandle", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }
        /// <summary>
        /// 获取订单统计
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8079(QueryCode8079 queryEntity)
        {
            // Only the owner id is bound. The status list and the counting are done by the inline
            // SQL below, not by a stored procedure.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);

            // The table variable maps each raw order status to a display group: statuses 4 and 7
            // share one label and group 4, and 5 and 6 share one label and group 5. The seven rows
            // therefore fall into five groups, ordered by the group number kept in the OrderID
            // column.
            string sql = @"
DECLARE @status TABLE
(
	Status INT,
	StatusName VARCHAR(50),
    OrderID INT
)

INSERT INTO @status VALUES
(1,'待付款',1),(2,'待发货',2),(3,'待收货',3),(4,'已完成',4),(7,'已完成',4),(5,'退款',5),(6,'退款',5)


SELECT a.*,Count(b.ID) AS Count FROM  @status a LEFT JOIN dbo.O2O_Mall_Order b
    ON  a.Status = b.OrderStatus AND b.IsShow = 1 AND b.IsCanceled = 0 
    AND OwnerID = @OwnerID
GROUP BY a.Status,a.StatusName,a.OrderID
ORDER BY a.OrderID";
            // The LEFT JOIN keeps every status row even when the owner has no orders, giving Count
            // 0 because COUNT(b.ID) skips the null side. That is why the IsShow, IsCanceled and
            // owner filters sit in the ON clause, and the unqualified OwnerID resolves to the
            // order table because the table variable has no such column.
            DataTable statusCounts = new DataTable();
            // The result always has one row per raw status, because GROUP BY includes Status. For
            // example, one status-4 order and two status-7 orders give two rows with counts 1 and
            // 2, both in group 4, which the caller adds to get the group total.
            ReturnCode re = DataSource.Query(sql, _Param, statusCounts);
            if (re.Code < 0)
            {
                string msg = string.Empty;
                if (statusCounts != null && statusCounts.Rows.Count > 0)
                    msg = PublicFuction.CNullToStr(statusCounts.Rows[0][0]);
                throw new Exception(msg);
            }
            return statusCounts;
        }

        /// <summary>
        /// Looks up the contact phone of the shop that owns the order with the given number, and is
        /// used by Dao8083 right after it inserts that order.
        /// </summary>
        public string queryOrderShopPhone(string trade_no)
        {
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@trade_no", SqlDbType.NVarChar, 50, trade_no);

            // The WHERE clause filters on the order's OrderNo, so only shops joined to a matching
            // order survive despite the left join, and TOP 1 keeps a single phone when several
            // rows match.
            string sql = @"select top 1 ContactPhone from O2O_Mall_Shop
left join O2O_Mall_Order on O2O_Mall_Shop.ID = O2O_Mall_Order.ShopID 
where O2O_Mall_Order.OrderNo = @trade_no";
            DataTable shopPhone = new DataTable();
            ReturnCode re = DataSource.Query(sql, _Param, shopPhone);
            if (re.Code < 0)
            {
                string msg = string.Empty;
                if (shopPhone != null && shopPhone.Rows.Count > 0)
                    msg = PublicFuction.CNullToStr(shopPhone.Rows[0][0]);
                throw new Exception(msg);
            }
            // The first cell of the first row is converted to a string and returned; Dao8083
            // treats a null or empty result as no phone to notify.
            return PublicFuction.CNullToStr(shopPhone.Rows[0][0]);
        }
        /// <summary>
        /// 获取活动详情
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8089(QueryCode8089 queryEntity)
        {
            // ActivityID and OwnerID are both BigInt, so the detail procedure receives the caller
            // along with the activity.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@ActivityID", SqlDbType.BigInt, 0, queryEntity.ActivityID);
            _Param.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryEntity.OwnerID);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetActivityDetail", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }
        /// <summary>
        /// 报名参加活动
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8090(QueryCode8090 queryEntity)
        {
            // Sign-up sends the contact mobile, name and memo with sizes of 32, 128 and 1024
            // characters; this method does no validation before the procedure runs.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@ActivityID", SqlDbType.BigInt, 0, queryEntity.ActivityID);
            _Param.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryEntity.OwnerID);
            _Param.addParameter("@ContactMobile", SqlDbType.NVarChar, 32, queryEntity.ContactMobile);
            _Param.addParameter("@ContactName", SqlDbType.NVarChar, 128, queryEntity.ContactName);
            _Param.addParameter("@Memo", SqlDbType.NVarChar, 1024, queryEntity.Memo);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_JoinActivity", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }
        /// <summary>
        /// 取消活动报名
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8092(QueryCode8092 queryEntity)
        {
            // Cancelling uses the same two BigInt ids as sign-up and detail. Whether cancelling a
            // sign-up that does not exist fails is decided by O2O_Mall_JoinCancelActivity.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@ActivityID", SqlDbType.BigInt, 0, queryEntity.ActivityID);
            _Param.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryEntity.OwnerID);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_JoinCancelActivity", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }
        /// <summary>
        /// 获取活动列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8091(QueryCode8091 queryEntity)
        {
            // JoinStatus and QueryType are Int filters chosen by the caller, and the list is not
            // paged, so no total is passed back.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@PrecinctID", SqlDbType.BigInt, 0, queryEntity.PrecinctID);
            _Param.addParameter("@OwnerID", SqlDbType.BigInt, 0, queryEntity.OwnerID);
            _Param.addParameter("@JoinStatus", SqlDbType.Int, 0, queryEntity.JoinStatus);
            _Param.addParameter("@QueryType", SqlDbType.Int, 0, queryEntity.QueryType);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetActivityList", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }
        /// <summary>
        /// 获取门店物流配送列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable Dao8070(QueryCode8070 queryEntity)
        {
            // ShopID is declared BigInt here, while the other shop-based methods declare it Int.
            ParameterList _Param = new ParameterList();
            _Param.addParameter("@ShopID", SqlDbType.BigInt, 0, queryEntity.ShopID);
            DataTable result = new DataTable();
            ReturnCode rc = DataSource.RunProc("O2O_Mall_GetDistributionWay", _Param, result);
            if (rc.Code < 0)
            {
                string msg = string.Empty;
                if (result != null && result.Rows.Count > 0) msg = PublicFuction.CNullToStr(result.Rows[0][0]);
                throw new Exception(msg);
            }
            return result;
        }

        /// <summary>
        /// Each MallAPIDao instance creates its own DBLogger, and only the AddLog overloads use it.
        /// </summary>
        ILogger dbLog = new DBLogger();

        public void AddLog(string msg)
        {
            // The one-argument overload forwards level 1, so it always takes the LogDebugTime
            // branch.
            AddLog(msg, 1);
        }

        public void AddLog(string msg, int logLevel)
        {
            // Only level 1 goes to LogDebugTime. Every other value, 0 and 2 included, goes to
            // LogMessage.
            if (logLevel == 1)
                dbLog.LogDebugTime(msg);
            else
                dbLog.LogMessage(msg);
        }
    }
}
