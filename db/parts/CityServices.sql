-- CityServices: the app's city/precinct pages (CityDao), property service requests
-- (ServicesDao), the version check (VersionDao) and publishing a forum topic (CommunityDao).
-- Conventions: parameters named as the callers pass them; OUT ReturnValue last (>= 0 success,
-- paged lists the total; < 0 failure with the message in the first cell of the first result).
-- Columns are always written with their table alias: an unqualified name is the parameter.
-- A picture "URL" is its System_File id as text ('' when there is none): the stand-in keeps no
-- file server.

-- ---------------------------------------------------------------------------------------------
-- Property
-- ---------------------------------------------------------------------------------------------

-- Cities: the second level of System_Area (root '0001' > province > city). Type 1 = hot cities
-- only; KeyWord matches the name anywhere or the pinyin from its start.
DROP PROCEDURE IF EXISTS O2O_Property_GetCity;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetCity(
    IN `Type` TINYINT UNSIGNED,
    IN KeyWord VARCHAR(100),
    OUT ReturnValue INT)
BEGIN
    SELECT c.ID AS CityID, c.AreaName AS CityName, c.IsHot, c.PY
    FROM System_Area c
    JOIN System_Area p ON p.AreaCode = c.ParentAreaCode
    WHERE p.ParentAreaCode = '0001'
      AND (IFNULL(`Type`, 0) <> 1 OR c.IsHot = 1)
      AND (IFNULL(KeyWord, '') = '' OR c.AreaName LIKE CONCAT('%', KeyWord, '%')
           OR c.PY LIKE CONCAT(KeyWord, '%'))
    ORDER BY c.PY, c.OrderID, c.ID;
    SET ReturnValue = 0;
END$$
DELIMITER ;

-- Open precincts (Status 1, not cancelled) of a city (CityID 0 = all), by name; nearest first
-- when LngLat ('lng,lat') is given. Distance in metres; HouseID = the precinct's root house.
DROP PROCEDURE IF EXISTS O2O_Property_GetPrecinct;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetPrecinct(
    IN CityID INT,
    IN LngLat VARCHAR(100),
    IN KeyWord VARCHAR(100),
    IN PageIndex INT,
    IN PageSize INT,
    OUT ReturnValue INT)
BEGIN
    DECLARE v_lng DOUBLE DEFAULT NULL;
    DECLARE v_lat DOUBLE DEFAULT NULL;
    DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 20);
    DECLARE v_offset INT DEFAULT GREATEST(IFNULL(PageIndex, 0), 0) * v_size;
    IF REPLACE(LngLat, ' ', '') REGEXP '^-?[0-9]+([.][0-9]+)?,-?[0-9]+([.][0-9]+)?$' THEN
        SET v_lng = CAST(SUBSTRING_INDEX(REPLACE(LngLat, ' ', ''), ',', 1) AS DOUBLE);
        SET v_lat = CAST(SUBSTRING_INDEX(REPLACE(LngLat, ' ', ''), ',', -1) AS DOUBLE);
    END IF;

    SELECT COUNT(*) INTO ReturnValue
    FROM O2O_Property_Precinct p
    WHERE p.`Status` = 1 AND p.IsCanceled = 0
      AND (IFNULL(CityID, 0) = 0 OR p.CityID = CAST(CityID AS CHAR))
      AND (IFNULL(KeyWord, '') = '' OR p.PrecinctName LIKE CONCAT('%', KeyWord, '%'));

    SELECT t.AreaName, t.PrecinctID, t.PrecinctName, IFNULL(t.Distance, 0) AS Distance, t.HouseID
    FROM (
        SELECT IFNULL(a.AreaName, '') AS AreaName, p.ID AS PrecinctID, p.PrecinctName, p.OrderID,
               CASE WHEN v_lat IS NOT NULL
                    AND p.LngLat REGEXP '^-?[0-9]+([.][0-9]+)?,-?[0-9]+([.][0-9]+)?$' THEN ROUND(12742000 * ASIN(SQRT(
                   POWER(SIN(RADIANS(CAST(SUBSTRING_INDEX(p.LngLat, ',', -1) AS DOUBLE) - v_lat) / 2), 2)
                   + COS(RADIANS(v_lat)) * COS(RADIANS(CAST(SUBSTRING_INDEX(p.LngLat, ',', -1) AS DOUBLE)))
                   * POWER(SIN(RADIANS(CAST(SUBSTRING_INDEX(p.LngLat, ',', 1) AS DOUBLE) - v_lng) / 2), 2))))
               END AS Distance,
               IFNULL((SELECT MIN(h.HouseID) FROM O2O_Property_HouseInfo h
                       WHERE h.PrecinctID = p.ID AND h.ParentID = 0), 0) AS HouseID
        FROM O2O_Property_Precinct p
        LEFT JOIN System_Area a ON CAST(a.ID AS CHAR) = p.CityID
        WHERE p.`Status` = 1 AND p.IsCanceled = 0
          AND (IFNULL(CityID, 0) = 0 OR p.CityID = CAST(CityID AS CHAR))
          AND (IFNULL(KeyWord, '') = '' OR p.PrecinctName LIKE CONCAT('%', KeyWord, '%'))
    ) t
    ORDER BY t.Distance IS NULL, t.Distance, t.OrderID, t.PrecinctID
    LIMIT v_offset, v_size;
