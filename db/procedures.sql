-- Stored procedures and functions of the ObteLix.O2O database, for MariaDB (loaded by db/start.sh).
SET NAMES utf8mb4;

-- fun_getPY(str): the pinyin initials of a text, used for the PY column of
-- O2O_Property_HouseInfo (the initials of a house's full name, e.g. '阳光花园1号楼' -> 'YGHY1HL').
--   * ASCII letters and digits are kept, upper-cased.
--   * A Chinese character of GB2312 level 1 (the common characters, which GB2312 orders by
--     pinyin) gives the upper-case initial of its pinyin: the character is converted to GBK and
--     its 2-byte code is compared with the code where each initial starts (B0A1 'A' ... D4D1 'Z',
--     level 1 ending at D7F9).
--   * Every other character (spaces, punctuation, rarer characters outside level 1, characters
--     GBK lacks) is dropped.
--   * NULL gives NULL.

DROP FUNCTION IF EXISTS fun_getPY;

DELIMITER $$

CREATE FUNCTION fun_getPY(str VARCHAR(4000) CHARSET utf8mb4)
RETURNS VARCHAR(4000) CHARSET utf8mb4
DETERMINISTIC
NO SQL
BEGIN
    DECLARE result VARCHAR(4000) CHARSET utf8mb4 DEFAULT '';
    DECLARE i INT DEFAULT 1;
    DECLARE n INT;
    DECLARE ch VARCHAR(1) CHARSET utf8mb4;
    DECLARE code BIGINT;  -- ORD of a 4-byte character exceeds INT
    -- The character's GBK code as 4 upper-case hex digits; ascii_bin so that the comparisons
    -- below are plain byte comparisons of equal-length hex strings.
    DECLARE gb VARCHAR(8) CHARSET ascii COLLATE ascii_bin;
    -- A character GBK lacks makes CONVERT fail in strict mode (1977 "Cannot convert"): such a
    -- character is dropped.
    DECLARE CONTINUE HANDLER FOR 1977 SET gb = '';

    IF str IS NULL THEN
        RETURN NULL;
    END IF;

    SET n = CHAR_LENGTH(str);
    WHILE i <= n DO
        SET ch = SUBSTRING(str, i, 1);
        SET code = ORD(ch);
        IF code BETWEEN 48 AND 57 OR code BETWEEN 65 AND 90 OR code BETWEEN 97 AND 122 THEN
            SET result = CONCAT(result, UPPER(ch));
        ELSEIF code > 127 THEN
            SET gb = '';
            SET gb = HEX(CONVERT(ch USING gbk));
            -- GB2312 level 1: first byte B0..D7, second byte A1..FE, up to D7F9.
            IF CHAR_LENGTH(gb) = 4 AND gb >= 'B0A1' AND gb <= 'D7F9' AND SUBSTRING(gb, 3, 2) >= 'A1' THEN
                SET result = CONCAT(result,
                    CASE
                        WHEN gb >= 'D4D1' THEN 'Z'
                        WHEN gb >= 'D1B9' THEN 'Y'
                        WHEN gb >= 'CEF4' THEN 'X'
                        WHEN gb >= 'CDDA' THEN 'W'
                        WHEN gb >= 'CBFA' THEN 'T'
                        WHEN gb >= 'C8F6' THEN 'S'
                        WHEN gb >= 'C8BB' THEN 'R'
                        WHEN gb >= 'C6DA' THEN 'Q'
                        WHEN gb >= 'C5BE' THEN 'P'
                        WHEN gb >= 'C5B6' THEN 'O'
                        WHEN gb >= 'C4C3' THEN 'N'
                        WHEN gb >= 'C2E8' THEN 'M'
                        WHEN gb >= 'C0AC' THEN 'L'
                        WHEN gb >= 'BFA6' THEN 'K'
                        WHEN gb >= 'BBF7' THEN 'J'
                        WHEN gb >= 'B9FE' THEN 'H'
                        WHEN gb >= 'B8C1' THEN 'G'
                        WHEN gb >= 'B7A2' THEN 'F'
                        WHEN gb >= 'B6EA' THEN 'E'
                        WHEN gb >= 'B4EE' THEN 'D'
                        WHEN gb >= 'B2C1' THEN 'C'
                        WHEN gb >= 'B0C5' THEN 'B'
                        ELSE 'A'
                    END);
            END IF;
        END IF;
        SET i = i + 1;
    END WHILE;

    RETURN result;
END$$

DELIMITER ;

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
  SELECT a.ID AS AddressID, a.HouseName AS Address, a.`Status` AS `Status`,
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
  SELECT a.ID AS AddressID, a.HouseName AS Address, a.`Status` AS `Status`,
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
CREATE PROCEDURE O2O_Customer_GetOwnerNoticeCount(IN PrecinctID INT, IN OwnerID INT, IN LngLat VARCHAR(50), OUT ReturnValue INT)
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
  IN LngLat VARCHAR(50), IN PageIndex VARCHAR(10), IN PageSize VARCHAR(10), OUT ReturnValue INT)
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
-- 8049 add to cart: the same product again adds up. Refuses an unknown owner, a bad count, a
-- product not shown, one of another shop, going over BuyLimit (> 0) or the stock. Returns the
-- product's quantity in the cart and that shop's cart totals (TotalCount as in 8068).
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
  SET ReturnValue = 0;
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
-- Stock is checked; an order takes it (and adds to DealCount) when it comes to 待发货.
-- Returns one row (OrderID, OrderNo) per order; code 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_DeliverySnapshot;
DELIMITER $$
-- The copy of an owner's delivery address that an order keeps (AddOrder, AddOrderForType2,
-- UpdaeOrder): contact, phone, address and the area names; Found = 0 when the owner has no such
-- address.
CREATE PROCEDURE O2O_Mall_DeliverySnapshot(IN AddressID INT, IN Owner BIGINT, OUT Found INT,
    OUT Contact VARCHAR(200), OUT Phone VARCHAR(50), OUT Address VARCHAR(500), OUT Area VARCHAR(200))
