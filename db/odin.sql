-- netnet_odin: the OM/ODIN database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 5: the OM database's copy of a PG limit credit (AllBankResponse writes here too for ODIN users).
CREATE TABLE tblPGFundPeriodicityMapping (sProductId VARCHAR(10), nPeriodicity BIGINT, sDealerId VARCHAR(30), sGroupId VARCHAR(20),
    nCashCollateral BIGINT, sTxnRefNo VARCHAR(30), cStatus VARCHAR(1), sCreatedBy VARCHAR(30), sManagerVersion VARCHAR(20), dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblPGFundAllocationRequest (nId INT AUTO_INCREMENT PRIMARY KEY, nFundRef INT, sClientId VARCHAR(30), nAmount DECIMAL(18,2),
    sTxnRefNo VARCHAR(30), sSource VARCHAR(10), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), nPeriodicity BIGINT, nSentToOMS INT, dtCreated DATETIME DEFAULT NOW());
DELIMITER //
CREATE PROCEDURE stp_PGInsertFundPeriodicityMapping(IN p_sProductId VARCHAR(10), IN p_nPeriodicity BIGINT, IN p_sDealerId VARCHAR(30),
    IN p_sGroupId VARCHAR(20), IN p_nCash BIGINT, IN p_sTxnRefNo VARCHAR(30), IN p_cStatus VARCHAR(1), IN p_sCreatedBy VARCHAR(30), IN p_sManagerVersion VARCHAR(20))
BEGIN
    INSERT INTO tblPGFundPeriodicityMapping (sProductId, nPeriodicity, sDealerId, sGroupId, nCashCollateral, sTxnRefNo, cStatus, sCreatedBy, sManagerVersion)
    VALUES (p_sProductId, p_nPeriodicity, p_sDealerId, p_sGroupId, p_nCash, p_sTxnRefNo, p_cStatus, p_sCreatedBy, p_sManagerVersion);
END //
CREATE PROCEDURE stp_PGInsertFundAllocationRequest(IN p_nFundRef INT, IN p_sClientId VARCHAR(30), IN p_nAmount DECIMAL(18,2), IN p_sTxnRefNo VARCHAR(30),
    IN p_sSource VARCHAR(10), IN p_sCreatedBy VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nPeriodicity BIGINT, IN p_nSentToOMS INT)
BEGIN
    INSERT INTO tblPGFundAllocationRequest (nFundRef, sClientId, nAmount, sTxnRefNo, sSource, sCreatedBy, sGroupId, nPeriodicity, nSentToOMS)
    VALUES (p_nFundRef, p_sClientId, p_nAmount, p_sTxnRefNo, p_sSource, p_sCreatedBy, p_sGroupId, p_nPeriodicity, p_nSentToOMS);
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
-- issue 9 (scrip reference data): issue 8's scrip master gains the contract columns (defaults keep its rows as they
-- were); futures, options, a spread and indices on NSE (segments 1, 2) and BSE (3, 4), a spot scrip on MCX (6).
ALTER TABLE tbl_ScripMaster
    ADD COLUMN sSecurityDesc VARCHAR(60) NOT NULL DEFAULT '',
    ADD COLUMN sISIN VARCHAR(12) NOT NULL DEFAULT '',
    ADD COLUMN dtExpiryDate DATE NULL,
    ADD COLUMN nStrikePrice DECIMAL(18,2) NOT NULL DEFAULT 0,
    ADD COLUMN sOptionType VARCHAR(2) NOT NULL DEFAULT '',
    ADD COLUMN nMarketLot INT NOT NULL DEFAULT 1,
    ADD COLUMN nPriceTick DECIMAL(10,2) NOT NULL DEFAULT 0.05,
    ADD COLUMN nDecimalLocator INT NOT NULL DEFAULT 100,
    ADD COLUMN nLowDPR DECIMAL(18,2) NOT NULL DEFAULT 0,
    ADD COLUMN nHighDPR DECIMAL(18,2) NOT NULL DEFAULT 0,
    ADD COLUMN bSPOS TINYINT NOT NULL DEFAULT 0,
    ADD COLUMN dtLastUpdated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP;
UPDATE tbl_ScripMaster SET dtLastUpdated = '2024-11-29 18:00:00', nMarketLot = 1,
    sSecurityDesc = IF(sSymbol = 'INFY', 'INFOSYS LIMITED', 'RELIANCE INDUSTRIES LTD'),
    sISIN = IF(sSymbol = 'INFY', 'INE009A01021', 'INE002A01018'),
    nLowDPR = IF(sSymbol = 'INFY', 1710, 900), nHighDPR = IF(sSymbol = 'INFY', 2090, 1100);
INSERT INTO tbl_ScripMaster (nMarketSegmentId, nToken, sSymbol, sSeries, sInstrumentName, sContractCode, sSecurityDesc,
    dtExpiryDate, nStrikePrice, sOptionType, nMarketLot, nLowDPR, nHighDPR, bSPOS, dtLastUpdated) VALUES
    (1, 1595, 'INFY', 'BL', 'EQUITIES', 'INFY-BL', 'INFOSYS LIMITED', NULL, 0, '', 1, 1710, 2090, 0, '2024-11-29 18:00:00'),
    (1, 20001, 'NEWCO', 'EQ', 'EQUITIES', 'NEWCO-EQ', 'NEWCO LIMITED', NULL, 0, '', 1, 0, 0, 1, '2024-12-02 08:00:00'),
    (2, 35001, 'NIFTY', '', 'FUTIDX', 'NIFTY24DECFUT', 'NIFTY 50', '2024-12-26', 0, '', 25, 21600, 26400, 0, '2024-11-29 18:00:00'),
    (2, 35002, 'NIFTY', '', 'FUTIDX', 'NIFTY25JANFUT', 'NIFTY 50', '2025-01-30', 0, '', 25, 21700, 26500, 0, '2024-11-29 18:00:00'),
    (2, 40001, 'NIFTY', '', 'OPTIDX', 'NIFTY24DEC24000CE', 'NIFTY 50', '2024-12-26', 24000, 'CE', 25, 0, 0, 0, '2024-11-29 18:00:00'),
    (2, 40002, 'NIFTY', '', 'OPTIDX', 'NIFTY24DEC24000PE', 'NIFTY 50', '2024-12-26', 24000, 'PE', 25, 0, 0, 0, '2024-11-29 18:00:00'),
    (2, 40003, 'NIFTY', '', 'OPTIDX', 'NIFTY24DEC24500CE', 'NIFTY 50', '2024-12-26', 24500, 'CE', 25, 0, 0, 0, '2024-11-29 18:00:00'),
    (2, 40004, 'NIFTY', '', 'OPTIDX', 'NIFTY24DEC24500PE', 'NIFTY 50', '2024-12-26', 24500, 'PE', 25, 0, 0, 0, '2024-11-29 18:00:00'),
    (2, 40005, 'NIFTY', '', 'OPTIDX', 'NIFTY25JAN24000CE', 'NIFTY 50', '2025-01-30', 24000, 'CE', 25, 0, 0, 0, '2024-12-02 08:00:00'),
    (2, 35010, 'RELIANCE', '', 'FUTSTK', 'RELIANCE24DECFUT', 'RELIANCE INDUSTRIES LTD', '2024-12-26', 0, '', 500, 900, 1100, 0, '2024-11-29 18:00:00'),
    (2, 40010, 'RELIANCE', '', 'OPTSTK', 'RELIANCE24DEC1300CE', 'RELIANCE INDUSTRIES LTD', '2024-12-26', 1300, 'CE', 500, 0, 0, 0, '2024-11-29 18:00:00'),
    (4, 870001, 'SENSEX', '', 'FUTIDX', 'SENSEX24DECFUT', 'S&P BSE SENSEX', '2024-12-27', 0, '', 10, 71000, 87000, 0, '2024-11-29 18:00:00'),
    (4, 870101, 'SENSEX', '', 'OPTIDX', 'SENSEX24DEC80000CE', 'S&P BSE SENSEX', '2024-12-27', 80000, 'CE', 10, 0, 0, 0, '2024-11-29 18:00:00'),
    (4, 870102, 'SENSEX', '', 'OPTIDX', 'SENSEX24DEC80000PE', 'S&P BSE SENSEX', '2024-12-27', 80000, 'PE', 10, 0, 0, 0, '2024-11-29 18:00:00'),
    (6, 234230, 'GOLD', '', 'SPOT', 'GOLD-SPOT', 'GOLD SPOT AHMEDABAD', NULL, 0, '', 1, 0, 0, 0, '2024-11-29 18:00:00');
-- the scrip master as the terminal reads it: expiry as 26DEC2024, the exchange of the segment
CREATE VIEW vw_ScripMaster AS
    SELECT s.nMarketSegmentId, s.nToken, s.sSymbol, s.sSeries, s.sInstrumentName, s.sContractCode, s.sSecurityDesc, s.sISIN,
           IFNULL(UPPER(DATE_FORMAT(s.dtExpiryDate, '%d%b%Y')), '') AS sExpiryDate, s.nStrikePrice, s.sOptionType,
           s.nMarketLot, s.nPriceTick, s.nDecimalLocator, s.dtExpiryDate, s.dtLastUpdated
      FROM tbl_ScripMaster s;
CREATE TABLE tbl_ExchangeMaster (nMarketSegmentId INT PRIMARY KEY, nExchangeId INT NOT NULL, sExchangeName VARCHAR(20) NOT NULL,
    sSegmentDesc VARCHAR(30) NOT NULL, nMappedSegmentId INT NOT NULL);
