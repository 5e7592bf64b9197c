-- Order placement, payment and tracking (job J33), the app side of the pay configuration (J2:
-- O2O_Mall_GetPayConfigByPayType, O2O_System_GetWappayInfo) and the balance refund step of the
-- order workflow (J8: O2O_Mall_RecoverOrderBalance).
--
-- Conventions: parameters as the C# callers name them; every procedure ends with
-- OUT ReturnValue (>= 0 success, < 0 failure with the message as the first cell of the first
-- result set). Parameters share their names with columns, so every column is written with its
-- table alias (an unqualified name is the parameter).
--
-- Order statuses (Mall/Common/Enum/OrderStatus): 1 待付款, 2 待发货, 3 已发货, 4 已签收, 5 退款中,
-- 6 已退款, 7 已取消, 8 待确认. PayMold: 0 在线支付, 1 货到付款, -1 未选择.
-- O2O_Mall_Order.ChargeSum is the part left for the payment gateway, UseBalance the part paid
-- from the owner's balance (their sum is the order total: goods + delivery fee).
-- Balance ledger (O2O_Customer_Process_Record) rows written here, ProcessTargetId = order ID:
--   1 订单消费 (balance spent on an order, negative), 2 订单退款 (balance given back, positive),
--   3 订单修改-退回余额 (balance given back when the owner lowers UseBalance, positive).
-- O2O_Mall_Order.Type: 0 from the cart, 1 in-store reservation, 2 direct order of one product.

SET NAMES utf8mb4;

