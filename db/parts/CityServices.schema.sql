-- CityServices: tables its procedures need that schema.sql lacks.

-- Used by O2O_Property_GetPrecinctPageLink (PageLink): the page links a property company grants
-- to its precincts; PrecinctID 0 = every precinct of the company, else that precinct only.
-- PicID is a System_File id.
CREATE TABLE IF NOT EXISTS O2O_Property_PageLink (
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
