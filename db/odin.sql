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
-- issue 11: market data and analytics, alerts, event scanner and filter watch, messages, broker information.
-- Current prices: a scrip's latest day in tbl_PriceHistory (open, high, low, last close as LTP, volume) against the
-- close of its previous bhav copy. Properties (LTP, open, ...) are what alerts and scanner conditions compare.
CREATE TABLE tbl_BhavCopy (dtDate DATE, nMarketSegmentId INT, nToken INT, nOpen DECIMAL(18,2), nHigh DECIMAL(18,2),
    nLow DECIMAL(18,2), nClose DECIMAL(18,2), nVolume BIGINT, PRIMARY KEY (dtDate, nMarketSegmentId, nToken));
INSERT INTO tbl_BhavCopy VALUES ('2024-11-28', 1, 2885, 980, 995, 975, 990, 70000),
    ('2024-11-29', 1, 2885, 990, 1005, 985, 1000, 90000), ('2024-11-29', 3, 500325, 1045, 1060, 1040, 1050, 8000),
    ('2024-11-29', 1, 1594, 1840, 1860, 1830, 1850, 40000), ('2024-11-29', 3, 500209, 1890, 1910, 1885, 1900, 3000);
-- INFY trades on 2 Dec too: NSE up 2% on its previous close, BSE down 1%
INSERT INTO tbl_PriceHistory VALUES (1, 1594, '2024-12-02 09:15', 1860, 1870, 1855, 1865, 2000),
    (1, 1594, '2024-12-02 09:16', 1865, 1890, 1864, 1887, 6000), (3, 500209, '2024-12-02 09:15', 1895, 1896, 1880, 1885, 300),
    (3, 500209, '2024-12-02 09:16', 1885, 1886, 1878, 1881, 200);
CREATE TABLE tbl_ReferenceRate (dtDate DATE, sCurrency VARCHAR(10), nRate DECIMAL(18,4), PRIMARY KEY (dtDate, sCurrency));
INSERT INTO tbl_ReferenceRate VALUES ('2024-11-29', 'USDINR', 84.4877), ('2024-11-29', 'EURINR', 89.2186),
    ('2024-12-02', 'USDINR', 84.7093), ('2024-12-02', 'EURINR', 88.8502);
-- nSide 1 buy, 2 sell
CREATE TABLE tbl_MarketDepth (nMarketSegmentId INT, nToken INT, nSide INT, nPrice DECIMAL(18,2), nQty INT, nOrders INT,
    PRIMARY KEY (nMarketSegmentId, nToken, nSide, nPrice));
INSERT INTO tbl_MarketDepth VALUES (1, 2885, 1, 1010, 100, 3), (1, 2885, 1, 1009.5, 200, 4), (1, 2885, 2, 1010.5, 150, 2),
    (1, 2885, 2, 1011, 50, 1), (3, 500325, 1, 1010, 40, 1), (3, 500325, 1, 1009, 10, 1), (3, 500325, 2, 1010.5, 60, 2),
    (3, 500325, 2, 1012, 20, 1);
CREATE TABLE tbl_Recommendation (nRecoId INT AUTO_INCREMENT PRIMARY KEY, nMarketSegmentId INT, nToken INT, sBuySell VARCHAR(4),
    nEntryPrice DECIMAL(18,2), nTargetPrice DECIMAL(18,2), nStopLoss DECIMAL(18,2), dtDate DATE, cOpen CHAR(1) DEFAULT 'Y');
INSERT INTO tbl_Recommendation (nMarketSegmentId, nToken, sBuySell, nEntryPrice, nTargetPrice, nStopLoss, dtDate, cOpen) VALUES
    (1, 1594, 'BUY', 1850, 1950, 1800, '2024-11-29', 'Y'), (3, 500325, 'SELL', 1050, 980, 1080, '2024-11-29', 'Y'),
    (1, 2885, 'BUY', 950, 1000, 920, '2024-11-01', 'N');
CREATE TABLE tbl_BrokerInfo (sBrokerName VARCHAR(100), sAddress VARCHAR(200), sPhone VARCHAR(30), sEmail VARCHAR(100),
    sWebsite VARCHAR(100), sSEBIRegNo VARCHAR(30));
INSERT INTO tbl_BrokerInfo VALUES ('Lorvetro Securities Ltd', '1 Market Street, Mumbai 400001', '+91 22 4000 1000',
    'support@lorvetro.example', 'https://lorvetro.example', 'INZ000000001');