-- ---------------------------------------------------------------------------------------------
-- 8060: orders from cart rows. One order per shop of the chosen rows, all with @OrderNo (one
-- gateway payment pays them together). Prices come from O2O_Mall_Product, the delivery fee from
-- the chosen O2O_Mall_ShopDistributionWay (added to the order of that way's shop); @ChargeSum
-- from the app is not trusted: ChargeSum = total - balance used. @UseBalance is taken from the
-- owner's TotalBalance (spread over the orders in shop order) with a ledger row each.
-- Status: 待付款, or 待发货 for cash on delivery or an order paid wholly from balance.
-- Returns one row (OrderID, OrderNo) per order; code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_AddOrder;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_AddOrder(
    IN ShoppingCartIDS TEXT, IN OwnerID INT, IN ShopID INT, IN OrderNo VARCHAR(50),
    IN ChargeSum DECIMAL(18,2), IN OwnerDeliveryAddressID INT,
    IN DistributionType TINYINT UNSIGNED, IN DistributionWayID INT,
    IN DistributionStartDate VARCHAR(10), IN DistributionEndDate VARCHAR(10),
    IN DistributionStartTime VARCHAR(10), IN DistributionEndTime VARCHAR(10),
    IN Remark VARCHAR(500), IN DistributionTimeID TINYINT UNSIGNED, IN PrecinctID INT,
    IN PayMold INT, IN UseBalance DECIMAL(18,2), OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_ids TEXT DEFAULT REPLACE(REPLACE(REPLACE(IFNULL(ShoppingCartIDS, ''), ' ', ''), ';', ','), '|', ',');
    DECLARE v_shopFilter INT DEFAULT IFNULL(ShopID, 0);
    DECLARE v_use DECIMAL(18,2) DEFAULT IFNULL(UseBalance, 0);
    DECLARE v_owner BIGINT;
    DECLARE v_balance DECIMAL(18,2);
    DECLARE v_n INT;
    DECLARE v_name VARCHAR(200);
    DECLARE v_total DECIMAL(18,2);
    DECLARE v_wayShop INT DEFAULT 0;
    DECLARE v_wayName VARCHAR(100) DEFAULT '';
    DECLARE v_fee DECIMAL(18,2) DEFAULT 0;
    DECLARE v_contact VARCHAR(200) DEFAULT '';
    DECLARE v_phone VARCHAR(50) DEFAULT '';
    DECLARE v_address VARCHAR(500) DEFAULT '';
    DECLARE v_area VARCHAR(200) DEFAULT '';
    DECLARE v_sd DATE DEFAULT CAST(NULLIF(DistributionStartDate, '') AS DATE);
    DECLARE v_ed DATE DEFAULT CAST(NULLIF(DistributionEndDate, '') AS DATE);
    DECLARE v_st DATETIME DEFAULT ADDTIME(CAST(IFNULL(v_sd, '1900-01-01') AS DATETIME), CAST(NULLIF(DistributionStartTime, '') AS TIME));
    DECLARE v_et DATETIME DEFAULT ADDTIME(CAST(IFNULL(v_ed, IFNULL(v_sd, '1900-01-01')) AS DATETIME), CAST(NULLIF(DistributionEndTime, '') AS TIME));
    DECLARE v_shop INT DEFAULT -1;
    DECLARE v_next INT;
    DECLARE v_sum DECIMAL(18,2);
    DECLARE v_orderUse DECIMAL(18,2);
    DECLARE v_status INT;
    DECLARE v_order BIGINT;
    DECLARE v_first BIGINT DEFAULT 0;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    START TRANSACTION;
    SELECT ow.ID, IFNULL(ow.TotalBalance, 0) INTO v_owner, v_balance
      FROM O2O_Customer_Owner ow WHERE ow.ID = OwnerID FOR UPDATE;
    IF v_owner IS NULL THEN
        ROLLBACK; SELECT '该业主不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;

    -- the chosen cart rows: the owner's, listed in @ShoppingCartIDS, of @ShopID when given
    SELECT COUNT(*) INTO v_n
      FROM O2O_Mall_ShoppingCart c LEFT JOIN O2O_Mall_Product p ON p.ID = c.ProductID
     WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
       AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter)
       FOR UPDATE;
    IF v_n = 0 THEN
        ROLLBACK; SELECT '请选择要结算的商品！' AS Message; SET ReturnValue = -2; LEAVE proc;
    END IF;

    SET v_name = NULL;
    SELECT IFNULL(p.Name, '') INTO v_name
      FROM O2O_Mall_ShoppingCart c LEFT JOIN O2O_Mall_Product p ON p.ID = c.ProductID
     WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
       AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter)
       AND (p.ID IS NULL OR p.IsCanceled = 1 OR p.IsShelves <> 1)
     LIMIT 1;
    IF v_name IS NOT NULL THEN
        ROLLBACK; SELECT CONCAT('商品【', v_name, '】已下架！') AS Message; SET ReturnValue = -3; LEAVE proc;
    END IF;

    SELECT t.Name INTO v_name
      FROM (SELECT p.Name, IFNULL(p.Stock, 0) AS Stock, SUM(c.ProductCount) AS Cnt
              FROM O2O_Mall_ShoppingCart c JOIN O2O_Mall_Product p ON p.ID = c.ProductID
             WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
               AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter)
             GROUP BY p.ID, p.Name, p.Stock) t
     WHERE t.Cnt > t.Stock LIMIT 1;
    IF v_name IS NOT NULL THEN
        ROLLBACK; SELECT CONCAT('商品【', v_name, '】库存不足！') AS Message; SET ReturnValue = -4; LEAVE proc;
    END IF;

    IF IFNULL(DistributionWayID, 0) > 0 THEN
        SELECT w.ShopID, w.DistributionWayTypeName, IFNULL(w.DistributionWayFee, 0)
          INTO v_wayShop, v_wayName, v_fee
          FROM O2O_Mall_ShopDistributionWay w
         WHERE w.ID = DistributionWayID
           AND w.ShopID IN (SELECT p.ShopID FROM O2O_Mall_ShoppingCart c JOIN O2O_Mall_Product p ON p.ID = c.ProductID
                             WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
                               AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter));
        IF v_wayShop = 0 THEN
            ROLLBACK; SELECT '配送方式不存在！' AS Message; SET ReturnValue = -5; LEAVE proc;
        END IF;
    END IF;

    IF IFNULL(OwnerDeliveryAddressID, 0) > 0 THEN
        SET v_n = 0;
        SELECT 1, d.ContactName, d.ContactPhone, d.Address,
               CONCAT_WS(' ', NULLIF(a1.AreaName, ''), NULLIF(a2.AreaName, ''), NULLIF(a3.AreaName, ''), NULLIF(a4.AreaName, ''))
          INTO v_n, v_contact, v_phone, v_address, v_area
          FROM O2O_Customer_DeliveryAddress d
          LEFT JOIN System_Area a1 ON a1.ID = d.ProvinceID
          LEFT JOIN System_Area a2 ON a2.ID = d.CityID
          LEFT JOIN System_Area a3 ON a3.ID = d.AreaID
          LEFT JOIN System_Area a4 ON a4.ID = d.StreetID
         WHERE d.ID = OwnerDeliveryAddressID AND d.OwnerID = OwnerID;
        IF v_n = 0 THEN
            ROLLBACK; SELECT '收货地址不存在！' AS Message; SET ReturnValue = -6; LEAVE proc;
        END IF;
    END IF;

    SELECT SUM(p.Price * c.ProductCount) + v_fee INTO v_total
      FROM O2O_Mall_ShoppingCart c JOIN O2O_Mall_Product p ON p.ID = c.ProductID
     WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
       AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter);
    IF v_use < 0 THEN
        ROLLBACK; SELECT '使用余额不能为负数！' AS Message; SET ReturnValue = -7; LEAVE proc;
    END IF;
    IF v_use > v_total THEN
        ROLLBACK; SELECT '使用余额不能超过订单金额！' AS Message; SET ReturnValue = -7; LEAVE proc;
    END IF;
    IF v_use > v_balance THEN
        ROLLBACK; SELECT '余额不足！' AS Message; SET ReturnValue = -8; LEAVE proc;
    END IF;

    shops: LOOP
        SET v_next = NULL;
        SELECT MIN(p.ShopID) INTO v_next
          FROM O2O_Mall_ShoppingCart c JOIN O2O_Mall_Product p ON p.ID = c.ProductID
         WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
           AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter) AND p.ShopID > v_shop;
        IF v_next IS NULL THEN
            LEAVE shops;
        END IF;
        SET v_shop = v_next;

        SELECT SUM(p.Price * c.ProductCount) + IF(v_wayShop = v_shop, v_fee, 0) INTO v_sum
          FROM O2O_Mall_ShoppingCart c JOIN O2O_Mall_Product p ON p.ID = c.ProductID
         WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
           AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter) AND p.ShopID = v_shop;
        SET v_orderUse = LEAST(v_use, v_sum);
        SET v_use = v_use - v_orderUse;
        SET v_status = IF(IFNULL(PayMold, -1) = 1 OR v_sum = v_orderUse, 2, 1);

        INSERT INTO O2O_Mall_Order
            (ShopID, OwnerID, PrecinctID, OrderNo, OrderStatus, ChargeSum, ActualChargeSum, UseBalance, UsePoint,
             Remark, PayType, PayMold, OrderContactName, OrderContactPhone, OrderDeliveryAddress, OrderDeliveryArea,
             UserDeliveryAddressID, OwnerDeliveryAddressID, DistributionWayID, DistributionWayTypeName,
             DistributionWayFee, DistributionType, DistributionTimeID, DistributionStartDate, DistributionEndDate,
             DistributionStartTime, DistributionEndTime, IsShow, IsCanceled, CreateTime, DealTime, `Type`)
        VALUES
            (v_shop, OwnerID, IFNULL(PrecinctID, 0), OrderNo, v_status, v_sum - v_orderUse, v_sum - v_orderUse, v_orderUse, 0,
             IFNULL(Remark, ''), 0, IFNULL(PayMold, -1), v_contact, v_phone, v_address, v_area,
             IFNULL(OwnerDeliveryAddressID, 0), IFNULL(OwnerDeliveryAddressID, 0),
             IF(v_wayShop = v_shop, DistributionWayID, 0), IF(v_wayShop = v_shop, v_wayName, ''),
             IF(v_wayShop = v_shop, v_fee, 0), IFNULL(DistributionType, 0), IFNULL(DistributionTimeID, 0), v_sd, v_ed,
             v_st, v_et, 1, 0, NOW(), IF(v_sum = v_orderUse, NOW(), NULL), 0);
        SET v_order = LAST_INSERT_ID();
        IF v_first = 0 THEN
            SET v_first = v_order;
        END IF;

        INSERT INTO O2O_Mall_OrderDetail (OrderID, ProductID, Price, `Count`, CreateDate, IsCanceled, IsCommented)
        SELECT v_order, p.ID, p.Price, SUM(c.ProductCount), NOW(), 0, 0
          FROM O2O_Mall_ShoppingCart c JOIN O2O_Mall_Product p ON p.ID = c.ProductID
         WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
           AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter) AND p.ShopID = v_shop
         GROUP BY p.ID, p.Price;

        UPDATE O2O_Mall_Product p JOIN O2O_Mall_OrderDetail d ON d.ProductID = p.ID
           SET p.Stock = p.Stock - d.`Count`, p.DealCount = IFNULL(p.DealCount, 0) + d.`Count`
         WHERE d.OrderID = v_order;

        INSERT INTO O2O_Mall_OrderStatusDetail (OrderID, OrderStatus, Abstract, CreateDate, Remark, CreateUserID)
        VALUES (v_order, v_status, CONCAT('状态[', ELT(v_status, '待付款', '待发货'), ']'), NOW(), '提交订单', 0);

        IF v_orderUse > 0 THEN
            INSERT INTO O2O_Customer_Process_Record
                (OwnerID, ProcessType, ProcessTypeName, ProcessTargetId, ProcessMemo, ProcessNum, ProcessOriginNum, ProcessAfterNum, CreateTime)
            VALUES (OwnerID, 1, '订单消费', v_order, CONCAT('订单[', OrderNo, ']使用余额'), -v_orderUse, v_balance, v_balance - v_orderUse, NOW());
            UPDATE O2O_Customer_Owner ow SET ow.TotalBalance = IFNULL(ow.TotalBalance, 0) - v_orderUse WHERE ow.ID = OwnerID;
            SET v_balance = v_balance - v_orderUse;
        END IF;
    END LOOP;

    DELETE c FROM O2O_Mall_ShoppingCart c
     WHERE c.OwnerID = OwnerID AND FIND_IN_SET(c.ID, v_ids) > 0 AND c.ProductCount > 0
       AND (v_shopFilter = 0 OR c.ShopID = v_shopFilter);
    COMMIT;

    SELECT o.ID AS OrderID, o.OrderNo FROM O2O_Mall_Order o
     WHERE o.ID BETWEEN v_first AND v_order AND o.OwnerID = OwnerID ORDER BY o.ID;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8083: in-store reservation of one product of @ShopID. The order waits for the shop (待确认;
-- the back office sets the price through OrderService.SaveProcess), so stock is not touched.
-- The caller then reads the shop's phone by @OrderNo and texts it. Row (OrderID, OrderNo); 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_AddOrderForType1;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_AddOrderForType1(
    IN OwnerID INT, IN ProductID INT, IN OrderNo VARCHAR(50), IN PrecinctID INT, IN ShopID INT,
    OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_shop INT;
    DECLARE v_price DECIMAL(18,2);
    DECLARE v_order BIGINT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner ow WHERE ow.ID = OwnerID) THEN
        SELECT '该业主不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    SELECT p.ShopID, IFNULL(p.Price, 0) INTO v_shop, v_price
      FROM O2O_Mall_Product p JOIN O2O_Mall_Shop s ON s.ID = p.ShopID
     WHERE p.ID = ProductID AND (IFNULL(ShopID, 0) = 0 OR p.ShopID = ShopID)
       AND IFNULL(p.IsCanceled, 0) = 0 AND p.IsShelves = 1 AND IFNULL(s.IsCanceled, 0) = 0;
    IF v_shop IS NULL THEN
        SELECT '该商品不存在或已下架！' AS Message; SET ReturnValue = -2; LEAVE proc;
    END IF;

    START TRANSACTION;
    INSERT INTO O2O_Mall_Order (ShopID, OwnerID, PrecinctID, OrderNo, OrderStatus, ChargeSum, ActualChargeSum,
                                UseBalance, PayMold, IsShow, IsCanceled, CreateTime, `Type`)
    VALUES (v_shop, OwnerID, IFNULL(PrecinctID, 0), OrderNo, 8, v_price, v_price, 0, -1, 1, 0, NOW(), 1);
    SET v_order = LAST_INSERT_ID();
    INSERT INTO O2O_Mall_OrderDetail (OrderID, ProductID, Price, `Count`, CreateDate, IsCanceled, IsCommented)
    VALUES (v_order, ProductID, v_price, 1, NOW(), 0, 0);
    INSERT INTO O2O_Mall_OrderStatusDetail (OrderID, OrderStatus, Abstract, CreateDate, Remark, CreateUserID)
    VALUES (v_order, 8, '状态[待确认]', NOW(), '到店消费预约', 0);
    COMMIT;

    SELECT v_order AS OrderID, OrderNo AS OrderNo;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8106: direct order of one product (count 1) with delivery data: 待付款 at the product price
