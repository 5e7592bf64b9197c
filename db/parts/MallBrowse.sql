-- MallBrowse: the mobile app's shop/product browsing and search (J31), shopping cart (J32),
-- activities (J9, app side) and comments (J21, app side), for MariaDB.
-- Conventions: parameters named as the callers (MallAPIDao) bind them, without '@'; every
-- procedure ends with OUT ReturnValue (>= 0 success, paged lists: the total row count; < 0
-- failure, with the message as the first cell of the first result set).
-- Columns are always written with their table alias: an unqualified name that equals a
-- parameter's would be read as the parameter.
-- A picture is sent as its file id (System_File) in the *Url/Pic columns, '' when there is none.
-- Distances are metres between 'lng,lat' strings (fun_MallDistance), NULL when one is unknown.
-- A shop is shown when approved (IsSubmitCheck = 2) and not cancelled; a product when its shop
-- is shown, it is on the shelf (IsShelves = 1) and not cancelled.

SET NAMES utf8mb4;

-- ---------------------------------------------------------------------------------------------
-- Helper: metres between two 'lng,lat' points; NULL when either is missing or malformed.
-- ---------------------------------------------------------------------------------------------
DROP FUNCTION IF EXISTS fun_MallDistance;
DELIMITER $$
CREATE FUNCTION fun_MallDistance(LngLatA VARCHAR(50), LngLatB VARCHAR(50)) RETURNS DOUBLE
DETERMINISTIC NO SQL
BEGIN
  DECLARE pat VARCHAR(80) DEFAULT '^ *-?[0-9]+([.][0-9]+)? *, *-?[0-9]+([.][0-9]+)? *$';
  DECLARE lngA, latA, lngB, latB DOUBLE;
  IF LngLatA IS NULL OR LngLatB IS NULL OR LngLatA NOT REGEXP pat OR LngLatB NOT REGEXP pat THEN
    RETURN NULL;
  END IF;
  SET lngA = TRIM(SUBSTRING_INDEX(LngLatA, ',', 1)), latA = TRIM(SUBSTRING_INDEX(LngLatA, ',', -1)),
      lngB = TRIM(SUBSTRING_INDEX(LngLatB, ',', 1)), latB = TRIM(SUBSTRING_INDEX(LngLatB, ',', -1));
  IF ABS(lngA) > 180 OR ABS(lngB) > 180 OR ABS(latA) > 90 OR ABS(latB) > 90 THEN
    RETURN NULL;
  END IF;
  RETURN ST_Distance_Sphere(POINT(lngA, latA), POINT(lngB, latB));
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8040 nearby shops. Filters: precinct binding (PrecinctID > 0: bound with CheckStatus = 1),
-- Keyword in the name, ShopCategory (the category or one of its children), Distace (metres,
-- > 0, applied when LngLat is a valid point). OrderBy: 1 most comments, 2 back-office order,
-- other nearest first. Paged; ReturnValue = total.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetShopList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetShopList(IN OwnerID INT, IN PrecinctID INT, IN LngLat VARCHAR(50),
  IN PageIndex INT, IN PageSize INT, IN Keyword VARCHAR(200), IN ShopCategory TINYINT UNSIGNED,
  IN Distace DECIMAL(20,2), IN OrderBy TINYINT UNSIGNED, OUT ReturnValue INT)