-- a broker message goes to one user, to a group, or (both empty) to everybody
CREATE TABLE tbl_BrokerMessage (nMsgId INT AUTO_INCREMENT PRIMARY KEY, sGroupId VARCHAR(30) DEFAULT '', sUserId VARCHAR(50) DEFAULT '',
    sMessage VARCHAR(500), dtTime DATETIME);
INSERT INTO tbl_BrokerMessage (sGroupId, sUserId, sMessage, dtTime) VALUES ('', '', 'Markets open at 09:15.', '2024-12-02 08:00'),
    ('GRP1', '', 'Margin call: top up by 3 pm.', '2024-12-02 10:00'), ('GRP2', '', 'Group 2 maintenance tonight.', '2024-12-02 11:00'),
    ('GRP1', 'CLIENT1', 'Your KYC is due for renewal.', '2024-12-02 12:00');
CREATE TABLE tbl_ExchangeMessage (nMsgId INT AUTO_INCREMENT PRIMARY KEY, nMarketSegmentId INT, sMessage VARCHAR(500), dtTime DATETIME);
INSERT INTO tbl_ExchangeMessage (nMarketSegmentId, sMessage, dtTime) VALUES (1, 'NSE: normal market open.', '2024-12-02 09:15'),
    (3, 'BSE: scrip 500209 ex-dividend.', '2024-12-02 09:10');
CREATE TABLE tbl_OrderMessage (nMsgId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(50), nMarketSegmentId INT, nToken INT,
    sMessage VARCHAR(500), dtTime DATETIME);
INSERT INTO tbl_OrderMessage (sUserId, nMarketSegmentId, nToken, sMessage, dtTime) VALUES
    ('CLIENT1', 1, 2885, 'Order confirmed: BUY 10 RELIANCE @ 1005.00', '2024-12-02 09:20'),
    ('CLIENT2', 3, 500209, 'Order cancelled: SELL 5 INFY', '2024-12-02 09:30');
-- nGroup: the properties of one group compare with each other (1 prices, 2 volume, 3 percent change, 4 net change)
CREATE TABLE tbl_PropertyMaster (nPropertyId INT PRIMARY KEY, sPropertyName VARCHAR(30), nGroup INT, cAlert CHAR(1));
INSERT INTO tbl_PropertyMaster VALUES (1, 'LTP', 1, 'Y'), (2, 'Open', 1, 'N'), (3, 'High', 1, 'Y'), (4, 'Low', 1, 'Y'),
    (5, 'Prev Close', 1, 'N'), (6, 'Volume', 2, 'Y'), (7, '% Change', 3, 'Y'), (8, 'Net Change', 4, 'N');
CREATE TABLE tbl_SignMaster (sSign VARCHAR(2) PRIMARY KEY, sDescription VARCHAR(30));
INSERT INTO tbl_SignMaster VALUES ('>', 'Greater than'), ('>=', 'Greater than or equal to'), ('<', 'Less than'),
    ('<=', 'Less than or equal to'), ('=', 'Equal to');
-- a saved scanner/filter condition: property sign value, or property sign target property; nStamp counts its versions
CREATE TABLE tbl_ScanCondition (nConditionId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(50), sConditionName VARCHAR(50),
    nPropertyId INT, sSign VARCHAR(2), nValue DECIMAL(18,4) NULL, nTargetPropertyId INT NULL, nStamp INT DEFAULT 1);
-- nStatus 1 active, 2 triggered
CREATE TABLE tbl_Alert (nAlertId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(50), nMarketSegmentId INT, nToken INT,
    nPropertyId INT, sSign VARCHAR(2), nValue DECIMAL(18,4), sRemarks VARCHAR(200), nStatus INT DEFAULT 1, dtCreated DATETIME,
    dtTriggered DATETIME NULL);
CREATE TABLE tbl_AlertLog (nLogId INT AUTO_INCREMENT PRIMARY KEY, nAlertId INT, sUserId VARCHAR(50), nMarketSegmentId INT,
    nToken INT, nPropertyId INT, sSign VARCHAR(2), nValue DECIMAL(18,4), nTriggerValue DECIMAL(18,4), sRemarks VARCHAR(200),
    dtLogged DATETIME);
