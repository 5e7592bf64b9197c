-- Columns the order procedures (db/parts/MallOrder.sql) need beyond db/schema.sql.
SET NAMES utf8mb4;

-- Order type, read back as ResultCode8061/8062.Type: 0 from the cart (O2O_Mall_AddOrder),
-- 1 in-store reservation (O2O_Mall_AddOrderForType1), 2 direct order of one product
-- (O2O_Mall_AddOrderForType2).
ALTER TABLE O2O_Mall_Order ADD COLUMN IF NOT EXISTS `Type` INT NULL DEFAULT 0;