BEGIN
  DECLARE vSize INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 20);
  DECLARE vOffset INT DEFAULT GREATEST(IFNULL(PageIndex, 0), 0) * vSize;
  DECLARE vMax DOUBLE DEFAULT IF(IFNULL(Distace, 0) > 0 AND fun_MallDistance(LngLat, LngLat) IS NOT NULL, Distace, NULL);

  DROP TEMPORARY TABLE IF EXISTS tmp_MallShopList;
  CREATE TEMPORARY TABLE tmp_MallShopList AS
  SELECT s.ID, fun_MallDistance(LngLat, s.LngLat) AS Dist
  FROM O2O_Mall_Shop s
  WHERE s.IsCanceled = 0 AND s.IsSubmitCheck = 2
    AND (IFNULL(PrecinctID, 0) <= 0 OR EXISTS (SELECT 1 FROM O2O_Mall_ShopPrecinctRealation r
         WHERE r.ShopID = s.ID AND r.PrecinctID = PrecinctID AND r.CheckStatus = 1))
    AND (IFNULL(Keyword, '') = '' OR s.ShopName LIKE CONCAT('%', Keyword, '%'))
    AND (IFNULL(ShopCategory, 0) = 0 OR s.ShopCategoryID = ShopCategory
         OR s.ShopCategoryID IN (SELECT c.ID FROM O2O_Mall_ShopCategory c WHERE c.ParentID = ShopCategory));
  IF vMax IS NOT NULL THEN
    DELETE FROM tmp_MallShopList WHERE Dist IS NULL OR Dist > vMax;
  END IF;

  SELECT COUNT(*) INTO ReturnValue FROM tmp_MallShopList;
  SELECT s.ID AS ShopID, IF(s.LogoID > 0, CAST(s.LogoID AS CHAR), '') AS LogoUrl, s.ShopName,
         s.ShopType, IFNULL(s.RecommendIndex, '') AS RecommendIndex,
         CAST(ROUND(t.Dist) AS DECIMAL(18,2)) AS Distance, s.StreetAddress, s.CommentCount,
         s.BusinessDate, s.BusinessTime,
         IFNULL((SELECT GROUP_CONCAT(CONCAT(w.DistributionWayTypeName, '：', w.DistributionWayFee, '元')
                 ORDER BY w.OrderID, w.ID SEPARATOR '；')
                 FROM O2O_Mall_ShopDistributionWay w WHERE w.ShopID = s.ID), '') AS RunInfo
  FROM tmp_MallShopList t JOIN O2O_Mall_Shop s ON s.ID = t.ID
  ORDER BY IF(OrderBy = 1, -s.CommentCount, 0), IF(OrderBy = 2, s.OrderID, 0),
           t.Dist IS NULL, t.Dist, s.OrderID, s.ID
  LIMIT vOffset, vSize;
  DROP TEMPORARY TABLE IF EXISTS tmp_MallShopList;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8041 shop detail: products shown, deals done (orders signed for), delivery fees.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetShopDetail;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetShopDetail(IN ShopID INT, OUT ReturnValue INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM O2O_Mall_Shop s WHERE s.ID = ShopID AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2) THEN
    SELECT '该门店不存在！' AS Message;
    SET ReturnValue = -1;
  ELSE
    SELECT s.ID AS ShopID, IF(s.LogoID > 0, CAST(s.LogoID AS CHAR), '') AS LogoUrl, s.ShopName,
           s.ShopType, IFNULL(s.RecommendIndex, '') AS RecommendIndex, CAST(NULL AS DECIMAL(18,2)) AS Distance,
           s.StreetAddress, s.LngLat, s.ContactPhone,
           IFNULL((SELECT GROUP_CONCAT(CONCAT(w.DistributionWayTypeName, '：', w.DistributionWayFee, '元')
                   ORDER BY w.OrderID, w.ID SEPARATOR '；')
                   FROM O2O_Mall_ShopDistributionWay w WHERE w.ShopID = s.ID), '') AS RunInfo,
           s.MainDescription, s.CommentCount, CAST(s.CanCOD AS SIGNED) AS CanCOD,
           (SELECT COUNT(*) FROM O2O_Mall_Product p
             WHERE p.ShopID = s.ID AND p.IsShelves = 1 AND p.IsCanceled = 0) AS ShopProductCount,
           (SELECT COUNT(*) FROM O2O_Mall_Order o
             WHERE o.ShopID = s.ID AND o.IsCanceled = 0 AND o.OrderStatus = 4) AS ShopSalesCount,
           IFNULL(s.ShopSalesInfo, '') AS ShopSalesInfo
    FROM O2O_Mall_Shop s WHERE s.ID = ShopID;
    SET ReturnValue = 0;
  END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8058 shop categories, flat, with their depth (Level 1 = top).
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetShopCategoryList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetShopCategoryList(OUT ReturnValue INT)
BEGIN
  WITH RECURSIVE tree AS (
    SELECT c.ID, 1 AS Lvl FROM O2O_Mall_ShopCategory c WHERE c.ParentID = 0
    UNION ALL
    SELECT c.ID, tree.Lvl + 1 FROM O2O_Mall_ShopCategory c JOIN tree ON c.ParentID = tree.ID WHERE tree.Lvl < 10)
  SELECT c.ID, c.ParentID, c.TypeName, IF(c.PicID > 0, CAST(c.PicID AS CHAR), '') AS PicUrl,
         c.OrderID, tree.Lvl AS `Level`
  FROM tree JOIN O2O_Mall_ShopCategory c ON c.ID = tree.ID
  ORDER BY tree.Lvl, c.OrderID, c.ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8044 a shop's own (custom) categories.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetShopCustomCagtegoryList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetShopCustomCagtegoryList(IN ShopID INT, OUT ReturnValue INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM O2O_Mall_Shop s WHERE s.ID = ShopID AND s.IsCanceled = 0) THEN
    SELECT '该门店不存在！' AS Message;
    SET ReturnValue = -1;
  ELSE
    SELECT c.ID AS ShopCustomCategoryID, c.Name, IF(c.PicID > 0, CAST(c.PicID AS CHAR), '') AS PicUrl
    FROM O2O_Mall_ShopCustomCagtegory c WHERE c.ShopID = ShopID
    ORDER BY c.OrderID, c.ID;
    SET ReturnValue = 0;
  END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8052 custom categories marked hot for the precinct (PrecinctDao.ChangeCagtegoryHot), of the