CREATE VIEW vw_ScripPrices AS
SELECT s.nMarketSegmentId, s.nToken, s.sSymbol, s.sSeries, d.nOpen, d.nHigh, d.nLow, d.nLTP, d.nVolume,
       ROUND(d.nLTP * d.nVolume, 2) AS nValue, d.dtLastTrade, b.nHigh AS nPrevHigh, b.nLow AS nPrevLow, b.nClose AS nPrevClose, d.nLTP - b.nClose AS nNetChange,
       ROUND((d.nLTP - b.nClose) * 100 / b.nClose, 2) AS nPercentChange
  FROM tbl_ScripMaster s
  JOIN (SELECT h.nMarketSegmentId, h.nToken, MAX(h.dtTime) AS dtLastTrade,
               CAST(SUBSTRING_INDEX(GROUP_CONCAT(h.nOpen ORDER BY h.dtTime), ',', 1) AS DECIMAL(18,2)) AS nOpen,
               MAX(h.nHigh) AS nHigh, MIN(h.nLow) AS nLow, SUM(h.nVolume) AS nVolume,
               CAST(SUBSTRING_INDEX(GROUP_CONCAT(h.nClose ORDER BY h.dtTime DESC), ',', 1) AS DECIMAL(18,2)) AS nLTP
          FROM tbl_PriceHistory h
          JOIN (SELECT nMarketSegmentId, nToken, DATE(MAX(dtTime)) AS dtDay FROM tbl_PriceHistory GROUP BY nMarketSegmentId, nToken) l
            ON l.nMarketSegmentId = h.nMarketSegmentId AND l.nToken = h.nToken AND DATE(h.dtTime) = l.dtDay
         GROUP BY h.nMarketSegmentId, h.nToken) d ON d.nMarketSegmentId = s.nMarketSegmentId AND d.nToken = s.nToken
  LEFT JOIN tbl_BhavCopy b ON b.nMarketSegmentId = s.nMarketSegmentId AND b.nToken = s.nToken
        AND b.dtDate = (SELECT MAX(x.dtDate) FROM tbl_BhavCopy x WHERE x.nMarketSegmentId = s.nMarketSegmentId
                           AND x.nToken = s.nToken AND x.dtDate < DATE(d.dtLastTrade));
CREATE VIEW vw_ScripProperties AS
SELECT nMarketSegmentId, nToken, 1 AS nPropertyId, nLTP AS nValue FROM vw_ScripPrices
UNION ALL SELECT nMarketSegmentId, nToken, 2, nOpen FROM vw_ScripPrices UNION ALL SELECT nMarketSegmentId, nToken, 3, nHigh FROM vw_ScripPrices
UNION ALL SELECT nMarketSegmentId, nToken, 4, nLow FROM vw_ScripPrices UNION ALL SELECT nMarketSegmentId, nToken, 5, nPrevClose FROM vw_ScripPrices
UNION ALL SELECT nMarketSegmentId, nToken, 6, nVolume FROM vw_ScripPrices UNION ALL SELECT nMarketSegmentId, nToken, 7, nPercentChange FROM vw_ScripPrices
UNION ALL SELECT nMarketSegmentId, nToken, 8, nNetChange FROM vw_ScripPrices;
DELIMITER //
CREATE FUNCTION fn_Compare(p_nLeft DECIMAL(20,4), p_sSign VARCHAR(2), p_nRight DECIMAL(20,4)) RETURNS TINYINT DETERMINISTIC
BEGIN
    RETURN IFNULL(CASE p_sSign WHEN '>' THEN p_nLeft > p_nRight WHEN '>=' THEN p_nLeft >= p_nRight WHEN '<' THEN p_nLeft < p_nRight
        WHEN '<=' THEN p_nLeft <= p_nRight WHEN '=' THEN p_nLeft = p_nRight END, 0);
END //
-- market data: p_dtDate NULL takes the latest day; segment 0 all segments
CREATE PROCEDURE stp_GetReferenceRates(IN p_dtDate DATE)
BEGIN
    SELECT dtDate, sCurrency, nRate FROM tbl_ReferenceRate
     WHERE dtDate = (SELECT MAX(dtDate) FROM tbl_ReferenceRate WHERE p_dtDate IS NULL OR dtDate <= p_dtDate) ORDER BY sCurrency;
