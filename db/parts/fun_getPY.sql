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
    DECLARE code INT;
    -- The character's GBK code as 4 upper-case hex digits; ascii_bin so that the comparisons
    -- below are plain byte comparisons of equal-length hex strings.
    DECLARE gb VARCHAR(8) CHARSET ascii COLLATE ascii_bin;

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