-- given shop when ShopID > 0.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetShopCustomCagtegory;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetShopCustomCagtegory(IN OwnerID INT, IN PrecinctID INT, IN ShopID INT, OUT ReturnValue INT)
BEGIN
  SELECT c.ID AS ShopCustomCategoryID, c.Name, c.Abstract,
         IF(c.PicID > 0, CAST(c.PicID AS CHAR), '') AS PicUrl, c.ShopID
  FROM O2O_Mall_ShopCustomCagtegoryPopularShow h
  JOIN O2O_Mall_ShopCustomCagtegory c ON c.ID = h.ShopCustomCagtegoryID
  JOIN O2O_Mall_Shop s ON s.ID = c.ShopID AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2
  WHERE h.PrecinctID = PrecinctID AND h.IsHot = 1 AND (IFNULL(ShopID, 0) <= 0 OR c.ShopID = ShopID)
  ORDER BY c.ShopID, c.OrderID, c.ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8045 (QueryType 1: a shop's products, by ShopCustomCagtegoryID, Keyword, NoticeID) and 8046
-- (QueryType 2: search; KeywordSql is the caller's WHERE fragment over O2O_Mall_Product a,
-- NULL = no keyword; ProductCategoryID = the category or its children; Distance in metres from
-- LngLat). Each filter applies when given. OrderBy: 1 best-selling, 2 cheapest, 3 dearest,
-- 4 nearest, other back-office order. ProductCount = the owner's quantity in the cart.
-- Paged; ReturnValue = total.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetProductList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetProductList(IN KeywordSql VARCHAR(1024), IN OwnerID INT, IN ShopID INT,
  IN QueryType TINYINT UNSIGNED, IN ShopCustomCagtegoryID INT, IN ProductCategoryID INT,
  IN PageIndex INT, IN PageSize INT, IN OrderBy TINYINT UNSIGNED, IN Keyword VARCHAR(200),
  IN NoticeID INT, IN LngLat VARCHAR(50), IN Distance INT, OUT ReturnValue INT)
proc: BEGIN
  DECLARE vSize INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 20);
  DECLARE vOffset INT DEFAULT GREATEST(IFNULL(PageIndex, 0), 0) * vSize;
  DECLARE vHasKeywordSql TINYINT DEFAULT IF(TRIM(IFNULL(KeywordSql, '')) = '', 0, 1);
  DECLARE vMax DOUBLE DEFAULT IF(IFNULL(Distance, 0) > 0 AND fun_MallDistance(LngLat, LngLat) IS NOT NULL, Distance, NULL);
  DECLARE vFailed TINYINT DEFAULT 0;

  DROP TEMPORARY TABLE IF EXISTS tmp_MallKeywordProduct;
  CREATE TEMPORARY TABLE tmp_MallKeywordProduct (ID BIGINT NOT NULL PRIMARY KEY);
  IF vHasKeywordSql = 1 THEN
    BEGIN
      DECLARE EXIT HANDLER FOR SQLEXCEPTION SET vFailed = 1;
      SET @o2o_MallKeywordSql = CONCAT('INSERT INTO tmp_MallKeywordProduct SELECT a.ID FROM O2O_Mall_Product a WHERE (', KeywordSql, ')');
      PREPARE o2o_MallKeywordStmt FROM @o2o_MallKeywordSql;
      EXECUTE o2o_MallKeywordStmt;
      DEALLOCATE PREPARE o2o_MallKeywordStmt;
    END;
    IF vFailed = 1 THEN
      DROP TEMPORARY TABLE IF EXISTS tmp_MallKeywordProduct;
      SELECT '搜索关键字有误！' AS Message;
      SET ReturnValue = -1;
      LEAVE proc;
    END IF;
  END IF;

  DROP TEMPORARY TABLE IF EXISTS tmp_MallProductList;
  CREATE TEMPORARY TABLE tmp_MallProductList AS
  SELECT a.ID, fun_MallDistance(LngLat, s.LngLat) AS Dist
  FROM O2O_Mall_Product a JOIN O2O_Mall_Shop s ON s.ID = a.ShopID
  WHERE a.IsShelves = 1 AND a.IsCanceled = 0 AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2
    AND (IFNULL(ShopID, 0) <= 0 OR a.ShopID = ShopID)
    AND (IFNULL(ShopCustomCagtegoryID, 0) <= 0 OR a.ShopCustomCagtegoryID = ShopCustomCagtegoryID)
    AND (IFNULL(ProductCategoryID, 0) <= 0 OR a.ProductCategoryID = ProductCategoryID
         OR a.ProductCategoryID IN (SELECT pc.ID FROM O2O_Mall_ProductCategory pc WHERE pc.ParentID = ProductCategoryID))
    AND (IFNULL(Keyword, '') = '' OR a.Name LIKE CONCAT('%', Keyword, '%'))
    AND (IFNULL(NoticeID, 0) <= 0 OR EXISTS (SELECT 1 FROM O2O_Mall_NoticeProducts n
         WHERE n.NoticeID = NoticeID AND n.ProductID = a.ID AND n.IsCanceled = 0))
    AND (vHasKeywordSql = 0 OR a.ID IN (SELECT k.ID FROM tmp_MallKeywordProduct k));
  IF vMax IS NOT NULL THEN
    DELETE FROM tmp_MallProductList WHERE Dist IS NULL OR Dist > vMax;
  END IF;

  SELECT COUNT(*) INTO ReturnValue FROM tmp_MallProductList;
  SELECT a.ShopID, a.ID AS ProductID, a.Name AS ProductName,
         (SELECT IFNULL(SUM(c.ProductCount), 0) FROM O2O_Mall_ShoppingCart c
           WHERE c.OwnerID = OwnerID AND c.ProductID = a.ID) AS ProductCount,
         a.Price, a.OriginalPrice, a.ShopCustomCagtegoryID AS ShopCustomCategoryID,
         IFNULL(sc.Name, '') AS ShopCustoCatetoryName, a.ProductCategoryID,
         IFNULL(pc.Name, '') AS ProductCategoryName, IF(a.PicID > 0, CAST(a.PicID AS CHAR), '') AS MainPicUrl,
         a.DealCount, s.ShopName, s.ShopType, CAST(ROUND(t.Dist) AS SIGNED) AS Distance,
         (SELECT IFNULL(ROUND(AVG(m.Score)), 0) FROM O2O_System_Comment m
           WHERE m.TypeID = 4 AND m.TargetID = a.ID) AS RecommendIndex,
         CAST(a.`Type` AS CHAR) AS `Type`, a.PointPrice
  FROM tmp_MallProductList t
  JOIN O2O_Mall_Product a ON a.ID = t.ID
  JOIN O2O_Mall_Shop s ON s.ID = a.ShopID
  LEFT JOIN O2O_Mall_ShopCustomCagtegory sc ON sc.ID = a.ShopCustomCagtegoryID
  LEFT JOIN O2O_Mall_ProductCategory pc ON pc.ID = a.ProductCategoryID
  ORDER BY IF(OrderBy = 1, -a.DealCount, 0), IF(OrderBy = 2, a.Price, 0), IF(OrderBy = 3, -a.Price, 0),
           IF(OrderBy = 4, t.Dist IS NULL, 0), IF(OrderBy = 4, t.Dist, 0), a.OrderID, a.ID
  LIMIT vOffset, vSize;
  DROP TEMPORARY TABLE IF EXISTS tmp_MallProductList;
  DROP TEMPORARY TABLE IF EXISTS tmp_MallKeywordProduct;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8047 product detail. ProductCount = stock; PayMold = the shop's CanCOD (1 = cash on delivery
