-- ObteLix.O2O schema for MariaDB 10.11 (stand-in for SQL Server).
-- Loaded by db/start.sh; the server runs with lower_case_table_names=1 (the code writes both
-- System_Area and system_area). Tables and columns are named exactly as the code names them,
-- misspellings included (CreatUserID, Realation, Cagtegory, ObtelixServeeUrl, Contract, ...).
-- Types follow the SqlDbType the code binds; DEFAULTs cover the columns that INSERTs leave out;
-- non-key columns accept NULL (the code binds null entity members as NULL).
-- Plain on purpose: no foreign keys, no indexes beyond primary keys, no data but the one
-- setting a job reads (the verify-code SMS text).
-- Every table is dropped first, so loading this file again starts from empty tables.

SET NAMES utf8mb4;

-- ---------------------------------------------------------------------------------------------
-- Customer
-- ---------------------------------------------------------------------------------------------

DROP TABLE IF EXISTS O2O_Customer_Owner;
CREATE TABLE O2O_Customer_Owner (
  ID             BIGINT NOT NULL AUTO_INCREMENT,
  PrecinctID     INT NULL DEFAULT 0,
  Account        VARCHAR(50) NULL DEFAULT '',
  MobilePhone    VARCHAR(20) NULL DEFAULT '',
  `Password`     VARCHAR(50) NULL DEFAULT '',
  NickName       VARCHAR(50) NULL DEFAULT '',
  OwnerName      VARCHAR(50) NULL DEFAULT '',
  Sex            TINYINT UNSIGNED NULL DEFAULT 0,
  Birthday       DATE NULL DEFAULT NULL,
  HeadPicID      BIGINT NULL DEFAULT 0,
  LastReadDate   DATETIME NULL DEFAULT NULL,
  LastLaunchDate DATETIME NULL DEFAULT NULL,
  CreateTime     DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  TotalBalance   DECIMAL(18,2) NULL DEFAULT 0,
  TotalPoint     INT NULL DEFAULT 0,
  -- MessageDao filters unqualified "IsReceivePush = 1" over System_MobileTokenKey JOIN this
  -- table, so the column lives here only (O2O_Customer_SwitchIsReceivePush sets it).
  IsReceivePush  TINYINT UNSIGNED NULL DEFAULT 1,
  OpenID         VARCHAR(200) NULL DEFAULT '',
  -- ID-card number given at registration (O2O_Customer_OwnerRegister)
  IDNumber       VARCHAR(50) NOT NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Customer_OwnerAddress;
CREATE TABLE O2O_Customer_OwnerAddress (
  ID          INT NOT NULL AUTO_INCREMENT,
  OwnerID     BIGINT NULL DEFAULT 0,
  HouseID     BIGINT NULL DEFAULT 0,
  HouseName   VARCHAR(200) NULL DEFAULT '',
  PrecinctID  INT NULL DEFAULT 0,
  -- AddressStatus: 0 not verified, 1 verified, 2 rejected (read as CAST(STATUS AS INT))
  `Status`    TINYINT NULL DEFAULT 0,
  CheckTime   DATETIME NULL DEFAULT NULL,
  CheckUserID INT NULL DEFAULT 0,
  OwnerName   VARCHAR(50) NULL DEFAULT '',
  MobilePhone VARCHAR(100) NULL DEFAULT '',
  CreateTime  DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  -- the owner's default (current) house (O2O_Customer_ModifyOwnerAddress)
  IsDefault   TINYINT UNSIGNED NOT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Customer_Point_Setting;
CREATE TABLE O2O_Customer_Point_Setting (
  ID           BIGINT NOT NULL AUTO_INCREMENT,
  SettingName  VARCHAR(50) NULL DEFAULT '',
  SettingKey   VARCHAR(50) NULL DEFAULT '',
  SettingValue INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  CreatUserID  INT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Customer_Point_Record;
CREATE TABLE O2O_Customer_Point_Record (
  ID               BIGINT NOT NULL AUTO_INCREMENT,
  OwnerID          BIGINT NULL DEFAULT 0,
  ProcessType      INT NULL DEFAULT 0,
  ProcessTypeName  VARCHAR(100) NULL DEFAULT '',
  ProcessTargetId  BIGINT NULL DEFAULT 0,
  ProcessMemo      VARCHAR(256) NULL DEFAULT '',
  ProcessNum       INT NULL DEFAULT 0,
  ProcessOriginNum INT NULL DEFAULT 0,
  ProcessAfterNum  INT NULL DEFAULT 0,
  CreateTime       DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Customer_Process_Record;
CREATE TABLE O2O_Customer_Process_Record (
  ID               BIGINT NOT NULL AUTO_INCREMENT,
  OwnerID          BIGINT NULL DEFAULT 0,
  ProcessType      INT NULL DEFAULT 0,
  ProcessTypeName  VARCHAR(100) NULL DEFAULT '',
  ProcessTargetId  BIGINT NULL DEFAULT 0,
  ProcessMemo      VARCHAR(256) NULL DEFAULT '',
  ProcessNum       DECIMAL(18,2) NULL DEFAULT 0,
  ProcessOriginNum DECIMAL(18,2) NULL DEFAULT 0,
  ProcessAfterNum  DECIMAL(18,2) NULL DEFAULT 0,
  CreateTime       DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------------------------------------
-- Express
-- ---------------------------------------------------------------------------------------------

DROP TABLE IF EXISTS O2O_Express_Order;
CREATE TABLE O2O_Express_Order (
  ID             BIGINT NOT NULL AUTO_INCREMENT,
  CompanyID      BIGINT NULL DEFAULT 0,
  CompanyName    VARCHAR(100) NULL DEFAULT '',
  ExpressOrderNo VARCHAR(100) NULL DEFAULT '',
  UserMobile     VARCHAR(50) NULL DEFAULT '',
  UserName       VARCHAR(50) NULL DEFAULT '',
  address        VARCHAR(100) NULL DEFAULT '',
  -- 1 not collected (on insert), 2 collected
  `Status`       INT NULL DEFAULT 1,
  ArriveTime     DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  TakeTime       DATETIME NULL DEFAULT NULL,
  CreateUserID   INT NULL DEFAULT 0,
  CreateTime     DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  -- comma-separated precinct id list ("," + PrecinctID + "," LIKE "%,0,%"); 0 = every precinct
  PrecinctID     VARCHAR(1024) NULL DEFAULT '0',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------------------------------------
-- Community
-- ---------------------------------------------------------------------------------------------

DROP TABLE IF EXISTS O2O_Community_Topic;
CREATE TABLE O2O_Community_Topic (
  ID         BIGINT NOT NULL AUTO_INCREMENT,
  OwnerID    BIGINT NULL DEFAULT 0,
  PrecinctID BIGINT NULL DEFAULT 0,
  TypeID     BIGINT NULL DEFAULT 0,
  Title      VARCHAR(100) NULL DEFAULT '',
  Content    VARCHAR(1000) NULL DEFAULT '',
  PicID      BIGINT NULL DEFAULT 0,
  CreateTime DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Community_Reply;
CREATE TABLE O2O_Community_Reply (
  ID         BIGINT NOT NULL AUTO_INCREMENT,
  TopicID    BIGINT NULL DEFAULT 0,
  ReplyID    BIGINT NULL DEFAULT 0,
  Content    VARCHAR(500) NULL DEFAULT '',
  OwnerID    BIGINT NULL DEFAULT 0,
  CreateTime DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Community_Favour;
CREATE TABLE O2O_Community_Favour (
  ID         BIGINT NOT NULL AUTO_INCREMENT,
  TopicID    BIGINT NULL DEFAULT 0,
  OwnerID    BIGINT NULL DEFAULT 0,
  CreateTime DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Community_BlackList;
CREATE TABLE O2O_Community_BlackList (
  ID         BIGINT NOT NULL AUTO_INCREMENT,
  OwnerID    BIGINT NULL DEFAULT 0,
  CreateTime DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Community_Type;
CREATE TABLE O2O_Community_Type (
  ID                 BIGINT NOT NULL AUTO_INCREMENT,
  PrecinctID         BIGINT NULL DEFAULT 0,
  TypeDescription    VARCHAR(200) NULL DEFAULT '',
  ContentDescription VARCHAR(200) NULL DEFAULT '',
  Name               VARCHAR(100) NULL DEFAULT '',
  PicID              BIGINT NULL DEFAULT 0,
  CreateTime         DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  OrderIndex         INT NULL DEFAULT 100,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------------------------------------
-- Mall
-- ---------------------------------------------------------------------------------------------

DROP TABLE IF EXISTS O2O_Mall_Shop;
CREATE TABLE O2O_Mall_Shop (
  ID               INT NOT NULL AUTO_INCREMENT,
  ShopCategoryID   INT NULL DEFAULT 0,
  ShopName         VARCHAR(200) NULL DEFAULT '',
  LogoID           BIGINT NULL DEFAULT 0,
  StreetAddress    VARCHAR(200) NULL DEFAULT '',
  MainDescription  VARCHAR(200) NULL DEFAULT '',
  BusinessDate     VARCHAR(100) NULL DEFAULT '',
  BusinessTime     VARCHAR(100) NULL DEFAULT '',
  LngLat           VARCHAR(20) NULL DEFAULT '',
  ContactPhone     VARCHAR(20) NULL DEFAULT '',
  ContactName      VARCHAR(20) NULL DEFAULT '',
  Shopkeeper       VARCHAR(50) NULL DEFAULT '',
  ShopkeeperCardNo VARCHAR(20) NULL DEFAULT '',
  CommentCount     INT NULL DEFAULT 0,
  -- ShopSubmitCheck: -1 unknown, 0 to submit, 1 submitted, 2 checked, 3 returned, 4 refused
  IsSubmitCheck    TINYINT NULL DEFAULT 0,
  OrderID          INT NULL DEFAULT 0,
  IsCanceled       TINYINT(1) NULL DEFAULT 0,
  CreateUserID     INT NULL DEFAULT 0,
  CreateTime       DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID     INT NULL DEFAULT 0,
  UpdateTime       DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  CanCOD           TINYINT(1) NULL DEFAULT 0,
  RecommendIndex   TEXT NULL DEFAULT NULL,
  ShopType         INT NULL DEFAULT 0,
  UseWxpayDefault  VARCHAR(10) NULL DEFAULT '',
  UseAlipayDefault VARCHAR(10) NULL DEFAULT '',
  ShopSalesInfo    LONGTEXT NULL DEFAULT NULL,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_ShopCategory;
CREATE TABLE O2O_Mall_ShopCategory (
  ID           INT NOT NULL AUTO_INCREMENT,
  ParentID     INT NULL DEFAULT 0,
  TypeName     VARCHAR(200) NULL DEFAULT '',
  PicID        BIGINT NULL DEFAULT 0,
  OrderID      INT NULL DEFAULT 0,
  CreateUserID INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID INT NULL DEFAULT 0,
  UpdateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_ShopCustomCagtegory;
CREATE TABLE O2O_Mall_ShopCustomCagtegory (
  ID           INT NOT NULL AUTO_INCREMENT,
  ShopID       INT NULL DEFAULT 0,
  Name         VARCHAR(200) NULL DEFAULT '',
  PicID        BIGINT NULL DEFAULT 0,
  Remark       VARCHAR(500) NULL DEFAULT '',
  OrderID      INT NULL DEFAULT 0,
  CreateUserID INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID INT NULL DEFAULT 0,
  UpdateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  Abstract     VARCHAR(200) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_ShopCustomCagtegoryPopularShow;
CREATE TABLE O2O_Mall_ShopCustomCagtegoryPopularShow (
  PrecinctID            INT NULL DEFAULT 0,
  ShopID                INT NULL DEFAULT 0,
  ShopCustomCagtegoryID INT NULL DEFAULT 0,
  IsHot                 TINYINT(1) NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_ShopPopularShow;
CREATE TABLE O2O_Mall_ShopPopularShow (
  PrecinctID INT NULL DEFAULT 0,
  ShopID     INT NULL DEFAULT 0,
  IsHot      TINYINT(1) NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_ShopPrecinctRealation;
CREATE TABLE O2O_Mall_ShopPrecinctRealation (
  PrecinctID  INT NULL DEFAULT 0,
  ShopID      INT NULL DEFAULT 0,
  ApplyDate   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  CheckDate   DATETIME NULL DEFAULT NULL,
  -- 1 = bound / approved
  CheckStatus TINYINT(1) NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_ShopUser;
CREATE TABLE O2O_Mall_ShopUser (
  ShopID   INT NULL DEFAULT 0,
  Account  VARCHAR(50) NULL DEFAULT '',
  `Status` INT NULL DEFAULT 1
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_Product;
CREATE TABLE O2O_Mall_Product (
  ID                    BIGINT NOT NULL AUTO_INCREMENT,
  ShopID                INT NULL DEFAULT 0,
  ShopCustomCagtegoryID INT NULL DEFAULT 0,
  ProductCategoryID     INT NULL DEFAULT 0,
  StandardID            INT NULL DEFAULT 0,
  ProductCode           VARCHAR(20) NULL DEFAULT '',
  Name                  VARCHAR(200) NULL DEFAULT '',
  Abstract              VARCHAR(200) NULL DEFAULT '',
  PicID                 BIGINT NULL DEFAULT 0,
  Price                 DECIMAL(18,2) NULL DEFAULT 0,
  VipPrice              DECIMAL(18,2) NULL DEFAULT 0,
  OriginalPrice         DECIMAL(18,2) NULL DEFAULT 0,
  Stock                 INT NULL DEFAULT 0,
  OrderID               INT NULL DEFAULT 0,
  DealCount             INT NULL DEFAULT 0,
  -- 1 = on shelf
  IsShelves             TINYINT UNSIGNED NULL DEFAULT 0,
  CommentCount          INT NULL DEFAULT 0,
  Unit                  VARCHAR(10) NULL DEFAULT '',
  IsCanceled            TINYINT UNSIGNED NULL DEFAULT 0,
  CreateUserID          INT NULL DEFAULT 0,
  CreateTime            DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID          INT NULL DEFAULT 0,
  UpdateTime            DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  BuyLimit              INT NULL DEFAULT 0,
  -- 0 virtual, 1 physical
  `Type`                INT NULL DEFAULT 0,
  Company               VARCHAR(1024) NULL DEFAULT '',
  PointPrice            INT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_ProductCategory;
CREATE TABLE O2O_Mall_ProductCategory (
  ID           INT NOT NULL AUTO_INCREMENT,
  ParentID     INT NULL DEFAULT 0,
  Name         VARCHAR(200) NULL DEFAULT '',
  Remark       VARCHAR(500) NULL DEFAULT '',
  PicID        BIGINT NULL DEFAULT 0,
  OrderID      INT NULL DEFAULT 0,
  CreateUserID INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID INT NULL DEFAULT 0,
  UpdateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_PrecinctProductRelation;
CREATE TABLE O2O_Mall_PrecinctProductRelation (
  PrecinctID INT NULL DEFAULT 0,
  ProductID  BIGINT NULL DEFAULT 0,
  IsHot      TINYINT(1) NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_DiscountProduct;
CREATE TABLE O2O_Mall_DiscountProduct (
  ID         INT NOT NULL AUTO_INCREMENT,
  PrecinctID INT NULL DEFAULT 0,
  ProductID  BIGINT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_PrecinctDesktopProducts;
CREATE TABLE O2O_Mall_PrecinctDesktopProducts (
  PrecinctDesktopID INT NULL DEFAULT 0,
  ProductID         BIGINT NULL DEFAULT 0,
  IsCanceled        TINYINT UNSIGNED NULL DEFAULT 0,
  CreateDate        DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyDate        DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UserID            BIGINT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_NoticeProducts;
CREATE TABLE O2O_Mall_NoticeProducts (
  NoticeID   INT NULL DEFAULT 0,
  ProductID  BIGINT NULL DEFAULT 0,
  IsCanceled TINYINT UNSIGNED NULL DEFAULT 0,
  CreateDate DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  ModifyDate DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UserID     BIGINT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_HotSearch;
CREATE TABLE O2O_Mall_HotSearch (
  HotSearchName VARCHAR(100) NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_Order;
CREATE TABLE O2O_Mall_Order (
  ID                      BIGINT NOT NULL AUTO_INCREMENT,
  ShopID                  INT NULL DEFAULT 0,
  OwnerID                 BIGINT NULL DEFAULT 0,
  PrecinctID              INT NULL DEFAULT 0,
  OrderNo                 VARCHAR(50) NULL DEFAULT '',
  -- 0 from the cart (O2O_Mall_AddOrder), 1 reservation (AddOrderForType1), 2 direct (AddOrderForType2)
  `Type`                  INT NULL DEFAULT 0,
  -- OrderStatus: 1 to pay, 2 to ship, 3 shipped, 4 signed for, 5 refunding, 6 refunded,
  -- 7 cancelled, 8 to confirm
  OrderStatus             TINYINT UNSIGNED NULL DEFAULT 1,
  ChargeSum               DECIMAL(18,2) NULL DEFAULT 0,
  ActualChargeSum         DECIMAL(18,2) NULL DEFAULT 0,
  UseBalance              DECIMAL(18,2) NULL DEFAULT 0,
  UsePoint                DECIMAL(18,2) NULL DEFAULT 0,
  Remark                  VARCHAR(500) NULL DEFAULT '',
  -- PayType: 1 alipay, 2 unionpay, 3 tenpay, 4 wechat (ReportDao)
  PayType                 TINYINT UNSIGNED NULL DEFAULT 0,
  PayCode                 VARCHAR(100) NULL DEFAULT '',
  -- PayMold: 0 online, 1 cash on delivery, -1 not chosen
  PayMold                 INT NULL DEFAULT -1,
  OrderContactName        VARCHAR(200) NULL DEFAULT '',
  OrderContactPhone       VARCHAR(50) NULL DEFAULT '',
  OrderDeliveryAddress    VARCHAR(500) NULL DEFAULT '',
  OrderDeliveryArea       VARCHAR(200) NULL DEFAULT '',
  -- the entity calls it UserDeliveryAddressID, the procedures OwnerDeliveryAddressID: both kept
  UserDeliveryAddressID   INT NULL DEFAULT 0,
  OwnerDeliveryAddressID  INT NULL DEFAULT 0,
  DistributionWayID       INT NULL DEFAULT 0,
  DistributionWayTypeName VARCHAR(100) NULL DEFAULT '',
  DistributionWayFee      DECIMAL(18,2) NULL DEFAULT 0,
  DistributionType        TINYINT UNSIGNED NULL DEFAULT 0,
  DistributionTimeID      TINYINT UNSIGNED NULL DEFAULT 0,
  DistributionStartDate   DATETIME NULL DEFAULT NULL,
  DistributionEndDate     DATETIME NULL DEFAULT NULL,
  DistributionStartTime   DATETIME NULL DEFAULT NULL,
  DistributionEndTime     DATETIME NULL DEFAULT NULL,
  IsShow                  INT NULL DEFAULT 1,
  IsCanceled              TINYINT(1) NULL DEFAULT 0,
  CreateTime              DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  DealTime                DATETIME NULL DEFAULT NULL,
  ConfirmTime             DATETIME NULL DEFAULT NULL,
  ProcessPicID            BIGINT NULL DEFAULT 0,
  ProcessContent          LONGTEXT NULL DEFAULT NULL,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_OrderDetail;
CREATE TABLE O2O_Mall_OrderDetail (
  ID          BIGINT NOT NULL AUTO_INCREMENT,
  OrderID     BIGINT NULL DEFAULT 0,
  ProductID   BIGINT NULL DEFAULT 0,
  Price       DECIMAL(18,2) NULL DEFAULT 0,
  `Count`     INT NULL DEFAULT 0,
  CreateDate  DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  IsCanceled  TINYINT UNSIGNED NULL DEFAULT 0,
  IsCommented INT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_OrderStatusDetail;
CREATE TABLE O2O_Mall_OrderStatusDetail (
  ID           BIGINT NOT NULL AUTO_INCREMENT,
  OrderID      BIGINT NULL DEFAULT 0,
  OrderStatus  TINYINT UNSIGNED NULL DEFAULT 0,
  Abstract     VARCHAR(200) NULL DEFAULT '',
  CreateDate   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  Remark       VARCHAR(500) NULL DEFAULT '',
  -- bound as NVarChar(500) but joined to System_Users.UserID
  CreateUserID BIGINT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_Activity;
CREATE TABLE O2O_Mall_Activity (
  ID             BIGINT NOT NULL AUTO_INCREMENT,
  -- comma-separated precinct id list; 0 = every precinct
  PrecinctID     VARCHAR(1024) NULL DEFAULT '0',
  Title          VARCHAR(256) NULL DEFAULT '',
  Pic            BIGINT NULL DEFAULT 0,
  Price          DECIMAL(18,2) NULL DEFAULT 0,
  OriginalPrice  DECIMAL(18,2) NULL DEFAULT 0,
  CurrentJoinSum INT NULL DEFAULT 0,
  MaxJoinSum     INT NULL DEFAULT 0,
  JoinBeginTime  DATETIME NULL DEFAULT NULL,
  JoinEndTime    DATETIME NULL DEFAULT NULL,
  JoinExplain    LONGTEXT NULL DEFAULT NULL,
  CreateDate     DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  IsCancel       INT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Mall_ActivityOwnerRelation;
CREATE TABLE O2O_Mall_ActivityOwnerRelation (
  ID            BIGINT NOT NULL AUTO_INCREMENT,
  ActivityID    BIGINT NULL DEFAULT 0,
  OwnerID       BIGINT NULL DEFAULT 0,
  ContactMobile VARCHAR(32) NULL DEFAULT '',
  ContactName   VARCHAR(128) NULL DEFAULT '',
  Memo          VARCHAR(1024) NULL DEFAULT '',
  CreateDate    DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  -- a string here ('yes' = cancelled), unlike O2O_Mall_Activity.IsCancel
  isCancel      VARCHAR(10) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------------------------------------
-- Property
-- ---------------------------------------------------------------------------------------------

DROP TABLE IF EXISTS O2O_Property_Company;
CREATE TABLE O2O_Property_Company (
  ID            INT NOT NULL AUTO_INCREMENT,
  CompanyNo     VARCHAR(100) NULL DEFAULT '',
  CompanyName   VARCHAR(200) NULL DEFAULT '',
  ProvinceID    VARCHAR(20) NULL DEFAULT '',
  CityID        VARCHAR(20) NULL DEFAULT '',
  AreaID        VARCHAR(20) NULL DEFAULT '',
  StreetID      VARCHAR(20) NULL DEFAULT '',
  Address       VARCHAR(200) NULL DEFAULT '',
  Contract      VARCHAR(100) NULL DEFAULT '',
  ContractPhone VARCHAR(20) NULL DEFAULT '',
  LngLat        VARCHAR(20) NULL DEFAULT '',
  OrderID       INT NULL DEFAULT 0,
  IsSubmitCheck TINYINT UNSIGNED NULL DEFAULT 0,
  IsCanceled    TINYINT UNSIGNED NULL DEFAULT 0,
  CreateUserID  INT NULL DEFAULT 0,
  CreateTime    DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID  INT NULL DEFAULT 0,
  UpdateTime    DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  -- base URL of the company's property-management server, ends with '/'
  ServerAddress VARCHAR(200) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Property_Precinct;
CREATE TABLE O2O_Property_Precinct (
  ID           INT NOT NULL AUTO_INCREMENT,
  CompanyID    INT NULL DEFAULT 0,
  PrecinctName VARCHAR(200) NULL DEFAULT '',
  ProvinceID   VARCHAR(20) NULL DEFAULT '',
  CityID       VARCHAR(20) NULL DEFAULT '',
  AreaID       VARCHAR(20) NULL DEFAULT '',
  StreetID     VARCHAR(20) NULL DEFAULT '',
  Address      VARCHAR(200) NULL DEFAULT '',
  Contact      VARCHAR(100) NULL DEFAULT '',
  ContactPhone VARCHAR(20) NULL DEFAULT '',
  LngLat       VARCHAR(20) NULL DEFAULT '',
  -- PrecinctStatus: 0 to open, 1 open, 2 closed
  `Status`     TINYINT UNSIGNED NULL DEFAULT 0,
  OrderID      INT NULL DEFAULT 0,
  IsCanceled   INT NULL DEFAULT 0,
  CreateUserID INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID INT NULL DEFAULT 0,
  UpdateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  ServiceCall  VARCHAR(50) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Property_HouseInfo;
CREATE TABLE O2O_Property_HouseInfo (
  PrecinctID     INT NULL DEFAULT 0,
  HouseID        BIGINT NULL DEFAULT 0,
  ParentID       BIGINT NULL DEFAULT 0,
  ResKind        VARCHAR(10) NULL DEFAULT '',
  AncestorID     VARCHAR(100) NULL DEFAULT '',
  ResName        VARCHAR(100) NULL DEFAULT '',
  HouseName      VARCHAR(200) NULL DEFAULT '',
  RoomStatus     VARCHAR(20) NULL DEFAULT '',
  RoomStatusName VARCHAR(20) NULL DEFAULT '',
  PY             VARCHAR(200) NULL DEFAULT '',
  `Level`        INT NULL DEFAULT 0,
  OrderStr       VARCHAR(100) NULL DEFAULT '',
  HouseShortName VARCHAR(200) NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Property_GetPrecinctPageLink (PageLink): the page links a property company grants
-- to its precincts; PrecinctID 0 = every precinct of the company, else that precinct only.
-- PicID is a System_File id.
DROP TABLE IF EXISTS O2O_Property_PageLink;
CREATE TABLE O2O_Property_PageLink (
  ID         INT NOT NULL AUTO_INCREMENT,
  CompanyID  INT NOT NULL DEFAULT 0,
  PrecinctID INT NOT NULL DEFAULT 0,
  `Type`     TINYINT UNSIGNED NOT NULL DEFAULT 0,
  Name       VARCHAR(100) NOT NULL DEFAULT '',
  Url        VARCHAR(500) NOT NULL DEFAULT '',
  PicID      BIGINT NOT NULL DEFAULT 0,
  OrderID    INT NOT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Property_Notice;
CREATE TABLE O2O_Property_Notice (
  ID            INT NOT NULL AUTO_INCREMENT,
  CategoryKey   VARCHAR(50) NULL DEFAULT '',
  Category      TINYINT UNSIGNED NULL DEFAULT 0,
  Title         VARCHAR(100) NULL DEFAULT '',
  -- 1 news, 2 home-page carousel
  SendType      INT NULL DEFAULT 0,
  PicID         BIGINT NULL DEFAULT 0,
  UserType      TINYINT UNSIGNED NULL DEFAULT 0,
  CreateUserID  INT NULL DEFAULT 0,
  CreateTime    DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID  INT NULL DEFAULT 0,
  UpdateTime    DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  -- 1 = published
  `Status`      INT NULL DEFAULT 0,
  PublishUserID INT NULL DEFAULT 0,
  PublishTime   DATETIME NULL DEFAULT NULL,
  RuleCategory  INT NULL DEFAULT -1,
  IsPush        TINYINT(1) NULL DEFAULT 0,
  RuleValue     LONGTEXT NULL DEFAULT NULL,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Property_NoticeCategory;
CREATE TABLE O2O_Property_NoticeCategory (
  ID           BIGINT NOT NULL AUTO_INCREMENT,
  PrecinctID   BIGINT NULL DEFAULT 0,
  CategoryKey  VARCHAR(50) NULL DEFAULT '',
  CategoryName VARCHAR(100) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Property_PrecinctNoticeRelation;
CREATE TABLE O2O_Property_PrecinctNoticeRelation (
  NoticeID   INT NULL DEFAULT 0,
  PrecinctID INT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Property_Account;
CREATE TABLE O2O_Property_Account (
  ID           INT NOT NULL AUTO_INCREMENT,
  Category     INT NULL DEFAULT 0,
  Account      VARCHAR(50) NULL DEFAULT '',
  `Password`   VARCHAR(50) NULL DEFAULT '',
  `Status`     INT NULL DEFAULT 1,
  IsAdmin      INT NULL DEFAULT 0,
  CreateUserID BIGINT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID BIGINT NULL DEFAULT 0,
  UpdateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  CompanyID    INT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Property_PrecinctAccountRight;
CREATE TABLE O2O_Property_PrecinctAccountRight (
  ID           BIGINT NOT NULL AUTO_INCREMENT,
  PrecinctID   INT NULL DEFAULT 0,
  AccountID    INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  CreateUserID BIGINT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_Property_ShopAccountRight;
CREATE TABLE O2O_Property_ShopAccountRight (
  ID           BIGINT NOT NULL AUTO_INCREMENT,
  ShopID       INT NULL DEFAULT 0,
  AccountID    INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  CreateUserID BIGINT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------------------------------------
-- Services
-- ---------------------------------------------------------------------------------------------

DROP TABLE IF EXISTS O2O_Service_Services;
CREATE TABLE O2O_Service_Services (
  ID             BIGINT NOT NULL AUTO_INCREMENT,
  OwnerID        BIGINT NULL DEFAULT 0,
  PrecinctID     INT NULL DEFAULT 0,
  HouseID        BIGINT NULL DEFAULT 0,
  -- 0 pending, 1 in progress, 2 done, 9 evaluated
  `Status`       INT NULL DEFAULT 0,
  -- 'w', '8', 'j' or other catalogue letters
  StyleCatalog   VARCHAR(10) NULL DEFAULT '',
  CatalogType    TINYINT UNSIGNED NULL DEFAULT 0,
  ContactName    VARCHAR(200) NULL DEFAULT '',
  ContactPhone   VARCHAR(20) NULL DEFAULT '',
  Content        VARCHAR(200) NULL DEFAULT '',
  PicID          BIGINT NULL DEFAULT 0,
  BusinessID     BIGINT NULL DEFAULT 0,
  WyServiceID    VARCHAR(100) NULL DEFAULT '',
  WyServiceNo    VARCHAR(100) NULL DEFAULT '',
  WyPhotoAnnexID BIGINT NULL DEFAULT 0,
  Score          INT NULL DEFAULT 0,
  Remark         VARCHAR(500) NULL DEFAULT '',
  IsCanceled     TINYINT UNSIGNED NULL DEFAULT 0,
  CreateTime     DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------------------------------------
-- System
-- ---------------------------------------------------------------------------------------------

DROP TABLE IF EXISTS O2O_System_RichText;
CREATE TABLE O2O_System_RichText (
  -- RichTextType: 1 company, 2 precinct, 3 shop, 4 product, 5 notice, 6 product specifications
  TypeID   INT NULL DEFAULT 0,
  TargetID BIGINT NULL DEFAULT 0,
  Content  LONGTEXT NULL DEFAULT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_System_Comment;
CREATE TABLE O2O_System_Comment (
  ID           BIGINT NOT NULL AUTO_INCREMENT,
  -- CommentType: 1 company, 2 precinct, 3 shop, 4 product, 5 notice
  TypeID       INT NULL DEFAULT 0,
  TargetID     BIGINT NULL DEFAULT 0,
  Score        INT NULL DEFAULT 0,
  Content      VARCHAR(200) NULL DEFAULT '',
  -- the owner (O2O_Customer_Owner.ID) who wrote it
  CreateUserID BIGINT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID BIGINT NULL DEFAULT 0,
  UpdateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_System_AppLaunch;
CREATE TABLE O2O_System_AppLaunch (
  OwnerID         BIGINT NULL DEFAULT 0,
  -- 0 = launch / active
  OperationAction INT NULL DEFAULT 0,
  DeviceName      VARCHAR(100) NULL DEFAULT '',
  DeviceOS        VARCHAR(100) NULL DEFAULT '',
  OSVersion       VARCHAR(100) NULL DEFAULT '',
  AppName         VARCHAR(50) NULL DEFAULT '',
  AppVersion      VARCHAR(50) NULL DEFAULT '',
  CreateTime      DATETIME NULL DEFAULT CURRENT_TIMESTAMP
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_System_AppExceptionLog;
CREATE TABLE O2O_System_AppExceptionLog (
  `Type`     INT NULL DEFAULT 0,
  Name       VARCHAR(100) NULL DEFAULT '',
  OwnerID    INT NULL DEFAULT 0,
  Message    LONGTEXT NULL DEFAULT NULL,
  UserAgent  VARCHAR(50) NULL DEFAULT '',
  CreateTime DATETIME NULL DEFAULT CURRENT_TIMESTAMP
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_System_PrecinctDesktop;
CREATE TABLE O2O_System_PrecinctDesktop (
  ID           INT NOT NULL AUTO_INCREMENT,
  PrecinctID   INT NULL DEFAULT 0,
  -- RuleCategory (11 = several products: TValue is JSON [{id,name}])
  Category     TINYINT UNSIGNED NULL DEFAULT 0,
  IconID       BIGINT NULL DEFAULT 0,
  TKey         VARCHAR(50) NULL DEFAULT '',
  TValue       LONGTEXT NULL DEFAULT NULL,
  CreateUserID INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UpdateUserID INT NULL DEFAULT 0,
  UpdateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  IsHome       INT NULL DEFAULT 0,
  OrderID      INT NULL DEFAULT 0,
  SectionKey   VARCHAR(50) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS O2O_System_PrecinctDesktopCategory;
CREATE TABLE O2O_System_PrecinctDesktopCategory (
  ID          BIGINT NOT NULL AUTO_INCREMENT,
  PrecinctID  BIGINT NULL DEFAULT 0,
  SectionKey  VARCHAR(50) NULL DEFAULT '',
  SectionName VARCHAR(100) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- System_Area: also the city list of O2O_Property_GetCity (IsHot, PY added for CityResult).
DROP TABLE IF EXISTS System_Area;
CREATE TABLE System_Area (
  ID             BIGINT NOT NULL AUTO_INCREMENT,
  AreaName       VARCHAR(100) NULL DEFAULT '',
  AreaCode       VARCHAR(50) NULL DEFAULT '',
  ParentAreaCode VARCHAR(50) NULL DEFAULT '',
  OrderID        INT NULL DEFAULT 0,
  -- used by O2O_Property_GetCity (CityResult.IsHot / PY)
  IsHot          TINYINT UNSIGNED NULL DEFAULT 0,
  PY             VARCHAR(200) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS System_MobileMsgPush;
CREATE TABLE System_MobileMsgPush (
  ID           BIGINT NOT NULL AUTO_INCREMENT,
  -- 1 text, 4 page
  PushKind     INT NULL DEFAULT 0,
  UserID       INT NULL DEFAULT 0,
  Ticker       VARCHAR(20) NULL DEFAULT '',
  Title        VARCHAR(20) NULL DEFAULT '',
  `Text`       VARCHAR(500) NULL DEFAULT '',
  PushClientID VARCHAR(200) NULL DEFAULT '',
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Device tokens; UserIDMac = '1_' + O2O_Customer_Owner.MobilePhone. No IsReceivePush here: it is
-- on O2O_Customer_Owner (MessageDao names it unqualified over both tables).
DROP TABLE IF EXISTS System_MobileTokenKey;
CREATE TABLE System_MobileTokenKey (
  UserIDMac    VARCHAR(100) NULL DEFAULT '',
  PushClientID VARCHAR(200) NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Parameter store: 800506 notice categories, 10000010 property-system SDK account
-- (1 user, 2 password), 20000000/1 SMS template.
DROP TABLE IF EXISTS System_ParamValue;
CREATE TABLE System_ParamValue (
  ParamTypeID    VARCHAR(20) NULL DEFAULT '',
  ParamValueID   VARCHAR(20) NULL DEFAULT '',
  ParamValue     VARCHAR(500) NULL DEFAULT '',
  ParamValueName VARCHAR(200) NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;
-- Customer.OwnerDao.GetVerifyCode formats the code into this text.
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName)
VALUES ('20000000', '1', '您的验证码是{0}，10分钟内有效。', '短信验证码');

DROP TABLE IF EXISTS System_Users;
CREATE TABLE System_Users (
  UserID   INT NOT NULL AUTO_INCREMENT,
  UserName VARCHAR(50) NULL DEFAULT '',
  Account  VARCHAR(50) NULL DEFAULT '',
  PRIMARY KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

DROP TABLE IF EXISTS Wygl_System_PayConfig;
CREATE TABLE Wygl_System_PayConfig (
  ID                BIGINT NOT NULL AUTO_INCREMENT,
  ServerPassword    VARCHAR(200) NULL DEFAULT '',
  MD5Key            VARCHAR(2000) NULL DEFAULT '',
  Partner           VARCHAR(100) NULL DEFAULT '',
  AlipayKey         VARCHAR(100) NULL DEFAULT '',
  RSAPrivateKey     VARCHAR(2000) NULL DEFAULT '',
  RSAPublicKey      VARCHAR(2000) NULL DEFAULT '',
  SignType          VARCHAR(10) NULL DEFAULT '',
  InputCharset      VARCHAR(10) NULL DEFAULT '',
  PrecinctShortName VARCHAR(200) NULL DEFAULT '',
  PayType           INT NULL DEFAULT 0,
  CompanyID         INT NULL DEFAULT 0,
  ShopID            BIGINT NULL DEFAULT 0,
  SellerEmail       VARCHAR(200) NULL DEFAULT '',
  NotifyUrl         VARCHAR(200) NULL DEFAULT '',
  CallBackUrl       VARCHAR(200) NULL DEFAULT '',
  MerchantUrl       VARCHAR(200) NULL DEFAULT '',
  NWPartner         VARCHAR(50) NULL DEFAULT '',
  ObtelixServeeUrl  VARCHAR(200) NULL DEFAULT '',
  ServerAccount     VARCHAR(200) NULL DEFAULT '',
  PrecinctID        INT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------------------------------------
-- Tables the stored procedures need but the code never names (names chosen here)
-- ---------------------------------------------------------------------------------------------

-- Used by O2O_Mall_AddShoppingCart, ModifyShoppingCartList, GetShoppingCartList,
-- GetShoppingCartProductCount, GetTotalShoppingCart, AddOrder (ID = ResultCode8053.ID, sent
-- back in @ShoppingCartIDS).
DROP TABLE IF EXISTS O2O_Mall_ShoppingCart;
CREATE TABLE O2O_Mall_ShoppingCart (
  ID           BIGINT NOT NULL AUTO_INCREMENT,
  OwnerID      INT NULL DEFAULT 0,
  ShopID       INT NULL DEFAULT 0,
  ProductID    BIGINT NULL DEFAULT 0,
  ProductCount INT NULL DEFAULT 0,
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Customer_AddOwnerDeliveryAddress, ModifyOwnerDeliveryAddress,
-- DeleteOwnerDeliveryAddress, GetOwnerDeliveryAddressList, O2O_Mall_AddOrder,
-- AddOrderForType2, UpdaeOrder. Province/City/Area/StreetID are System_Area ids.
DROP TABLE IF EXISTS O2O_Customer_DeliveryAddress;
CREATE TABLE O2O_Customer_DeliveryAddress (
  ID           INT NOT NULL AUTO_INCREMENT,
  OwnerID      INT NULL DEFAULT 0,
  ContactName  VARCHAR(200) NULL DEFAULT '',
  ContactPhone VARCHAR(50) NULL DEFAULT '',
  ProvinceID   INT NULL DEFAULT 0,
  CityID       INT NULL DEFAULT 0,
  AreaID       INT NULL DEFAULT 0,
  StreetID     INT NULL DEFAULT 0,
  Address      VARCHAR(200) NULL DEFAULT '',
  IsDefault    TINYINT UNSIGNED NULL DEFAULT 0,
  ZipCode      VARCHAR(20) NULL DEFAULT '',
  Email        VARCHAR(50) NULL DEFAULT '',
  CreateTime   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Customer_AddCustomerBankCard, DeleteOwnerBankCard, GetOwnerBankCardList,
-- GetOwnerBankCardDetail (shape: Common/CustomerBankCard).
DROP TABLE IF EXISTS O2O_Customer_BankCard;
CREATE TABLE O2O_Customer_BankCard (
  ID         INT NOT NULL AUTO_INCREMENT,
  OwnerID    INT NULL DEFAULT 0,
  BankCardNo VARCHAR(32) NULL DEFAULT '',
  PersonName VARCHAR(64) NULL DEFAULT '',
  PhoneNo    VARCHAR(32) NULL DEFAULT '',
  IDCardNo   VARCHAR(64) NULL DEFAULT '',
  BankType   VARCHAR(32) NULL DEFAULT '',
  CreateDate DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Customer_AddCustomerBankCardPayRecord, GetOwnerBankCardPayRecordList
-- (shape: Common/CustomerBankCardPayRecord; Status is passed as VarChar(32), read as int).
DROP TABLE IF EXISTS O2O_Customer_BankCardPayRecord;
CREATE TABLE O2O_Customer_BankCardPayRecord (
  ID         INT NOT NULL AUTO_INCREMENT,
  BankCardID INT NULL DEFAULT 0,
  OrderID    BIGINT NULL DEFAULT 0,
  `Status`   INT NULL DEFAULT 0,
  MessageSeq VARCHAR(128) NULL DEFAULT '',
  CreateDate DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Customer_GetVerifyCode (writes), OwnerRegister, OwnerResetPassword,
-- OwnerChangeMobilePhone (check @SMSCode). IsUsed marks a consumed code.
DROP TABLE IF EXISTS O2O_Customer_VerifyCode;
CREATE TABLE O2O_Customer_VerifyCode (
  ID          BIGINT NOT NULL AUTO_INCREMENT,
  MobilePhone VARCHAR(20) NULL DEFAULT '',
  SMSCode     VARCHAR(10) NULL DEFAULT '',
  `Type`      TINYINT UNSIGNED NULL DEFAULT 0,
  IsUsed      TINYINT(1) NULL DEFAULT 0,
  CreateTime  DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  ExpireTime  DATETIME NULL DEFAULT NULL,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Customer_AddAppFeedback.
DROP TABLE IF EXISTS O2O_System_AppFeedback;
CREATE TABLE O2O_System_AppFeedback (
  ID          BIGINT NOT NULL AUTO_INCREMENT,
  OwnerID     INT NULL DEFAULT 0,
  Title       VARCHAR(50) NULL DEFAULT '',
  ContactInfo VARCHAR(50) NULL DEFAULT '',
  Content     VARCHAR(200) NULL DEFAULT '',
  CreateTime  DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Mall_GetDistributionWay, AddOrder, GetOrderDetail, GetShopList (RunInfo);
-- O2O_Mall_Order.DistributionWayID points here.
DROP TABLE IF EXISTS O2O_Mall_ShopDistributionWay;
CREATE TABLE O2O_Mall_ShopDistributionWay (
  ID                      INT NOT NULL AUTO_INCREMENT,
  ShopID                  INT NULL DEFAULT 0,
  Category                TINYINT UNSIGNED NULL DEFAULT 0,
  CategoryName            VARCHAR(50) NULL DEFAULT '',
  DistributionWayTypeName VARCHAR(100) NULL DEFAULT '',
  DistributionWayFee      DECIMAL(18,2) NULL DEFAULT 0,
  OrderID                 INT NULL DEFAULT 0,
  CreateTime              DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Property_GetContactList (ResultCode8037).
DROP TABLE IF EXISTS O2O_Property_Contact;
CREATE TABLE O2O_Property_Contact (
  ID           INT NOT NULL AUTO_INCREMENT,
  PrecinctID   INT NULL DEFAULT 0,
  Name         VARCHAR(100) NULL DEFAULT '',
  Phone        VARCHAR(50) NULL DEFAULT '',
  Category     TINYINT UNSIGNED NULL DEFAULT 0,
  CategoryName VARCHAR(50) NULL DEFAULT '',
  OrderID      INT NULL DEFAULT 0,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_System_GetLatestVersion (ResultCode8069).
DROP TABLE IF EXISTS O2O_System_AppVersion;
CREATE TABLE O2O_System_AppVersion (
  ID            INT NOT NULL AUTO_INCREMENT,
  OS            VARCHAR(10) NULL DEFAULT '',
  VersionNumber VARCHAR(50) NULL DEFAULT '',
  IsMustUpdate  INT NULL DEFAULT 0,
  UpdateInfo    VARCHAR(1000) NULL DEFAULT '',
  PublishDate   DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PublishUrl    VARCHAR(500) NULL DEFAULT '',
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- Used by O2O_Services_UpdateServicesStatus, EvaluationServices (write), GetServicesDetail
-- (read as ServicesDetailResult.Flows).
DROP TABLE IF EXISTS O2O_Service_ServicesFlow;
CREATE TABLE O2O_Service_ServicesFlow (
  ID              BIGINT NOT NULL AUTO_INCREMENT,
  ServiceID       BIGINT NULL DEFAULT 0,
  `Status`        INT NULL DEFAULT 0,
  WorkStatus      INT NULL DEFAULT 0,
  KindID          INT NULL DEFAULT 0,
  ChangeUserName  VARCHAR(10) NULL DEFAULT '',
  ChangeUserPhone VARCHAR(20) NULL DEFAULT '',
  Remark          VARCHAR(500) NULL DEFAULT '',
  Score           INT NULL DEFAULT 0,
  CreateTime      DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ---------------------------------------------------------------------------------------------
-- Framework stand-ins (stubs/COSystemLib, ObteLix.Base.DBLogger)
-- ---------------------------------------------------------------------------------------------

-- SystemFile.getFileId(): one row per allocated file id.
DROP TABLE IF EXISTS System_File;
CREATE TABLE System_File (
  ID         BIGINT NOT NULL AUTO_INCREMENT,
  CreateTime DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- SystemSendMobile.PrepareToSend(): every SMS the code sends.
DROP TABLE IF EXISTS System_SmsLog;
CREATE TABLE System_SmsLog (
  ID         BIGINT NOT NULL AUTO_INCREMENT,
  Mobile     VARCHAR(50) NULL DEFAULT '',
  Message    TEXT NULL DEFAULT NULL,
  CreateTime DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;

-- ObteLix.Base.DBLogger: log lines.
DROP TABLE IF EXISTS System_Log;
CREATE TABLE System_Log (
  ID         BIGINT NOT NULL AUTO_INCREMENT,
  Message    TEXT NULL DEFAULT NULL,
  CreateTime DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_general_ci;