END //
CREATE PROCEDURE stp_GetBhavCopyData(IN p_nMarketSegmentId INT, IN p_dtDate DATE)
BEGIN
    SELECT b.dtDate, b.nMarketSegmentId, b.nToken, s.sSymbol, s.sSeries, b.nOpen, b.nHigh, b.nLow, b.nClose, b.nVolume
      FROM tbl_BhavCopy b JOIN tbl_ScripMaster s ON s.nMarketSegmentId = b.nMarketSegmentId AND s.nToken = b.nToken
     WHERE b.nMarketSegmentId = p_nMarketSegmentId AND b.dtDate = (SELECT MAX(dtDate) FROM tbl_BhavCopy
           WHERE nMarketSegmentId = p_nMarketSegmentId AND (p_dtDate IS NULL OR dtDate <= p_dtDate)) ORDER BY s.sSymbol;
END //
-- advances, declines and unchanged scrips of each segment against their previous close
CREATE PROCEDURE stp_GetMarketMovement(IN p_nMarketSegmentId INT)
BEGIN
    SELECT nMarketSegmentId, SUM(nNetChange > 0) AS nAdvances, SUM(nNetChange < 0) AS nDeclines, SUM(nNetChange = 0) AS nUnchanged
      FROM vw_ScripPrices WHERE p_nMarketSegmentId = 0 OR nMarketSegmentId = p_nMarketSegmentId
     GROUP BY nMarketSegmentId ORDER BY nMarketSegmentId;
END //
CREATE PROCEDURE stp_GetMostActiveSecurities(IN p_nTop INT)
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, sSeries, nLTP, nVolume, nValue, nPercentChange FROM vw_ScripPrices
     ORDER BY nVolume DESC, nValue DESC LIMIT p_nTop;
END //
-- nType 1 (gainers): the largest rises first; 2 (losers): the largest falls first
CREATE PROCEDURE stp_GetTopGainersLosers(IN p_nTop INT)
BEGIN
    (SELECT 1 AS nType, nMarketSegmentId, nToken, sSymbol, sSeries, nLTP, nPrevClose, nNetChange, nPercentChange FROM vw_ScripPrices
      WHERE nPercentChange > 0 ORDER BY nPercentChange DESC LIMIT p_nTop)
    UNION ALL
    (SELECT 2, nMarketSegmentId, nToken, sSymbol, sSeries, nLTP, nPrevClose, nNetChange, nPercentChange FROM vw_ScripPrices
      WHERE nPercentChange < 0 ORDER BY nPercentChange LIMIT p_nTop)
    ORDER BY nType, IF(nType = 1, -nPercentChange, nPercentChange);
END //
-- the depth of the scrip's symbol on every cash exchange it is listed on, quantities at one price added together
CREATE PROCEDURE stp_GetCombinedDepth(IN p_nMarketSegmentId INT, IN p_nToken INT)
BEGIN
    SELECT d.nSide, d.nPrice, SUM(d.nQty) AS nQty, SUM(d.nOrders) AS nOrders, COUNT(*) AS nExchanges
      FROM tbl_ScripMaster m JOIN tbl_ScripMaster s ON s.sSymbol = m.sSymbol AND s.sInstrumentName = m.sInstrumentName
      JOIN tbl_MarketDepth d ON d.nMarketSegmentId = s.nMarketSegmentId AND d.nToken = s.nToken
     WHERE m.nMarketSegmentId = p_nMarketSegmentId AND m.nToken = p_nToken
     GROUP BY d.nSide, d.nPrice ORDER BY d.nSide, IF(d.nSide = 1, -d.nPrice, d.nPrice);
END //
-- pivot points of today from the previous bhav copy: pivot (H+L+C)/3, R1 2P-L, S1 2P-H, R2 P+(H-L), S2 P-(H-L),
-- R3 H+2(P-L), S3 L-2(H-P); segment 0 all segments, token 0 all scrips of the segment
CREATE PROCEDURE stp_GetPivotPoints(IN p_nMarketSegmentId INT, IN p_nToken INT)
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, nHigh, nLow, nClose, ROUND(nPivot, 2) AS nPivot,
           ROUND(2 * nPivot - nLow, 2) AS nR1, ROUND(2 * nPivot - nHigh, 2) AS nS1, ROUND(nPivot + nHigh - nLow, 2) AS nR2,
           ROUND(nPivot - nHigh + nLow, 2) AS nS2, ROUND(nHigh + 2 * (nPivot - nLow), 2) AS nR3, ROUND(nLow - 2 * (nHigh - nPivot), 2) AS nS3
      FROM (SELECT nMarketSegmentId, nToken, sSymbol, nPrevHigh AS nHigh, nPrevLow AS nLow, nPrevClose AS nClose,
                   (nPrevHigh + nPrevLow + nPrevClose) / 3 AS nPivot FROM vw_ScripPrices
             WHERE nPrevClose IS NOT NULL AND (p_nMarketSegmentId = 0 OR nMarketSegmentId = p_nMarketSegmentId) AND (p_nToken = 0 OR nToken = p_nToken)) t
     ORDER BY nMarketSegmentId, sSymbol;