-- allowed); PayTypes = the shop's configured pay types (Wygl_System_PayConfig), comma-separated.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetProductDetail;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetProductDetail(IN ProductID BIGINT, IN OwnerID INT, OUT ReturnValue INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM O2O_Mall_Product a JOIN O2O_Mall_Shop s ON s.ID = a.ShopID
                 WHERE a.ID = ProductID AND a.IsShelves = 1 AND a.IsCanceled = 0
                   AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2) THEN
    SELECT '该商品不存在或已下架！' AS Message;
    SET ReturnValue = -1;
  ELSE
    SELECT a.ID AS ProductID, a.Name AS ProductName,
           IF(a.PicID > 0, CAST(a.PicID AS CHAR), '') AS ThumbsUrl,
           IF(a.PicID > 0, CAST(a.PicID AS CHAR), '') AS PicsUrl,
           a.ShopID, s.ShopName, s.ShopType, a.Price, a.OriginalPrice,
           a.ShopCustomCagtegoryID AS ShopCustomCategoryID, IFNULL(sc.Name, '') AS ShopCustoCatetoryName,
           a.ProductCategoryID, IFNULL(pc.Name, '') AS ProductCategoryName, a.Abstract, a.CommentCount,
           a.DealCount, a.Stock AS ProductCount,
           (SELECT IFNULL(ROUND(AVG(m.Score)), 0) FROM O2O_System_Comment m
             WHERE m.TypeID = 4 AND m.TargetID = a.ID) AS RecommendIndex,
           CAST(a.`Type` AS CHAR) AS `Type`, a.PointPrice, s.ContactPhone, CAST(s.CanCOD AS SIGNED) AS PayMold,
           IFNULL((SELECT GROUP_CONCAT(DISTINCT pay.PayType ORDER BY pay.PayType)
                   FROM Wygl_System_PayConfig pay WHERE pay.ShopID = s.ID), '') AS PayTypes
    FROM O2O_Mall_Product a
    JOIN O2O_Mall_Shop s ON s.ID = a.ShopID
    LEFT JOIN O2O_Mall_ShopCustomCagtegory sc ON sc.ID = a.ShopCustomCagtegoryID
    LEFT JOIN O2O_Mall_ProductCategory pc ON pc.ID = a.ProductCategoryID
    WHERE a.ID = ProductID;
    SET ReturnValue = 0;
  END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8059/8082 product categories, flat with ParentID and depth; the caller nests them.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetProductCategoryList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetProductCategoryList(OUT ReturnValue INT)
BEGIN
  WITH RECURSIVE tree AS (
    SELECT c.ID, 1 AS Lvl FROM O2O_Mall_ProductCategory c WHERE c.ParentID = 0
    UNION ALL
    SELECT c.ID, tree.Lvl + 1 FROM O2O_Mall_ProductCategory c JOIN tree ON c.ParentID = tree.ID WHERE tree.Lvl < 10)
  SELECT c.ID AS CategoryID, c.ParentID, c.Name, IF(c.PicID > 0, CAST(c.PicID AS CHAR), '') AS PicUrl,
         c.OrderID, tree.Lvl AS `Level`
  FROM tree JOIN O2O_Mall_ProductCategory c ON c.ID = tree.ID
  ORDER BY tree.Lvl, c.OrderID, c.ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8048 rich text (RichTextType: 3 shop, 4 product, 6 product specifications, ...); '' if none.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_System_GetRichText;
DELIMITER $$
CREATE PROCEDURE O2O_System_GetRichText(IN TargetID BIGINT, IN `Type` TINYINT UNSIGNED, OUT ReturnValue INT)
BEGIN
  SELECT IFNULL((SELECT r.Content FROM O2O_System_RichText r
                 WHERE r.TargetID = TargetID AND r.TypeID = `Type` LIMIT 1), '') AS Content;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8076 discount products of the precinct (O2O_Mall_DiscountProduct), of ShopID when > 0.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetDiscountProduct;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetDiscountProduct(IN OwnerID INT, IN PrecinctID INT, IN ShopID INT, OUT ReturnValue INT)
BEGIN
  SELECT a.ID AS ProductID, a.Name AS ProductName, IFNULL(pc.Name, '') AS ProductCategoryName,
         a.OriginalPrice, a.Price, IF(a.PicID > 0, CAST(a.PicID AS CHAR), '') AS PicUrl, a.DealCount,
         (SELECT IFNULL(ROUND(AVG(m.Score)), 0) FROM O2O_System_Comment m
           WHERE m.TypeID = 4 AND m.TargetID = a.ID) AS RecommendIndex
  FROM O2O_Mall_Product a
  JOIN O2O_Mall_Shop s ON s.ID = a.ShopID AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2
  LEFT JOIN O2O_Mall_ProductCategory pc ON pc.ID = a.ProductCategoryID
  WHERE a.IsShelves = 1 AND a.IsCanceled = 0 AND (IFNULL(ShopID, 0) <= 0 OR a.ShopID = ShopID)
    AND EXISTS (SELECT 1 FROM O2O_Mall_DiscountProduct d WHERE d.PrecinctID = PrecinctID AND d.ProductID = a.ID)
  ORDER BY a.OrderID, a.ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8110 points products (PointPrice > 0) of shops bound to the precinct, of ShopID when > 0.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetPointProduct;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetPointProduct(IN OwnerID INT, IN PrecinctID INT, IN ShopID INT, OUT ReturnValue INT)
