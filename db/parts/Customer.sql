-- O2O_Customer_* stored procedures (resident app: account, addresses, delivery addresses, bank
-- cards, notices, feedback), for MariaDB. Conventions: parameters as the C# callers name them;
-- the last one is OUT ReturnValue (>= 0 success; < 0 failure, with the message as the first cell
-- of the first result set). Columns are always qualified, since parameters share their names.
-- Verification-code types (@Type of GetVerifyCode): 1 register, 2 reset password, 3 change
-- mobile phone (the code goes to the new number). A code is valid for 10 minutes, once, and only
-- the latest one of a phone and type counts.
SET NAMES utf8mb4;

-- ---------------------------------------------------------------------------------------------
-- J27 account and profile
-- ---------------------------------------------------------------------------------------------

DROP PROCEDURE IF EXISTS O2O_Customer_GetVerifyCode;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetVerifyCode(IN MobilePhone VARCHAR(20), IN SMSCode VARCHAR(10),
  IN `Type` TINYINT UNSIGNED, OUT ReturnValue INT)
main: BEGIN
  DECLARE v_registered INT;
  SET ReturnValue = -1;
  IF IFNULL(MobilePhone, '') = '' THEN SELECT '手机号码不能为空！' AS Message; LEAVE main; END IF;
  IF IFNULL(SMSCode, '') = '' THEN SELECT '验证码不能为空！' AS Message; LEAVE main; END IF;
  IF IFNULL(`Type`, 0) NOT IN (1, 2, 3) THEN SELECT '验证码类型不正确！' AS Message; LEAVE main; END IF;
  SET v_registered = (SELECT COUNT(1) FROM O2O_Customer_Owner o WHERE o.MobilePhone = MobilePhone);
  IF `Type` IN (1, 3) AND v_registered > 0 THEN SELECT '该手机号码已注册！' AS Message; LEAVE main; END IF;
  IF `Type` = 2 AND v_registered = 0 THEN SELECT '该手机号码未注册！' AS Message; LEAVE main; END IF;
  -- an earlier code of the same phone and purpose no longer counts
  UPDATE O2O_Customer_VerifyCode c SET c.IsUsed = 1
   WHERE c.MobilePhone = MobilePhone AND c.`Type` = `Type` AND c.IsUsed = 0;
  INSERT INTO O2O_Customer_VerifyCode (MobilePhone, SMSCode, `Type`, IsUsed, CreateTime, ExpireTime)
  VALUES (MobilePhone, SMSCode, `Type`, 0, NOW(), NOW() + INTERVAL 10 MINUTE);
  SET ReturnValue = LAST_INSERT_ID();
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_OwnerRegister;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_OwnerRegister(IN MobilePhone VARCHAR(20), IN SMSCode VARCHAR(20),
  IN `Password` VARCHAR(50), IN HouseID VARCHAR(50), IN HouseName VARCHAR(200),
  IN CustomerName VARCHAR(50), IN IDNumber VARCHAR(50), IN PrecinctID BIGINT, OUT ReturnValue INT)
main: BEGIN
  DECLARE v_code BIGINT;
  DECLARE v_owner BIGINT;
  DECLARE v_house BIGINT;
  DECLARE v_point INT;
  SET ReturnValue = -1;
  IF IFNULL(MobilePhone, '') = '' THEN SELECT '手机号码不能为空！' AS Message; LEAVE main; END IF;
  IF IFNULL(`Password`, '') = '' THEN SELECT '密码不能为空！' AS Message; LEAVE main; END IF;
  IF EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.MobilePhone = MobilePhone) THEN
    SELECT '该手机号码已注册！' AS Message; LEAVE main;
  END IF;
  SET v_code = (SELECT c.ID FROM O2O_Customer_VerifyCode c
                 WHERE c.MobilePhone = MobilePhone AND c.`Type` = 1 AND c.IsUsed = 0 AND c.SMSCode = SMSCode
                 ORDER BY c.ID DESC LIMIT 1);
  IF v_code IS NULL THEN SELECT '验证码错误！' AS Message; LEAVE main; END IF;
  IF EXISTS (SELECT 1 FROM O2O_Customer_VerifyCode c WHERE c.ID = v_code
              AND (c.CreateTime < NOW() - INTERVAL 10 MINUTE OR c.ExpireTime < NOW())) THEN
    SELECT '验证码已过期，请重新获取！' AS Message; LEAVE main;
  END IF;
  UPDATE O2O_Customer_VerifyCode c SET c.IsUsed = 1 WHERE c.ID = v_code;

  INSERT INTO O2O_Customer_Owner (PrecinctID, Account, MobilePhone, `Password`, NickName, OwnerName, IDNumber, CreateTime)
  VALUES (IFNULL(PrecinctID, 0), MobilePhone, MobilePhone, `Password`, MobilePhone, IFNULL(CustomerName, ''), IFNULL(IDNumber, ''), NOW());
  SET v_owner = LAST_INSERT_ID();

  -- a house chosen at registration becomes the owner's first (default, not yet verified) address
  SET v_house = IF(IFNULL(HouseID, '') REGEXP '^[0-9]+$', CAST(HouseID AS UNSIGNED), 0);
  IF v_house > 0 THEN
    INSERT INTO O2O_Customer_OwnerAddress (OwnerID, HouseID, HouseName, PrecinctID, `Status`, OwnerName, MobilePhone, IsDefault, CreateTime)
    VALUES (v_owner, v_house,
            IFNULL(NULLIF(HouseName, ''), IFNULL((SELECT h.HouseName FROM O2O_Property_HouseInfo h
                                                   WHERE h.HouseID = v_house AND h.PrecinctID = IFNULL(PrecinctID, 0) LIMIT 1), '')),
            IFNULL(PrecinctID, 0), 0, IFNULL(CustomerName, ''), MobilePhone, 1, NOW());
  END IF;

  -- registration points (setting RegisterPoint), booked like the daily sign-in points
  SET v_point = IFNULL((SELECT s.SettingValue FROM O2O_Customer_Point_Setting s
                         WHERE s.SettingKey = 'RegisterPoint' ORDER BY s.ID DESC LIMIT 1), 0);
  IF v_point <> 0 THEN
    UPDATE O2O_Customer_Owner o SET o.TotalPoint = o.TotalPoint + v_point WHERE o.ID = v_owner;
    INSERT INTO O2O_Customer_Point_Record (OwnerID, ProcessType, ProcessTypeName, ProcessTargetId, ProcessMemo,
                                          ProcessNum, ProcessOriginNum, ProcessAfterNum, CreateTime)
    VALUES (v_owner, 1, '注册奖励积分', 0, '', v_point, 0, v_point, NOW());
  END IF;

  SELECT o.ID AS OwnerID, o.NickName AS NickName, IF(o.HeadPicID > 0, CAST(o.HeadPicID AS CHAR), '') AS LogoUrl,
         o.PrecinctID AS PrecinctID, IFNULL(p.PrecinctName, '') AS PrecinctName, IFNULL(p.ServiceCall, '') AS ServiceCall,
         '' AS ServiceCallLogo, IFNULL(m.ContractPhone, '') AS CompanyCall, o.IsReceivePush AS IsReceivePush
    FROM O2O_Customer_Owner o
    LEFT JOIN O2O_Property_Precinct p ON p.ID = o.PrecinctID
    LEFT JOIN O2O_Property_Company m ON m.ID = p.CompanyID
   WHERE o.ID = v_owner;
  SET ReturnValue = v_owner;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_OwnerLogin;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_OwnerLogin(IN Account VARCHAR(20), IN `Password` VARCHAR(50), OUT ReturnValue INT)