END //
CREATE PROCEDURE stp_GetTradeTicker()
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, nLTP, nNetChange, nPercentChange, dtLastTrade FROM vw_ScripPrices
     ORDER BY dtLastTrade DESC, sSymbol;
END //
-- the open recommendations with the current price and what is left to the target (percent)
CREATE PROCEDURE stp_GetRecommendations(IN p_nMarketSegmentId INT)
BEGIN
    SELECT r.nRecoId, r.nMarketSegmentId, r.nToken, s.sSymbol, r.sBuySell, r.nEntryPrice, r.nTargetPrice, r.nStopLoss, r.dtDate,
           p.nLTP, ROUND((r.nTargetPrice - p.nLTP) * 100 / p.nLTP, 2) AS nToTarget
      FROM tbl_Recommendation r JOIN tbl_ScripMaster s ON s.nMarketSegmentId = r.nMarketSegmentId AND s.nToken = r.nToken
      LEFT JOIN vw_ScripPrices p ON p.nMarketSegmentId = r.nMarketSegmentId AND p.nToken = r.nToken
     WHERE r.cOpen = 'Y' AND (p_nMarketSegmentId = 0 OR r.nMarketSegmentId = p_nMarketSegmentId) ORDER BY r.dtDate DESC, r.nRecoId;
END //
-- messages after the last one the client has (p_nLastMsgId)
CREATE PROCEDURE stp_GetBrokerMessages(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(30), IN p_nLastMsgId INT)
BEGIN
    SELECT nMsgId, sMessage, dtTime FROM tbl_BrokerMessage
     WHERE nMsgId > p_nLastMsgId AND (sUserId = p_UserId OR (sUserId = '' AND (sGroupId = p_GroupId OR sGroupId = '')))
     ORDER BY nMsgId DESC;
END //
CREATE PROCEDURE stp_GetExchangeMessages(IN p_nMarketSegmentId INT, IN p_nLastMsgId INT)
BEGIN
    SELECT nMsgId, nMarketSegmentId, sMessage, dtTime FROM tbl_ExchangeMessage
     WHERE nMsgId > p_nLastMsgId AND (p_nMarketSegmentId = 0 OR nMarketSegmentId = p_nMarketSegmentId) ORDER BY nMsgId DESC;
END //
CREATE PROCEDURE stp_GetOrderMessages(IN p_UserId VARCHAR(50), IN p_nLastMsgId INT)
BEGIN
    SELECT m.nMsgId, m.nMarketSegmentId, m.nToken, s.sSymbol, m.sMessage, m.dtTime FROM tbl_OrderMessage m
      LEFT JOIN tbl_ScripMaster s ON s.nMarketSegmentId = m.nMarketSegmentId AND s.nToken = m.nToken
     WHERE m.sUserId = p_UserId AND m.nMsgId > p_nLastMsgId ORDER BY m.nMsgId DESC;
END //
CREATE PROCEDURE stp_GetBrokerInfo()
BEGIN
    SELECT sBrokerName, sAddress, sPhone, sEmail, sWebsite, sSEBIRegNo FROM tbl_BrokerInfo LIMIT 1;
END //
-- properties and signs: p_cAlert 'Y' only those alerts may use; the targets of a property are the others of its group
CREATE PROCEDURE stp_GetProperties(IN p_cAlert CHAR(1))
BEGIN
    SELECT nPropertyId, sPropertyName, nGroup FROM tbl_PropertyMaster WHERE p_cAlert = 'N' OR cAlert = 'Y' ORDER BY nPropertyId;
END //
CREATE PROCEDURE stp_GetTargetProperties(IN p_nPropertyId INT)
BEGIN
    SELECT t.nPropertyId, t.sPropertyName, t.nGroup FROM tbl_PropertyMaster p
      JOIN tbl_PropertyMaster t ON t.nGroup = p.nGroup AND t.nPropertyId <> p.nPropertyId
     WHERE p.nPropertyId = p_nPropertyId ORDER BY t.nPropertyId;