BEGIN
  SELECT a.ID AS ProductID, a.Name AS ProductName, IFNULL(pc.Name, '') AS ProductCategoryName,
         a.OriginalPrice, a.Price, IF(a.PicID > 0, CAST(a.PicID AS CHAR), '') AS PicUrl, a.DealCount,
         (SELECT IFNULL(ROUND(AVG(m.Score)), 0) FROM O2O_System_Comment m
           WHERE m.TypeID = 4 AND m.TargetID = a.ID) AS RecommendIndex, a.PointPrice
  FROM O2O_Mall_Product a
  JOIN O2O_Mall_Shop s ON s.ID = a.ShopID AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2
  LEFT JOIN O2O_Mall_ProductCategory pc ON pc.ID = a.ProductCategoryID
  WHERE a.IsShelves = 1 AND a.IsCanceled = 0 AND a.PointPrice > 0
    AND (IFNULL(ShopID, 0) <= 0 OR a.ShopID = ShopID)
    AND (IFNULL(PrecinctID, 0) <= 0 OR EXISTS (SELECT 1 FROM O2O_Mall_ShopPrecinctRealation r
         WHERE r.ShopID = a.ShopID AND r.PrecinctID = PrecinctID AND r.CheckStatus = 1))
  ORDER BY a.OrderID, a.ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8050 products marked hot for the precinct (O2O_Mall_PrecinctProductRelation), of ShopID when > 0.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetHotProduct;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetHotProduct(IN OwnerID INT, IN PrecinctID INT, IN ShopID INT, OUT ReturnValue INT)
BEGIN
  SELECT a.ID AS ProductID, a.Name AS ProductName, IFNULL(pc.Name, '') AS ProductCategoryName,
         a.OriginalPrice, a.Price, IF(a.PicID > 0, CAST(a.PicID AS CHAR), '') AS PicUrl,
         (SELECT IFNULL(ROUND(AVG(m.Score)), 0) FROM O2O_System_Comment m
           WHERE m.TypeID = 4 AND m.TargetID = a.ID) AS RecommendIndex
  FROM O2O_Mall_Product a
  JOIN O2O_Mall_Shop s ON s.ID = a.ShopID AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2
  LEFT JOIN O2O_Mall_ProductCategory pc ON pc.ID = a.ProductCategoryID
  WHERE a.IsShelves = 1 AND a.IsCanceled = 0 AND (IFNULL(ShopID, 0) <= 0 OR a.ShopID = ShopID)
    AND EXISTS (SELECT 1 FROM O2O_Mall_PrecinctProductRelation h
                WHERE h.PrecinctID = PrecinctID AND h.ProductID = a.ID AND h.IsHot = 1)
  ORDER BY a.DealCount DESC, a.OrderID, a.ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8051 shops marked hot for the precinct (O2O_Mall_ShopPopularShow).
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetHotShop;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetHotShop(IN OwnerID INT, IN PrecinctID INT, OUT ReturnValue INT)
BEGIN
  SELECT s.ID AS ShopID, s.ShopName, IF(s.LogoID > 0, CAST(s.LogoID AS CHAR), '') AS LogoUrl, s.ShopType
  FROM O2O_Mall_Shop s
  WHERE s.IsCanceled = 0 AND s.IsSubmitCheck = 2
    AND EXISTS (SELECT 1 FROM O2O_Mall_ShopPopularShow h
                WHERE h.PrecinctID = PrecinctID AND h.ShopID = s.ID AND h.IsHot = 1)
  ORDER BY s.OrderID, s.ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8049 add to cart: the same product again adds up. Refuses a bad count, a product not shown,
-- one of another shop, going over BuyLimit (> 0) or the stock. Returns the product's quantity
-- in the cart and that shop's cart totals (TotalCount as in 8068).
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_AddShoppingCart;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_AddShoppingCart(IN OwnerID INT, IN ShopID INT, IN ProductID BIGINT,
  IN ProductCount VARCHAR(10), OUT ReturnValue INT)