BEGIN
    SET Found = 0;
    SELECT 1, d.ContactName, d.ContactPhone, d.Address,
           CONCAT_WS(' ', NULLIF(a1.AreaName, ''), NULLIF(a2.AreaName, ''), NULLIF(a3.AreaName, ''), NULLIF(a4.AreaName, ''))
      INTO Found, Contact, Phone, Address, Area
      FROM O2O_Customer_DeliveryAddress d
      LEFT JOIN System_Area a1 ON a1.ID = d.ProvinceID
      LEFT JOIN System_Area a2 ON a2.ID = d.CityID
      LEFT JOIN System_Area a3 ON a3.ID = d.AreaID
      LEFT JOIN System_Area a4 ON a4.ID = d.StreetID
     WHERE d.ID = AddressID AND d.OwnerID = Owner;
END$$
DELIMITER ;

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
        CALL O2O_Mall_DeliverySnapshot(OwnerDeliveryAddressID, OwnerID, v_n, v_contact, v_phone, v_address, v_area);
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
    IF v_use > 0 AND v_use > v_balance THEN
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

        IF v_status = 2 THEN
            UPDATE O2O_Mall_Product p JOIN O2O_Mall_OrderDetail d ON d.ProductID = p.ID
               SET p.Stock = p.Stock - d.`Count`, p.DealCount = IFNULL(p.DealCount, 0) + d.`Count`
             WHERE d.OrderID = v_order;
        END IF;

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
-- the back office sets the price through OrderService.SaveProcess); stock is checked, not taken.
-- The caller then reads the shop's phone by @OrderNo and texts it. Row (OrderID, OrderNo); 100.
-- ---------------------------------------------------------------------------------------------
DROP PROCEDURE IF EXISTS O2O_Mall_AddOrderForType1;
DELIMITER $$
CREATE PROCEDURE O2O_Mall_AddOrderForType1(
    IN OwnerID INT, IN ProductID INT, IN OrderNo VARCHAR(50), IN PrecinctID INT, IN ShopID INT,
    OUT ReturnValue INT)