INSERT INTO tbl_ExchangeMaster VALUES (1, 1, 'NSE', 'NSE EQ', 1), (2, 1, 'NSE', 'NSE DERV', 2), (3, 2, 'BSE', 'BSE EQ', 8),
    (4, 2, 'BSE', 'BSE DERV', 4), (6, 3, 'MCX', 'MCX COM', 32);
-- a spread contract trades the difference between its two legs (near and far futures)
CREATE TABLE tbl_SpreadMaster (nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, sSpreadSymbol VARCHAR(40) NOT NULL,
    nLeg1Token INT NOT NULL, nLeg2Token INT NOT NULL, PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_SpreadMaster VALUES (2, 35901, 'NIFTY24DEC25JANFUTSPD', 35001, 35002);
CREATE TABLE tbl_IndexMaster (nMarketSegmentId INT NOT NULL, nIndexToken INT NOT NULL, sIndexName VARCHAR(40) NOT NULL,
    PRIMARY KEY (nMarketSegmentId, nIndexToken));
INSERT INTO tbl_IndexMaster VALUES (1, 26000, 'Nifty 50'), (1, 26009, 'Nifty Bank'), (3, 1, 'SENSEX');
-- the scrips of an index: its predefined market-watch profile
CREATE TABLE tbl_IndexConstituent (sIndexName VARCHAR(40) NOT NULL, nMarketSegmentId INT NOT NULL, nToken INT NOT NULL,
    PRIMARY KEY (sIndexName, nMarketSegmentId, nToken));
INSERT INTO tbl_IndexConstituent VALUES ('Nifty 50', 1, 2885), ('Nifty 50', 1, 1594), ('SENSEX', 3, 500325), ('SENSEX', 3, 500209);
CREATE TABLE tbl_CurrencyMaster (sCurrencyCode CHAR(3) PRIMARY KEY, sCurrencyName VARCHAR(30) NOT NULL, nDecimals INT NOT NULL);
INSERT INTO tbl_CurrencyMaster VALUES ('INR', 'Indian Rupee', 2), ('USD', 'US Dollar', 4), ('EUR', 'Euro', 4);
DELIMITER //
-- the scrips of a segment (0: all), only those changed after p_dtSince when it is given (incremental download)
CREATE PROCEDURE stp_GetScripMaster(IN p_nSeg INT, IN p_dtSince DATETIME)
BEGIN
    SELECT * FROM vw_ScripMaster WHERE (p_nSeg = 0 OR nMarketSegmentId = p_nSeg) AND (p_dtSince IS NULL OR dtLastUpdated > p_dtSince)
     ORDER BY nMarketSegmentId, nToken;
END //
CREATE PROCEDURE stp_GetScripSymbols(IN p_nSeg INT, IN p_sInstrument VARCHAR(10), IN p_sSearch VARCHAR(30))
BEGIN
    SELECT DISTINCT sSymbol FROM tbl_ScripMaster WHERE nMarketSegmentId = p_nSeg AND (p_sInstrument = '' OR sInstrumentName = p_sInstrument)
       AND sSymbol LIKE CONCAT(p_sSearch, '%') ORDER BY sSymbol;
END //
CREATE PROCEDURE stp_GetScripSeries(IN p_nSeg INT, IN p_sSymbol VARCHAR(30))
BEGIN
    SELECT DISTINCT sSeries FROM tbl_ScripMaster WHERE nMarketSegmentId = p_nSeg AND sSymbol = p_sSymbol AND sSeries <> '' ORDER BY sSeries;
END //
CREATE PROCEDURE stp_GetScripExpiryDateNOptionType(IN p_nSeg INT, IN p_sInstrument VARCHAR(10), IN p_sSymbol VARCHAR(30))
BEGIN
    SELECT DISTINCT sExpiryDate, sOptionType, dtExpiryDate FROM vw_ScripMaster
     WHERE nMarketSegmentId = p_nSeg AND sInstrumentName = p_sInstrument AND sSymbol = p_sSymbol AND dtExpiryDate IS NOT NULL
     ORDER BY dtExpiryDate, sOptionType;
END //
CREATE PROCEDURE stp_GetScripStrikePrice(IN p_nSeg INT, IN p_sInstrument VARCHAR(10), IN p_sSymbol VARCHAR(30), IN p_sExpiry VARCHAR(12), IN p_sOptionType VARCHAR(2))
BEGIN
    SELECT DISTINCT nStrikePrice FROM vw_ScripMaster WHERE nMarketSegmentId = p_nSeg AND sInstrumentName = p_sInstrument
       AND sSymbol = p_sSymbol AND sExpiryDate = p_sExpiry AND (p_sOptionType = '' OR sOptionType = p_sOptionType) ORDER BY nStrikePrice;
END //
-- the scrips meeting every filter given (empty text or null strike: any)
CREATE PROCEDURE stp_GetScrips(IN p_nSeg INT, IN p_sInstrument VARCHAR(10), IN p_sSymbol VARCHAR(30), IN p_sSeries VARCHAR(10),
    IN p_sExpiry VARCHAR(12), IN p_sOptionType VARCHAR(2), IN p_nStrike DECIMAL(18,2))
BEGIN
    SELECT * FROM vw_ScripMaster WHERE nMarketSegmentId = p_nSeg AND (p_sInstrument = '' OR sInstrumentName = p_sInstrument)
       AND (p_sSymbol = '' OR sSymbol = p_sSymbol) AND (p_sSeries = '' OR sSeries = p_sSeries)
       AND (p_sExpiry = '' OR sExpiryDate = p_sExpiry) AND (p_sOptionType = '' OR sOptionType = p_sOptionType)
       AND (p_nStrike IS NULL OR nStrikePrice = p_nStrike)
     ORDER BY sInstrumentName, dtExpiryDate, nStrikePrice, sOptionType, nToken;
END //
-- the scrips of the tokens (comma separated) of a segment
CREATE PROCEDURE stp_GetScripDetails(IN p_nSeg INT, IN p_sTokens VARCHAR(4000))
BEGIN
    SELECT v.*, s.nLowDPR, s.nHighDPR, s.bSPOS FROM vw_ScripMaster v
      JOIN tbl_ScripMaster s ON s.nMarketSegmentId = v.nMarketSegmentId AND s.nToken = v.nToken
     WHERE v.nMarketSegmentId = p_nSeg AND FIND_IN_SET(v.nToken, REPLACE(p_sTokens, ' ', '')) > 0 ORDER BY v.nToken;
END //
-- the derivatives of a symbol on the exchange of the segment (cash or derivatives), nearest expiry first
CREATE PROCEDURE stp_GetDerivativeChain(IN p_nSeg INT, IN p_sSymbol VARCHAR(30))
BEGIN
    SELECT v.* FROM vw_ScripMaster v JOIN tbl_ExchangeMaster e ON e.nMarketSegmentId = v.nMarketSegmentId
     WHERE e.nExchangeId = (SELECT nExchangeId FROM tbl_ExchangeMaster WHERE nMarketSegmentId = p_nSeg)
       AND v.sSymbol = p_sSymbol AND v.dtExpiryDate IS NOT NULL
     ORDER BY v.dtExpiryDate, v.sInstrumentName, v.nStrikePrice, v.sOptionType;
END //
-- the call and the put of each strike of a symbol's expiry side by side
CREATE PROCEDURE stp_GetOptionsChainScrips(IN p_nSeg INT, IN p_sSymbol VARCHAR(30), IN p_sExpiry VARCHAR(12))
BEGIN
    SELECT nStrikePrice, MAX(IF(sOptionType = 'CE', nToken, NULL)) AS nCallToken, MAX(IF(sOptionType = 'PE', nToken, NULL)) AS nPutToken,
           MAX(nMarketLot) AS nMarketLot
      FROM vw_ScripMaster WHERE nMarketSegmentId = p_nSeg AND sSymbol = p_sSymbol AND sExpiryDate = p_sExpiry AND sOptionType IN ('CE', 'PE')
     GROUP BY nStrikePrice ORDER BY nStrikePrice;
END //
CREATE PROCEDURE stp_GetSpreadSymbols(IN p_nSeg INT, IN p_sSearch VARCHAR(40))
BEGIN
    SELECT nMarketSegmentId, nToken, sSpreadSymbol FROM tbl_SpreadMaster
     WHERE nMarketSegmentId = p_nSeg AND sSpreadSymbol LIKE CONCAT(p_sSearch, '%') ORDER BY sSpreadSymbol;
END //
-- the spread contract with its two legs
CREATE PROCEDURE stp_GetScripFromSpreadSymbol(IN p_nSeg INT, IN p_sSpreadSymbol VARCHAR(40))
BEGIN
    SELECT p.nToken, p.sSpreadSymbol, l1.nToken AS nLeg1Token, l1.sContractCode AS sLeg1ContractCode, l1.sExpiryDate AS sLeg1ExpiryDate,
           l2.nToken AS nLeg2Token, l2.sContractCode AS sLeg2ContractCode, l2.sExpiryDate AS sLeg2ExpiryDate, l1.nMarketLot
      FROM tbl_SpreadMaster p
      JOIN vw_ScripMaster l1 ON l1.nMarketSegmentId = p.nMarketSegmentId AND l1.nToken = p.nLeg1Token
      JOIN vw_ScripMaster l2 ON l2.nMarketSegmentId = p.nMarketSegmentId AND l2.nToken = p.nLeg2Token
     WHERE p.nMarketSegmentId = p_nSeg AND p.sSpreadSymbol = p_sSpreadSymbol;
END //
CREATE PROCEDURE stp_GetIndexScripMaster(IN p_nSeg INT)
BEGIN
    SELECT nMarketSegmentId, nIndexToken, sIndexName FROM tbl_IndexMaster WHERE p_nSeg = 0 OR nMarketSegmentId = p_nSeg
     ORDER BY nMarketSegmentId, nIndexToken;
END //
-- the indices that have constituents, with their number
CREATE PROCEDURE stp_GetPredefinedIndexProfiles()
BEGIN
    SELECT i.nMarketSegmentId, i.sIndexName, COUNT(*) AS nScrips FROM tbl_IndexMaster i
      JOIN tbl_IndexConstituent c ON c.sIndexName = i.sIndexName GROUP BY i.nMarketSegmentId, i.sIndexName ORDER BY i.sIndexName;
END //
CREATE PROCEDURE stp_GetPredefinedIndexProfileDetails(IN p_sIndexName VARCHAR(40))
BEGIN
    SELECT v.* FROM tbl_IndexConstituent c JOIN vw_ScripMaster v ON v.nMarketSegmentId = c.nMarketSegmentId AND v.nToken = c.nToken
     WHERE c.sIndexName = p_sIndexName ORDER BY v.sSymbol;
END //
-- each segment with its exchange and the number of scrips it holds
CREATE PROCEDURE stp_GetExchangeMasterReportData()
BEGIN
    SELECT e.*, (SELECT COUNT(*) FROM tbl_ScripMaster s WHERE s.nMarketSegmentId = e.nMarketSegmentId) AS nScrips
      FROM tbl_ExchangeMaster e ORDER BY e.nMarketSegmentId;
END //
CREATE PROCEDURE stp_GetMasterCurrencyList()
BEGIN
    SELECT sCurrencyCode, sCurrencyName, nDecimals FROM tbl_CurrencyMaster ORDER BY sCurrencyCode;
END //
-- today's price band of the scrip and its highest and lowest price in the price history
CREATE PROCEDURE stp_GetDPRLifeTimeHighLow(IN p_nSeg INT, IN p_nToken INT)
BEGIN
    SELECT s.nLowDPR, s.nHighDPR, MAX(h.nHigh) AS nLifeTimeHigh, MIN(h.nLow) AS nLifeTimeLow FROM tbl_ScripMaster s
      LEFT JOIN tbl_PriceHistory h ON h.nMarketSegmentId = s.nMarketSegmentId AND h.nToken = s.nToken
     WHERE s.nMarketSegmentId = p_nSeg AND s.nToken = p_nToken GROUP BY s.nLowDPR, s.nHighDPR;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 14: a market-watch scrip as the console's market-watch page shows it (the profiles are issue 9's, in the OC
-- profile database): issue 8's scrip master row; its last price in paise is its latest bar's close, its indicator compares
-- that close with the bar before.
DELIMITER //
CREATE PROCEDURE stp_GetMarketWatchScrip(IN p_nMarketSegmentId INT, IN p_nToken INT)
BEGIN
    SELECT s.sSymbol, s.sSeries, s.sInstrumentName, s.sISIN, s.dtExpiryDate, s.nStrikePrice, s.sOptionType, s.nDecimalLocator,
           IFNULL(ROUND(h.nClose * 100), 0) AS nLTP,
           CASE WHEN h.nClose IS NULL OR h.nPrevClose IS NULL OR h.nClose = h.nPrevClose THEN '='
                WHEN h.nClose > h.nPrevClose THEN '+' ELSE '-' END AS sLTPIndicator
      FROM tbl_ScripMaster s
      LEFT JOIN (SELECT nClose, LAG(nClose) OVER (ORDER BY dtTime) AS nPrevClose, ROW_NUMBER() OVER (ORDER BY dtTime DESC) AS nRowNo
                   FROM tbl_PriceHistory WHERE nMarketSegmentId = p_nMarketSegmentId AND nToken = p_nToken) h ON h.nRowNo = 1
     WHERE s.nMarketSegmentId = p_nMarketSegmentId AND s.nToken = p_nToken;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 10 (books, positions, portfolio, funds, limits, margins): orders and their trades, holdings, limit entries,