END //
CREATE PROCEDURE stp_GetAlertSigns()
BEGIN
    SELECT sSign, sDescription FROM tbl_SignMaster ORDER BY sDescription;
END //
-- saves a new condition (p_nConditionId 0) or a new version of the user's condition; answers its id, 0 when refused
-- (unknown property or sign, a target of another group, neither value nor target)
CREATE PROCEDURE stp_SaveCondition(IN p_UserId VARCHAR(50), IN p_nConditionId INT, IN p_sName VARCHAR(50), IN p_nPropertyId INT,
    IN p_sSign VARCHAR(2), IN p_nValue DECIMAL(18,4), IN p_nTargetPropertyId INT)
BEGIN
    DECLARE v_bValid INT;
    SELECT COUNT(*) INTO v_bValid FROM tbl_PropertyMaster p JOIN tbl_SignMaster g ON g.sSign = p_sSign
     WHERE p.nPropertyId = p_nPropertyId AND p_sName <> '' AND (p_nTargetPropertyId IS NOT NULL OR p_nValue IS NOT NULL)
       AND (p_nTargetPropertyId IS NULL OR EXISTS (SELECT 1 FROM tbl_PropertyMaster t WHERE t.nPropertyId = p_nTargetPropertyId
            AND t.nGroup = p.nGroup AND t.nPropertyId <> p.nPropertyId));
    IF v_bValid = 0 THEN
        SELECT 0 AS nConditionId;
    ELSEIF p_nConditionId = 0 THEN
        INSERT INTO tbl_ScanCondition (sUserId, sConditionName, nPropertyId, sSign, nValue, nTargetPropertyId)
        VALUES (p_UserId, p_sName, p_nPropertyId, p_sSign, IF(p_nTargetPropertyId IS NULL, p_nValue, NULL), p_nTargetPropertyId);
        SELECT LAST_INSERT_ID() AS nConditionId;
    ELSE
        UPDATE tbl_ScanCondition SET sConditionName = p_sName, nPropertyId = p_nPropertyId, sSign = p_sSign,
               nValue = IF(p_nTargetPropertyId IS NULL, p_nValue, NULL), nTargetPropertyId = p_nTargetPropertyId, nStamp = nStamp + 1
         WHERE nConditionId = p_nConditionId AND sUserId = p_UserId;
        SELECT IF(ROW_COUNT() > 0, p_nConditionId, 0) AS nConditionId;
    END IF;
END //
CREATE PROCEDURE stp_GetConditionsList(IN p_UserId VARCHAR(50))
BEGIN
    SELECT c.nConditionId, c.sConditionName, c.nPropertyId, p.sPropertyName, c.sSign, c.nValue, c.nTargetPropertyId,
           t.sPropertyName AS sTargetPropertyName, c.nStamp
      FROM tbl_ScanCondition c JOIN tbl_PropertyMaster p ON p.nPropertyId = c.nPropertyId
      LEFT JOIN tbl_PropertyMaster t ON t.nPropertyId = c.nTargetPropertyId
     WHERE c.sUserId = p_UserId ORDER BY c.nConditionId;
END //
CREATE PROCEDURE stp_DeleteCondition(IN p_UserId VARCHAR(50), IN p_nConditionId INT)
BEGIN
    DELETE FROM tbl_ScanCondition WHERE sUserId = p_UserId AND nConditionId = p_nConditionId;
    SELECT ROW_COUNT() AS nDeleted;