-- plus the delivery fee; stock -1, DealCount +1. Pay type and balance are chosen later (8084).
-- Row (OrderID, OrderNo); 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_AddOrderForType2;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_AddOrderForType2(
    IN OwnerID INT, IN ProductID INT, IN OrderNo VARCHAR(50), IN OwnerDeliveryAddressID INT,
    IN DistributionType TINYINT UNSIGNED, IN DistributionWayID INT,
    IN DistributionStartDate VARCHAR(10), IN DistributionEndDate VARCHAR(10),
    IN DistributionStartTime VARCHAR(10), IN DistributionEndTime VARCHAR(10),
    IN Remark VARCHAR(500), IN DistributionTimeID TINYINT UNSIGNED, IN PrecinctID INT,
    OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_shop INT;
    DECLARE v_name VARCHAR(200);
    DECLARE v_price DECIMAL(18,2);
    DECLARE v_stock INT;
    DECLARE v_n INT DEFAULT 0;
    DECLARE v_wayName VARCHAR(100) DEFAULT '';
    DECLARE v_fee DECIMAL(18,2) DEFAULT 0;
    DECLARE v_contact VARCHAR(200) DEFAULT '';
    DECLARE v_phone VARCHAR(50) DEFAULT '';
    DECLARE v_address VARCHAR(500) DEFAULT '';
    DECLARE v_area VARCHAR(200) DEFAULT '';
    DECLARE v_sd DATE DEFAULT CAST(NULLIF(DistributionStartDate, '') AS DATE);
    DECLARE v_ed DATE DEFAULT CAST(NULLIF(DistributionEndDate, '') AS DATE);
    DECLARE v_st DATETIME DEFAULT ADDTIME(CAST(IFNULL(v_sd, '1900-01-01') AS DATETIME), CAST(NULLIF(DistributionStartTime, '') AS TIME));
    DECLARE v_et DATETIME DEFAULT ADDTIME(CAST(IFNULL(v_ed, IFNULL(v_sd, '1900-01-01')) AS DATETIME), CAST(NULLIF(DistributionEndTime, '') AS TIME));
    DECLARE v_order BIGINT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner ow WHERE ow.ID = OwnerID) THEN
        SELECT '该业主不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;

    START TRANSACTION;
    SELECT p.ShopID, p.Name, IFNULL(p.Price, 0), IFNULL(p.Stock, 0) INTO v_shop, v_name, v_price, v_stock
      FROM O2O_Mall_Product p
     WHERE p.ID = ProductID AND IFNULL(p.IsCanceled, 0) = 0 AND p.IsShelves = 1 FOR UPDATE;
    IF v_shop IS NULL THEN
        ROLLBACK; SELECT '该商品不存在或已下架！' AS Message; SET ReturnValue = -2; LEAVE proc;
    END IF;
    IF v_stock < 1 THEN
        ROLLBACK; SELECT CONCAT('商品【', v_name, '】库存不足！') AS Message; SET ReturnValue = -4; LEAVE proc;
    END IF;

    IF IFNULL(DistributionWayID, 0) > 0 THEN
        SELECT 1, w.DistributionWayTypeName, IFNULL(w.DistributionWayFee, 0) INTO v_n, v_wayName, v_fee
          FROM O2O_Mall_ShopDistributionWay w WHERE w.ID = DistributionWayID AND w.ShopID = v_shop;
        IF v_n = 0 THEN
            ROLLBACK; SELECT '配送方式不存在！' AS Message; SET ReturnValue = -5; LEAVE proc;
        END IF;
    END IF;

    IF IFNULL(OwnerDeliveryAddressID, 0) > 0 THEN
        SET v_n = 0;
        SELECT 1, d.ContactName, d.ContactPhone, d.Address,
               CONCAT_WS(' ', NULLIF(a1.AreaName, ''), NULLIF(a2.AreaName, ''), NULLIF(a3.AreaName, ''), NULLIF(a4.AreaName, ''))
          INTO v_n, v_contact, v_phone, v_address, v_area
          FROM O2O_Customer_DeliveryAddress d
          LEFT JOIN System_Area a1 ON a1.ID = d.ProvinceID
          LEFT JOIN System_Area a2 ON a2.ID = d.CityID
          LEFT JOIN System_Area a3 ON a3.ID = d.AreaID
          LEFT JOIN System_Area a4 ON a4.ID = d.StreetID
         WHERE d.ID = OwnerDeliveryAddressID AND d.OwnerID = OwnerID;
        IF v_n = 0 THEN
            ROLLBACK; SELECT '收货地址不存在！' AS Message; SET ReturnValue = -6; LEAVE proc;
        END IF;
    END IF;

    INSERT INTO O2O_Mall_Order
        (ShopID, OwnerID, PrecinctID, OrderNo, OrderStatus, ChargeSum, ActualChargeSum, UseBalance, UsePoint,
         Remark, PayType, PayMold, OrderContactName, OrderContactPhone, OrderDeliveryAddress, OrderDeliveryArea,
         UserDeliveryAddressID, OwnerDeliveryAddressID, DistributionWayID, DistributionWayTypeName,
         DistributionWayFee, DistributionType, DistributionTimeID, DistributionStartDate, DistributionEndDate,
         DistributionStartTime, DistributionEndTime, IsShow, IsCanceled, CreateTime, `Type`)
    VALUES
        (v_shop, OwnerID, IFNULL(PrecinctID, 0), OrderNo, 1, v_price + v_fee, v_price + v_fee, 0, 0,
         IFNULL(Remark, ''), 0, -1, v_contact, v_phone, v_address, v_area,
         IFNULL(OwnerDeliveryAddressID, 0), IFNULL(OwnerDeliveryAddressID, 0), IFNULL(DistributionWayID, 0), v_wayName,
         v_fee, IFNULL(DistributionType, 0), IFNULL(DistributionTimeID, 0), v_sd, v_ed,
         v_st, v_et, 1, 0, NOW(), 2);
    SET v_order = LAST_INSERT_ID();
    INSERT INTO O2O_Mall_OrderDetail (OrderID, ProductID, Price, `Count`, CreateDate, IsCanceled, IsCommented)
    VALUES (v_order, ProductID, v_price, 1, NOW(), 0, 0);
    UPDATE O2O_Mall_Product p SET p.Stock = p.Stock - 1, p.DealCount = IFNULL(p.DealCount, 0) + 1 WHERE p.ID = ProductID;
    INSERT INTO O2O_Mall_OrderStatusDetail (OrderID, OrderStatus, Abstract, CreateDate, Remark, CreateUserID)
    VALUES (v_order, 1, '状态[待付款]', NOW(), '提交订单', 0);
    COMMIT;

    SELECT v_order AS OrderID, OrderNo AS OrderNo;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8084: the owner changes an unpaid order (待付款): pay type, delivery address (snapshot) and the