main: BEGIN
  DECLARE v_owner BIGINT;
  SET ReturnValue = -1;
  IF IFNULL(Account, '') = '' THEN SELECT '账号不能为空！' AS Message; LEAVE main; END IF;
  -- the account is the mobile phone given at registration
  SET v_owner = (SELECT o.ID FROM O2O_Customer_Owner o WHERE o.Account = Account OR o.MobilePhone = Account
                  ORDER BY (o.Account = Account) DESC, o.ID LIMIT 1);
  IF v_owner IS NULL THEN SELECT '该账号不存在！' AS Message; LEAVE main; END IF;
  -- plain-text password, compared exactly (case-sensitive)
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = v_owner AND BINARY o.`Password` = BINARY IFNULL(`Password`, '')) THEN
    SELECT '密码错误！' AS Message; LEAVE main;
  END IF;
  SELECT o.ID AS OwnerID, o.NickName AS NickName, IF(o.HeadPicID > 0, CAST(o.HeadPicID AS CHAR), '') AS LogoUrl,
         o.PrecinctID AS PrecinctID, IFNULL(p.PrecinctName, '') AS PrecinctName, IFNULL(p.ServiceCall, '') AS ServiceCall,
         '' AS ServiceCallLogo, IFNULL(m.ContractPhone, '') AS CompanyCall, o.IsReceivePush AS IsReceivePush
    FROM O2O_Customer_Owner o
    LEFT JOIN O2O_Property_Precinct p ON p.ID = o.PrecinctID
    LEFT JOIN O2O_Property_Company m ON m.ID = p.CompanyID
   WHERE o.ID = v_owner;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- Logging out ends pushes to the owner's devices (System_MobileTokenKey, UserIDMac '1_' + phone).
DROP PROCEDURE IF EXISTS O2O_Customer_OwnerLogout;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_OwnerLogout(IN OwnerID INT, OUT ReturnValue INT)
main: BEGIN
  DECLARE v_phone VARCHAR(20);
  SET ReturnValue = -1;
  SET v_phone = (SELECT o.MobilePhone FROM O2O_Customer_Owner o WHERE o.ID = OwnerID);
  IF v_phone IS NULL THEN SELECT '该业主不存在！' AS Message; LEAVE main; END IF;
  DELETE k FROM System_MobileTokenKey k WHERE k.UserIDMac = CONCAT('1_', v_phone);
  SET ReturnValue = 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_OwnerResetPassword;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_OwnerResetPassword(IN MobilePhone VARCHAR(20), IN SMSCode VARCHAR(20),
  IN `Password` VARCHAR(50), OUT ReturnValue INT)
main: BEGIN
  DECLARE v_code BIGINT;
  SET ReturnValue = -1;
  IF IFNULL(`Password`, '') = '' THEN SELECT '密码不能为空！' AS Message; LEAVE main; END IF;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.MobilePhone = MobilePhone) THEN
    SELECT '该手机号码未注册！' AS Message; LEAVE main;
  END IF;
  SET v_code = (SELECT c.ID FROM O2O_Customer_VerifyCode c
                 WHERE c.MobilePhone = MobilePhone AND c.`Type` = 2 AND c.IsUsed = 0 AND c.SMSCode = SMSCode
                 ORDER BY c.ID DESC LIMIT 1);
  IF v_code IS NULL THEN SELECT '验证码错误！' AS Message; LEAVE main; END IF;
  IF EXISTS (SELECT 1 FROM O2O_Customer_VerifyCode c WHERE c.ID = v_code
              AND (c.CreateTime < NOW() - INTERVAL 10 MINUTE OR c.ExpireTime < NOW())) THEN
    SELECT '验证码已过期，请重新获取！' AS Message; LEAVE main;
  END IF;
  UPDATE O2O_Customer_VerifyCode c SET c.IsUsed = 1 WHERE c.ID = v_code;
  UPDATE O2O_Customer_Owner o SET o.`Password` = `Password` WHERE o.MobilePhone = MobilePhone;
  SET ReturnValue = 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_OwnerModifyPassword;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_OwnerModifyPassword(IN OwnerID INT, IN OldPassword VARCHAR(50),
  IN NewPassword VARCHAR(50), OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(NewPassword, '') = '' THEN SELECT '新密码不能为空！' AS Message; LEAVE main; END IF;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID AND BINARY o.`Password` = BINARY IFNULL(OldPassword, '')) THEN
    SELECT '原密码错误！' AS Message; LEAVE main;
  END IF;
  UPDATE O2O_Customer_Owner o SET o.`Password` = NewPassword WHERE o.ID = OwnerID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- The code was sent to the new number (type 3); the account follows the phone, and so do the