END //
-- runs the user's conditions of p_sConditions ('id:stamp,...'; one whose stamp is not the saved one is not run) over the
-- scrips of p_sTokens ('segment:token,...', empty: all). p_bAll 1 (filter watch): the scrips meeting every condition run;
-- 0 (event scanner): a row per condition and scrip meeting it. Second result: the named conditions that were stale.
CREATE PROCEDURE stp_RunScanner(IN p_UserId VARCHAR(50), IN p_sConditions VARCHAR(4000), IN p_sTokens VARCHAR(4000), IN p_bAll INT)
BEGIN
    DECLARE v_nRun INT;
    CREATE OR REPLACE TEMPORARY TABLE tmp_ScanMatch AS
    SELECT c.nConditionId, c.sConditionName, l.nMarketSegmentId, l.nToken
      FROM tbl_ScanCondition c JOIN vw_ScripProperties l ON l.nPropertyId = c.nPropertyId
      LEFT JOIN vw_ScripProperties r ON r.nPropertyId = c.nTargetPropertyId AND r.nMarketSegmentId = l.nMarketSegmentId AND r.nToken = l.nToken
     WHERE c.sUserId = p_UserId AND FIND_IN_SET(CONCAT(c.nConditionId, ':', c.nStamp), p_sConditions)
       AND (p_sTokens = '' OR FIND_IN_SET(CONCAT(l.nMarketSegmentId, ':', l.nToken), p_sTokens))
       AND fn_Compare(l.nValue, c.sSign, IF(c.nTargetPropertyId IS NULL, c.nValue, r.nValue));
    SELECT COUNT(*) INTO v_nRun FROM tbl_ScanCondition WHERE sUserId = p_UserId AND FIND_IN_SET(CONCAT(nConditionId, ':', nStamp), p_sConditions);
    IF p_bAll = 1 THEN
        SELECT p.nMarketSegmentId, p.nToken, p.sSymbol, p.sSeries, p.nLTP, p.nOpen, p.nHigh, p.nLow, p.nVolume, p.nPercentChange
          FROM vw_ScripPrices p JOIN (SELECT nMarketSegmentId, nToken FROM tmp_ScanMatch GROUP BY nMarketSegmentId, nToken
                                      HAVING COUNT(*) = v_nRun) m ON m.nMarketSegmentId = p.nMarketSegmentId AND m.nToken = p.nToken
         ORDER BY p.nMarketSegmentId, p.sSymbol;
    ELSE
        SELECT m.nConditionId, m.sConditionName, p.nMarketSegmentId, p.nToken, p.sSymbol, p.sSeries, p.nLTP, p.nVolume, p.nPercentChange
          FROM tmp_ScanMatch m JOIN vw_ScripPrices p ON p.nMarketSegmentId = m.nMarketSegmentId AND p.nToken = m.nToken
         ORDER BY m.nConditionId, p.nMarketSegmentId, p.sSymbol;
    END IF;
    SELECT nConditionId, nStamp FROM tbl_ScanCondition WHERE sUserId = p_UserId
       AND FIND_IN_SET(nConditionId, REGEXP_REPLACE(p_sConditions, ':[^,]*', '')) AND NOT FIND_IN_SET(CONCAT(nConditionId, ':', nStamp), p_sConditions);
    DROP TEMPORARY TABLE tmp_ScanMatch;
END //
-- alerts: adds (p_nAlertId 0) or changes (and re-arms) the user's alert; answers its id, 0 when refused (unknown scrip,
-- a property alerts may not use, unknown sign)
CREATE PROCEDURE stp_SaveAlert(IN p_UserId VARCHAR(50), IN p_nAlertId INT, IN p_nMarketSegmentId INT, IN p_nToken INT,
    IN p_nPropertyId INT, IN p_sSign VARCHAR(2), IN p_nValue DECIMAL(18,4), IN p_sRemarks VARCHAR(200))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM tbl_ScripMaster WHERE nMarketSegmentId = p_nMarketSegmentId AND nToken = p_nToken)
       OR NOT EXISTS (SELECT 1 FROM tbl_PropertyMaster WHERE nPropertyId = p_nPropertyId AND cAlert = 'Y')
       OR NOT EXISTS (SELECT 1 FROM tbl_SignMaster WHERE sSign = p_sSign) OR p_nValue IS NULL THEN
        SELECT 0 AS nAlertId;
    ELSEIF p_nAlertId = 0 THEN
        INSERT INTO tbl_Alert (sUserId, nMarketSegmentId, nToken, nPropertyId, sSign, nValue, sRemarks, dtCreated)
        VALUES (p_UserId, p_nMarketSegmentId, p_nToken, p_nPropertyId, p_sSign, p_nValue, p_sRemarks, NOW());
        SELECT LAST_INSERT_ID() AS nAlertId;
    ELSE
        UPDATE tbl_Alert SET nMarketSegmentId = p_nMarketSegmentId, nToken = p_nToken, nPropertyId = p_nPropertyId, sSign = p_sSign,
               nValue = p_nValue, sRemarks = p_sRemarks, nStatus = 1, dtTriggered = NULL
         WHERE nAlertId = p_nAlertId AND sUserId = p_UserId;
        SELECT IF(ROW_COUNT() > 0, p_nAlertId, 0) AS nAlertId;
    END IF;