-- scrip margins and haircuts, periodicities. Positions, portfolio values and funds are views computed from these and
-- the last close of tbl_PriceHistory; nothing computed is stored. nBuySell 1 buy, 2 sell; nProductType 1 margin,
-- 2 delivery; nStatus the C_V_ORDERSTATUS_* codes of src/Constants.cs. Periodicity: the limit period of a group of
-- market segments (1 equity, 2 derivatives, 4 commodity).
INSERT IGNORE INTO tbl_PriceHistory VALUES (1, 1594, '2024-12-02 09:15:00', 1800, 1805, 1795, 1802, 500),
    (3, 500209, '2024-12-02 09:15:00', 1800.5, 1805.5, 1795.5, 1802.5, 300);
CREATE TABLE tbl_ScripMargin (nMarketSegmentId INT, nToken INT, nVarMarginPct DECIMAL(9,2), nElmPct DECIMAL(9,2),
    nHaircutPct DECIMAL(9,2), nMPMarginPct DECIMAL(9,2), nMPSLRangePct DECIMAL(9,2), PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_ScripMargin VALUES (1, 2885, 12.5, 3.5, 20, 10, 2), (3, 500325, 12.5, 3.5, 20, 10, 2),
    (1, 1594, 15, 3.5, 25, 12, 3), (3, 500209, 15, 3.5, 25, 12, 3);
CREATE TABLE tbl_Periodicity (nPeriodicityId INT PRIMARY KEY, sPeriodicityName VARCHAR(30), cMarginReport CHAR(1));
INSERT INTO tbl_Periodicity VALUES (1, 'EQUITY', 'Y'), (2, 'DERIVATIVES', 'Y'), (4, 'COMMODITY', 'N');
CREATE TABLE tbl_PeriodicitySequence (sManagerVersion VARCHAR(20), nPeriodicityId INT, nSequence INT);
INSERT INTO tbl_PeriodicitySequence VALUES ('10.0.0.2', 2, 2), ('10.0.0.2', 1, 1), ('10.0.0.2', 4, 3), ('9.1.0.5', 1, 1);
CREATE TABLE tbl_SegmentPeriodicity (nMarketSegmentId INT PRIMARY KEY, nPeriodicityId INT);
INSERT INTO tbl_SegmentPeriodicity VALUES (1, 1), (3, 1), (2, 2), (4, 2), (5, 4), (6, 4);
CREATE TABLE tbl_OTSCutOff (nMarketSegmentId INT PRIMARY KEY, tStart TIME, tCutOff TIME);
INSERT INTO tbl_OTSCutOff VALUES (1, '00:00:00', '23:59:59'), (3, '09:00:00', '09:00:01');
-- limit entries set for a user in a periodicity: OPENING, PAYIN and ADHOC add, PAYOUT takes away
CREATE TABLE tbl_LimitsSet (nLimitId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(30), nPeriodicityId INT,
    sLimitType VARCHAR(10), nAmount DECIMAL(18,2), dtSetTime DATETIME, sSetBy VARCHAR(30));
INSERT INTO tbl_LimitsSet (sUserId, nPeriodicityId, sLimitType, nAmount, dtSetTime, sSetBy) VALUES
    ('CLIENT1', 1, 'OPENING', 100000, CURDATE(), 'BOD'), ('CLIENT1', 1, 'PAYIN', 20000, NOW(), 'PG'),
    ('CLIENT1', 1, 'ADHOC', 5000, NOW(), 'ADMIN'), ('CLIENT1', 1, 'PAYOUT', 10000, NOW(), 'PG'),
    ('CLIENT1', 2, 'OPENING', 50000, CURDATE(), 'BOD'), ('CLIENT4', 1, 'OPENING', 50000, CURDATE(), 'BOD');
CREATE TABLE tbl_Holdings (sUserId VARCHAR(30), nMarketSegmentId INT, nToken INT, nQty INT, nAvgCost DECIMAL(18,2),
    nCollateralQty INT NOT NULL DEFAULT 0, PRIMARY KEY (sUserId, nMarketSegmentId, nToken));
INSERT INTO tbl_Holdings VALUES ('CLIENT1', 1, 2885, 50, 900, 20), ('CLIENT1', 1, 1594, 30, 1500, 0), ('CLIENT4', 1, 1594, 50, 1500, 0);
CREATE TABLE tbl_Orders (nOrderNo INT PRIMARY KEY, sUserId VARCHAR(30) NOT NULL, nMarketSegmentId INT NOT NULL,
    nToken INT NOT NULL, nBuySell TINYINT NOT NULL, nProductType TINYINT NOT NULL, nQty INT NOT NULL,
    nPrice DECIMAL(18,2) NOT NULL, nStatus TINYINT NOT NULL, sExchOrderNo VARCHAR(30) NOT NULL DEFAULT '',
    nMultiLegId INT NULL, nLegNo TINYINT NULL, nSORId INT NULL, dtOrderTime DATETIME NOT NULL, sReason VARCHAR(100) NOT NULL DEFAULT '');
CREATE TABLE tbl_Trades (nTradeNo INT PRIMARY KEY, nOrderNo INT NOT NULL, nQty INT NOT NULL, nPrice DECIMAL(18,2) NOT NULL,
    dtTradeTime DATETIME NOT NULL);
-- a position moved between product types (ProcessCommRequest, message 250) counts as a fill out of one and into the other
CREATE TABLE tbl_PositionConversion (nConversionId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(30), nMarketSegmentId INT,
    nToken INT, nBuySell TINYINT, nFromProduct TINYINT, nToProduct TINYINT, nQty INT, nPrice DECIMAL(18,4), dtTime DATETIME);
INSERT INTO tbl_Orders VALUES
    (90, 'CLIENT1', 1, 1594, 1, 2, 10, 1700, 7, 'X90', NULL, NULL, NULL, CURDATE() - INTERVAL 3 DAY + INTERVAL 10 HOUR, ''),
    (91, 'CLIENT1', 1, 2885, 1, 1, 10, 990, 6, 'X91', NULL, NULL, NULL, CURDATE() - INTERVAL 3 DAY + INTERVAL 11 HOUR, ''),
    (101, 'CLIENT1', 1, 2885, 1, 1, 100, 1000, 7, 'X101', NULL, NULL, NULL, CURDATE() + INTERVAL 1 MINUTE, ''),
    (102, 'CLIENT1', 1, 2885, 2, 1, 40, 1020, 7, 'X102', NULL, NULL, NULL, CURDATE() + INTERVAL 2 MINUTE, ''),
    (103, 'CLIENT1', 1, 1594, 1, 2, 10, 1790, 7, 'X103', NULL, NULL, NULL, CURDATE() + INTERVAL 3 MINUTE, ''),
    (104, 'CLIENT1', 1, 1594, 1, 2, 20, 1780, 5, 'X104', NULL, NULL, NULL, CURDATE() + INTERVAL 4 MINUTE, ''),
    (105, 'CLIENT1', 3, 500325, 1, 1, 10, 990, 6, 'X105', NULL, NULL, NULL, CURDATE() + INTERVAL 5 MINUTE, ''),
    (106, 'CLIENT1', 1, 2885, 2, 2, 500, 1015, 10, '', NULL, NULL, NULL, CURDATE() + INTERVAL 6 MINUTE, 'Insufficient holdings'),
    (107, 'CLIENT1', 1, 1594, 1, 1, 5, 1796, 5, 'X107', 1, 1, NULL, CURDATE() + INTERVAL 7 MINUTE, ''),
    (108, 'CLIENT1', 3, 500209, 2, 1, 5, 1804, 5, 'X108', 1, 2, NULL, CURDATE() + INTERVAL 7 MINUTE, ''),
    (109, 'CLIENT1', 1, 2885, 1, 2, 3, 1005, 7, 'X109', NULL, NULL, 9001, CURDATE() + INTERVAL 8 MINUTE, ''),
    (110, 'CLIENT1', 3, 500325, 1, 2, 2, 1005.5, 7, 'X110', NULL, NULL, 9001, CURDATE() + INTERVAL 8 MINUTE, ''),
    (111, 'CLIENT1', 1, 2885, 2, 2, 10, 1012, 7, 'X111', NULL, NULL, NULL, CURDATE() + INTERVAL 9 MINUTE, ''),
    (301, 'CLIENT4', 1, 1594, 2, 1, 20, 1810, 7, 'X301', NULL, NULL, NULL, CURDATE() + INTERVAL 1 MINUTE, ''),
    (302, 'CLIENT4', 1, 2885, 1, 2, 5, 1000, 5, 'X302', NULL, NULL, NULL, CURDATE() + INTERVAL 2 MINUTE, '');
INSERT INTO tbl_Trades VALUES (190, 90, 10, 1700, CURDATE() - INTERVAL 3 DAY + INTERVAL 10 HOUR),
    (201, 101, 100, 1000, CURDATE() + INTERVAL 1 MINUTE), (202, 102, 40, 1020, CURDATE() + INTERVAL 2 MINUTE),
    (203, 103, 10, 1790, CURDATE() + INTERVAL 3 MINUTE), (204, 104, 5, 1780, CURDATE() + INTERVAL 4 MINUTE),
    (205, 109, 3, 1005, CURDATE() + INTERVAL 8 MINUTE), (206, 110, 2, 1005.5, CURDATE() + INTERVAL 8 MINUTE),
    (207, 111, 10, 1012, CURDATE() + INTERVAL 9 MINUTE), (401, 301, 20, 1810, CURDATE() + INTERVAL 1 MINUTE);

CREATE VIEW vw_LastPrice AS SELECT p.nMarketSegmentId, p.nToken, p.nClose AS nLTP FROM tbl_PriceHistory p
    WHERE p.dtTime = (SELECT MAX(q.dtTime) FROM tbl_PriceHistory q WHERE q.nMarketSegmentId = p.nMarketSegmentId AND q.nToken = p.nToken);
CREATE VIEW vw_Orders AS SELECT o.*, s.sSymbol, s.sSeries, COALESCE(t.nTradedQty, 0) AS nTradedQty,
    COALESCE(t.nAvgTradePrice, 0) AS nAvgTradePrice, o.nQty - COALESCE(t.nTradedQty, 0) AS nPendingQty,
    o.nStatus IN (1, 2, 3, 4, 5, 8, 13, 14, 16, 18) AS bOpen
    FROM tbl_Orders o JOIN tbl_ScripMaster s ON s.nMarketSegmentId = o.nMarketSegmentId AND s.nToken = o.nToken
    LEFT JOIN (SELECT nOrderNo, SUM(nQty) AS nTradedQty, ROUND(SUM(nQty * nPrice) / SUM(nQty), 2) AS nAvgTradePrice
               FROM tbl_Trades GROUP BY nOrderNo) t ON t.nOrderNo = o.nOrderNo;
CREATE VIEW vw_TodaysFills AS
    SELECT o.sUserId, o.nMarketSegmentId, o.nToken, o.nProductType, o.nBuySell, t.nQty, t.nPrice
      FROM tbl_Trades t JOIN tbl_Orders o ON o.nOrderNo = t.nOrderNo WHERE t.dtTradeTime >= CURDATE()
    UNION ALL SELECT sUserId, nMarketSegmentId, nToken, nToProduct, nBuySell, nQty, nPrice FROM tbl_PositionConversion WHERE dtTime >= CURDATE()
    UNION ALL SELECT sUserId, nMarketSegmentId, nToken, nFromProduct, nBuySell, -nQty, nPrice FROM tbl_PositionConversion WHERE dtTime >= CURDATE();
-- MTM = sell value - buy value + net qty * LTP; margin used: delivery pays its net bought qty at cost, margin product
-- holds (VAR + ELM)% of the open qty at LTP; a delivery net sale is credit for sale
CREATE VIEW vw_NetPosition AS SELECT f.*, s.sSymbol, l.nLTP, f.nBuyQty - f.nSellQty AS nNetQty,
    ROUND(IF(f.nBuyQty = 0, 0, f.nBuyValue / f.nBuyQty), 2) AS nAvgBuyPrice, ROUND(IF(f.nSellQty = 0, 0, f.nSellValue / f.nSellQty), 2) AS nAvgSellPrice,
    ROUND(LEAST(f.nBuyQty, f.nSellQty) * (IF(f.nSellQty = 0, 0, f.nSellValue / f.nSellQty) - IF(f.nBuyQty = 0, 0, f.nBuyValue / f.nBuyQty)), 2) AS nRealised,
    ROUND(f.nSellValue - f.nBuyValue + (f.nBuyQty - f.nSellQty) * l.nLTP, 2) AS nMTM,
    ROUND(IF(f.nProductType = 2, IF(f.nBuyQty > f.nSellQty, (f.nBuyQty - f.nSellQty) * f.nBuyValue / f.nBuyQty, 0),
             ABS(f.nBuyQty - f.nSellQty) * l.nLTP * (m.nVarMarginPct + m.nElmPct) / 100), 2) AS nMarginUsed,
    ROUND(IF(f.nProductType = 2 AND f.nSellQty > f.nBuyQty, (f.nSellQty - f.nBuyQty) * f.nSellValue / f.nSellQty, 0), 2) AS nCreditForSale
    FROM (SELECT sUserId, nMarketSegmentId, nToken, nProductType, SUM(IF(nBuySell = 1, nQty, 0)) AS nBuyQty,
                 SUM(IF(nBuySell = 1, nQty * nPrice, 0)) AS nBuyValue, SUM(IF(nBuySell = 2, nQty, 0)) AS nSellQty,
                 SUM(IF(nBuySell = 2, nQty * nPrice, 0)) AS nSellValue
          FROM vw_TodaysFills GROUP BY sUserId, nMarketSegmentId, nToken, nProductType) f
    JOIN tbl_ScripMaster s ON s.nMarketSegmentId = f.nMarketSegmentId AND s.nToken = f.nToken
    JOIN vw_LastPrice l ON l.nMarketSegmentId = f.nMarketSegmentId AND l.nToken = f.nToken
    JOIN tbl_ScripMargin m ON m.nMarketSegmentId = f.nMarketSegmentId AND m.nToken = f.nToken;
-- open orders block their pending qty: delivery buys at full value, margin orders (VAR + ELM)%
CREATE VIEW vw_OrderMargin AS SELECT o.sUserId, o.nMarketSegmentId, o.nToken, o.sSymbol, o.nProductType,
    ROUND(SUM(o.nPendingQty * o.nPrice * IF(o.nProductType = 2, IF(o.nBuySell = 1, 100, 0), m.nVarMarginPct + m.nElmPct) / 100), 2) AS nOrderMargin
    FROM vw_Orders o JOIN tbl_ScripMargin m ON m.nMarketSegmentId = o.nMarketSegmentId AND m.nToken = o.nToken
    WHERE o.bOpen GROUP BY o.sUserId, o.nMarketSegmentId, o.nToken, o.sSymbol, o.nProductType;
CREATE VIEW vw_FundsUse AS SELECT u.sUserId, sp.nPeriodicityId, u.nMarketSegmentId, SUM(u.nPositionMargin) AS nPositionMargin,
    SUM(u.nOrderMargin) AS nOrderMargin, SUM(u.nRealised) AS nRealised, SUM(u.nUnrealised) AS nUnrealised, SUM(u.nCreditForSale) AS nCreditForSale
    FROM (SELECT sUserId, nMarketSegmentId, nMarginUsed AS nPositionMargin, 0 AS nOrderMargin, nRealised,
                 IF(nProductType = 2, 0, nMTM - nRealised) AS nUnrealised, nCreditForSale FROM vw_NetPosition
          UNION ALL SELECT sUserId, nMarketSegmentId, 0, nOrderMargin, 0, 0, 0 FROM vw_OrderMargin) u
    JOIN tbl_SegmentPeriodicity sp ON sp.nMarketSegmentId = u.nMarketSegmentId GROUP BY u.sUserId, sp.nPeriodicityId, u.nMarketSegmentId;
-- holdings at LTP; what was net sold today in delivery can neither be sold again nor blocked as collateral
CREATE VIEW vw_Holdings AS SELECT h.*, s.sSymbol, l.nLTP, m.nHaircutPct, ROUND(h.nQty * h.nAvgCost, 2) AS nCostValue,
    ROUND(h.nQty * l.nLTP, 2) AS nMarketValue, ROUND(h.nQty * (l.nLTP - h.nAvgCost), 2) AS nPnL,
    ROUND(h.nCollateralQty * l.nLTP, 2) AS nCollateralValue, ROUND(h.nCollateralQty * l.nLTP * (100 - m.nHaircutPct) / 100, 2) AS nCollateralBenefit,
    GREATEST(-COALESCE(n.nNetQty, 0), 0) AS nSoldToday, h.nQty - GREATEST(-COALESCE(n.nNetQty, 0), 0) AS nMaxCollateralQty,
    h.nQty - h.nCollateralQty - GREATEST(-COALESCE(n.nNetQty, 0), 0) AS nSellableQty
    FROM tbl_Holdings h JOIN tbl_ScripMaster s ON s.nMarketSegmentId = h.nMarketSegmentId AND s.nToken = h.nToken
    JOIN vw_LastPrice l ON l.nMarketSegmentId = h.nMarketSegmentId AND l.nToken = h.nToken
    JOIN tbl_ScripMargin m ON m.nMarketSegmentId = h.nMarketSegmentId AND m.nToken = h.nToken
    LEFT JOIN vw_NetPosition n ON n.sUserId = h.sUserId AND n.nMarketSegmentId = h.nMarketSegmentId AND n.nToken = h.nToken AND n.nProductType = 2;
-- per periodicity: total limit = limit entries + collateral benefit + credit for sale; utilised = margins - realised - unrealised
CREATE VIEW vw_Funds AS SELECT x.*, x.nTotalLimit - x.nUtilised AS nAvailable FROM (
    SELECT l.sUserId, l.nPeriodicityId, p.sPeriodicityName, l.nOpening, l.nPayIn, l.nAdhoc, l.nPayOut,
        COALESCE(c.nCollateral, 0) AS nCollateral, COALESCE(u.nCreditForSale, 0) AS nCreditForSale,
        COALESCE(u.nRealised, 0) AS nRealised, COALESCE(u.nUnrealised, 0) AS nUnrealised,
        COALESCE(u.nPositionMargin, 0) AS nPositionMargin, COALESCE(u.nOrderMargin, 0) AS nOrderMargin,
        l.nOpening + l.nPayIn + l.nAdhoc - l.nPayOut + COALESCE(c.nCollateral, 0) + COALESCE(u.nCreditForSale, 0) AS nTotalLimit,
        COALESCE(u.nPositionMargin + u.nOrderMargin - u.nRealised - u.nUnrealised, 0) AS nUtilised
    FROM (SELECT sUserId, nPeriodicityId, SUM(IF(sLimitType = 'OPENING', nAmount, 0)) AS nOpening, SUM(IF(sLimitType = 'PAYIN', nAmount, 0)) AS nPayIn,
                 SUM(IF(sLimitType = 'ADHOC', nAmount, 0)) AS nAdhoc, SUM(IF(sLimitType = 'PAYOUT', nAmount, 0)) AS nPayOut
          FROM tbl_LimitsSet GROUP BY sUserId, nPeriodicityId) l
    JOIN tbl_Periodicity p ON p.nPeriodicityId = l.nPeriodicityId
    LEFT JOIN (SELECT sUserId, nPeriodicityId, SUM(nPositionMargin) AS nPositionMargin, SUM(nOrderMargin) AS nOrderMargin, SUM(nRealised) AS nRealised,
                      SUM(nUnrealised) AS nUnrealised, SUM(nCreditForSale) AS nCreditForSale FROM vw_FundsUse GROUP BY sUserId, nPeriodicityId) u
           ON u.sUserId = l.sUserId AND u.nPeriodicityId = l.nPeriodicityId
    LEFT JOIN (SELECT h.sUserId, sp.nPeriodicityId, SUM(h.nCollateralBenefit) AS nCollateral FROM vw_Holdings h
               JOIN tbl_SegmentPeriodicity sp ON sp.nMarketSegmentId = h.nMarketSegmentId GROUP BY h.sUserId, sp.nPeriodicityId) c
           ON c.sUserId = l.sUserId AND c.nPeriodicityId = l.nPeriodicityId) x;
CREATE VIEW vw_Trades AS SELECT t.*, o.sUserId, o.sExchOrderNo, o.nMarketSegmentId, o.nToken, o.sSymbol, o.nBuySell, o.nProductType
    FROM tbl_Trades t JOIN vw_Orders o ON o.nOrderNo = t.nOrderNo;
DELIMITER //
-- books: p_sStatuses a comma list of status codes (null: all); today's orders and trades, or the earlier days' ones
CREATE PROCEDURE stp_GetOrderBook(IN p_sUserId VARCHAR(30), IN p_sStatuses VARCHAR(100))
BEGIN
    SELECT * FROM vw_Orders WHERE sUserId = p_sUserId AND dtOrderTime >= CURDATE()
       AND (p_sStatuses IS NULL OR FIND_IN_SET(nStatus, REPLACE(p_sStatuses, ' ', ''))) ORDER BY dtOrderTime DESC, nOrderNo DESC;
END //
CREATE PROCEDURE stp_GetOrderBookHistory(IN p_sUserId VARCHAR(30), IN p_sStatuses VARCHAR(100))
BEGIN
    SELECT * FROM vw_Orders WHERE sUserId = p_sUserId AND dtOrderTime < CURDATE()
       AND (p_sStatuses IS NULL OR FIND_IN_SET(nStatus, REPLACE(p_sStatuses, ' ', ''))) ORDER BY dtOrderTime DESC, nOrderNo DESC;
END //
CREATE PROCEDURE stp_GetMultiLegOrderBook(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT * FROM vw_Orders WHERE sUserId = p_sUserId AND dtOrderTime >= CURDATE() AND nMultiLegId IS NOT NULL ORDER BY nMultiLegId, nLegNo;
END //
-- the child orders that smart order routing sent to each exchange
CREATE PROCEDURE stp_GetSORLogs(IN p_sUserId VARCHAR(30), IN p_nSORId INT)
BEGIN
    SELECT nSORId, nOrderNo, nMarketSegmentId, nToken, sSymbol, nBuySell, nQty, nPrice, nTradedQty, nAvgTradePrice, nStatus, dtOrderTime
      FROM vw_Orders WHERE sUserId = p_sUserId AND nSORId IS NOT NULL AND (p_nSORId IS NULL OR nSORId = p_nSORId) ORDER BY nSORId, nOrderNo;
END //
CREATE PROCEDURE stp_GetTradeBook(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT, IN p_nToken INT)
BEGIN
    SELECT * FROM vw_Trades WHERE sUserId = p_sUserId AND dtTradeTime >= CURDATE() AND (p_nSegmentId IS NULL OR nMarketSegmentId = p_nSegmentId)
       AND (p_nToken IS NULL OR nToken = p_nToken) ORDER BY dtTradeTime DESC, nTradeNo DESC;
END //
CREATE PROCEDURE stp_GetTradeHistory(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT, IN p_nToken INT)
BEGIN
    SELECT * FROM vw_Trades WHERE sUserId = p_sUserId AND dtTradeTime < CURDATE() AND (p_nSegmentId IS NULL OR nMarketSegmentId = p_nSegmentId)
       AND (p_nToken IS NULL OR nToken = p_nToken) ORDER BY dtTradeTime DESC, nTradeNo DESC;
END //
CREATE PROCEDURE stp_GetTradeBookTest()
BEGIN
    SELECT COUNT(*) AS nTrades, COALESCE(SUM(nQty), 0) AS nQty, MAX(dtTradeTime) AS dtLastTrade FROM tbl_Trades WHERE dtTradeTime >= CURDATE();
END //
-- positions
CREATE PROCEDURE stp_GetNetPosition(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT, IN p_nProductType INT)
BEGIN
    SELECT * FROM vw_NetPosition WHERE sUserId = p_sUserId AND (p_nSegmentId IS NULL OR nMarketSegmentId = p_nSegmentId)
       AND (p_nProductType IS NULL OR nProductType = p_nProductType) ORDER BY sSymbol, nMarketSegmentId, nProductType;
END //
CREATE PROCEDURE stp_GetConsolidatedNetPosition(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, SUM(nBuyQty) AS nBuyQty, ROUND(SUM(nBuyValue), 2) AS nBuyValue, SUM(nSellQty) AS nSellQty,
           ROUND(SUM(nSellValue), 2) AS nSellValue, SUM(nNetQty) AS nNetQty, MAX(nLTP) AS nLTP, SUM(nRealised) AS nRealised, SUM(nMTM) AS nMTM
      FROM vw_NetPosition WHERE sUserId = p_sUserId GROUP BY nMarketSegmentId, nToken, sSymbol ORDER BY sSymbol, nMarketSegmentId;
END //
-- a stock over every exchange and product: holdings and today's buys and sells
CREATE PROCEDURE stp_GetStockView(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT sSymbol, SUM(nHoldingQty) AS nHoldingQty, SUM(nBoughtQty) AS nBoughtQty, SUM(nSoldQty) AS nSoldQty,
           SUM(nHoldingQty + nBoughtQty - nSoldQty) AS nNetQty
      FROM (SELECT sSymbol, nQty AS nHoldingQty, 0 AS nBoughtQty, 0 AS nSoldQty FROM vw_Holdings WHERE sUserId = p_sUserId
            UNION ALL SELECT sSymbol, 0, nBuyQty, nSellQty FROM vw_NetPosition WHERE sUserId = p_sUserId) v GROUP BY sSymbol ORDER BY sSymbol;
END //
-- portfolio: holdings, today's delivery positions, and both together (cost: holdings' cost + today's buys - sells)
CREATE PROCEDURE stp_GetHoldingPortfolio(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, nQty, nAvgCost, nLTP, nCostValue, nMarketValue, nPnL, nCollateralQty, nSellableQty
      FROM vw_Holdings WHERE sUserId = p_sUserId ORDER BY sSymbol;
END //
CREATE PROCEDURE stp_GetTodaysPortfolio(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, nNetQty AS nQty, nLTP, ROUND(nBuyValue - nSellValue, 2) AS nCostValue,
           ROUND(nNetQty * nLTP, 2) AS nMarketValue, nMTM AS nPnL
      FROM vw_NetPosition WHERE sUserId = p_sUserId AND nProductType = 2 ORDER BY sSymbol, nMarketSegmentId;
END //
CREATE PROCEDURE stp_GetCombinedPortfolio(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, SUM(nQty) AS nQty, MAX(nLTP) AS nLTP, ROUND(SUM(nCost), 2) AS nCostValue,
           ROUND(SUM(nQty) * MAX(nLTP), 2) AS nMarketValue, ROUND(SUM(nQty) * MAX(nLTP) - SUM(nCost), 2) AS nPnL
      FROM (SELECT nMarketSegmentId, nToken, sSymbol, nQty, nLTP, nCostValue AS nCost FROM vw_Holdings WHERE sUserId = p_sUserId
            UNION ALL SELECT nMarketSegmentId, nToken, sSymbol, nNetQty, nLTP, nBuyValue - nSellValue FROM vw_NetPosition
            WHERE sUserId = p_sUserId AND nProductType = 2) c
     GROUP BY nMarketSegmentId, nToken, sSymbol ORDER BY sSymbol, nMarketSegmentId;
END //
-- the holding of the stock that the scrip (on either exchange) stands for
CREATE PROCEDURE stp_GetUserHoldingsByToken(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT, IN p_nToken INT)
BEGIN
    SELECT h.nMarketSegmentId, h.nToken, h.sSymbol, h.nQty, h.nAvgCost, h.nLTP, h.nCollateralQty, h.nSellableQty FROM vw_Holdings h
      JOIN tbl_ScripMaster s ON s.sSymbol = h.sSymbol WHERE h.sUserId = p_sUserId AND s.nMarketSegmentId = p_nSegmentId AND s.nToken = p_nToken;
END //
CREATE PROCEDURE stp_GetSellOfStocksList(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, nQty, nSellableQty, nLTP, ROUND(nSellableQty * nLTP, 2) AS nSellableValue
      FROM vw_Holdings WHERE sUserId = p_sUserId AND nSellableQty > 0 ORDER BY sSymbol;
END //
-- funds: every periodicity, or the one of p_nSegmentId
CREATE PROCEDURE stp_GetFundsView(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT)
BEGIN
    SELECT * FROM vw_Funds WHERE sUserId = p_sUserId AND (p_nSegmentId IS NULL OR nPeriodicityId =
        (SELECT nPeriodicityId FROM tbl_SegmentPeriodicity WHERE nMarketSegmentId = p_nSegmentId)) ORDER BY nPeriodicityId;
END //
CREATE PROCEDURE stp_GetFundsSummary(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT)
BEGIN
    SELECT nPeriodicityId, sPeriodicityName, nTotalLimit, nUtilised, nAvailable FROM vw_Funds WHERE sUserId = p_sUserId AND (p_nSegmentId IS NULL
        OR nPeriodicityId = (SELECT nPeriodicityId FROM tbl_SegmentPeriodicity WHERE nMarketSegmentId = p_nSegmentId)) ORDER BY nPeriodicityId;
END //
CREATE PROCEDURE stp_GetFundsSummaryForAllPeriodicities(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT COUNT(*) AS nPeriodicities, SUM(nTotalLimit) AS nTotalLimit, SUM(nUtilised) AS nUtilised, SUM(nAvailable) AS nAvailable
      FROM vw_Funds WHERE sUserId = p_sUserId HAVING COUNT(*) > 0;
END //
CREATE PROCEDURE stp_GetAdvanceFundsView(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT)
BEGIN
    SELECT u.nPeriodicityId, p.sPeriodicityName, u.nMarketSegmentId, u.nPositionMargin, u.nOrderMargin, u.nRealised, u.nUnrealised, u.nCreditForSale
      FROM vw_FundsUse u JOIN tbl_Periodicity p ON p.nPeriodicityId = u.nPeriodicityId WHERE u.sUserId = p_sUserId AND (p_nSegmentId IS NULL
        OR u.nPeriodicityId = (SELECT nPeriodicityId FROM tbl_SegmentPeriodicity WHERE nMarketSegmentId = p_nSegmentId))
     ORDER BY u.nPeriodicityId, u.nMarketSegmentId;
END //
CREATE PROCEDURE stp_GetPurchasePowerForUser(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT)
BEGIN
    SELECT nPeriodicityId, sPeriodicityName, nAvailable AS nPurchasePower FROM vw_Funds WHERE sUserId = p_sUserId AND (p_nSegmentId IS NULL
        OR nPeriodicityId = (SELECT nPeriodicityId FROM tbl_SegmentPeriodicity WHERE nMarketSegmentId = p_nSegmentId)) ORDER BY nPeriodicityId;
END //
-- the qty the funds of the scrip's periodicity buy (or sell) at the price (LTP when none); a delivery sale is bounded by the holding
CREATE PROCEDURE stp_GetPurchasePowerForOE(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT, IN p_nToken INT, IN p_nProductType INT,
    IN p_nBuySell INT, IN p_nPrice DECIMAL(18,2))
BEGIN
    SELECT x.*, IF(x.nMarginPerUnit = 0, (SELECT COALESCE(SUM(h.nSellableQty), 0) FROM vw_Holdings h WHERE h.sUserId = p_sUserId AND h.sSymbol = x.sSymbol),
                   FLOOR(GREATEST(x.nPurchasePower, 0) / x.nMarginPerUnit)) AS nMaxQty
      FROM (SELECT s.sSymbol, COALESCE(p_nPrice, l.nLTP) AS nPrice, f.nAvailable AS nPurchasePower,
                   ROUND(COALESCE(p_nPrice, l.nLTP) * IF(COALESCE(p_nProductType, 1) = 2, IF(COALESCE(p_nBuySell, 1) = 1, 100, 0),
                         m.nVarMarginPct + m.nElmPct) / 100, 4) AS nMarginPerUnit
              FROM tbl_ScripMaster s JOIN tbl_ScripMargin m ON m.nMarketSegmentId = s.nMarketSegmentId AND m.nToken = s.nToken
              JOIN vw_LastPrice l ON l.nMarketSegmentId = s.nMarketSegmentId AND l.nToken = s.nToken
              JOIN tbl_SegmentPeriodicity sp ON sp.nMarketSegmentId = s.nMarketSegmentId
              JOIN vw_Funds f ON f.sUserId = p_sUserId AND f.nPeriodicityId = sp.nPeriodicityId
             WHERE s.nMarketSegmentId = p_nSegmentId AND s.nToken = p_nToken) x;
END //
-- limits
CREATE PROCEDURE stp_GetLimitsSet(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nPeriodicityId, sPeriodicityName, nOpening, nPayIn, nAdhoc, nPayOut, nOpening + nPayIn + nAdhoc - nPayOut AS nLimitSet
      FROM vw_Funds WHERE sUserId = p_sUserId ORDER BY nPeriodicityId;
END //
CREATE PROCEDURE stp_GetLimitsSetDetails(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT)
BEGIN
    SELECT l.nLimitId, l.nPeriodicityId, p.sPeriodicityName, l.sLimitType, l.nAmount, l.dtSetTime, l.sSetBy
      FROM tbl_LimitsSet l JOIN tbl_Periodicity p ON p.nPeriodicityId = l.nPeriodicityId WHERE l.sUserId = p_sUserId AND (p_nSegmentId IS NULL
        OR l.nPeriodicityId = (SELECT nPeriodicityId FROM tbl_SegmentPeriodicity WHERE nMarketSegmentId = p_nSegmentId)) ORDER BY l.nPeriodicityId, l.nLimitId;
END //
CREATE PROCEDURE stp_GetPeriodicites(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT DISTINCT p.nPeriodicityId, p.sPeriodicityName FROM tbl_LimitsSet l JOIN tbl_Periodicity p ON p.nPeriodicityId = l.nPeriodicityId
     WHERE l.sUserId = p_sUserId ORDER BY p.nPeriodicityId;
END //
CREATE PROCEDURE stp_GetPeriodicitesForMarginReport(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT DISTINCT p.nPeriodicityId, p.sPeriodicityName FROM tbl_LimitsSet l JOIN tbl_Periodicity p ON p.nPeriodicityId = l.nPeriodicityId
     WHERE l.sUserId = p_sUserId AND p.cMarginReport = 'Y' ORDER BY p.nPeriodicityId;
END //
CREATE PROCEDURE stp_GetDefaultPeriodicitySequence(IN p_sManagerVersion VARCHAR(20))
BEGIN
    SELECT q.nPeriodicityId, p.sPeriodicityName, q.nSequence FROM tbl_PeriodicitySequence q JOIN tbl_Periodicity p ON p.nPeriodicityId = q.nPeriodicityId
     WHERE q.sManagerVersion = p_sManagerVersion ORDER BY q.nSequence;
END //
-- margins of a scrip: for a qty at a price (LTP when none), its rates, and the margin-plus cover order's trigger range
CREATE PROCEDURE stp_GetSpanMargin(IN p_nSegmentId INT, IN p_nToken INT, IN p_nQty INT, IN p_nPrice DECIMAL(18,2))
BEGIN
    SELECT x.sSymbol, x.nQty, x.nPrice, ROUND(x.nValue * x.nVarMarginPct / 100, 2) AS nSpanMargin, ROUND(x.nValue * x.nElmPct / 100, 2) AS nExposureMargin,
           ROUND(x.nValue * (x.nVarMarginPct + x.nElmPct) / 100, 2) AS nTotalMargin
      FROM (SELECT s.sSymbol, COALESCE(p_nQty, 1) AS nQty, COALESCE(p_nPrice, l.nLTP) AS nPrice, COALESCE(p_nQty, 1) * COALESCE(p_nPrice, l.nLTP) AS nValue,
                   m.nVarMarginPct, m.nElmPct
              FROM tbl_ScripMaster s JOIN tbl_ScripMargin m ON m.nMarketSegmentId = s.nMarketSegmentId AND m.nToken = s.nToken
              JOIN vw_LastPrice l ON l.nMarketSegmentId = s.nMarketSegmentId AND l.nToken = s.nToken
             WHERE s.nMarketSegmentId = p_nSegmentId AND s.nToken = p_nToken) x;
END //
CREATE PROCEDURE stp_GetCRPMarginsForScrip(IN p_nSegmentId INT, IN p_nToken INT)
BEGIN
    SELECT m.*, s.sSymbol, l.nLTP, m.nVarMarginPct + m.nElmPct AS nTotalMarginPct FROM tbl_ScripMargin m
      JOIN tbl_ScripMaster s ON s.nMarketSegmentId = m.nMarketSegmentId AND s.nToken = m.nToken
      JOIN vw_LastPrice l ON l.nMarketSegmentId = m.nMarketSegmentId AND l.nToken = m.nToken WHERE m.nMarketSegmentId = p_nSegmentId AND m.nToken = p_nToken;
END //
CREATE PROCEDURE stp_SubmitMarginPlus(IN p_nSegmentId INT, IN p_nToken INT, IN p_nBuySell INT, IN p_nQty INT, IN p_nPrice DECIMAL(18,2))
BEGIN
    SELECT x.sSymbol, x.nPrice, x.nMPMarginPct, x.nMPSLRangePct,
           ROUND(IF(x.nBuySell = 1, x.nPrice * (100 - x.nMPSLRangePct) / 100, x.nPrice), 2) AS nMinTriggerPrice,
           ROUND(IF(x.nBuySell = 1, x.nPrice, x.nPrice * (100 + x.nMPSLRangePct) / 100), 2) AS nMaxTriggerPrice,
           ROUND(x.nQty * x.nPrice * x.nMPMarginPct / 100, 2) AS nMarginRequired
      FROM (SELECT s.sSymbol, COALESCE(p_nBuySell, 1) AS nBuySell, COALESCE(p_nQty, 1) AS nQty, COALESCE(p_nPrice, l.nLTP) AS nPrice, m.nMPMarginPct, m.nMPSLRangePct
              FROM tbl_ScripMaster s JOIN tbl_ScripMargin m ON m.nMarketSegmentId = s.nMarketSegmentId AND m.nToken = s.nToken
              JOIN vw_LastPrice l ON l.nMarketSegmentId = s.nMarketSegmentId AND l.nToken = s.nToken
             WHERE s.nMarketSegmentId = p_nSegmentId AND s.nToken = p_nToken) x;
END //
-- margin held per scrip and product by positions and by open orders, in the periodicity of p_nSegmentId (all when none)
CREATE PROCEDURE stp_GetMarginReportData(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT)
BEGIN
    SELECT r.nMarketSegmentId, r.nToken, r.sSymbol, r.nProductType, SUM(r.nPositionMargin) AS nPositionMargin, SUM(r.nOrderMargin) AS nOrderMargin,
           SUM(r.nPositionMargin + r.nOrderMargin) AS nTotalMargin
      FROM (SELECT nMarketSegmentId, nToken, sSymbol, nProductType, nMarginUsed AS nPositionMargin, 0 AS nOrderMargin FROM vw_NetPosition WHERE sUserId = p_sUserId
            UNION ALL SELECT nMarketSegmentId, nToken, sSymbol, nProductType, 0, nOrderMargin FROM vw_OrderMargin WHERE sUserId = p_sUserId) r
      JOIN tbl_SegmentPeriodicity sp ON sp.nMarketSegmentId = r.nMarketSegmentId
     WHERE p_nSegmentId IS NULL OR sp.nPeriodicityId = (SELECT nPeriodicityId FROM tbl_SegmentPeriodicity WHERE nMarketSegmentId = p_nSegmentId)
     GROUP BY r.nMarketSegmentId, r.nToken, r.sSymbol, r.nProductType ORDER BY r.sSymbol, r.nMarketSegmentId, r.nProductType;
END //
CREATE PROCEDURE stp_GetOTSCutOffParams(IN p_nSegmentId INT)
BEGIN
    SELECT nMarketSegmentId, tStart, tCutOff, IF(CURTIME() BETWEEN tStart AND tCutOff, 'Y', 'N') AS cOpen FROM tbl_OTSCutOff
     WHERE p_nSegmentId IS NULL OR nMarketSegmentId = p_nSegmentId ORDER BY nMarketSegmentId;
END //
-- collateral
CREATE PROCEDURE stp_GetCollateralBenefitData(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, nQty, nCollateralQty, nLTP, nHaircutPct, nCollateralValue, nCollateralBenefit
      FROM vw_Holdings WHERE sUserId = p_sUserId AND nCollateralQty > 0 ORDER BY sSymbol;
END //
CREATE PROCEDURE stp_GetCollateralBlockLogic(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, nQty, nSoldToday, nCollateralQty, nMaxCollateralQty, nLTP, nHaircutPct,
           ROUND(nLTP * (100 - nHaircutPct) / 100, 2) AS nBenefitPerShare FROM vw_Holdings WHERE sUserId = p_sUserId ORDER BY sSymbol;
END //
-- nResult 0: done; 1: no such holding; 2: qty outside 0 .. what is held and not sold today
CREATE PROCEDURE stp_ModifyCollateralQty(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT, IN p_nToken INT, IN p_nQty INT)
BEGIN
    DECLARE v_nMax INT;
    SET v_nMax = (SELECT nMaxCollateralQty FROM vw_Holdings WHERE sUserId = p_sUserId AND nMarketSegmentId = p_nSegmentId AND nToken = p_nToken);
    IF v_nMax IS NULL THEN
        SELECT 1 AS nResult, 'No holding of the scrip' AS sMessage;
    ELSEIF p_nQty IS NULL OR p_nQty < 0 OR p_nQty > v_nMax THEN
        SELECT 2 AS nResult, CONCAT('Collateral quantity must be between 0 and ', v_nMax) AS sMessage;
    ELSE
        UPDATE tbl_Holdings SET nCollateralQty = p_nQty WHERE sUserId = p_sUserId AND nMarketSegmentId = p_nSegmentId AND nToken = p_nToken;
        SELECT 0 AS nResult, 'Collateral quantity modified' AS sMessage;
    END IF;
END //
CREATE PROCEDURE stp_GetCreditForSaleData(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT nMarketSegmentId, nToken, sSymbol, nSellQty - nBuyQty AS nNetSoldQty, nAvgSellPrice, nCreditForSale
      FROM vw_NetPosition WHERE sUserId = p_sUserId AND nCreditForSale > 0 ORDER BY sSymbol;
END //
-- moves p_nQty of today's bought (1) or sold (2) side from the other product type into p_nToProduct at that side's average price
CREATE PROCEDURE stp_ConvertPosition(IN p_sUserId VARCHAR(30), IN p_nSegmentId INT, IN p_nToken INT, IN p_nBuySell INT, IN p_nToProduct INT, IN p_nQty INT)
BEGIN
    DECLARE v_nFrom INT DEFAULT IF(p_nToProduct = 1, 2, 1);
    DECLARE v_nOpen INT;
    DECLARE v_nPrice DECIMAL(18,4);
    SET v_nOpen = (SELECT IF(p_nBuySell = 1, nNetQty, -nNetQty) FROM vw_NetPosition
        WHERE sUserId = p_sUserId AND nMarketSegmentId = p_nSegmentId AND nToken = p_nToken AND nProductType = v_nFrom);
    SET v_nPrice = (SELECT IF(p_nBuySell = 1, nBuyValue / nBuyQty, nSellValue / nSellQty) FROM vw_NetPosition
        WHERE sUserId = p_sUserId AND nMarketSegmentId = p_nSegmentId AND nToken = p_nToken AND nProductType = v_nFrom);
    IF p_nToProduct NOT IN (1, 2) OR p_nBuySell NOT IN (1, 2) OR p_nQty IS NULL OR p_nQty <= 0 OR COALESCE(v_nOpen, 0) < p_nQty THEN
        SELECT 1 AS nResult, CONCAT('Open quantity to convert: ', GREATEST(COALESCE(v_nOpen, 0), 0)) AS sMessage;
    ELSE
        INSERT INTO tbl_PositionConversion (sUserId, nMarketSegmentId, nToken, nBuySell, nFromProduct, nToProduct, nQty, nPrice, dtTime)
        VALUES (p_sUserId, p_nSegmentId, p_nToken, p_nBuySell, v_nFrom, p_nToProduct, p_nQty, v_nPrice, NOW());
        SELECT 0 AS nResult, 'Position converted' AS sMessage;
    END IF;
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
    ('2024-11-29', 1, 1594, 1770, 1790, 1765, 1780, 40000), ('2024-11-29', 3, 500209, 1815, 1830, 1810, 1820, 3000);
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
    (1, 1594, 'BUY', 1780, 1880, 1740, '2024-11-29', 'Y'), (3, 500325, 'SELL', 1050, 980, 1080, '2024-11-29', 'Y'),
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

-- ---------------------------------------------------------------------------------------------------------------
-- issue 6: the OM database's side of fund allocation and withdrawals (clsPGFundAllocation runs the same statements on the
-- PG and, for ODIN users, the OM database; see db/pg.sql's issue 6 block for the rules; amounts in paise). The OMS marks
-- a withdrawal it has carried out with nOMSStatus = 1, which CheckResponse polls through stp_GetPGTransactionId.
CREATE TABLE tblPGProductBalance (sClientId VARCHAR(30), sGroupId VARCHAR(20), nProductId INT, nAmount DECIMAL(18,2),
    PRIMARY KEY (sClientId, sGroupId, nProductId));
CREATE TABLE tblPGFundWithdrawalRequest (nId INT AUTO_INCREMENT PRIMARY KEY, nFromProduct INT, nToProduct INT, sClientId VARCHAR(30),
    nAmount DECIMAL(18,2), sTxnRefNo VARCHAR(30), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), nSentToOMS INT, cStatus VARCHAR(1) DEFAULT 'P',
    nOMSStatus INT DEFAULT 0, dtCreated DATETIME DEFAULT NOW(), dtUpdated DATETIME);
CREATE TABLE tblPGFundMovement (nId INT AUTO_INCREMENT PRIMARY KEY, nFromProduct INT, nToProduct INT, sClientId VARCHAR(30), nAmount DECIMAL(18,2),
    sTxnRefNo VARCHAR(30), sSource VARCHAR(10), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), dtCreated DATETIME DEFAULT NOW());
INSERT INTO tblPGProductBalance VALUES ('CLIENT1', 'GRP1', 1, 500000), ('CLIENT1', 'GRP1', 7, 0), ('CLIENT1', 'GRP1', 8, 100000);

DELIMITER //
-- 'A' (product 0): the total of the client's products; 'S': the one product
CREATE PROCEDURE stp_PGGetAvailableBalance(IN p_nProductCode INT, IN p_sUserId VARCHAR(30), IN p_cFlag VARCHAR(1), IN p_sGroupId VARCHAR(20))
BEGIN
    SELECT COALESCE(SUM(nAmount), 0) AS nAmount FROM tblPGProductBalance
    WHERE sClientId = p_sUserId AND sGroupId = p_sGroupId AND (p_cFlag = 'A' OR nProductId = p_nProductCode);
END //
CREATE PROCEDURE stp_GetPGTransactionId(IN p_sTxnRefNo VARCHAR(30))
BEGIN
    SELECT COALESCE(MAX(nOMSStatus), 0) AS nOMSStatus FROM tblPGFundWithdrawalRequest WHERE sTxnRefNo = p_sTxnRefNo;
END //
CREATE PROCEDURE stp_PGInsertFundWithdrawalRequest(IN p_nFromProduct INT, IN p_nToProduct INT, IN p_sClientId VARCHAR(30), IN p_nAmount DECIMAL(18,2),
    IN p_sTxnRefNo VARCHAR(30), IN p_sCreatedBy VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nSentToOMS INT)
BEGIN
    INSERT INTO tblPGFundWithdrawalRequest (nFromProduct, nToProduct, sClientId, nAmount, sTxnRefNo, sCreatedBy, sGroupId, nSentToOMS)
    VALUES (p_nFromProduct, p_nToProduct, p_sClientId, p_nAmount, p_sTxnRefNo, p_sCreatedBy, p_sGroupId, p_nSentToOMS);
END //
CREATE PROCEDURE stp_PGMoveFunds(IN p_nFromProduct INT, IN p_nToProduct INT, IN p_sClientId VARCHAR(30), IN p_nAmount DECIMAL(18,2),
    IN p_sTxnRefNo VARCHAR(30), IN p_sSource VARCHAR(10), IN p_sCreatedBy VARCHAR(30), IN p_sGroupId VARCHAR(20))
BEGIN
    IF p_nAmount <= 0 OR p_nFromProduct = p_nToProduct OR COALESCE((SELECT nAmount FROM tblPGProductBalance WHERE sClientId = p_sClientId
        AND sGroupId = p_sGroupId AND nProductId = p_nFromProduct), 0) < p_nAmount THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Insufficient balance in the product';
    END IF;
    UPDATE tblPGProductBalance SET nAmount = nAmount - p_nAmount WHERE sClientId = p_sClientId AND sGroupId = p_sGroupId AND nProductId = p_nFromProduct;
    INSERT INTO tblPGProductBalance VALUES (p_sClientId, p_sGroupId, p_nToProduct, p_nAmount) ON DUPLICATE KEY UPDATE nAmount = nAmount + p_nAmount;
    INSERT INTO tblPGFundMovement (nFromProduct, nToProduct, sClientId, nAmount, sTxnRefNo, sSource, sCreatedBy, sGroupId)
    VALUES (p_nFromProduct, p_nToProduct, p_sClientId, p_nAmount, p_sTxnRefNo, p_sSource, p_sCreatedBy, p_sGroupId);
END //
CREATE PROCEDURE stp_PGUpdateFundWithdrawalStatus(IN p_sClientId VARCHAR(30), IN p_sTxnRefNo VARCHAR(30), IN p_sStatus VARCHAR(1), IN p_nAdminUser INT)
BEGIN
    DECLARE v_cStatus VARCHAR(1);
    DECLARE v_nFrom, v_nTo INT;
    DECLARE v_nAmount DECIMAL(18,2);
    DECLARE v_sGroupId VARCHAR(20);
    SELECT cStatus, nFromProduct, nToProduct, nAmount, sGroupId INTO v_cStatus, v_nFrom, v_nTo, v_nAmount, v_sGroupId
    FROM tblPGFundWithdrawalRequest WHERE sTxnRefNo = p_sTxnRefNo AND sClientId = p_sClientId LIMIT 1;
    IF v_cStatus IS NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'No such withdrawal request';
    ELSEIF v_cStatus <> 'P' THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The request is no longer pending';
    ELSEIF (p_nAdminUser = 0 AND p_sStatus <> 'C') OR (p_nAdminUser <> 0 AND p_sStatus NOT IN ('A', 'R')) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The status may not be set by this user';
    END IF;
    IF p_sStatus = 'A' THEN
        CALL stp_PGMoveFunds(v_nFrom, v_nTo, p_sClientId, v_nAmount, p_sTxnRefNo, 'FW', 'ADMIN', v_sGroupId);
    END IF;
    UPDATE tblPGFundWithdrawalRequest SET cStatus = p_sStatus, dtUpdated = NOW() WHERE sTxnRefNo = p_sTxnRefNo AND sClientId = p_sClientId;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 7: the demat accounts of the OM's clients (the DP gateway finds a client by the DP client id the bank
-- reports), and scrip names of ISINs for an exchange (mapped segment id: 1 NSE cash, 8 BSE cash).
CREATE TABLE tbl_ODINDPGatewayDetails (sClientId VARCHAR(50), sGroupId VARCHAR(20), sDPId VARCHAR(8), sDPClientId VARCHAR(8),
    PRIMARY KEY (sDPId, sDPClientId));
INSERT INTO tbl_ODINDPGatewayDetails VALUES ('CLIENT1', 'GRP1', 'IN300123', '10000001'), ('CLIENT1', 'GRP1', 'IN300456', '20000002'),
    ('CLIENT1', 'GRP1', 'IN300789', '30000003');
DELIMITER //
-- by the DP client id (8 digits, or with the DP id before them), or when it is empty by the client and group
CREATE PROCEDURE stp_GetODINDPGatewayDetails(IN p_sDPClientId VARCHAR(16), IN p_sClientId VARCHAR(50), IN p_sGroupId VARCHAR(20))
BEGIN
    SELECT sClientId, sGroupId, sDPId, sDPClientId FROM tbl_ODINDPGatewayDetails
     WHERE (p_sDPClientId <> '' AND p_sDPClientId IN (sDPClientId, CONCAT(sDPId, sDPClientId)))
        OR (p_sDPClientId = '' AND sClientId = p_sClientId AND sGroupId = p_sGroupId);
END //
-- p_sXml: <ISINs><ISIN><Value>INE...</Value></ISIN>...</ISINs>, p_sPath the ISIN elements' path
CREATE PROCEDURE stp_GetScripNameFromISIN(IN p_nExchange INT, IN p_sPath VARCHAR(100), IN p_sXml TEXT)
BEGIN
    SET @sXml = p_sXml, @sQuery = CONCAT('SELECT ExtractValue(@sXml, ''', REPLACE(p_sPath, '''', ''), '/Value'') INTO @sISINs');
    PREPARE stmt FROM @sQuery;
    EXECUTE stmt;
    DEALLOCATE PREPARE stmt;
    SELECT s.sISIN AS ISIN, MIN(s.sSecurityDesc) AS ScripName FROM tbl_ScripMaster s
      JOIN tbl_ExchangeMaster e ON e.nMarketSegmentId = s.nMarketSegmentId AND e.nMappedSegmentId = p_nExchange
     WHERE s.sISIN <> '' AND FIND_IN_SET(s.sISIN, REPLACE(@sISINs, ' ', ',')) GROUP BY s.sISIN;
END //
DELIMITER ;