END$$
DELIMITER ;

-- The areas directly under AreaCode (empty = the root '0001').
DROP PROCEDURE IF EXISTS O2O_Property_GetChildDistrict;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetChildDistrict(
    IN AreaCode VARCHAR(20),
    OUT ReturnValue INT)
BEGIN
    SELECT a.ID, a.AreaCode, a.AreaName, a.ParentAreaCode, a.OrderID
    FROM System_Area a
    WHERE a.ParentAreaCode = IFNULL(NULLIF(AreaCode, ''), '0001')
    ORDER BY a.OrderID, a.ID;
    SET ReturnValue = 0;
END$$
DELIMITER ;

-- Moves the owner to another open precinct and returns the owner with that precinct's phones.
DROP PROCEDURE IF EXISTS O2O_Property_SwitchPrecinct;
DELIMITER $$
CREATE PROCEDURE O2O_Property_SwitchPrecinct(
    IN OwnerID INT,
    IN PrecinctID INT,
    OUT ReturnValue INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
        SELECT '该业主不存在！' AS Message;
        SET ReturnValue = -1;
    ELSEIF NOT EXISTS (SELECT 1 FROM O2O_Property_Precinct p
                       WHERE p.ID = PrecinctID AND p.`Status` = 1 AND p.IsCanceled = 0) THEN
        SELECT '该小区不存在或未开通！' AS Message;
        SET ReturnValue = -2;
    ELSE
        UPDATE O2O_Customer_Owner o SET o.PrecinctID = PrecinctID WHERE o.ID = OwnerID;
        SELECT o.ID AS OwnerID, o.NickName, IF(o.HeadPicID > 0, CAST(o.HeadPicID AS CHAR), '') AS LogoUrl,
               p.ID AS PrecinctID, p.PrecinctName, p.ServiceCall, '' AS ServiceCallLogo,
               IFNULL(c.ContractPhone, '') AS CompanyCall, o.IsReceivePush
        FROM O2O_Customer_Owner o
        JOIN O2O_Property_Precinct p ON p.ID = PrecinctID
        LEFT JOIN O2O_Property_Company c ON c.ID = p.CompanyID
        WHERE o.ID = OwnerID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- The page links the precinct's company grants: its company-wide links and the precinct's own.
DROP PROCEDURE IF EXISTS O2O_Property_GetPrecinctPageLink;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetPrecinctPageLink(
    IN PrecinctID INT,
    OUT ReturnValue INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Property_Precinct p WHERE p.ID = PrecinctID AND p.IsCanceled = 0) THEN
        SELECT '该小区不存在！' AS Message;
        SET ReturnValue = -1;
    ELSE
        SELECT l.`Type`, l.Name, l.Url, IF(l.PicID > 0, CAST(l.PicID AS CHAR), '') AS PicUrl
        FROM O2O_Property_PageLink l
        JOIN O2O_Property_Precinct p ON p.ID = PrecinctID
        WHERE l.CompanyID = p.CompanyID AND (l.PrecinctID = 0 OR l.PrecinctID = p.ID)
        ORDER BY l.OrderID, l.ID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- Home-page carousel: published notices (Status 1) of send type 2 (首页轮询) with a picture,
-- linked to the precinct, of CategoryKey when one is given; newest first.
DROP PROCEDURE IF EXISTS O2O_Property_GetHomePagePics;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetHomePagePics(
    IN OwnerID INT,
    IN LngLat VARCHAR(10),
    IN PrecinctID INT,
    IN CategoryKey VARCHAR(4000),
    OUT ReturnValue INT)
BEGIN
    SELECT CAST(n.PicID AS CHAR) AS PicUrl, 2 AS TargetType, n.ID AS TargetID, n.Title AS TargetTitle,
           n.RuleCategory, IFNULL(n.RuleValue, '') AS RuleValue, IFNULL(r.Content, '') AS Content,
           n.ID AS NoticeID, DATE_FORMAT(IFNULL(n.PublishTime, n.CreateTime), '%Y-%m-%d %H:%i:%s') AS CreateTime
    FROM O2O_Property_Notice n
    JOIN O2O_Property_PrecinctNoticeRelation pr ON pr.NoticeID = n.ID AND pr.PrecinctID = PrecinctID
    LEFT JOIN O2O_System_RichText r ON r.TypeID = 5 AND r.TargetID = n.ID
    WHERE n.SendType = 2 AND n.`Status` = 1 AND n.PicID > 0
      AND (IFNULL(CategoryKey, '') = '' OR n.CategoryKey = CategoryKey)
    ORDER BY IFNULL(n.PublishTime, n.CreateTime) DESC, n.ID DESC;
    SET ReturnValue = 0;
END$$
DELIMITER ;

-- Phone book of a precinct: its service desk, its company's switchboard, then its contacts.
DROP PROCEDURE IF EXISTS O2O_Property_GetContactList;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetContactList(
    IN OwnerID INT,
    IN LngLat VARCHAR(50),
    IN PrecinctID INT,
    OUT ReturnValue INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Property_Precinct p WHERE p.ID = PrecinctID AND p.IsCanceled = 0) THEN
        SELECT '该小区不存在！' AS Message;
        SET ReturnValue = -1;
    ELSE
        SELECT t.Name, t.Phone, t.Category, t.CategoryName, t.OrderID
        FROM (
            SELECT p.PrecinctName AS Name, p.ServiceCall AS Phone, 1 AS Category,
                   '物业服务中心' AS CategoryName, 0 AS OrderID, 0 AS Seq, 0 AS ID
            FROM O2O_Property_Precinct p WHERE p.ID = PrecinctID AND p.ServiceCall <> ''
            UNION ALL
            SELECT c.CompanyName, c.ContractPhone, 2, '物业公司', 0, 1, 0
            FROM O2O_Property_Precinct p JOIN O2O_Property_Company c ON c.ID = p.CompanyID
            WHERE p.ID = PrecinctID AND c.ContractPhone <> ''
            UNION ALL
            SELECT k.Name, k.Phone, k.Category, k.CategoryName, k.OrderID, 2, k.ID
            FROM O2O_Property_Contact k WHERE k.PrecinctID = PrecinctID
        ) t
        ORDER BY t.Seq, t.OrderID, t.ID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- The tiles the back office saved for the precinct: home tiles (IsHome 1) or the others, of
-- SectionKey when one is given, in OrderID order.
DROP PROCEDURE IF EXISTS O2O_Property_GetPrecinctDesktop;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetPrecinctDesktop(
    IN PrecinctID INT,
    IN IsHome INT,
    IN SectionKey VARCHAR(4000),
    OUT ReturnValue INT)
BEGIN
    SELECT d.Category AS RuleCategory, d.TKey, IFNULL(d.TValue, '') AS RuleValue,
           IF(d.IconID > 0, CAST(d.IconID AS CHAR), '') AS IconUrl, d.OrderID
    FROM O2O_System_PrecinctDesktop d
    WHERE d.PrecinctID = PrecinctID AND d.IsHome = IFNULL(IsHome, 0)
      AND (IFNULL(SectionKey, '') = '' OR d.SectionKey = SectionKey)
    ORDER BY d.OrderID, d.ID;
    SET ReturnValue = 0;
END$$
DELIMITER ;

-- The children of a house in the precinct's house tree (HouseID 0 = its root nodes).
-- DeepestNode 1: a leaf (a room); SecDeepestNode 1: every child of it is a leaf.
DROP PROCEDURE IF EXISTS O2O_Property_GetChildHouse;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetChildHouse(
    IN HouseID BIGINT,
    IN PrecinctID INT,
    OUT ReturnValue INT)
BEGIN
    IF IFNULL(HouseID, 0) <> 0 AND NOT EXISTS (SELECT 1 FROM O2O_Property_HouseInfo h
                                               WHERE h.PrecinctID = PrecinctID AND h.HouseID = HouseID) THEN
        SELECT '该房屋不存在！' AS Message;
        SET ReturnValue = -1;
    ELSE
        SELECT h.HouseID, h.ResName, h.HouseName, CAST(h.ResKind AS SIGNED) AS Reskind,
               h.RoomStatus, h.RoomStatusName, h.`Level`,
               IF(EXISTS (SELECT 1 FROM O2O_Property_HouseInfo c
                          WHERE c.PrecinctID = h.PrecinctID AND c.ParentID = h.HouseID), 0, 1) AS DeepestNode,
               IF(EXISTS (SELECT 1 FROM O2O_Property_HouseInfo c
                          WHERE c.PrecinctID = h.PrecinctID AND c.ParentID = h.HouseID)
                  AND NOT EXISTS (SELECT 1 FROM O2O_Property_HouseInfo c
                                  JOIN O2O_Property_HouseInfo g ON g.PrecinctID = c.PrecinctID AND g.ParentID = c.HouseID
                                  WHERE c.PrecinctID = h.PrecinctID AND c.ParentID = h.HouseID), 1, 0) AS SecDeepestNode
        FROM O2O_Property_HouseInfo h
        WHERE h.PrecinctID = PrecinctID AND h.ParentID = IFNULL(HouseID, 0)
        ORDER BY h.OrderStr, h.HouseID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- The owner's verified houses (address status 1) in the precinct, with the precinct's and its
-- company's address: where property-supplied orders are delivered.
DROP PROCEDURE IF EXISTS O2O_Property_GetPrecinctOwnerAddress;
DELIMITER $$
CREATE PROCEDURE O2O_Property_GetPrecinctOwnerAddress(
    IN OwnerID INT,
    IN PrecinctID INT,
    OUT ReturnValue INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
        SELECT '该业主不存在！' AS Message;
        SET ReturnValue = -1;
    ELSEIF NOT EXISTS (SELECT 1 FROM O2O_Property_Precinct p WHERE p.ID = PrecinctID AND p.IsCanceled = 0) THEN
        SELECT '该小区不存在！' AS Message;
        SET ReturnValue = -2;
    ELSE
        SELECT a.ID AS AddressID, a.HouseID, a.HouseName, a.OwnerName, a.MobilePhone,
               p.ID AS PrecinctID, p.PrecinctName, p.Address AS PrecinctAddress,
               IFNULL(c.CompanyName, '') AS CompanyName, IFNULL(c.Address, '') AS CompanyAddress,
               IFNULL(c.ContractPhone, '') AS CompanyPhone
        FROM O2O_Customer_OwnerAddress a
        JOIN O2O_Property_Precinct p ON p.ID = a.PrecinctID
        LEFT JOIN O2O_Property_Company c ON c.ID = p.CompanyID
        WHERE a.OwnerID = OwnerID AND a.PrecinctID = PrecinctID AND a.`Status` = 1
        ORDER BY a.ID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Services (table O2O_Service_Services; history O2O_Service_ServicesFlow)
-- Status: 0 待处理, 1 处理中, 2 已完成, 9 已评价. StyleCatalog: 'w' 报修, 'j' 建议, '8' 表扬.
-- ---------------------------------------------------------------------------------------------

-- What the app sends the property system with a request: the owner's verified house there
-- and the company server's address.
DROP PROCEDURE IF EXISTS O2O_Services_GetWyServicesInfo;
DELIMITER $$
CREATE PROCEDURE O2O_Services_GetWyServicesInfo(
    IN OwnerID INT,
    IN PrecinctID INT,
    IN HouseID BIGINT,
    OUT ReturnValue INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
        SELECT '该业主不存在！' AS Message;
        SET ReturnValue = -1;
    ELSEIF NOT EXISTS (SELECT 1 FROM O2O_Customer_OwnerAddress a WHERE a.OwnerID = OwnerID
                       AND a.PrecinctID = PrecinctID AND a.HouseID = HouseID AND a.`Status` = 1) THEN
        SELECT '该房屋尚未认证，不能申请物业服务！' AS Message;
        SET ReturnValue = -2;
    ELSE
        SELECT o.ID AS OwnerID, IF(a.OwnerName <> '', a.OwnerName, o.OwnerName) AS OwnerName,
               o.MobilePhone, p.ID AS PrecinctID, p.PrecinctName, a.HouseID,
               IFNULL(h.HouseName, a.HouseName) AS HouseName, IFNULL(h.HouseShortName, '') AS HouseShortName,
               IFNULL(c.ServerAddress, '') AS ServerAddress
        FROM O2O_Customer_Owner o
        JOIN O2O_Customer_OwnerAddress a ON a.OwnerID = o.ID AND a.PrecinctID = PrecinctID
             AND a.HouseID = HouseID AND a.`Status` = 1
        JOIN O2O_Property_Precinct p ON p.ID = a.PrecinctID
        LEFT JOIN O2O_Property_Company c ON c.ID = p.CompanyID
        LEFT JOIN O2O_Property_HouseInfo h ON h.PrecinctID = a.PrecinctID AND h.HouseID = a.HouseID
        WHERE o.ID = OwnerID
        ORDER BY a.ID
        LIMIT 1;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- A new request (status 0) with its first history row; returns its ids.
DROP PROCEDURE IF EXISTS O2O_Services_AddServices;
DELIMITER $$
CREATE PROCEDURE O2O_Services_AddServices(
    IN OwnerID INT,
    IN StyleCatalog VARCHAR(10),
    IN CatalogType TINYINT UNSIGNED,
    IN PrecinctID INT,
    IN HouseID BIGINT,
    IN ContactName VARCHAR(200),
    IN ContactPhone VARCHAR(20),
    IN Content VARCHAR(200),
    IN PicID BIGINT,
    IN BusinessID BIGINT,
    IN WyPhotoAnnexID BIGINT,
    IN WyServiceNo VARCHAR(100),
    OUT ReturnValue INT)
BEGIN
    DECLARE v_id BIGINT;
    IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
        SELECT '该业主不存在！' AS Message;
        SET ReturnValue = -1;
    ELSEIF TRIM(IFNULL(Content, '')) = '' THEN
        SELECT '服务内容不能为空！' AS Message;
        SET ReturnValue = -2;
    ELSE
        INSERT INTO O2O_Service_Services (OwnerID, PrecinctID, HouseID, `Status`, StyleCatalog, CatalogType,
            ContactName, ContactPhone, Content, PicID, BusinessID, WyServiceNo, WyPhotoAnnexID, IsCanceled, CreateTime)
        VALUES (OwnerID, IFNULL(PrecinctID, 0), IFNULL(HouseID, 0), 0, IFNULL(StyleCatalog, ''), IFNULL(CatalogType, 0),
            IFNULL(ContactName, ''), IFNULL(ContactPhone, ''), Content, IFNULL(PicID, 0), IFNULL(BusinessID, 0),
            IFNULL(WyServiceNo, ''), IFNULL(WyPhotoAnnexID, 0), 0, NOW());
        SET v_id = LAST_INSERT_ID();
        INSERT INTO O2O_Service_ServicesFlow (ServiceID, `Status`, WorkStatus, ChangeUserName, ChangeUserPhone, Remark, CreateTime)
        VALUES (v_id, 0, 0, LEFT(IFNULL(ContactName, ''), 10), IFNULL(ContactPhone, ''), '', NOW());
        SELECT v_id AS ServiceID, IFNULL(PicID, 0) AS PhotoAnnexID, IFNULL(WyPhotoAnnexID, 0) AS WyPhotoAnnexID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- A request with its history: one row per history step (Flow* columns), oldest first.
DROP PROCEDURE IF EXISTS O2O_Services_GetServicesDetail;
DELIMITER $$
CREATE PROCEDURE O2O_Services_GetServicesDetail(
    IN ServiceID BIGINT,
    OUT ReturnValue INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Service_Services s WHERE s.ID = ServiceID AND s.IsCanceled = 0) THEN
        SELECT '该服务单不存在！' AS Message;
        SET ReturnValue = -1;
    ELSE
        SELECT s.ID AS ServiceID, s.PicID AS PhotoAnnexID, s.WyPhotoAnnexID, s.StyleCatalog,
               CASE s.StyleCatalog WHEN 'w' THEN '报修' WHEN 'j' THEN '建议' WHEN '8' THEN '表扬' ELSE '其他' END AS StyleCatalogName,
               s.CatalogType, '' AS CatalogTypeName, s.Content,
               IFNULL((SELECT h.HouseName FROM O2O_Property_HouseInfo h
                       WHERE h.PrecinctID = s.PrecinctID AND h.HouseID = s.HouseID LIMIT 1), '') AS HouseName,
               s.`Status`,
               CASE s.`Status` WHEN 0 THEN '待处理' WHEN 1 THEN '处理中' WHEN 2 THEN '已完成' WHEN 9 THEN '已评价' ELSE '' END AS StatusName,
               s.ContactName, s.ContactPhone, DATE_FORMAT(s.CreateTime, '%Y-%m-%d %H:%i:%s') AS CreateTime,
               IF(s.PicID > 0, CAST(s.PicID AS CHAR), '') AS PicUrls, s.WyServiceNo,
               f.`Status` AS FlowStatus,
               CASE f.`Status` WHEN 0 THEN '待处理' WHEN 1 THEN '处理中' WHEN 2 THEN '已完成' WHEN 9 THEN '已评价' ELSE '' END AS FlowStatusName,
               DATE_FORMAT(f.CreateTime, '%Y-%m-%d %H:%i:%s') AS FlowCreateTime,
               f.Score, f.ChangeUserName, f.ChangeUserPhone, f.Remark
        FROM O2O_Service_Services s
        LEFT JOIN O2O_Service_ServicesFlow f ON f.ServiceID = s.ID
        WHERE s.ID = ServiceID
        ORDER BY f.CreateTime, f.ID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- The owner's live requests in a precinct, newest first. StyleCatalog 'w', '8' or 'j' selects
-- that kind, anything else every kind but 'w' (as the status counts of 8078); Status is a
-- comma list of statuses ('' = all).
DROP PROCEDURE IF EXISTS O2O_Services_GetServicesList;
DELIMITER $$
CREATE PROCEDURE O2O_Services_GetServicesList(
    IN OwnerID INT,
    IN LngLat VARCHAR(20),
    IN StyleCatalog VARCHAR(10),
    IN `Status` VARCHAR(4000),
    IN PrecinctID INT,
    IN PageIndex INT,
    IN PageSize INT,
    OUT ReturnValue INT)
BEGIN
    DECLARE v_catalog VARCHAR(10) DEFAULT IFNULL(StyleCatalog, '');
    DECLARE v_status VARCHAR(4000) DEFAULT REPLACE(IFNULL(`Status`, ''), ' ', '');
    DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 20);
    DECLARE v_offset INT DEFAULT GREATEST(IFNULL(PageIndex, 0), 0) * v_size;

    SELECT COUNT(*) INTO ReturnValue
    FROM O2O_Service_Services s
    WHERE s.OwnerID = OwnerID AND s.PrecinctID = PrecinctID AND s.IsCanceled = 0
      AND ((v_catalog IN ('w', '8', 'j') AND s.StyleCatalog = v_catalog)
           OR (v_catalog NOT IN ('w', '8', 'j') AND s.StyleCatalog <> 'w'))
      AND (v_status = '' OR FIND_IN_SET(s.`Status`, v_status) > 0);

    SELECT s.ID AS ServiceID, s.PicID AS PhotoAnnexID, s.WyPhotoAnnexID, s.StyleCatalog,
           CASE s.StyleCatalog WHEN 'w' THEN '报修' WHEN 'j' THEN '建议' WHEN '8' THEN '表扬' ELSE '其他' END AS StyleCatalogName,
           s.CatalogType, '' AS CatalogTypeName, s.Content,
           IFNULL((SELECT h.HouseName FROM O2O_Property_HouseInfo h
                   WHERE h.PrecinctID = s.PrecinctID AND h.HouseID = s.HouseID LIMIT 1), '') AS HouseName,
           s.`Status`,
           CASE s.`Status` WHEN 0 THEN '待处理' WHEN 1 THEN '处理中' WHEN 2 THEN '已完成' WHEN 9 THEN '已评价' ELSE '' END AS StatusName,
           s.ContactName, s.ContactPhone, DATE_FORMAT(s.CreateTime, '%Y-%m-%d %H:%i:%s') AS CreateTime,
           IF(s.PicID > 0, CAST(s.PicID AS CHAR), '') AS PicUrls, s.WyServiceNo
    FROM O2O_Service_Services s
    WHERE s.OwnerID = OwnerID AND s.PrecinctID = PrecinctID AND s.IsCanceled = 0
      AND ((v_catalog IN ('w', '8', 'j') AND s.StyleCatalog = v_catalog)
           OR (v_catalog NOT IN ('w', '8', 'j') AND s.StyleCatalog <> 'w'))
      AND (v_status = '' OR FIND_IN_SET(s.`Status`, v_status) > 0)
    ORDER BY s.CreateTime DESC, s.ID DESC
    LIMIT v_offset, v_size;
END$$
DELIMITER ;

-- Withdraws a request (IsCanceled 1): it leaves the lists and the status counts.
DROP PROCEDURE IF EXISTS O2O_Services_DeleteService;
DELIMITER $$
CREATE PROCEDURE O2O_Services_DeleteService(
    IN ServiceID BIGINT,
    OUT ReturnValue INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Service_Services s WHERE s.ID = ServiceID AND s.IsCanceled = 0) THEN
        SELECT '该服务单不存在！' AS Message;
        SET ReturnValue = -1;
    ELSE
        UPDATE O2O_Service_Services s SET s.IsCanceled = 1 WHERE s.ID = ServiceID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- The owner rates a completed request (score 1 to 5): status 9 with a history row.
DROP PROCEDURE IF EXISTS O2O_Services_EvaluationServices;
DELIMITER $$
CREATE PROCEDURE O2O_Services_EvaluationServices(
    IN ServiceID BIGINT,
    IN Score INT,
    IN Remark VARCHAR(500),
    OUT ReturnValue INT)
BEGIN
    DECLARE v_status INT DEFAULT NULL;
    SELECT s.`Status` INTO v_status FROM O2O_Service_Services s WHERE s.ID = ServiceID AND s.IsCanceled = 0;
    IF v_status IS NULL THEN
        SELECT '该服务单不存在！' AS Message;
        SET ReturnValue = -1;
    ELSEIF IFNULL(Score, 0) NOT BETWEEN 1 AND 5 THEN
        SELECT '评分必须在1到5之间！' AS Message;
        SET ReturnValue = -2;
    ELSEIF v_status <> 2 THEN
        SELECT '服务单未完成或已评价，不能评价！' AS Message;
        SET ReturnValue = -3;
    ELSE
        UPDATE O2O_Service_Services s SET s.`Status` = 9, s.Score = Score, s.Remark = IFNULL(Remark, '')
        WHERE s.ID = ServiceID;
        INSERT INTO O2O_Service_ServicesFlow (ServiceID, `Status`, WorkStatus, ChangeUserName, ChangeUserPhone, Score, Remark, CreateTime)
        SELECT s.ID, 9, 9, LEFT(s.ContactName, 10), s.ContactPhone, Score, IFNULL(Remark, ''), NOW()
        FROM O2O_Service_Services s WHERE s.ID = ServiceID;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- Status report on a request (8035): WorkStatus 0, 1 or 2 becomes its status, with a history row
-- naming who changed it. An evaluated request is closed.
DROP PROCEDURE IF EXISTS O2O_Services_UpdateServicesStatus;
DELIMITER $$
CREATE PROCEDURE O2O_Services_UpdateServicesStatus(
    IN ID BIGINT,
    IN WorkStatus INT,
    IN KindID INT,
    IN ChangeUserName VARCHAR(10),
    IN ChangeUserPhone VARCHAR(20),
    IN Remark VARCHAR(500),
    OUT ReturnValue INT)
BEGIN
    DECLARE v_status INT DEFAULT NULL;
    SELECT s.`Status` INTO v_status FROM O2O_Service_Services s WHERE s.ID = ID AND s.IsCanceled = 0;
    IF v_status IS NULL THEN
        SELECT '该服务单不存在！' AS Message;
        SET ReturnValue = -1;
    ELSEIF IFNULL(WorkStatus, -1) NOT IN (0, 1, 2) THEN
        SELECT '服务状态不正确！' AS Message;
        SET ReturnValue = -2;
    ELSEIF v_status = 9 THEN
        SELECT '该服务单已评价，不能再更改状态！' AS Message;
        SET ReturnValue = -3;
    ELSE
        UPDATE O2O_Service_Services s SET s.`Status` = WorkStatus WHERE s.ID = ID;
        INSERT INTO O2O_Service_ServicesFlow (ServiceID, `Status`, WorkStatus, KindID, ChangeUserName, ChangeUserPhone, Remark, CreateTime)
        VALUES (ID, WorkStatus, WorkStatus, IFNULL(KindID, 0), IFNULL(ChangeUserName, ''), IFNULL(ChangeUserPhone, ''),
                IFNULL(Remark, ''), NOW());
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- System
-- ---------------------------------------------------------------------------------------------

-- Sort key of a version number: its first four parts as numbers of 8 digits, so that keys
-- compare as the versions do ('1.10' -> 00000001000000100000000000000000 > '1.9'); a part's
-- leading digits count ('2-beta' as 2).
DROP FUNCTION IF EXISTS O2O_System_VersionKey;
DELIMITER $$
CREATE FUNCTION O2O_System_VersionKey(v VARCHAR(50)) RETURNS VARCHAR(32) DETERMINISTIC
BEGIN
    DECLARE s VARCHAR(70) DEFAULT CONCAT(IFNULL(v, ''), '.0.0.0.0');
    RETURN CONCAT(LPAD(REGEXP_SUBSTR(SUBSTRING_INDEX(s, '.', 1), '^[0-9]{1,8}'), 8, '0'),
                  LPAD(REGEXP_SUBSTR(SUBSTRING_INDEX(SUBSTRING_INDEX(s, '.', 2), '.', -1), '^[0-9]{1,8}'), 8, '0'),
                  LPAD(REGEXP_SUBSTR(SUBSTRING_INDEX(SUBSTRING_INDEX(s, '.', 3), '.', -1), '^[0-9]{1,8}'), 8, '0'),
                  LPAD(REGEXP_SUBSTR(SUBSTRING_INDEX(SUBSTRING_INDEX(s, '.', 4), '.', -1), '^[0-9]{1,8}'), 8, '0'));
END$$
DELIMITER ;

-- The newest published version (PublishDate not in the future) for the OS, against the
-- client's VersionNumber. IsMustUpdate 1 when any version newer than the client's is
-- mandatory. No version published: one row with HasNewVersion 0 and the client's number.
DROP PROCEDURE IF EXISTS O2O_System_GetLatestVersion;
DELIMITER $$
CREATE PROCEDURE O2O_System_GetLatestVersion(
    IN VersionNumber VARCHAR(50),
    IN OS VARCHAR(10),
    OUT ReturnValue INT)
BEGIN
    DECLARE v_mine VARCHAR(32) DEFAULT O2O_System_VersionKey(VersionNumber);
    DECLARE v_must INT DEFAULT 0;
    IF TRIM(IFNULL(OS, '')) = '' THEN
        SELECT '系统类型不能为空！' AS Message;
        SET ReturnValue = -1;
    ELSE
        SELECT IFNULL(MAX(a.IsMustUpdate), 0) INTO v_must
        FROM O2O_System_AppVersion a
        WHERE a.OS = TRIM(OS) AND a.PublishDate <= NOW() AND O2O_System_VersionKey(a.VersionNumber) > v_mine;

        SELECT IF(x.VersionKey > v_mine, 1, 0) AS HasNewVersion, IF(v_must > 0, 1, 0) AS IsMustUpdate,
               IFNULL(x.VersionNumber, IFNULL(VersionNumber, '')) AS VersionNumber,
               IFNULL(x.UpdateInfo, '') AS UpdateInfo, IFNULL(DATE_FORMAT(x.PublishDate, '%Y-%m-%d'), '') AS PublishDate,
               IFNULL(x.PublishUrl, '') AS PublishUrl
        FROM (SELECT 1 AS one) d
        LEFT JOIN (SELECT a.VersionNumber, a.UpdateInfo, a.PublishDate, a.PublishUrl,
                          O2O_System_VersionKey(a.VersionNumber) AS VersionKey
                   FROM O2O_System_AppVersion a
                   WHERE a.OS = TRIM(OS) AND a.PublishDate <= NOW()
                   ORDER BY VersionKey DESC, a.PublishDate DESC, a.ID DESC
                   LIMIT 1) x ON 1 = 1;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Community
-- ---------------------------------------------------------------------------------------------

-- A resident's new topic. A blacklisted owner is refused (as replies are); publishing earns the
-- PubTopicPoint setting, added to the owner's TotalPoint and written to the points ledger
-- (ProcessType 6; 1 register, 2 buy, 3 sign-in, 4 reply, 5 product comment).
DROP PROCEDURE IF EXISTS O2O_Community_PublishTopic;
DELIMITER $$
CREATE PROCEDURE O2O_Community_PublishTopic(
    IN OwnerID BIGINT,
    IN PrecinctID BIGINT,
    IN TypeID BIGINT,
    IN Title VARCHAR(100),
    IN Content VARCHAR(1000),
    IN Pic BIGINT,
    OUT ReturnValue INT)
BEGIN
    DECLARE v_id BIGINT;
    DECLARE v_point INT DEFAULT 0;
    DECLARE v_total INT DEFAULT 0;
    IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
        SELECT '该业主不存在！' AS Message;
        SET ReturnValue = -1;
    ELSEIF EXISTS (SELECT 1 FROM O2O_Community_BlackList b WHERE b.OwnerID = OwnerID) THEN
        SELECT '该用户无法发布' AS Message;
        SET ReturnValue = -2;
    ELSEIF TRIM(IFNULL(Content, '')) = '' THEN
        SELECT '话题内容不能为空！' AS Message;
        SET ReturnValue = -3;
    ELSE
        INSERT INTO O2O_Community_Topic (OwnerID, PrecinctID, TypeID, Title, Content, PicID, CreateTime)
        VALUES (OwnerID, IFNULL(PrecinctID, 0), IFNULL(TypeID, 0), IFNULL(Title, ''), Content, IFNULL(Pic, 0), NOW());
        SET v_id = LAST_INSERT_ID();
        SET v_point = IFNULL((SELECT ps.SettingValue FROM O2O_Customer_Point_Setting ps
                              WHERE ps.SettingKey = 'PubTopicPoint' ORDER BY ps.ID DESC LIMIT 1), 0);
        IF v_point <> 0 THEN
            SELECT o.TotalPoint INTO v_total FROM O2O_Customer_Owner o WHERE o.ID = OwnerID;
            UPDATE O2O_Customer_Owner o SET o.TotalPoint = o.TotalPoint + v_point WHERE o.ID = OwnerID;
            INSERT INTO O2O_Customer_Point_Record (OwnerID, ProcessType, ProcessTypeName, ProcessTargetId,
                ProcessMemo, ProcessNum, ProcessOriginNum, ProcessAfterNum, CreateTime)
            VALUES (OwnerID, 6, '社区发帖奖励积分', v_id, '', v_point, v_total, v_total + v_point, NOW());
        END IF;
        SELECT v_id AS TopicID, v_point AS Point;
        SET ReturnValue = 0;
    END IF;
END$$
DELIMITER ;