-- balance used. The order total (ChargeSum + UseBalance) stays; ChargeSum = total - @UseBalance
-- (the app's @ChargeSum is not trusted). More balance is taken from the owner, less is given
-- back, each with a ledger row; an order then paid wholly from balance becomes 待发货. Code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_UpdaeOrder;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_UpdaeOrder(
    IN OwnerID INT, IN OrderID INT, IN PayType INT, IN OwnerDeliveryAddressID INT,
    IN ChargeSum DECIMAL(18,2), IN UseBalance DECIMAL(18,2), OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_use DECIMAL(18,2) DEFAULT IFNULL(UseBalance, 0);
    DECLARE v_status INT;
    DECLARE v_total DECIMAL(18,2);
    DECLARE v_old DECIMAL(18,2);
    DECLARE v_orderNo VARCHAR(50);
    DECLARE v_balance DECIMAL(18,2);
    DECLARE v_n INT DEFAULT 0;
    DECLARE v_contact VARCHAR(200);
    DECLARE v_phone VARCHAR(50);
    DECLARE v_address VARCHAR(500);
    DECLARE v_area VARCHAR(200);
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    START TRANSACTION;
    SELECT IFNULL(ow.TotalBalance, 0) INTO v_balance FROM O2O_Customer_Owner ow WHERE ow.ID = OwnerID FOR UPDATE;
    SELECT o.OrderStatus, IFNULL(o.ChargeSum, 0) + IFNULL(o.UseBalance, 0), IFNULL(o.UseBalance, 0), o.OrderNo
      INTO v_status, v_total, v_old, v_orderNo
      FROM O2O_Mall_Order o
     WHERE o.ID = OrderID AND o.OwnerID = OwnerID AND IFNULL(o.IsCanceled, 0) = 0 FOR UPDATE;
    IF v_status IS NULL OR v_balance IS NULL THEN
        ROLLBACK; SELECT '该订单不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    IF v_status <> 1 THEN
        ROLLBACK; SELECT '该订单不是待付款订单，不能修改！' AS Message; SET ReturnValue = -2; LEAVE proc;
    END IF;
    IF v_use < 0 THEN
        ROLLBACK; SELECT '使用余额不能为负数！' AS Message; SET ReturnValue = -7; LEAVE proc;
    END IF;
    IF v_use > v_total THEN
        ROLLBACK; SELECT '使用余额不能超过订单金额！' AS Message; SET ReturnValue = -7; LEAVE proc;
    END IF;
    IF v_use - v_old > v_balance THEN
        ROLLBACK; SELECT '余额不足！' AS Message; SET ReturnValue = -8; LEAVE proc;
    END IF;

    IF IFNULL(OwnerDeliveryAddressID, 0) > 0 THEN
        SELECT 1, d.ContactName, d.ContactPhone, d.Address,
               CONCAT_WS(' ', NULLIF(a1.AreaName, ''), NULLIF(a2.AreaName, ''), NULLIF(a3.AreaName, ''), NULLIF(a4.AreaName, ''))
          INTO v_n, v_contact, v_phone, v_address, v_area
          FROM O2O_Customer_DeliveryAddress d
          LEFT JOIN System_Area a1 ON a1.ID = d.ProvinceID
          LEFT JOIN System_Area a2 ON a2.ID = d.CityID
          LEFT JOIN System_Area a3 ON a3.ID = d.AreaID
          LEFT JOIN System_Area a4 ON a4.ID = d.StreetID
         WHERE d.ID = OwnerDeliveryAddressID AND d.OwnerID = OwnerID;
        IF v_n = 0 THEN
            ROLLBACK; SELECT '收货地址不存在！' AS Message; SET ReturnValue = -6; LEAVE proc;
        END IF;
        UPDATE O2O_Mall_Order o
           SET o.OrderContactName = v_contact, o.OrderContactPhone = v_phone, o.OrderDeliveryAddress = v_address,
               o.OrderDeliveryArea = v_area, o.OwnerDeliveryAddressID = OwnerDeliveryAddressID,
               o.UserDeliveryAddressID = OwnerDeliveryAddressID
         WHERE o.ID = OrderID;
    END IF;

    IF v_use <> v_old THEN
        INSERT INTO O2O_Customer_Process_Record
            (OwnerID, ProcessType, ProcessTypeName, ProcessTargetId, ProcessMemo, ProcessNum, ProcessOriginNum, ProcessAfterNum, CreateTime)
        VALUES (OwnerID, IF(v_use > v_old, 1, 3), IF(v_use > v_old, '订单消费', '订单修改-退回余额'), OrderID,
                CONCAT('订单[', v_orderNo, ']修改使用余额'), v_old - v_use, v_balance, v_balance + v_old - v_use, NOW());
        UPDATE O2O_Customer_Owner ow SET ow.TotalBalance = IFNULL(ow.TotalBalance, 0) + v_old - v_use WHERE ow.ID = OwnerID;
    END IF;

    UPDATE O2O_Mall_Order o
       SET o.PayType = IF(IFNULL(PayType, 0) > 0, PayType, o.PayType),
           o.UseBalance = v_use, o.ChargeSum = v_total - v_use, o.ActualChargeSum = v_total - v_use,
           o.OrderStatus = IF(v_total = v_use, 2, 1), o.DealTime = IF(v_total = v_use, NOW(), o.DealTime)
     WHERE o.ID = OrderID;
    IF v_total = v_use THEN
        INSERT INTO O2O_Mall_OrderStatusDetail (OrderID, OrderStatus, Abstract, CreateDate, Remark, CreateUserID)
        VALUES (OrderID, 2, '状态[待付款]-状态[待发货]', NOW(), '余额支付', 0);
    END IF;
    COMMIT;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Payment notification (MallAPIDao.OrderCharge, code returned raw to the notify page).
-- A successful trade (@TradeStatus TRADE_SUCCESS / TRADE_FINISHED, cut to 10 characters, or
-- WeChat's SUCCESS) moves the orders of @OutTradeNo from 待付款 to 待发货 once, recording
-- @TradeNo as PayCode and the deal time: 100. Nothing changed (repeat notification, or a trade
-- status that is not a success): 0. Unknown order number: -1; an order no longer awaiting
-- payment that this trade did not pay: -2.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_OrderPayCharge;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_OrderPayCharge(
    IN OutTradeNo VARCHAR(50), IN TradeNo VARCHAR(200), IN TradeStatus VARCHAR(10), OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_all INT;
    DECLARE v_unpaid INT;
    DECLARE v_paid INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    START TRANSACTION;
    SELECT COUNT(*), IFNULL(SUM(o.OrderStatus = 1 AND IFNULL(o.IsCanceled, 0) = 0), 0),
           IFNULL(SUM(o.PayCode = TradeNo AND TradeNo <> ''), 0)
      INTO v_all, v_unpaid, v_paid
      FROM O2O_Mall_Order o WHERE o.OrderNo = OutTradeNo AND IFNULL(OutTradeNo, '') <> '' FOR UPDATE;
    IF v_all = 0 THEN
        ROLLBACK; SELECT '该订单不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    IF IFNULL(TradeStatus, '') NOT IN ('TRADE_SUCC', 'TRADE_FINI', 'SUCCESS') OR v_paid > 0 THEN
        ROLLBACK; SET ReturnValue = 0; LEAVE proc;
    END IF;
    IF v_unpaid = 0 THEN
        ROLLBACK; SELECT '该订单不是待付款订单！' AS Message; SET ReturnValue = -2; LEAVE proc;
    END IF;

    INSERT INTO O2O_Mall_OrderStatusDetail (OrderID, OrderStatus, Abstract, CreateDate, Remark, CreateUserID)
    SELECT o.ID, 2, '状态[待付款]-状态[待发货]', NOW(), CONCAT('支付成功，交易号：', IFNULL(TradeNo, '')), 0
      FROM O2O_Mall_Order o WHERE o.OrderNo = OutTradeNo AND o.OrderStatus = 1 AND IFNULL(o.IsCanceled, 0) = 0;
    UPDATE O2O_Mall_Order o
       SET o.OrderStatus = 2, o.PayCode = IFNULL(TradeNo, ''), o.DealTime = NOW(), o.ActualChargeSum = o.ChargeSum
     WHERE o.OrderNo = OutTradeNo AND o.OrderStatus = 1 AND IFNULL(o.IsCanceled, 0) = 0;
    COMMIT;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8061: the owner's orders (shown, not cancelled), newest first, filtered by @OrderStatus (a
-- comma list of status codes; empty or 0 = all), paged (0-based @PageIndex). One row per order
-- line: the order's columns (ResultCode8061) with the line's (OrderDetail). Code = total orders.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetOrderList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetOrderList(
    IN OwnerID BIGINT, IN OrderStatus TEXT, IN PageIndex INT, IN PageSize INT, OUT ReturnValue INT)
BEGIN
    DECLARE v_status TEXT DEFAULT REPLACE(IFNULL(OrderStatus, ''), ' ', '');
    DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 20);
    DECLARE v_offset INT DEFAULT GREATEST(IFNULL(PageIndex, 0), 0) * v_size;
    DECLARE v_total INT;

    IF v_status = '0' THEN
        SET v_status = '';
    END IF;
    SELECT COUNT(*) INTO v_total FROM O2O_Mall_Order o
     WHERE o.OwnerID = OwnerID AND o.IsShow = 1 AND IFNULL(o.IsCanceled, 0) = 0
       AND (v_status = '' OR FIND_IN_SET(o.OrderStatus, v_status) > 0);

    SELECT o.ID AS OrderID, o.OrderNo, o.OrderStatus,
           ELT(o.OrderStatus, '待付款', '待发货', '已发货', '已签收', '退款中', '已退款', '已取消', '待确认') AS OrderStatusName,
           o.ShopID, s.ShopName, s.ShopType, o.ChargeSum, o.ActualChargeSum, o.PayType,
           IFNULL(ELT(o.PayType, '支付宝', '银联', '财付通', '微信支付'), '') AS PayTypeName,
           DATE_FORMAT(o.CreateTime, '%Y-%m-%d %H:%i:%s') AS CreateTime,
           IFNULL(DATE_FORMAT(o.DealTime, '%Y-%m-%d %H:%i:%s'), '') AS DealTime, o.Remark,
           o.OrderContactName, o.OrderContactPhone, o.OrderDeliveryAddress,
           CONCAT_WS(' ', NULLIF(o.OrderDeliveryArea, ''), NULLIF(o.OrderDeliveryAddress, '')) AS OwnerDeliveryAddress,
           o.PayMold,
           IF(o.ChargeSum = 0 AND o.UseBalance > 0, '余额支付',
              CASE o.PayMold WHEN 0 THEN '在线支付' WHEN 1 THEN '货到付款' ELSE '未选择支付方式' END) AS PayMoldName,
           CAST(IFNULL(o.`Type`, 0) AS CHAR) AS `Type`, o.UseBalance, CAST(IFNULL(o.UsePoint, 0) AS SIGNED) AS UsePoint,
           d.ProductID, p.Name AS ProductName, d.Price, d.`Count`, IF(p.PicID > 0, CAST(p.PicID AS CHAR), '') AS MainPicUrl,
           IFNULL(d.IsCommented, 0) AS IsCommented, CAST(IFNULL(p.`Type`, 0) AS CHAR) AS ProductType,
           IFNULL(p.PointPrice, 0) AS PointPrice
      FROM (SELECT o2.ID FROM O2O_Mall_Order o2
             WHERE o2.OwnerID = OwnerID AND o2.IsShow = 1 AND IFNULL(o2.IsCanceled, 0) = 0
               AND (v_status = '' OR FIND_IN_SET(o2.OrderStatus, v_status) > 0)
             ORDER BY o2.CreateTime DESC, o2.ID DESC LIMIT v_size OFFSET v_offset) pg
      JOIN O2O_Mall_Order o ON o.ID = pg.ID
      LEFT JOIN O2O_Mall_Shop s ON s.ID = o.ShopID
      LEFT JOIN O2O_Mall_OrderDetail d ON d.OrderID = o.ID AND IFNULL(d.IsCanceled, 0) = 0
      LEFT JOIN O2O_Mall_Product p ON p.ID = d.ProductID
     ORDER BY o.CreateTime DESC, o.ID DESC, d.ID;
    SET ReturnValue = v_total;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8062: one order (ResultCode8062), one row per order line (OrderDetail columns). Code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetOrderDetail;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetOrderDetail(IN OrderID BIGINT, OUT ReturnValue INT)
proc: BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Mall_Order o WHERE o.ID = OrderID AND IFNULL(o.IsCanceled, 0) = 0) THEN
        SELECT '该订单不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    SELECT o.ID AS OrderID, o.OrderNo, o.OrderStatus,
           ELT(o.OrderStatus, '待付款', '待发货', '已发货', '已签收', '退款中', '已退款', '已取消', '待确认') AS OrderStatusName,
           o.ShopID, s.ShopName, s.ShopType, o.ChargeSum, o.ActualChargeSum, o.PayType,
           IFNULL(ELT(o.PayType, '支付宝', '银联', '财付通', '微信支付'), '') AS PayTypeName,
           DATE_FORMAT(o.CreateTime, '%Y-%m-%d %H:%i:%s') AS CreateTime,
           IFNULL(DATE_FORMAT(o.DealTime, '%Y-%m-%d %H:%i:%s'), '') AS DealTime, o.Remark,
           o.OrderContactName, o.OrderContactPhone, o.OrderDeliveryAddress,
           o.DistributionType, IFNULL(w.CategoryName, '') AS DistributionTypeName, o.DistributionWayFee,
           o.DistributionWayID, o.DistributionWayTypeName,
           IFNULL(DATE_FORMAT(o.DistributionStartDate, '%Y-%m-%d'), '') AS DistributionStartDate,
           IFNULL(DATE_FORMAT(o.DistributionEndDate, '%Y-%m-%d'), '') AS DistributionEndDate,
           IFNULL(DATE_FORMAT(o.DistributionStartTime, '%H:%i'), '') AS DistributionStartTime,
           IFNULL(DATE_FORMAT(o.DistributionEndTime, '%H:%i'), '') AS DistributionEndTime,
           o.OrderDeliveryArea,
           CONCAT_WS(' ', NULLIF(o.OrderDeliveryArea, ''), NULLIF(o.OrderDeliveryAddress, '')) AS OwnerDeliveryAddress,
           o.OwnerDeliveryAddressID,
           CONCAT_WS(' ', DATE_FORMAT(o.DistributionStartDate, '%Y-%m-%d'),
                     NULLIF(CONCAT_WS('-', DATE_FORMAT(o.DistributionStartTime, '%H:%i'), DATE_FORMAT(o.DistributionEndTime, '%H:%i')), '')) AS DistributionTime,
           o.DistributionTimeID, o.PayCode,
           IFNULL(DATE_FORMAT(o.ConfirmTime, '%Y-%m-%d %H:%i:%s'), '') AS ConfirmTime,
           o.PayMold,
           IF(o.ChargeSum = 0 AND o.UseBalance > 0, '余额支付',
              CASE o.PayMold WHEN 0 THEN '在线支付' WHEN 1 THEN '货到付款' ELSE '未选择支付方式' END) AS PayMoldName,
           CAST(IFNULL(o.`Type`, 0) AS CHAR) AS `Type`, IF(o.ProcessPicID > 0, CAST(o.ProcessPicID AS CHAR), '') AS ProcessPicID,
           o.ProcessContent, o.UseBalance, o.UsePoint,
           d.ProductID, p.Name AS ProductName, d.Price, d.`Count`, IF(p.PicID > 0, CAST(p.PicID AS CHAR), '') AS MainPicUrl,
           IFNULL(d.IsCommented, 0) AS IsCommented, CAST(IFNULL(p.`Type`, 0) AS CHAR) AS ProductType,
           IFNULL(p.PointPrice, 0) AS PointPrice
      FROM O2O_Mall_Order o
      LEFT JOIN O2O_Mall_Shop s ON s.ID = o.ShopID
      LEFT JOIN O2O_Mall_ShopDistributionWay w ON w.ID = o.DistributionWayID
      LEFT JOIN O2O_Mall_OrderDetail d ON d.OrderID = o.ID AND IFNULL(d.IsCanceled, 0) = 0
      LEFT JOIN O2O_Mall_Product p ON p.ID = d.ProductID
     WHERE o.ID = OrderID
     ORDER BY d.ID;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8064: the order's status history (ResultCode8064), newest first. Code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetOrderStatusDetailList;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetOrderStatusDetailList(IN OrderID BIGINT, OUT ReturnValue INT)
proc: BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Mall_Order o WHERE o.ID = OrderID) THEN
        SELECT '该订单不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    SELECT h.ID, h.OrderStatus,
           ELT(h.OrderStatus, '待付款', '待发货', '已发货', '已签收', '退款中', '已退款', '已取消', '待确认') AS OrderStatusName,
           DATE_FORMAT(h.CreateDate, '%Y-%m-%d %H:%i:%s') AS CreateTime, h.Abstract
      FROM O2O_Mall_OrderStatusDetail h
     WHERE h.OrderID = OrderID
     ORDER BY h.CreateDate DESC, h.ID DESC;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8063: the owner cancels an order not yet under way: 待付款, 待确认, or cash on delivery still