-- owner's device tokens.
DROP PROCEDURE IF EXISTS O2O_Customer_OwnerChangeMobilePhone;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_OwnerChangeMobilePhone(IN OwnerID INT, IN MobilePhone VARCHAR(20),
  IN NewMobilePhone VARCHAR(20), IN SMSCode VARCHAR(20), OUT ReturnValue INT)
main: BEGIN
  DECLARE v_phone VARCHAR(20);
  DECLARE v_code BIGINT;
  SET ReturnValue = -1;
  SET v_phone = (SELECT o.MobilePhone FROM O2O_Customer_Owner o WHERE o.ID = OwnerID);
  IF v_phone IS NULL THEN SELECT '该业主不存在！' AS Message; LEAVE main; END IF;
  IF v_phone <> IFNULL(MobilePhone, '') THEN SELECT '原手机号码不正确！' AS Message; LEAVE main; END IF;
  IF IFNULL(NewMobilePhone, '') = '' THEN SELECT '新手机号码不能为空！' AS Message; LEAVE main; END IF;
  IF EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.MobilePhone = NewMobilePhone) THEN
    SELECT '该手机号码已注册！' AS Message; LEAVE main;
  END IF;
  SET v_code = (SELECT c.ID FROM O2O_Customer_VerifyCode c
                 WHERE c.MobilePhone = NewMobilePhone AND c.`Type` = 3 AND c.IsUsed = 0 AND c.SMSCode = SMSCode
                 ORDER BY c.ID DESC LIMIT 1);
  IF v_code IS NULL THEN SELECT '验证码错误！' AS Message; LEAVE main; END IF;
  IF EXISTS (SELECT 1 FROM O2O_Customer_VerifyCode c WHERE c.ID = v_code
              AND (c.CreateTime < NOW() - INTERVAL 10 MINUTE OR c.ExpireTime < NOW())) THEN
    SELECT '验证码已过期，请重新获取！' AS Message; LEAVE main;
  END IF;
  UPDATE O2O_Customer_VerifyCode c SET c.IsUsed = 1 WHERE c.ID = v_code;
  UPDATE O2O_Customer_Owner o
     SET o.MobilePhone = NewMobilePhone, o.Account = IF(o.Account = v_phone, NewMobilePhone, o.Account)
   WHERE o.ID = OwnerID;
  UPDATE System_MobileTokenKey k SET k.UserIDMac = CONCAT('1_', NewMobilePhone) WHERE k.UserIDMac = CONCAT('1_', v_phone);
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- The registered owner of a phone (ResultCode8093: name, phone, default house); no row when the
-- phone is not registered. ReturnValue = rows found.
DROP PROCEDURE IF EXISTS O2O_Customer_CheckMobilePhoneIsExist;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_CheckMobilePhoneIsExist(IN MobilePhone VARCHAR(20), OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF IFNULL(MobilePhone, '') = '' THEN SELECT '手机号码不能为空！' AS Message; LEAVE main; END IF;
  SELECT o.OwnerName AS CustomerName, o.MobilePhone AS MobilePhone,
         IFNULL(a.HouseName, '') AS HouseName, IFNULL(a.HouseID, 0) AS HouseID
    FROM O2O_Customer_Owner o
    LEFT JOIN O2O_Customer_OwnerAddress a
      ON a.ID = (SELECT x.ID FROM O2O_Customer_OwnerAddress x WHERE x.OwnerID = o.ID ORDER BY x.IsDefault DESC, x.ID DESC LIMIT 1)
   WHERE o.MobilePhone = MobilePhone;
  SET ReturnValue = (SELECT COUNT(1) FROM O2O_Customer_Owner o WHERE o.MobilePhone = MobilePhone);
END$$
DELIMITER ;

-- Profile by OwnerID, else by OpenID (OwnerInfoResult).
DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerInfo;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerInfo(IN OwnerID INT, IN OpenID VARCHAR(200), OUT ReturnValue INT)
main: BEGIN
  DECLARE v_owner BIGINT;
  SET ReturnValue = -1;
  IF IFNULL(OwnerID, 0) > 0 THEN
    SET v_owner = (SELECT o.ID FROM O2O_Customer_Owner o WHERE o.ID = OwnerID);
  ELSEIF IFNULL(OpenID, '') <> '' THEN
    SET v_owner = (SELECT o.ID FROM O2O_Customer_Owner o WHERE o.OpenID = OpenID ORDER BY o.ID LIMIT 1);
  END IF;
  IF v_owner IS NULL THEN SELECT '该业主不存在！' AS Message; LEAVE main; END IF;
  SELECT o.ID AS OwnerID, o.NickName AS NickName, IF(o.HeadPicID > 0, CAST(o.HeadPicID AS CHAR), '') AS LogoUrl,
         o.PrecinctID AS PrecinctID, IFNULL(p.PrecinctName, '') AS PrecinctName, IFNULL(p.ServiceCall, '') AS ServiceCall,
         '' AS ServiceCallLogo, IFNULL(m.ContractPhone, '') AS CompanyCall, o.IsReceivePush AS IsReceivePush,
         o.OwnerName AS OwnerName, IFNULL(DATE_FORMAT(o.Birthday, '%Y-%m-%d'), '') AS Birthday,
         CASE o.Sex WHEN 1 THEN '男' WHEN 2 THEN '女' ELSE '保密' END AS SexName, o.MobilePhone AS MobilePhone
    FROM O2O_Customer_Owner o
    LEFT JOIN O2O_Property_Precinct p ON p.ID = o.PrecinctID
    LEFT JOIN O2O_Property_Company m ON m.ID = p.CompanyID
   WHERE o.ID = v_owner;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- Sex: 0 not given, 1 male, 2 female. Birthday 'yyyy-MM-dd' ('' clears it). A NULL keeps the
-- stored value.
DROP PROCEDURE IF EXISTS O2O_Customer_ModifyOwnerInfo;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_ModifyOwnerInfo(IN OwnerID INT, IN NickName VARCHAR(50), IN OwnerName VARCHAR(50),
  IN Sex TINYINT UNSIGNED, IN Birthday VARCHAR(10), OUT ReturnValue INT)
main: BEGIN
  DECLARE v_birthday DATE;
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(Sex, 0) NOT IN (0, 1, 2) THEN SELECT '性别不正确！' AS Message; LEAVE main; END IF;
  IF IFNULL(Birthday, '') <> '' THEN
    BEGIN
      -- strict mode makes an impossible date an error: read it as "no date"
      DECLARE CONTINUE HANDLER FOR SQLEXCEPTION SET v_birthday = NULL;
      SET v_birthday = STR_TO_DATE(Birthday, '%Y-%m-%d');
    END;
    IF v_birthday IS NULL OR v_birthday > CURDATE() THEN SELECT '生日格式不正确！' AS Message; LEAVE main; END IF;
  END IF;
  UPDATE O2O_Customer_Owner o
     SET o.NickName = IFNULL(NickName, o.NickName), o.OwnerName = IFNULL(OwnerName, o.OwnerName),
         o.Sex = IFNULL(Sex, o.Sex), o.Birthday = IF(Birthday IS NULL, o.Birthday, v_birthday)
   WHERE o.ID = OwnerID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- HeadPicID: the file id the caller allocated; returned as FileID (UploadResult).
DROP PROCEDURE IF EXISTS O2O_Customer_UploadHead;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_UploadHead(IN OwnerID INT, IN HeadPicID INT, OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(HeadPicID, 0) <= 0 THEN SELECT '头像文件不正确！' AS Message; LEAVE main; END IF;
  UPDATE O2O_Customer_Owner o SET o.HeadPicID = HeadPicID WHERE o.ID = OwnerID;
  SELECT HeadPicID AS FileID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- IsReceivePush: 1 receive pushes, 0 not (MessageDao pushes only to IsReceivePush = 1).
DROP PROCEDURE IF EXISTS O2O_Customer_SwitchIsReceivePush;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_SwitchIsReceivePush(IN OwnerID INT, IN IsReceivePush TINYINT UNSIGNED, OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(IsReceivePush, 9) NOT IN (0, 1) THEN SELECT '推送设置不正确！' AS Message; LEAVE main; END IF;
  UPDATE O2O_Customer_Owner o SET o.IsReceivePush = IsReceivePush WHERE o.ID = OwnerID;
  SELECT o.IsReceivePush AS IsReceivePush FROM O2O_Customer_Owner o WHERE o.ID = OwnerID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- J28 delivery addresses (O2O_Customer_DeliveryAddress). One default per owner: the first
-- address, or the one saved with IsDefault 1.
-- ---------------------------------------------------------------------------------------------

DROP PROCEDURE IF EXISTS O2O_Customer_AddOwnerDeliveryAddress;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_AddOwnerDeliveryAddress(IN OwnerID INT, IN ContactName VARCHAR(200),
  IN ContactPhone VARCHAR(50), IN ProvinceID INT, IN CityID INT, IN AreaID INT, IN StreetID INT,
  IN Address VARCHAR(200), IN IsDefault TINYINT UNSIGNED, IN ZipCode VARCHAR(20), IN Email VARCHAR(50),
  OUT ReturnValue INT)
main: BEGIN
  DECLARE v_default TINYINT UNSIGNED;
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(ContactName, '') = '' THEN SELECT '联系人不能为空！' AS Message; LEAVE main; END IF;
  IF IFNULL(ContactPhone, '') = '' THEN SELECT '联系电话不能为空！' AS Message; LEAVE main; END IF;
  IF IFNULL(Address, '') = '' THEN SELECT '详细地址不能为空！' AS Message; LEAVE main; END IF;
  SET v_default = IF(IFNULL(IsDefault, 0) = 1
                     OR NOT EXISTS (SELECT 1 FROM O2O_Customer_DeliveryAddress d WHERE d.OwnerID = OwnerID), 1, 0);
  IF v_default = 1 THEN
    UPDATE O2O_Customer_DeliveryAddress d SET d.IsDefault = 0 WHERE d.OwnerID = OwnerID;
  END IF;
  INSERT INTO O2O_Customer_DeliveryAddress (OwnerID, ContactName, ContactPhone, ProvinceID, CityID, AreaID, StreetID,
                                            Address, IsDefault, ZipCode, Email, CreateTime)
  VALUES (OwnerID, ContactName, ContactPhone, IFNULL(ProvinceID, 0), IFNULL(CityID, 0), IFNULL(AreaID, 0),
          IFNULL(StreetID, 0), Address, v_default, IFNULL(ZipCode, ''), IFNULL(Email, ''), NOW());
  SELECT LAST_INSERT_ID() AS DeliveryAddressID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_ModifyOwnerDeliveryAddress;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_ModifyOwnerDeliveryAddress(IN OwnerID INT, IN DeliveryAddressID INT,
  IN ContactName VARCHAR(200), IN ContactPhone VARCHAR(50), IN ProvinceID INT, IN CityID INT, IN AreaID INT,
  IN StreetID INT, IN Address VARCHAR(200), IN IsDefault TINYINT UNSIGNED, IN ZipCode VARCHAR(20),
  IN Email VARCHAR(50), OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_DeliveryAddress d WHERE d.ID = DeliveryAddressID AND d.OwnerID = OwnerID) THEN
    SELECT '该配送地址不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(ContactName, '') = '' THEN SELECT '联系人不能为空！' AS Message; LEAVE main; END IF;
  IF IFNULL(ContactPhone, '') = '' THEN SELECT '联系电话不能为空！' AS Message; LEAVE main; END IF;
  IF IFNULL(Address, '') = '' THEN SELECT '详细地址不能为空！' AS Message; LEAVE main; END IF;
  IF IFNULL(IsDefault, 0) = 1 THEN
    UPDATE O2O_Customer_DeliveryAddress d SET d.IsDefault = 0 WHERE d.OwnerID = OwnerID AND d.ID <> DeliveryAddressID;
  END IF;
  UPDATE O2O_Customer_DeliveryAddress d
     SET d.ContactName = ContactName, d.ContactPhone = ContactPhone, d.ProvinceID = IFNULL(ProvinceID, 0),
         d.CityID = IFNULL(CityID, 0), d.AreaID = IFNULL(AreaID, 0), d.StreetID = IFNULL(StreetID, 0),
         d.Address = Address, d.IsDefault = IF(IFNULL(IsDefault, 0) = 1, 1, 0), d.ZipCode = IFNULL(ZipCode, ''),
         d.Email = IFNULL(Email, '')
   WHERE d.ID = DeliveryAddressID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- Only the address id is passed; when the default goes, the newest remaining address takes over.
DROP PROCEDURE IF EXISTS O2O_Customer_DeleteOwnerDeliveryAddress;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_DeleteOwnerDeliveryAddress(IN DeliveryAddressID INT, OUT ReturnValue INT)
main: BEGIN
  DECLARE v_owner INT;
  DECLARE v_default TINYINT UNSIGNED;
  SET ReturnValue = -1;
  SET v_owner = (SELECT d.OwnerID FROM O2O_Customer_DeliveryAddress d WHERE d.ID = DeliveryAddressID);
  SET v_default = (SELECT d.IsDefault FROM O2O_Customer_DeliveryAddress d WHERE d.ID = DeliveryAddressID);
  IF v_owner IS NULL THEN SELECT '该配送地址不存在！' AS Message; LEAVE main; END IF;
  DELETE d FROM O2O_Customer_DeliveryAddress d WHERE d.ID = DeliveryAddressID;
  IF v_default = 1 THEN
    UPDATE O2O_Customer_DeliveryAddress d SET d.IsDefault = 1 WHERE d.OwnerID = v_owner ORDER BY d.ID DESC LIMIT 1;
  END IF;
  SET ReturnValue = 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerDeliveryAddressList;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerDeliveryAddressList(IN OwnerID INT, OUT ReturnValue INT)
BEGIN
  SELECT d.ID AS DeliveryAddressID, d.OwnerID AS OwnerID, d.ContactName AS ContactName, d.ContactPhone AS ContactPhone,
         d.ProvinceID AS ProvinceID, d.CityID AS CityID, d.AreaID AS AreaID,
         IFNULL(pa.AreaName, '') AS ProvinceName, IFNULL(ca.AreaName, '') AS CityName, IFNULL(aa.AreaName, '') AS AreaName,
         d.StreetID AS StreetID, d.Address AS Address, d.IsDefault AS IsDefault, d.ZipCode AS ZipCode, d.Email AS Email
    FROM O2O_Customer_DeliveryAddress d
    LEFT JOIN System_Area pa ON pa.ID = d.ProvinceID
    LEFT JOIN System_Area ca ON ca.ID = d.CityID
    LEFT JOIN System_Area aa ON aa.ID = d.AreaID
   WHERE d.OwnerID = OwnerID
   ORDER BY d.IsDefault DESC, d.ID DESC;
  SET ReturnValue = (SELECT COUNT(1) FROM O2O_Customer_DeliveryAddress d WHERE d.OwnerID = OwnerID);
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- J29 bank cards (O2O_Customer_BankCard) and card payments (O2O_Customer_BankCardPayRecord)
-- ---------------------------------------------------------------------------------------------

DROP PROCEDURE IF EXISTS O2O_Customer_AddCustomerBankCard;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_AddCustomerBankCard(IN OwnerID INT, IN BankCardNo VARCHAR(32),
  IN PersonName VARCHAR(64), IN PhoneNo VARCHAR(32), IN IDCardNo VARCHAR(64), IN BankType VARCHAR(32),
  OUT ReturnValue INT)
main: BEGIN
  DECLARE v_card INT;
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(BankCardNo, '') = '' THEN SELECT '银行卡号不能为空！' AS Message; LEAVE main; END IF;
  IF EXISTS (SELECT 1 FROM O2O_Customer_BankCard b WHERE b.OwnerID = OwnerID AND b.BankCardNo = BankCardNo) THEN
    SELECT '该银行卡已绑定！' AS Message; LEAVE main;
  END IF;
  INSERT INTO O2O_Customer_BankCard (OwnerID, BankCardNo, PersonName, PhoneNo, IDCardNo, BankType, CreateDate)
  VALUES (OwnerID, BankCardNo, IFNULL(PersonName, ''), IFNULL(PhoneNo, ''), IFNULL(IDCardNo, ''), IFNULL(BankType, ''), NOW());
  SET v_card = LAST_INSERT_ID();
  SELECT b.ID AS ID, b.OwnerID AS OwnerID, b.BankCardNo AS BankCardNo, b.PersonName AS PersonName, b.PhoneNo AS PhoneNo,
         b.IDCardNo AS IDCardNo, b.BankType AS BankType, DATE_FORMAT(b.CreateDate, '%Y-%m-%d %H:%i:%s') AS CreateDate
    FROM O2O_Customer_BankCard b WHERE b.ID = v_card;
  SET ReturnValue = 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_DeleteOwnerBankCard;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_DeleteOwnerBankCard(IN BankCardID INT, IN OwnerID INT, OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_BankCard b WHERE b.ID = BankCardID AND b.OwnerID = OwnerID) THEN
    SELECT '该银行卡不存在！' AS Message; LEAVE main;
  END IF;
  DELETE b FROM O2O_Customer_BankCard b WHERE b.ID = BankCardID AND b.OwnerID = OwnerID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerBankCardList;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerBankCardList(IN OwnerID INT, OUT ReturnValue INT)
BEGIN
  SELECT b.ID AS ID, b.OwnerID AS OwnerID, b.BankCardNo AS BankCardNo, b.PersonName AS PersonName, b.PhoneNo AS PhoneNo,
         b.IDCardNo AS IDCardNo, b.BankType AS BankType, DATE_FORMAT(b.CreateDate, '%Y-%m-%d %H:%i:%s') AS CreateDate
    FROM O2O_Customer_BankCard b
   WHERE b.OwnerID = OwnerID
   ORDER BY b.ID DESC;
  SET ReturnValue = (SELECT COUNT(1) FROM O2O_Customer_BankCard b WHERE b.OwnerID = OwnerID);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerBankCardDetail;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerBankCardDetail(IN BankCardID INT, OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_BankCard b WHERE b.ID = BankCardID) THEN
    SELECT '该银行卡不存在！' AS Message; LEAVE main;
  END IF;
  SELECT b.ID AS ID, b.OwnerID AS OwnerID, b.BankCardNo AS BankCardNo, b.PersonName AS PersonName, b.PhoneNo AS PhoneNo,
         b.IDCardNo AS IDCardNo, b.BankType AS BankType, DATE_FORMAT(b.CreateDate, '%Y-%m-%d %H:%i:%s') AS CreateDate
    FROM O2O_Customer_BankCard b WHERE b.ID = BankCardID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- Status arrives as text (VarChar) and is stored as the number it holds.
DROP PROCEDURE IF EXISTS O2O_Customer_AddCustomerBankCardPayRecord;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_AddCustomerBankCardPayRecord(IN BankCardID INT, IN OrderID BIGINT,
  IN `Status` VARCHAR(32), IN MessageSeq VARCHAR(128), OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_BankCard b WHERE b.ID = BankCardID) THEN
    SELECT '该银行卡不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(`Status`, '') NOT REGEXP '^-?[0-9]+$' THEN SELECT '支付状态不正确！' AS Message; LEAVE main; END IF;
  INSERT INTO O2O_Customer_BankCardPayRecord (BankCardID, OrderID, `Status`, MessageSeq, CreateDate)
  VALUES (BankCardID, IFNULL(OrderID, 0), CAST(`Status` AS SIGNED), IFNULL(MessageSeq, ''), NOW());
  SELECT LAST_INSERT_ID() AS ID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- Payments of a card for one order (all of the card's payments when OrderID is 0), newest first.
DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerBankCardPayRecordList;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerBankCardPayRecordList(IN BankCardID INT, IN OrderID BIGINT, OUT ReturnValue INT)
BEGIN
  SELECT r.ID AS ID, r.BankCardID AS BankCardID, r.OrderID AS OrderID, r.`Status` AS `Status`, r.MessageSeq AS MessageSeq,
         DATE_FORMAT(r.CreateDate, '%Y-%m-%d %H:%i:%s') AS CreateDate
    FROM O2O_Customer_BankCardPayRecord r
   WHERE r.BankCardID = BankCardID AND (IFNULL(OrderID, 0) = 0 OR r.OrderID = OrderID)
   ORDER BY r.ID DESC;
  SET ReturnValue = (SELECT COUNT(1) FROM O2O_Customer_BankCardPayRecord r
                      WHERE r.BankCardID = BankCardID AND (IFNULL(OrderID, 0) = 0 OR r.OrderID = OrderID));
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- J18 (app side) owner houses (O2O_Customer_OwnerAddress). Status: 0 未认证, 1 认证通过,
-- 2 认证不通过. The default house is the owner's current precinct.
-- ---------------------------------------------------------------------------------------------

DROP PROCEDURE IF EXISTS O2O_Customer_AddOwnerAddress;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_AddOwnerAddress(IN OwnerID INT, IN HouseID BIGINT, IN OwnerName VARCHAR(50),
  IN PrecinctID INT, IN MobilePhone VARCHAR(100), IN `Status` INT, OUT ReturnValue INT)
main: BEGIN
  DECLARE v_first TINYINT;
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner o WHERE o.ID = OwnerID) THEN
    SELECT '该业主不存在！' AS Message; LEAVE main;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM O2O_Property_Precinct p WHERE p.ID = PrecinctID) THEN
    SELECT '该小区不存在！' AS Message; LEAVE main;
  END IF;
  IF IFNULL(HouseID, 0) <= 0 THEN SELECT '房屋不能为空！' AS Message; LEAVE main; END IF;
  IF EXISTS (SELECT 1 FROM O2O_Customer_OwnerAddress a WHERE a.OwnerID = OwnerID AND a.HouseID = HouseID) THEN
    SELECT '该房屋已绑定！' AS Message; LEAVE main;
  END IF;
  SET v_first = IF(EXISTS (SELECT 1 FROM O2O_Customer_OwnerAddress a WHERE a.OwnerID = OwnerID), 0, 1);
  INSERT INTO O2O_Customer_OwnerAddress (OwnerID, HouseID, HouseName, PrecinctID, `Status`, OwnerName, MobilePhone, IsDefault, CreateTime)
  SELECT o.ID, HouseID,
         IFNULL((SELECT h.HouseName FROM O2O_Property_HouseInfo h WHERE h.PrecinctID = PrecinctID AND h.HouseID = HouseID LIMIT 1), ''),
         PrecinctID, IFNULL(`Status`, 0), IFNULL(NULLIF(OwnerName, ''), o.OwnerName), IFNULL(NULLIF(MobilePhone, ''), o.MobilePhone),
         v_first, NOW()
    FROM O2O_Customer_Owner o WHERE o.ID = OwnerID;
  SELECT LAST_INSERT_ID() AS AddressID;
  IF v_first = 1 THEN
    UPDATE O2O_Customer_Owner o SET o.PrecinctID = PrecinctID WHERE o.ID = OwnerID;
  END IF;
  SET ReturnValue = 0;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerAddressList;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerAddressList(IN OwnerID INT, IN PageIndex INT, IN PageSize INT, OUT ReturnValue INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 20);
  DECLARE v_offset INT DEFAULT GREATEST(IFNULL(PageIndex, 0), 0) * v_size;
  SELECT a.ID AS AddressID, CONCAT(IFNULL(p.PrecinctName, ''), a.HouseName) AS Address, a.`Status` AS `Status`,
         CASE a.`Status` WHEN 0 THEN '未认证' WHEN 1 THEN '认证通过' WHEN 2 THEN '认证不通过' ELSE '' END AS StatusName,
         a.PrecinctID AS PrecinctID, IFNULL(p.PrecinctName, '') AS PrecinctName, a.HouseID AS HouseID,
         a.HouseName AS HouseName, IFNULL(p.PrecinctName, '') AS PrecinctShortName, a.OwnerName AS OwnerName
    FROM O2O_Customer_OwnerAddress a
    LEFT JOIN O2O_Property_Precinct p ON p.ID = a.PrecinctID
   WHERE a.OwnerID = OwnerID
   ORDER BY a.IsDefault DESC, a.ID DESC
   LIMIT v_size OFFSET v_offset;
  SET ReturnValue = (SELECT COUNT(1) FROM O2O_Customer_OwnerAddress a WHERE a.OwnerID = OwnerID);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerAddressDetail;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerAddressDetail(IN AddressID INT, OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_OwnerAddress a WHERE a.ID = AddressID) THEN
    SELECT '该地址不存在！' AS Message; LEAVE main;
  END IF;
  SELECT a.ID AS AddressID, CONCAT(IFNULL(p.PrecinctName, ''), a.HouseName) AS Address, a.`Status` AS `Status`,
         CASE a.`Status` WHEN 0 THEN '未认证' WHEN 1 THEN '认证通过' WHEN 2 THEN '认证不通过' ELSE '' END AS StatusName,
         a.PrecinctID AS PrecinctID, IFNULL(p.PrecinctName, '') AS PrecinctName, a.HouseID AS HouseID,
         a.HouseName AS HouseName, IFNULL(p.PrecinctName, '') AS PrecinctShortName, a.OwnerName AS OwnerName
    FROM O2O_Customer_OwnerAddress a
    LEFT JOIN O2O_Property_Precinct p ON p.ID = a.PrecinctID
   WHERE a.ID = AddressID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- Set default: the address (of this owner; of this house when HouseID is given) becomes the
-- default, and its precinct the owner's precinct.
DROP PROCEDURE IF EXISTS O2O_Customer_ModifyOwnerAddress;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_ModifyOwnerAddress(IN OwnerID INT, IN AddressID INT, IN HouseID BIGINT, OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF NOT EXISTS (SELECT 1 FROM O2O_Customer_OwnerAddress a WHERE a.ID = AddressID AND a.OwnerID = OwnerID
                  AND (IFNULL(HouseID, 0) = 0 OR a.HouseID = HouseID)) THEN
    SELECT '该地址不存在！' AS Message; LEAVE main;
  END IF;
  UPDATE O2O_Customer_OwnerAddress a SET a.IsDefault = IF(a.ID = AddressID, 1, 0) WHERE a.OwnerID = OwnerID;
  UPDATE O2O_Customer_Owner o
     SET o.PrecinctID = (SELECT a.PrecinctID FROM O2O_Customer_OwnerAddress a WHERE a.ID = AddressID)
   WHERE o.ID = OwnerID;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- When the default goes, the newest remaining address becomes the default.
DROP PROCEDURE IF EXISTS O2O_Customer_DeleteOwnerAddress;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_DeleteOwnerAddress(IN OwnerID INT, IN AddressID INT, OUT ReturnValue INT)
main: BEGIN
  DECLARE v_default TINYINT UNSIGNED;
  DECLARE v_next INT;
  SET ReturnValue = -1;
  SET v_default = (SELECT a.IsDefault FROM O2O_Customer_OwnerAddress a WHERE a.ID = AddressID AND a.OwnerID = OwnerID);
  IF v_default IS NULL THEN SELECT '该地址不存在！' AS Message; LEAVE main; END IF;
  DELETE a FROM O2O_Customer_OwnerAddress a WHERE a.ID = AddressID;
  IF v_default = 1 THEN
    SET v_next = (SELECT a.ID FROM O2O_Customer_OwnerAddress a WHERE a.OwnerID = OwnerID ORDER BY a.ID DESC LIMIT 1);
    IF v_next IS NOT NULL THEN
      UPDATE O2O_Customer_OwnerAddress a SET a.IsDefault = 1 WHERE a.ID = v_next;
      UPDATE O2O_Customer_Owner o
         SET o.PrecinctID = (SELECT a.PrecinctID FROM O2O_Customer_OwnerAddress a WHERE a.ID = v_next)
       WHERE o.ID = OwnerID;
    END IF;
  END IF;
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- J16 (app side) notices: published notices (Status 1) linked to the precinct (the owner's when
-- PrecinctID is 0) through O2O_Property_PrecinctNoticeRelation. The count is of those published
-- since the owner last read the list (O2O_Customer_Owner.LastReadDate), which the list sets.
-- LngLat is not used.
-- ---------------------------------------------------------------------------------------------

DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerNoticeCount;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerNoticeCount(IN PrecinctID INT, IN OwnerID INT, IN LngLat VARCHAR(10), OUT ReturnValue INT)
BEGIN
  DECLARE v_precinct INT;
  DECLARE v_read DATETIME;
  DECLARE v_count INT;
  SET v_precinct = IF(IFNULL(PrecinctID, 0) > 0, PrecinctID,
                      IFNULL((SELECT o.PrecinctID FROM O2O_Customer_Owner o WHERE o.ID = OwnerID), 0));
  SET v_read = (SELECT o.LastReadDate FROM O2O_Customer_Owner o WHERE o.ID = OwnerID);
  SET v_count = (SELECT COUNT(1) FROM O2O_Property_Notice n
                  WHERE n.`Status` = 1
                    AND EXISTS (SELECT 1 FROM O2O_Property_PrecinctNoticeRelation r WHERE r.NoticeID = n.ID AND r.PrecinctID = v_precinct)
                    AND (v_read IS NULL OR IFNULL(n.PublishTime, n.CreateTime) > v_read));
  SELECT v_count AS `Count`;
  SET ReturnValue = v_count;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS O2O_Customer_GetOwnerNoticeList;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_GetOwnerNoticeList(IN PrecinctID INT, IN OwnerID INT, IN Category TINYINT UNSIGNED,
  IN LngLat VARCHAR(10), IN PageIndex VARCHAR(10), IN PageSize VARCHAR(10), OUT ReturnValue INT)
BEGIN
  DECLARE v_precinct INT;
  DECLARE v_size INT;
  DECLARE v_offset INT;
  SET v_size = IF(IFNULL(PageSize, '') REGEXP '^[0-9]+$' AND CAST(PageSize AS SIGNED) > 0, CAST(PageSize AS SIGNED), 20);
  SET v_offset = IF(IFNULL(PageIndex, '') REGEXP '^[0-9]+$', CAST(PageIndex AS SIGNED), 0) * v_size;
  SET v_precinct = IF(IFNULL(PrecinctID, 0) > 0, PrecinctID,
                      IFNULL((SELECT o.PrecinctID FROM O2O_Customer_Owner o WHERE o.ID = OwnerID), 0));
  SELECT n.ID AS NoticeID, n.Category AS Category,
         IFNULL((SELECT c.ParamValueName FROM System_ParamValue c
                  WHERE c.ParamTypeID = '800506' AND c.ParamValue = n.Category LIMIT 1), '') AS CategoryName,
         n.Title AS Title, DATE_FORMAT(IFNULL(n.PublishTime, n.CreateTime), '%Y-%m-%d %H:%i:%s') AS CreateTime,
         IF(n.PicID > 0, CAST(n.PicID AS CHAR), '') AS PicUrl, n.ID AS DetailID,
         IFNULL((SELECT t.Content FROM O2O_System_RichText t WHERE t.TypeID = 5 AND t.TargetID = n.ID LIMIT 1), '') AS DetailText,
         CAST(n.RuleCategory AS CHAR) AS RuleCategory, IFNULL(n.RuleValue, '') AS RuleValue
    FROM O2O_Property_Notice n
   WHERE n.`Status` = 1
     AND EXISTS (SELECT 1 FROM O2O_Property_PrecinctNoticeRelation r WHERE r.NoticeID = n.ID AND r.PrecinctID = v_precinct)
     AND (IFNULL(Category, 0) = 0 OR n.Category = Category)
   ORDER BY IFNULL(n.PublishTime, n.CreateTime) DESC, n.ID DESC
   LIMIT v_size OFFSET v_offset;
  SET ReturnValue = (SELECT COUNT(1) FROM O2O_Property_Notice n
                      WHERE n.`Status` = 1
                        AND EXISTS (SELECT 1 FROM O2O_Property_PrecinctNoticeRelation r WHERE r.NoticeID = n.ID AND r.PrecinctID = v_precinct)
                        AND (IFNULL(Category, 0) = 0 OR n.Category = Category));
  UPDATE O2O_Customer_Owner o SET o.LastReadDate = NOW() WHERE o.ID = OwnerID;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- J36 feedback and app launches
-- ---------------------------------------------------------------------------------------------

DROP PROCEDURE IF EXISTS O2O_Customer_AddAppFeedback;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_AddAppFeedback(IN OwnerID INT, IN Title VARCHAR(50), IN ContactInfo VARCHAR(50),
  IN Content VARCHAR(200), OUT ReturnValue INT)
main: BEGIN
  SET ReturnValue = -1;
  IF IFNULL(Content, '') = '' THEN SELECT '反馈内容不能为空！' AS Message; LEAVE main; END IF;
  INSERT INTO O2O_System_AppFeedback (OwnerID, Title, ContactInfo, Content, CreateTime)
  VALUES (IFNULL(OwnerID, 0), IFNULL(Title, ''), IFNULL(ContactInfo, ''), Content, NOW());
  SET ReturnValue = 0;
END$$
DELIMITER ;

-- OperationAction 0 = launch: also the owner's LastLaunchDate.
DROP PROCEDURE IF EXISTS O2O_Customer_AddAppLaunch;
DELIMITER $$
CREATE PROCEDURE O2O_Customer_AddAppLaunch(IN OwnerID INT, IN OperationAction TINYINT UNSIGNED,
  IN DeviceName VARCHAR(100), IN DeviceOS VARCHAR(100), IN OSVersion VARCHAR(100), IN AppName VARCHAR(50),
  IN AppVersion VARCHAR(50), OUT ReturnValue INT)
BEGIN
  INSERT INTO O2O_System_AppLaunch (OwnerID, OperationAction, DeviceName, DeviceOS, OSVersion, AppName, AppVersion, CreateTime)
  VALUES (IFNULL(OwnerID, 0), IFNULL(OperationAction, 0), IFNULL(DeviceName, ''), IFNULL(DeviceOS, ''),
          IFNULL(OSVersion, ''), IFNULL(AppName, ''), IFNULL(AppVersion, ''), NOW());
  IF IFNULL(OperationAction, 0) = 0 THEN
    UPDATE O2O_Customer_Owner o SET o.LastLaunchDate = NOW() WHERE o.ID = OwnerID;
  END IF;
  SET ReturnValue = 0;
END$$
DELIMITER ;
