-- Columns the O2O_Customer_* procedures need beyond db/schema.sql (to be merged into it).
SET NAMES utf8mb4;

-- OwnerRegister stores the ID-card number the resident registers with (@IDNumber).
ALTER TABLE O2O_Customer_Owner ADD COLUMN IF NOT EXISTS IDNumber VARCHAR(50) NOT NULL DEFAULT '';

-- The owner's default (current) house: set by ModifyOwnerAddress, the first address added is
-- the default; lists show it first.
ALTER TABLE O2O_Customer_OwnerAddress ADD COLUMN IF NOT EXISTS IsDefault TINYINT UNSIGNED NOT NULL DEFAULT 0;