END //
-- the user's active alerts whose condition the current prices meet are triggered and logged
CREATE PROCEDURE stp_TriggerAlerts(IN p_UserId VARCHAR(50))
BEGIN
    DECLARE v_dtNow DATETIME DEFAULT NOW();
    INSERT INTO tbl_AlertLog (nAlertId, sUserId, nMarketSegmentId, nToken, nPropertyId, sSign, nValue, nTriggerValue, sRemarks, dtLogged)
    SELECT a.nAlertId, a.sUserId, a.nMarketSegmentId, a.nToken, a.nPropertyId, a.sSign, a.nValue, v.nValue, a.sRemarks, v_dtNow
      FROM tbl_Alert a JOIN vw_ScripProperties v ON v.nMarketSegmentId = a.nMarketSegmentId AND v.nToken = a.nToken AND v.nPropertyId = a.nPropertyId
     WHERE a.sUserId = p_UserId AND a.nStatus = 1 AND fn_Compare(v.nValue, a.sSign, a.nValue);
    UPDATE tbl_Alert a JOIN tbl_AlertLog l ON l.nAlertId = a.nAlertId AND l.dtLogged = v_dtNow
       SET a.nStatus = 2, a.dtTriggered = v_dtNow WHERE a.sUserId = p_UserId AND a.nStatus = 1;
END //
-- the user's alerts (of one scrip when p_nToken is not 0), after triggering those met
CREATE PROCEDURE stp_GetAlertData(IN p_UserId VARCHAR(50), IN p_nMarketSegmentId INT, IN p_nToken INT)
BEGIN
    CALL stp_TriggerAlerts(p_UserId);
    SELECT a.nAlertId, a.nMarketSegmentId, a.nToken, s.sSymbol, a.nPropertyId, p.sPropertyName, a.sSign, a.nValue, v.nValue AS nCurrentValue,
           a.sRemarks, IF(a.nStatus = 1, 'Active', 'Triggered') AS sStatus, a.dtCreated, a.dtTriggered
      FROM tbl_Alert a JOIN tbl_ScripMaster s ON s.nMarketSegmentId = a.nMarketSegmentId AND s.nToken = a.nToken
      JOIN tbl_PropertyMaster p ON p.nPropertyId = a.nPropertyId
      LEFT JOIN vw_ScripProperties v ON v.nMarketSegmentId = a.nMarketSegmentId AND v.nToken = a.nToken AND v.nPropertyId = a.nPropertyId
     WHERE a.sUserId = p_UserId AND (p_nToken = 0 OR (a.nMarketSegmentId = p_nMarketSegmentId AND a.nToken = p_nToken))
     ORDER BY a.nAlertId;
END //
CREATE PROCEDURE stp_GetAlertsLog(IN p_UserId VARCHAR(50))
BEGIN
    CALL stp_TriggerAlerts(p_UserId);
    SELECT l.nLogId, l.nAlertId, l.nMarketSegmentId, l.nToken, s.sSymbol, p.sPropertyName, l.sSign, l.nValue, l.nTriggerValue,
           l.sRemarks, l.dtLogged
      FROM tbl_AlertLog l LEFT JOIN tbl_ScripMaster s ON s.nMarketSegmentId = l.nMarketSegmentId AND s.nToken = l.nToken
      LEFT JOIN tbl_PropertyMaster p ON p.nPropertyId = l.nPropertyId
     WHERE l.sUserId = p_UserId ORDER BY l.nLogId DESC;
END //
-- deletes the user's alerts of p_sAlertIds ('id,id'), or when it is empty all the user's alerts of the scrip; answers how many
CREATE PROCEDURE stp_DeleteAlerts(IN p_UserId VARCHAR(50), IN p_sAlertIds VARCHAR(4000), IN p_nMarketSegmentId INT, IN p_nToken INT)
BEGIN
    DELETE FROM tbl_Alert WHERE sUserId = p_UserId AND IF(p_sAlertIds = '',
        nMarketSegmentId = p_nMarketSegmentId AND nToken = p_nToken, FIND_IN_SET(nAlertId, p_sAlertIds));
    SELECT ROW_COUNT() AS nDeleted;
END //
DELIMITER ;
