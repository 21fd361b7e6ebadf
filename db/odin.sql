-- netnet_odin: the OM/ODIN database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 14: the users' market-watch profiles (the console's market-watch page) over the scrip master of issue 8; a
-- scrip's last price (paise) is its latest bar's close, its indicator compares that close with the bar before.
CREATE TABLE tbl_MarketWatchProfile (sUserId VARCHAR(50), sProfileName VARCHAR(50), nSequence INT, nMarketSegmentId INT, nToken INT,
    PRIMARY KEY (sUserId, sProfileName, nMarketSegmentId, nToken));
INSERT INTO tbl_MarketWatchProfile VALUES
 ('CLIENT1', 'DEFAULT', 1, 1, 2885), ('CLIENT1', 'DEFAULT', 2, 3, 500325), ('CLIENT1', 'DEFAULT', 3, 1, 1594),
 ('CLIENT1', 'BANKS', 1, 1, 1594), ('CLIENT2', 'DEFAULT', 1, 3, 500209);
DELIMITER //
CREATE PROCEDURE stp_GetMarketWatchScrips(IN p_UserId VARCHAR(50), IN p_ProfileName VARCHAR(50))
BEGIN
    SELECT p.nMarketSegmentId, p.nToken, s.sSymbol, s.sSeries, s.sInstrumentName,
           IFNULL(ROUND(h.nClose * 100), 0) AS nLTP,
           CASE WHEN h.nClose IS NULL OR h.nPrevClose IS NULL OR h.nClose = h.nPrevClose THEN '='
                WHEN h.nClose > h.nPrevClose THEN '+' ELSE '-' END AS sLTPIndicator
      FROM tbl_MarketWatchProfile p
      JOIN tbl_ScripMaster s ON s.nMarketSegmentId = p.nMarketSegmentId AND s.nToken = p.nToken
      LEFT JOIN (SELECT nMarketSegmentId, nToken, nClose,
                        LAG(nClose) OVER (PARTITION BY nMarketSegmentId, nToken ORDER BY dtTime) AS nPrevClose,
                        ROW_NUMBER() OVER (PARTITION BY nMarketSegmentId, nToken ORDER BY dtTime DESC) AS nRowNo
                   FROM tbl_PriceHistory) h ON h.nMarketSegmentId = p.nMarketSegmentId AND h.nToken = p.nToken AND h.nRowNo = 1
     WHERE p.sUserId = p_UserId AND p.sProfileName = p_ProfileName
     ORDER BY p.nSequence;
END //
DELIMITER ;