proc: BEGIN
    DECLARE v_shop INT;
    DECLARE v_name VARCHAR(200);
    DECLARE v_price DECIMAL(18,2);
    DECLARE v_stock INT;
    DECLARE v_order BIGINT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN ROLLBACK; RESIGNAL; END;

    IF NOT EXISTS (SELECT 1 FROM O2O_Customer_Owner ow WHERE ow.ID = OwnerID) THEN
        SELECT '该业主不存在！' AS Message; SET ReturnValue = -1; LEAVE proc;
    END IF;
    SELECT p.ShopID, p.Name, IFNULL(p.Price, 0), IFNULL(p.Stock, 0) INTO v_shop, v_name, v_price, v_stock
      FROM O2O_Mall_Product p JOIN O2O_Mall_Shop s ON s.ID = p.ShopID
     WHERE p.ID = ProductID AND (IFNULL(ShopID, 0) = 0 OR p.ShopID = ShopID)
       AND IFNULL(p.IsCanceled, 0) = 0 AND p.IsShelves = 1 AND IFNULL(s.IsCanceled, 0) = 0;
    IF v_shop IS NULL THEN
        SELECT '该商品不存在或已下架！' AS Message; SET ReturnValue = -2; LEAVE proc;
    END IF;
    IF v_stock < 1 THEN
        SELECT CONCAT('商品【', v_name, '】库存不足！') AS Message; SET ReturnValue = -4; LEAVE proc;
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
-- plus the delivery fee; stock is checked, taken when paid. Pay type and balance are chosen
-- later (8084). Row (OrderID, OrderNo); 100.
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
        CALL O2O_Mall_DeliverySnapshot(OwnerDeliveryAddressID, OwnerID, v_n, v_contact, v_phone, v_address, v_area);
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
-- back, each with a ledger row; an order then paid wholly from balance becomes 待发货 and takes
-- its stock. Code 100.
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
    IF v_use > v_old AND v_use - v_old > v_balance THEN
        ROLLBACK; SELECT '余额不足！' AS Message; SET ReturnValue = -8; LEAVE proc;
    END IF;

    IF IFNULL(OwnerDeliveryAddressID, 0) > 0 THEN
        CALL O2O_Mall_DeliverySnapshot(OwnerDeliveryAddressID, OwnerID, v_n, v_contact, v_phone, v_address, v_area);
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
        UPDATE O2O_Mall_Product p JOIN O2O_Mall_OrderDetail d ON d.ProductID = p.ID
           SET p.Stock = p.Stock - d.`Count`, p.DealCount = IFNULL(p.DealCount, 0) + d.`Count`
         WHERE d.OrderID = OrderID;
    END IF;
    COMMIT;
    SET ReturnValue = 100;
END$$
DELIMITER ;

-- ---------------------------------------------------------------------------------------------
-- Payment notification (MallAPIDao.OrderCharge, code returned raw to the notify page).
-- A successful trade (@TradeStatus TRADE_SUCCESS / TRADE_FINISHED, cut to 10 characters, or
-- WeChat's SUCCESS) moves the orders of @OutTradeNo from 待付款 to 待发货 once, recording
-- @TradeNo as PayCode and the deal time, and takes their stock: 100. Nothing changed (repeat
-- notification, or a trade status that is not a success): 0. Unknown order number: -1; an order
-- no longer awaiting payment that this trade did not pay: -2.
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
    UPDATE O2O_Mall_Product p
      JOIN (SELECT d.ProductID, SUM(d.`Count`) AS Cnt FROM O2O_Mall_OrderDetail d JOIN O2O_Mall_Order o ON o.ID = d.OrderID
             WHERE o.OrderNo = OutTradeNo AND o.OrderStatus = 1 AND IFNULL(o.IsCanceled, 0) = 0 GROUP BY d.ProductID) t
        ON t.ProductID = p.ID
       SET p.Stock = p.Stock - t.Cnt, p.DealCount = IFNULL(p.DealCount, 0) + t.Cnt;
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
-- line: the order's columns (ResultCode8061) with the line's (OrderDetail; the line's product
-- Type comes as ProductType, Type being the order's). Code = total orders.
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
-- 8062: one order (ResultCode8062), one row per order line (OrderDetail columns, the product's
-- Type as ProductType). Code 100.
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
-- and, for an order that took its stock (待发货, not a reservation), the stock of its lines. Code 100.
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
    IF v_status = 2 AND v_type <> 1 THEN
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
           AND ((c.ShopID = v_shop AND IFNULL(v_default, '') NOT IN ('1', 'true', 'on'))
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
-- precinct's short name and NWPartner from the Wygl_System_PayConfig row of the precinct (else of
-- its company), the house's short name and the customer's name; RequestData is those values as
-- JSON and Sign = MD5(RequestData + MD5Key). The MD5Key itself stays here. Code 100.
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
           IFNULL(pc.NWPartner, '') AS NWPartner, v_name AS CustomerName,
           v_data AS RequestData, MD5(CONCAT(v_data, IFNULL(pc.MD5Key, ''))) AS Sign
      FROM Wygl_System_PayConfig pc WHERE pc.ID = v_config;
    SET ReturnValue = 100;
END$$
DELIMITER ;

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
    IN LngLat VARCHAR(50),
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
