-- netnet_odin: the OM/ODIN database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 5: the OM database's copy of a PG limit credit (AllBankResponse writes here too for ODIN users).
CREATE TABLE tblPGFundPeriodicityMapping (sProductId VARCHAR(10), nPeriodicity BIGINT, sDealerId VARCHAR(30), sGroupId VARCHAR(20),
    nCashCollateral BIGINT, sTxnRefNo VARCHAR(30), cStatus VARCHAR(1), sCreatedBy VARCHAR(30), sManagerVersion VARCHAR(20), dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblPGFundAllocationRequest (nId INT AUTO_INCREMENT PRIMARY KEY, nFundRef INT, sClientId VARCHAR(30), nAmount DECIMAL(18,2),
    sTxnRefNo VARCHAR(30), sSource VARCHAR(10), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), dtCreated DATETIME DEFAULT NOW());
DELIMITER //
CREATE PROCEDURE stp_PGInsertFundPeriodicityMapping(IN p_sProductId VARCHAR(10), IN p_nPeriodicity BIGINT, IN p_sDealerId VARCHAR(30),
    IN p_sGroupId VARCHAR(20), IN p_nCash BIGINT, IN p_sTxnRefNo VARCHAR(30), IN p_cStatus VARCHAR(1), IN p_sCreatedBy VARCHAR(30), IN p_sManagerVersion VARCHAR(20))
BEGIN
    INSERT INTO tblPGFundPeriodicityMapping (sProductId, nPeriodicity, sDealerId, sGroupId, nCashCollateral, sTxnRefNo, cStatus, sCreatedBy, sManagerVersion)
    VALUES (p_sProductId, p_nPeriodicity, p_sDealerId, p_sGroupId, p_nCash, p_sTxnRefNo, p_cStatus, p_sCreatedBy, p_sManagerVersion);
END //
CREATE PROCEDURE stp_PGInsertFundAllocationRequest(IN p_nFundRef INT, IN p_sClientId VARCHAR(30), IN p_nAmount DECIMAL(18,2), IN p_sTxnRefNo VARCHAR(30),
    IN p_sSource VARCHAR(10), IN p_sCreatedBy VARCHAR(30), IN p_sGroupId VARCHAR(20))
BEGIN
    INSERT INTO tblPGFundAllocationRequest (nFundRef, sClientId, nAmount, sTxnRefNo, sSource, sCreatedBy, sGroupId)
    VALUES (p_nFundRef, p_sClientId, p_nAmount, p_sTxnRefNo, p_sSource, p_sCreatedBy, p_sGroupId);
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 8 (trading services core): scrip master, one-minute price history for the charts, the manager's clock.
CREATE TABLE tbl_ScripMaster (
    nMarketSegmentId INT NOT NULL,
    nToken INT NOT NULL,
    sSymbol VARCHAR(30) NOT NULL,
    sSeries VARCHAR(10) NOT NULL DEFAULT '',
    sInstrumentName VARCHAR(10) NOT NULL DEFAULT 'EQUITIES',
    sContractCode VARCHAR(40) NOT NULL,
    PRIMARY KEY (nMarketSegmentId, nToken)
);
-- NSE cash is market segment 1, BSE cash 3 (LORVETRO.iNetNet.Constants)
INSERT INTO tbl_ScripMaster (nMarketSegmentId, nToken, sSymbol, sSeries, sContractCode) VALUES
    (1, 2885, 'RELIANCE', 'EQ', 'RELIANCE-EQ'), (1, 1594, 'INFY', 'EQ', 'INFY-EQ'),
    (3, 500325, 'RELIANCE', 'A', 'RELIANCE-A-500325'), (3, 500209, 'INFY', 'A', 'INFY-A-500209');
CREATE TABLE tbl_PriceHistory (
    nMarketSegmentId INT NOT NULL,
    nToken INT NOT NULL,
    dtTime DATETIME NOT NULL,
    nOpen DECIMAL(18,2) NOT NULL, nHigh DECIMAL(18,2) NOT NULL, nLow DECIMAL(18,2) NOT NULL, nClose DECIMAL(18,2) NOT NULL,
    nVolume BIGINT NOT NULL,
    PRIMARY KEY (nMarketSegmentId, nToken, dtTime)
);
-- ten one-minute bars from 09:15 on 2 Dec 2024 for RELIANCE on both exchanges: minute n opens at 1000+n
-- (BSE 0.50 higher), trades 2 above and 1 below, closes at 1000+n+1, with volume 100*(n+1)
INSERT INTO tbl_PriceHistory
WITH RECURSIVE tblMinutes(n) AS (SELECT 0 UNION ALL SELECT n + 1 FROM tblMinutes WHERE n < 9)
SELECT s.nSeg, s.nToken, TIMESTAMP('2024-12-02 09:15:00') + INTERVAL n MINUTE,
       1000 + n + s.nAdd, 1002 + n + s.nAdd, 999 + n + s.nAdd, 1001 + n + s.nAdd, 100 * (n + 1)
FROM tblMinutes, (SELECT 1 AS nSeg, 2885 AS nToken, 0 AS nAdd UNION ALL SELECT 3, 500325, 0.5) s;
DELIMITER //
-- bars of p_nInterval minutes (1440: daily) counted from midnight; null dates leave the range open
CREATE PROCEDURE stp_GetChartData(IN p_nMarketSegmentId INT, IN p_nToken INT, IN p_nInterval INT, IN p_dtFrom DATETIME, IN p_dtTo DATETIME)
BEGIN
    SELECT DATE(dtTime) + INTERVAL (FLOOR((HOUR(dtTime) * 60 + MINUTE(dtTime)) / p_nInterval) * p_nInterval) MINUTE AS dtBarTime,
           CAST(SUBSTRING_INDEX(GROUP_CONCAT(nOpen ORDER BY dtTime), ',', 1) AS DECIMAL(18,2)) AS nOpen,
           MAX(nHigh) AS nHigh, MIN(nLow) AS nLow,
           CAST(SUBSTRING_INDEX(GROUP_CONCAT(nClose ORDER BY dtTime DESC), ',', 1) AS DECIMAL(18,2)) AS nClose,
           SUM(nVolume) AS nVolume
    FROM tbl_PriceHistory
    WHERE nMarketSegmentId = p_nMarketSegmentId AND nToken = p_nToken
      AND (p_dtFrom IS NULL OR dtTime >= p_dtFrom) AND (p_dtTo IS NULL OR dtTime <= p_dtTo)
    GROUP BY dtBarTime ORDER BY dtBarTime;
END //
CREATE PROCEDURE stp_GetScripContractCode(IN p_nMarketSegmentId INT, IN p_nToken INT)
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, sSeries, sContractCode FROM tbl_ScripMaster
    WHERE nMarketSegmentId = p_nMarketSegmentId AND nToken = p_nToken;
END //
CREATE PROCEDURE stp_GetCurrentDateTime()
BEGIN
    SELECT NOW() AS dtCurrent;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 14: the users' market-watch profiles (the console's market-watch page) over the scrip master of issue 8; a
-- scrip's last price (paise) is its latest bar's close, its indicator compares that close with the bar before.
CREATE TABLE tbl_MarketWatchProfile (sUserId VARCHAR(50), sProfileName VARCHAR(50), nSequence INT, nMarketSegmentId INT, nToken INT,
    PRIMARY KEY (sUserId, sProfileName, nMarketSegmentId, nToken));
INSERT INTO tbl_MarketWatchProfile VALUES ('CLIENT14', 'DEFAULT', 1, 1, 2885), ('CLIENT14', 'DEFAULT', 2, 3, 500325);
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