proc: BEGIN
  DECLARE vAdd, vHave, vStock, vLimit, vShop, vPrecinct INT;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF TRIM(IFNULL(ProductCount, '')) NOT REGEXP '^[0-9]{1,6}$' OR TRIM(ProductCount) + 0 <= 0 THEN
    SELECT '商品数量不正确！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  SET vAdd = TRIM(ProductCount) + 0;
  SELECT a.Stock, a.BuyLimit, a.ShopID INTO vStock, vLimit, vShop
  FROM O2O_Mall_Product a JOIN O2O_Mall_Shop s ON s.ID = a.ShopID
  WHERE a.ID = ProductID AND a.IsShelves = 1 AND a.IsCanceled = 0 AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2;
  IF vShop IS NULL THEN
    SELECT '该商品不存在或已下架！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF IFNULL(ShopID, 0) > 0 AND ShopID <> vShop THEN
    SELECT '该商品不属于此门店！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  SELECT IFNULL(SUM(c.ProductCount), 0) INTO vHave FROM O2O_Mall_ShoppingCart c
  WHERE c.OwnerID = OwnerID AND c.ProductID = ProductID;
  IF vLimit > 0 AND vHave + vAdd > vLimit THEN
    SELECT CONCAT('该商品每人限购', vLimit, '件！') AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF vHave + vAdd > vStock THEN
    SELECT '商品库存不足！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;

  IF vHave > 0 THEN
    UPDATE O2O_Mall_ShoppingCart c SET c.ProductCount = c.ProductCount + vAdd
    WHERE c.OwnerID = OwnerID AND c.ProductID = ProductID ORDER BY c.ID LIMIT 1;
  ELSE
    DELETE c FROM O2O_Mall_ShoppingCart c WHERE c.OwnerID = OwnerID AND c.ProductID = ProductID;
    INSERT INTO O2O_Mall_ShoppingCart (OwnerID, ShopID, ProductID, ProductCount, CreateTime)
    VALUES (OwnerID, vShop, ProductID, vAdd, NOW());
  END IF;

  SELECT o.PrecinctID INTO vPrecinct FROM O2O_Customer_Owner o WHERE o.ID = OwnerID;
  SELECT vHave + vAdd AS ProductCount,
         CAST(IFNULL(SUM(IF(d.ProductID IS NULL, c.ProductCount, 1)), 0) AS SIGNED) AS TotalCount,
         CAST(IFNULL(SUM(a.Price * c.ProductCount), 0) AS DECIMAL(18,2)) AS TotalPrice
  FROM O2O_Mall_ShoppingCart c
  JOIN O2O_Mall_Product a ON a.ID = c.ProductID AND a.IsShelves = 1 AND a.IsCanceled = 0
  LEFT JOIN (SELECT DISTINCT dp.ProductID FROM O2O_Mall_DiscountProduct dp WHERE dp.PrecinctID = vPrecinct) d
         ON d.ProductID = c.ProductID
  WHERE c.OwnerID = OwnerID AND c.ShopID = vShop;
  SET ReturnValue = vHave + vAdd;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8053 (QueryType 0: the whole cart, grouped by shop) and 8055 (QueryType 1: one shop's lines).
-- Only products still shown are listed. ID = the cart row (sent back to O2O_Mall_AddOrder).
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetShoppingCartList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetShoppingCartList(IN OwnerID INT, IN ShopID INT, IN QueryType TINYINT UNSIGNED, OUT ReturnValue INT)
BEGIN
  SELECT c.ID, c.ShopID, s.ShopName, s.ShopType, a.ID AS ProductID, a.Name AS ProductName,
         a.OriginalPrice, a.Price, c.ProductCount, a.ShopCustomCagtegoryID AS ShopCustomCategoryID,
         IFNULL(sc.Name, '') AS ShopCustoCatetoryName, a.ProductCategoryID,
         IFNULL(pc.Name, '') AS ProductCategoryName, IF(a.PicID > 0, CAST(a.PicID AS CHAR), '') AS MainPicUrl,
         a.DealCount,
         (SELECT IFNULL(ROUND(AVG(m.Score)), 0) FROM O2O_System_Comment m
           WHERE m.TypeID = 4 AND m.TargetID = a.ID) AS RecommendIndex
  FROM O2O_Mall_ShoppingCart c
  JOIN O2O_Mall_Product a ON a.ID = c.ProductID AND a.IsShelves = 1 AND a.IsCanceled = 0
  JOIN O2O_Mall_Shop s ON s.ID = c.ShopID AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2
  LEFT JOIN O2O_Mall_ShopCustomCagtegory sc ON sc.ID = a.ShopCustomCagtegoryID
  LEFT JOIN O2O_Mall_ProductCategory pc ON pc.ID = a.ProductCategoryID
  WHERE c.OwnerID = OwnerID AND c.ProductCount > 0
    AND (IFNULL(QueryType, 0) <> 1 OR c.ShopID = ShopID)
  ORDER BY c.ShopID, c.ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8054 set a cart line's quantity; 0 or less removes it. Refuses a product not in the cart and
-- going over BuyLimit (> 0) or the stock.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_ModifyShoppingCartList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_ModifyShoppingCartList(IN OwnerID INT, IN ProductID BIGINT, IN ProductCount INT, OUT ReturnValue INT)
proc: BEGIN
  DECLARE vStock, vLimit INT;
  IF NOT EXISTS (SELECT 1 FROM O2O_Mall_ShoppingCart c WHERE c.OwnerID = OwnerID AND c.ProductID = ProductID) THEN
    SELECT '购物车中没有该商品！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF IFNULL(ProductCount, 0) <= 0 THEN
    DELETE c FROM O2O_Mall_ShoppingCart c WHERE c.OwnerID = OwnerID AND c.ProductID = ProductID;
    SET ReturnValue = 0; LEAVE proc;
  END IF;
  SELECT a.Stock, a.BuyLimit INTO vStock, vLimit FROM O2O_Mall_Product a WHERE a.ID = ProductID;
  IF vLimit > 0 AND ProductCount > vLimit THEN
    SELECT CONCAT('该商品每人限购', vLimit, '件！') AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF ProductCount > IFNULL(vStock, 0) THEN
    SELECT '商品库存不足！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  UPDATE O2O_Mall_ShoppingCart c SET c.ProductCount = ProductCount
  WHERE c.OwnerID = OwnerID AND c.ProductID = ProductID;
  SET ReturnValue = ProductCount;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8057 quantity of one product in the owner's cart (0 when absent).
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetShoppingCartProductCount;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetShoppingCartProductCount(IN OwnerID INT, IN ProductID BIGINT, OUT ReturnValue INT)
BEGIN
  SELECT CAST(IFNULL(SUM(c.ProductCount), 0) AS SIGNED) AS ProductCount
  FROM O2O_Mall_ShoppingCart c WHERE c.OwnerID = OwnerID AND c.ProductID = ProductID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8068 cart totals, one row per shop: a discount product of the owner's precinct counts as one
-- item, any other product as its quantity; TotalPrice = sum of price x quantity.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetTotalShoppingCart;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetTotalShoppingCart(IN OwnerID INT, OUT ReturnValue INT)
BEGIN
  DECLARE vPrecinct INT;
  SELECT o.PrecinctID INTO vPrecinct FROM O2O_Customer_Owner o WHERE o.ID = OwnerID;
  SELECT CAST(SUM(IF(d.ProductID IS NULL, c.ProductCount, 1)) AS SIGNED) AS TotalCount,
         CAST(SUM(a.Price * c.ProductCount) AS DECIMAL(18,2)) AS TotalPrice, c.ShopID
  FROM O2O_Mall_ShoppingCart c
  JOIN O2O_Mall_Product a ON a.ID = c.ProductID AND a.IsShelves = 1 AND a.IsCanceled = 0
  JOIN O2O_Mall_Shop s ON s.ID = c.ShopID AND s.IsCanceled = 0 AND s.IsSubmitCheck = 2
  LEFT JOIN (SELECT DISTINCT dp.ProductID FROM O2O_Mall_DiscountProduct dp WHERE dp.PrecinctID = vPrecinct) d
         ON d.ProductID = c.ProductID
  WHERE c.OwnerID = OwnerID AND c.ProductCount > 0
  GROUP BY c.ShopID
  ORDER BY c.ShopID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8091 activities of the precinct (PrecinctID list holds it or 0), not cancelled.
-- QueryType: 0 开团 (sign-up open now), 1 预告 (not started), other: any time.
-- JoinStatus: 2 未报名 (owner not signed up), 3 已报名 (signed up), other: either.
-- (the codes of ActivityQuery.isJoin: 0开团 1预告 2未报名 3已报名)
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetActivityList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetActivityList(IN PrecinctID BIGINT, IN OwnerID BIGINT, IN JoinStatus INT,
  IN QueryType INT, OUT ReturnValue INT)
BEGIN
  SELECT t.* FROM (
    SELECT v.ID, v.Title, IF(v.Pic > 0, CAST(v.Pic AS CHAR), '') AS Pic, v.Price, v.OriginalPrice,
           v.CurrentJoinSum, v.MaxJoinSum, IFNULL(v.JoinExplain, '') AS JoinExplain,
           IF(EXISTS (SELECT 1 FROM O2O_Mall_ActivityOwnerRelation j
                      WHERE j.ActivityID = v.ID AND j.OwnerID = OwnerID AND j.isCancel <> 'yes'), 1, 0) AS IsJoin,
           v.JoinBeginTime, v.JoinEndTime, DATE_FORMAT(v.CreateDate, '%Y-%m-%d %H:%i:%s') AS CreateDate
    FROM O2O_Mall_Activity v
    WHERE v.IsCancel <> 1
      AND (IFNULL(PrecinctID, 0) <= 0 OR FIND_IN_SET('0', REPLACE(v.PrecinctID, ' ', '')) > 0
           OR FIND_IN_SET(CAST(PrecinctID AS CHAR), REPLACE(v.PrecinctID, ' ', '')) > 0)
      AND (IFNULL(QueryType, -1) NOT IN (0, 1)
           OR (QueryType = 0 AND v.JoinBeginTime <= NOW() AND v.JoinEndTime >= NOW())
           OR (QueryType = 1 AND v.JoinBeginTime > NOW()))
  ) t
  WHERE IFNULL(JoinStatus, -1) NOT IN (2, 3) OR (JoinStatus = 2 AND t.IsJoin = 0) OR (JoinStatus = 3 AND t.IsJoin = 1)
  ORDER BY t.JoinBeginTime DESC, t.ID DESC;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8089 one activity; IsJoin = 1 when the owner is signed up.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetActivityDetail;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetActivityDetail(IN ActivityID BIGINT, IN OwnerID BIGINT, OUT ReturnValue INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM O2O_Mall_Activity v WHERE v.ID = ActivityID AND v.IsCancel <> 1) THEN
    SELECT '该活动不存在或已取消！' AS Message;
    SET ReturnValue = -1;
  ELSE
    SELECT v.ID, v.Title, IF(v.Pic > 0, CAST(v.Pic AS CHAR), '') AS Pic, v.Price, v.OriginalPrice,
           v.CurrentJoinSum, v.MaxJoinSum, IFNULL(v.JoinExplain, '') AS JoinExplain,
           IF(EXISTS (SELECT 1 FROM O2O_Mall_ActivityOwnerRelation j
                      WHERE j.ActivityID = v.ID AND j.OwnerID = OwnerID AND j.isCancel <> 'yes'), 1, 0) AS IsJoin,
           v.JoinBeginTime, v.JoinEndTime, DATE_FORMAT(v.CreateDate, '%Y-%m-%d %H:%i:%s') AS CreateDate
    FROM O2O_Mall_Activity v WHERE v.ID = ActivityID;
    SET ReturnValue = 0;
  END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8090 sign up. Refuses an unknown owner, a missing or cancelled activity, sign-up not open
-- (before JoinBeginTime / after JoinEndTime), a second sign-up, a full one (MaxJoinSum > 0).
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_JoinActivity;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_JoinActivity(IN ActivityID BIGINT, IN OwnerID BIGINT, IN ContactMobile VARCHAR(32),
  IN ContactName VARCHAR(128), IN Memo VARCHAR(1024), OUT ReturnValue INT)
proc: BEGIN
  DECLARE vCancel INT;
  DECLARE vBegin, vEnd DATETIME;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  SELECT v.IsCancel, v.JoinBeginTime, v.JoinEndTime INTO vCancel, vBegin, vEnd
  FROM O2O_Mall_Activity v WHERE v.ID = ActivityID;
  IF vCancel IS NULL THEN
    SELECT '该活动不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF vCancel = 1 THEN
    SELECT '该活动已取消！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF vBegin IS NOT NULL AND vBegin > NOW() THEN
    SELECT '活动报名尚未开始！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF vEnd IS NOT NULL AND vEnd < NOW() THEN
    SELECT '活动报名已结束！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM O2O_Mall_ActivityOwnerRelation j
             WHERE j.ActivityID = ActivityID AND j.OwnerID = OwnerID AND j.isCancel <> 'yes') THEN
    SELECT '您已报名该活动，不能重复报名！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  UPDATE O2O_Mall_Activity v SET v.CurrentJoinSum = v.CurrentJoinSum + 1
  WHERE v.ID = ActivityID AND (v.MaxJoinSum <= 0 OR v.CurrentJoinSum < v.MaxJoinSum);
  IF ROW_COUNT() = 0 THEN
    SELECT '活动报名人数已满！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  INSERT INTO O2O_Mall_ActivityOwnerRelation (ActivityID, OwnerID, ContactMobile, ContactName, Memo, CreateDate, isCancel)
  VALUES (ActivityID, OwnerID, IFNULL(ContactMobile, ''), IFNULL(ContactName, ''), IFNULL(Memo, ''), NOW(), 'no');
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8092 cancel a sign-up: marks it isCancel = 'yes' and frees the place.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_JoinCancelActivity;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_JoinCancelActivity(IN ActivityID BIGINT, IN OwnerID BIGINT, OUT ReturnValue INT)
BEGIN
  UPDATE O2O_Mall_ActivityOwnerRelation j SET j.isCancel = 'yes'
  WHERE j.ActivityID = ActivityID AND j.OwnerID = OwnerID AND j.isCancel <> 'yes';
  IF ROW_COUNT() = 0 THEN
    SELECT '您尚未报名该活动！' AS Message;
    SET ReturnValue = -1;
  ELSE
    UPDATE O2O_Mall_Activity v SET v.CurrentJoinSum = GREATEST(v.CurrentJoinSum - 1, 0) WHERE v.ID = ActivityID;
    SET ReturnValue = 0;
  END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8042 comments on a target (TypeID: 1 company, 2 precinct, 3 shop, 4 product, 5 notice),