-- 待发货. Status 已取消 with a history row; the balance it used comes back (ledger 2 订单退款)
-- and, except for a reservation (Type 1, which took no stock), the stock of its lines. Code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_DeleteOrder;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_DeleteOrder(IN OrderID BIGINT, OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_status INT;
    DECLARE v_payMold INT;
    DECLARE v_type INT;
    DECLARE v_owner BIGINT;
    DECLARE v_orderNo VARCHAR(50);
    DECLARE v_back DECIMAL(18,2);
    DECLARE v_balance DECIMAL(18,2);
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    START TRANSACTION;
    SELECT o.OrderStatus, IFNULL(o.PayMold, -1), IFNULL(o.`Type`, 0), o.OwnerID, o.OrderNo,
           IFNULL(o.UseBalance, 0) - IFNULL((SELECT SUM(r.ProcessNum) FROM O2O_Customer_Process_Record r
                                              WHERE r.ProcessType = 2 AND r.OwnerID = o.OwnerID AND r.ProcessTargetId = o.ID), 0)
      INTO v_status, v_payMold, v_type, v_owner, v_orderNo, v_back
      FROM O2O_Mall_Order o WHERE o.ID = OrderID AND IFNULL(o.IsCanceled, 0) = 0 FOR UPDATE;
    IF v_status IS NULL THEN
        ROLLBACK; SELECT '该订单不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    IF NOT (v_status IN (1, 8) OR (v_status = 2 AND v_payMold = 1)) THEN
        ROLLBACK; SELECT '该订单当前状态不能取消！' AS Message; SET ReturnValue = -2; LEAVE proc;
    END IF;

    INSERT INTO O2O_Mall_OrderStatusDetail (OrderID, OrderStatus, Abstract, CreateDate, Remark, CreateUserID)
    VALUES (OrderID, 7, CONCAT('状态[', ELT(v_status, '待付款', '待发货', '', '', '', '', '', '待确认'), ']-状态[已取消]'), NOW(), '用户取消订单', 0);
    UPDATE O2O_Mall_Order o SET o.OrderStatus = 7 WHERE o.ID = OrderID;
    IF v_type <> 1 THEN
        UPDATE O2O_Mall_Product p JOIN O2O_Mall_OrderDetail d ON d.ProductID = p.ID
           SET p.Stock = p.Stock + d.`Count`, p.DealCount = p.DealCount - d.`Count`
         WHERE d.OrderID = OrderID AND IFNULL(d.IsCanceled, 0) = 0;
    END IF;
    IF v_back > 0 THEN
        SELECT IFNULL(ow.TotalBalance, 0) INTO v_balance FROM O2O_Customer_Owner ow WHERE ow.ID = v_owner FOR UPDATE;
        INSERT INTO O2O_Customer_Process_Record
            (OwnerID, ProcessType, ProcessTypeName, ProcessTargetId, ProcessMemo, ProcessNum, ProcessOriginNum, ProcessAfterNum, CreateTime)
        VALUES (v_owner, 2, '订单退款', OrderID, CONCAT('订单[', v_orderNo, ']取消，退回余额'), v_back, v_balance, v_balance + v_back, NOW());
        UPDATE O2O_Customer_Owner ow SET ow.TotalBalance = IFNULL(ow.TotalBalance, 0) + v_back WHERE ow.ID = v_owner;
    END IF;
    COMMIT;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8066: hides the order from the owner's lists and counts (IsShow = 0). Code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_SetOrderIsShow;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_SetOrderIsShow(IN OrderID BIGINT, OUT ReturnValue INT)
proc: BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Mall_Order o WHERE o.ID = OrderID) THEN
        SELECT '该订单不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    UPDATE O2O_Mall_Order o SET o.IsShow = 0 WHERE o.ID = OrderID;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8072: an owner's action on an order, @Action = the status asked for:
--   5 退款中 (refund request) from 待发货 or 已发货 of an order not paid on delivery;
--   4 已签收 (receipt confirmed) from 已发货, recording ConfirmTime.
-- A history row carries @Remark. Code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_OrderHandle;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_OrderHandle(IN OrderID BIGINT, IN Remark VARCHAR(500), IN Action TINYINT UNSIGNED, OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_status INT;
    DECLARE v_payMold INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    START TRANSACTION;
    SELECT o.OrderStatus, IFNULL(o.PayMold, -1) INTO v_status, v_payMold
      FROM O2O_Mall_Order o WHERE o.ID = OrderID AND IFNULL(o.IsCanceled, 0) = 0 FOR UPDATE;
    IF v_status IS NULL THEN
        ROLLBACK; SELECT '该订单不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    IF NOT ((Action = 5 AND v_status IN (2, 3) AND v_payMold <> 1) OR (Action = 4 AND v_status = 3)) THEN
        ROLLBACK;
        SELECT CONCAT('订单状态无法从', ELT(v_status, '待付款', '待发货', '已发货', '已签收', '退款中', '已退款', '已取消', '待确认'),
                      '改为', IFNULL(ELT(Action, '待付款', '待发货', '已发货', '已签收', '退款中', '已退款', '已取消', '待确认'), '未知状态'), '！') AS Message;
        SET ReturnValue = -2; LEAVE proc;
    END IF;

    INSERT INTO O2O_Mall_OrderStatusDetail (OrderID, OrderStatus, Abstract, CreateDate, Remark, CreateUserID)
    VALUES (OrderID, Action,
            CONCAT('状态[', ELT(v_status, '待付款', '待发货', '已发货'), ']-状态[', ELT(Action, '', '', '', '已签收', '退款中'), ']'),
            NOW(), IFNULL(Remark, ''), 0);
    UPDATE O2O_Mall_Order o SET o.OrderStatus = Action, o.ConfirmTime = IF(Action = 4, NOW(), o.ConfirmTime) WHERE o.ID = OrderID;
    COMMIT;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8070: the delivery ways of a shop (ResultCode8070). Code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetDistributionWay;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetDistributionWay(IN ShopID BIGINT, OUT ReturnValue INT)
proc: BEGIN
    IF NOT EXISTS (SELECT 1 FROM O2O_Mall_Shop s WHERE s.ID = ShopID AND IFNULL(s.IsCanceled, 0) = 0) THEN
        SELECT '该店铺不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    SELECT w.ID, w.Category, w.CategoryName, w.DistributionWayTypeName, w.DistributionWayFee
      FROM O2O_Mall_ShopDistributionWay w
     WHERE w.ShopID = ShopID
     ORDER BY w.OrderID, w.ID;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8065: the pay configuration for paying an unpaid order (待付款) with @PayType (1 支付宝,
-- 2 银联, 3 财付通, 4 微信): the shop's own Wygl_System_PayConfig row of that type, or the
-- platform's shared row (no shop, precinct or company) when the shop has none or its
-- UseAlipayDefault / UseWxpayDefault flag says so. Records @PayType on the order.
-- The WeChat prepay id and sign come from WeChat itself (the API asks it); the nonce and time
-- stamp are made here for a WeChat payment. Code 100. On failure: an empty first result set,
-- then the message (the caller reads Tables[1]).
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_GetPayConfigByPayType;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_GetPayConfigByPayType(IN OrderID BIGINT, IN PayType TINYINT UNSIGNED, OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_status INT;
    DECLARE v_shop INT;
    DECLARE v_default VARCHAR(10);
    DECLARE v_config BIGINT;
    DECLARE v_msg VARCHAR(100);

    SELECT o.OrderStatus, o.ShopID, IF(PayType = 4, s.UseWxpayDefault, s.UseAlipayDefault)
      INTO v_status, v_shop, v_default
      FROM O2O_Mall_Order o LEFT JOIN O2O_Mall_Shop s ON s.ID = o.ShopID
     WHERE o.ID = OrderID AND IFNULL(o.IsCanceled, 0) = 0;
    IF v_status IS NULL THEN
        SET v_msg = '该订单不存在！', ReturnValue = -1;
    ELSEIF v_status <> 1 THEN
        SET v_msg = '该订单不是待付款订单！', ReturnValue = -2;
    ELSE
        SELECT c.ID INTO v_config
          FROM Wygl_System_PayConfig c
         WHERE c.PayType = PayType
           AND ((c.ShopID = v_shop AND IFNULL(v_default, '') NOT IN ('1', 'true', 'True', 'on'))
                OR (IFNULL(c.ShopID, 0) = 0 AND IFNULL(c.PrecinctID, 0) = 0 AND IFNULL(c.CompanyID, 0) = 0))
         ORDER BY c.ShopID = v_shop DESC, c.ID
         LIMIT 1;
        IF v_config IS NULL THEN
            SET v_msg = '该支付方式暂未开通！', ReturnValue = -3;
        END IF;
    END IF;

    IF v_msg IS NOT NULL THEN
        SELECT '' AS SellerEmail LIMIT 0;
        SELECT v_msg AS Message;
        LEAVE proc;
    END IF;

    UPDATE O2O_Mall_Order o SET o.PayType = PayType WHERE o.ID = OrderID;
    SELECT c.SellerEmail, c.NotifyUrl, c.CallBackUrl, c.MerchantUrl, c.Partner, c.AlipayKey, c.RSAPrivateKey,
           c.RSAPublicKey, c.SignType, c.InputCharset, '' AS WxPrepayid,
           IF(PayType = 4, MD5(UUID()), '') AS WxNoncestr,
           IF(PayType = 4, CAST(UNIX_TIMESTAMP() AS CHAR), '') AS WxTimestamp, '' AS wxSign
      FROM Wygl_System_PayConfig c WHERE c.ID = v_config;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Back office (OrderService.ChangeStatus → OrderDao.RecoverUserBalance), on 已退款 / 已取消:
-- gives back the balance the order used and has not yet got back (UseBalance minus earlier
-- 订单退款 rows of the order) to its owner, with a ledger row (2 订单退款). Code 100; 1000 when
-- there was nothing to give back; -1 for an unknown order.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_RecoverOrderBalance;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_RecoverOrderBalance(IN OrderID INT, OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_owner BIGINT;
    DECLARE v_orderNo VARCHAR(50);
    DECLARE v_back DECIMAL(18,2);
    DECLARE v_balance DECIMAL(18,2);
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    START TRANSACTION;
    SELECT o.OwnerID, o.OrderNo,
           IFNULL(o.UseBalance, 0) - IFNULL((SELECT SUM(r.ProcessNum) FROM O2O_Customer_Process_Record r
                                              WHERE r.ProcessType = 2 AND r.OwnerID = o.OwnerID AND r.ProcessTargetId = o.ID), 0)
      INTO v_owner, v_orderNo, v_back
      FROM O2O_Mall_Order o WHERE o.ID = OrderID FOR UPDATE;
    IF v_owner IS NULL THEN
        ROLLBACK; SELECT '该订单不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    SELECT IFNULL(ow.TotalBalance, 0) INTO v_balance FROM O2O_Customer_Owner ow WHERE ow.ID = v_owner FOR UPDATE;
    IF v_back <= 0 OR v_balance IS NULL THEN
        COMMIT; SET ReturnValue = 1000; LEAVE proc;
    END IF;

    INSERT INTO O2O_Customer_Process_Record
        (OwnerID, ProcessType, ProcessTypeName, ProcessTargetId, ProcessMemo, ProcessNum, ProcessOriginNum, ProcessAfterNum, CreateTime)
    VALUES (v_owner, 2, '订单退款', OrderID, CONCAT('订单[', v_orderNo, ']退回余额'), v_back, v_balance, v_balance + v_back, NOW());
    UPDATE O2O_Customer_Owner ow SET ow.TotalBalance = IFNULL(ow.TotalBalance, 0) + v_back WHERE ow.ID = v_owner;
    COMMIT;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- 8071: what the app needs to pay property fees through the property company's server for the
-- owner's verified house (O2O_Customer_OwnerAddress Status 1, preferring the owner's current
-- precinct): Url (the pay configuration's ObtelixServeeUrl), the company's ServerAddress, the
-- precinct's short name, MD5Key and NWPartner from the Wygl_System_PayConfig row of the precinct
-- (else of its company), the house's short name and the customer's name; RequestData is those
-- values as JSON and Sign = MD5(RequestData + MD5Key). Code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_System_GetWappayInfo;
DELIMITER $$
CREATE PROCEDURE O2O_System_GetWappayInfo(IN OwnerID INT, OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_name VARCHAR(50);
    DECLARE v_ownerPrecinct INT;
    DECLARE v_precinct INT;
    DECLARE v_house BIGINT;
    DECLARE v_company INT;
    DECLARE v_server VARCHAR(200);
    DECLARE v_config BIGINT;
    DECLARE v_houseShort VARCHAR(200);
    DECLARE v_data TEXT;

    SELECT IFNULL(ow.OwnerName, ''), IFNULL(ow.PrecinctID, 0) INTO v_name, v_ownerPrecinct
      FROM O2O_Customer_Owner ow WHERE ow.ID = OwnerID;
    IF v_name IS NULL THEN
        SELECT '该业主不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    SELECT a.PrecinctID, a.HouseID, COALESCE(NULLIF(a.OwnerName, ''), v_name) INTO v_precinct, v_house, v_name
      FROM O2O_Customer_OwnerAddress a
     WHERE a.OwnerID = OwnerID AND a.`Status` = 1
     ORDER BY a.PrecinctID = v_ownerPrecinct DESC, a.ID DESC LIMIT 1;
    IF v_precinct IS NULL THEN
        SELECT '您还没有认证的房屋！' AS Message; SET ReturnValue = -2; LEAVE proc;
    END IF;
    SELECT IFNULL(p.CompanyID, 0), IFNULL(c.ServerAddress, '') INTO v_company, v_server
      FROM O2O_Property_Precinct p LEFT JOIN O2O_Property_Company c ON c.ID = p.CompanyID
     WHERE p.ID = v_precinct;
    SELECT pc.ID INTO v_config
      FROM Wygl_System_PayConfig pc
     WHERE IFNULL(pc.ShopID, 0) = 0
       AND (pc.PrecinctID = v_precinct OR (IFNULL(pc.PrecinctID, 0) = 0 AND pc.CompanyID = v_company AND v_company > 0))
     ORDER BY pc.PrecinctID = v_precinct DESC, pc.ID LIMIT 1;
    IF v_config IS NULL THEN
        SELECT '该小区暂未开通手机缴费！' AS Message; SET ReturnValue = -3; LEAVE proc;
    END IF;
    SELECT IFNULL(MAX(h.HouseShortName), '') INTO v_houseShort
      FROM O2O_Property_HouseInfo h WHERE h.HouseID = v_house AND h.PrecinctID = v_precinct;

    SELECT JSON_OBJECT('NWPartner', IFNULL(pc.NWPartner, ''), 'PrecinctShortName', IFNULL(pc.PrecinctShortName, ''),
                       'HouseShortName', v_houseShort, 'CustomerName', v_name)
      INTO v_data FROM Wygl_System_PayConfig pc WHERE pc.ID = v_config;
    SELECT IFNULL(pc.ObtelixServeeUrl, '') AS Url, v_server AS ServerAddress,
           IFNULL(pc.PrecinctShortName, '') AS PrecinctShortName, v_houseShort AS HouseShortName,
           IFNULL(pc.MD5Key, '') AS MD5Key, IFNULL(pc.NWPartner, '') AS NWPartner, v_name AS CustomerName,
           v_data AS RequestData, MD5(CONCAT(v_data, IFNULL(pc.MD5Key, ''))) AS Sign
      FROM Wygl_System_PayConfig pc WHERE pc.ID = v_config;
    SET ReturnValue = 100;
END$$
DELIMITER ;
