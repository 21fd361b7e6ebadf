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