-- newest first. Paged; ReturnValue = total.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_System_GetCommentList;
DELIMITER $$
CREATE PROCEDURE O2O_System_GetCommentList(IN OwnerID INT, IN TargetID BIGINT, IN TypeID INT,
  IN PageIndex INT, IN PageSize INT, OUT ReturnValue INT)
BEGIN
  DECLARE vSize INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 20);
  DECLARE vOffset INT DEFAULT GREATEST(IFNULL(PageIndex, 0), 0) * vSize;
  SELECT COUNT(*) INTO ReturnValue FROM O2O_System_Comment m
  WHERE m.TypeID = TypeID AND m.TargetID = TargetID;
  SELECT IFNULL(o.NickName, '') AS NickName, m.Content, m.Score,
         DATE_FORMAT(m.CreateTime, '%Y-%m-%d %H:%i:%s') AS CreateTime
  FROM O2O_System_Comment m LEFT JOIN O2O_Customer_Owner o ON o.ID = m.CreateUserID
  WHERE m.TypeID = TypeID AND m.TargetID = TargetID
  ORDER BY m.CreateTime DESC, m.ID DESC
  LIMIT vOffset, vSize;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8043 add a comment. Refuses an unknown owner, a type outside 1-5, a score outside 1-5, and a
-- shop (3) or product (4) that does not exist. Counts it on the shop/product; a product comment
-- earns the owner the ReplyProductPoint points (O2O_Customer_Point_Record, ProcessType 5).
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_System_AddComment;
DELIMITER $$
CREATE PROCEDURE O2O_System_AddComment(IN OwnerID INT, IN TargetID BIGINT, IN TypeID INT,
  IN Content VARCHAR(200), IN Score INT, OUT ReturnValue INT)
proc: BEGIN
  DECLARE vPoint, vTotal INT DEFAULT 0;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF IFNULL(TypeID, 0) NOT BETWEEN 1 AND 5 THEN
    SELECT '评价类型不正确！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF IFNULL(Score, 0) NOT BETWEEN 1 AND 5 THEN
    SELECT '评分必须在1到5之间！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;
  IF (TypeID = 3 AND NOT EXISTS (SELECT 1 FROM O2O_Mall_Shop s WHERE s.ID = TargetID AND s.IsCanceled = 0))
     OR (TypeID = 4 AND NOT EXISTS (SELECT 1 FROM O2O_Mall_Product a WHERE a.ID = TargetID AND a.IsCanceled = 0)) THEN
    SELECT '评价对象不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
  END IF;

  INSERT INTO O2O_System_Comment (TypeID, TargetID, Score, Content, CreateUserID, CreateTime, UpdateUserID, UpdateTime)
  VALUES (TypeID, TargetID, Score, IFNULL(Content, ''), OwnerID, NOW(), OwnerID, NOW());
  SET ReturnValue = LAST_INSERT_ID();
  IF TypeID = 3 THEN
    UPDATE O2O_Mall_Shop s SET s.CommentCount = s.CommentCount + 1 WHERE s.ID = TargetID;
  ELSEIF TypeID = 4 THEN
    UPDATE O2O_Mall_Product a SET a.CommentCount = a.CommentCount + 1 WHERE a.ID = TargetID;
    SELECT IFNULL(MAX(p.SettingValue), 0) INTO vPoint FROM O2O_Customer_Point_Setting p WHERE p.SettingKey = 'ReplyProductPoint';
    IF vPoint <> 0 THEN
      SELECT o.TotalPoint INTO vTotal FROM O2O_Customer_Owner o WHERE o.ID = OwnerID;
      UPDATE O2O_Customer_Owner o SET o.TotalPoint = o.TotalPoint + vPoint WHERE o.ID = OwnerID;
      INSERT INTO O2O_Customer_Point_Record (OwnerID, ProcessType, ProcessTypeName, ProcessTargetId, ProcessMemo,
        ProcessNum, ProcessOriginNum, ProcessAfterNum, CreateTime)
      VALUES (OwnerID, 5, '商品评论奖励积分', TargetID, '', vPoint, vTotal, vTotal + vPoint, NOW());
    END IF;
  END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Dao8043 second step: marks the order line of the commented product IsCommented.
-- ReturnValue = lines changed.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_UpdateOrderDetail;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_UpdateOrderDetail(IN ProductID BIGINT, IN OrderID BIGINT, IN IsCommented INT, OUT ReturnValue INT)
BEGIN
  SELECT COUNT(*) INTO ReturnValue FROM O2O_Mall_OrderDetail d WHERE d.OrderID = OrderID AND d.ProductID = ProductID;
  IF ReturnValue = 0 THEN
    SELECT '该订单中没有此商品！' AS Message;
    SET ReturnValue = -1;
  ELSE
    UPDATE O2O_Mall_OrderDetail d SET d.IsCommented = IFNULL(IsCommented, 1)
    WHERE d.OrderID = OrderID AND d.ProductID = ProductID;
  END IF;
END$$
DELIMITER ;
