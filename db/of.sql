-- netnet_of: the OF database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 14: market status of each segment (CommonMethods.GetMarketStatus: nMarketType 1 normal market, 2 after-market
-- orders; nMarketStatus 1 open, 2 closed) and the index ticker (CommonMethods.GetIndexInfo).
CREATE TABLE tbl_MarketStatus (nMarketSegmentId INT, nMarketType INT, nMarketStatus INT, PRIMARY KEY (nMarketSegmentId, nMarketType));
INSERT INTO tbl_MarketStatus VALUES (1, 1, 1), (1, 2, 2), (2, 1, 1), (8, 1, 2), (8, 2, 1), (64, 1, 2), (1024, 2, 2), (7003, 1, 1);
-- index values in paise, as the exchanges broadcast them
CREATE TABLE tbl_IndexData (sIndexName VARCHAR(50) PRIMARY KEY, nMarketSegmentId INT, nIndexValue BIGINT, nPrevClose BIGINT, dtUpdated DATETIME);
INSERT INTO tbl_IndexData VALUES ('NIFTY 50', 1, 2245035, 2230010, NOW()), ('SENSEX', 8, 7389060, 7401025, NOW()),
    ('NIFTY BANK', 1, 4812000, 4812000, NOW());
DELIMITER //
CREATE PROCEDURE stp_GetMarketStatus()
BEGIN
    SELECT nMarketSegmentId, nMarketStatus, nMarketType FROM tbl_MarketStatus ORDER BY nMarketSegmentId, nMarketType;
END //
CREATE PROCEDURE stp_GetIndexData()
BEGIN
    SELECT sIndexName, nMarketSegmentId, nIndexValue, nIndexValue - nPrevClose AS nChange,
           ROUND((nIndexValue - nPrevClose) * 100 / nPrevClose, 2) AS nPercentChange, dtUpdated
      FROM tbl_IndexData ORDER BY nMarketSegmentId, sIndexName;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 11: the indices of the terminal (exchange indices and, cGlobal 'Y', global ones) with today's values in rupees.
CREATE TABLE tbl_IndexInfo (sIndexName VARCHAR(50) PRIMARY KEY, nMarketSegmentId INT, cGlobal CHAR(1), nOpen DECIMAL(18,2),
    nHigh DECIMAL(18,2), nLow DECIMAL(18,2), nValue DECIMAL(18,2), nPrevClose DECIMAL(18,2), dtUpdated DATETIME);
INSERT INTO tbl_IndexInfo VALUES ('NIFTY 50', 1, 'N', 24140, 24310, 24100, 24276, 24131.1, '2024-12-02 15:30'),
    ('NIFTY BANK', 1, 'N', 52050, 52200, 51800, 52109, 52055.6, '2024-12-02 15:30'),
    ('SENSEX', 3, 'N', 79820, 80300, 79700, 80248, 79802.8, '2024-12-02 15:30'),
    ('DOW JONES', 0, 'Y', 44900, 45000, 44800, 44782, 44910.7, '2024-12-02 22:00'),
    ('NIKKEI 225', 0, 'Y', 38200, 38600, 38100, 38513, 38208.0, '2024-12-02 12:00'),
    ('FTSE 100', 0, 'Y', 8280, 8320, 8260, 8312, 8287.3, '2024-12-02 16:30');
DELIMITER //
CREATE PROCEDURE stp_GetIndexList()
BEGIN
    SELECT sIndexName, nMarketSegmentId, cGlobal FROM tbl_IndexInfo ORDER BY cGlobal, nMarketSegmentId, sIndexName;
END //
-- values of the named indices (p_sIndexNames 'name,name'), or when none are named of those of the segment (0: any)
-- and kind (p_cGlobal 'Y'/'N', '' either)
CREATE PROCEDURE stp_GetIndexInfo(IN p_nMarketSegmentId INT, IN p_sIndexNames VARCHAR(2000), IN p_cGlobal CHAR(1))
BEGIN
    SELECT sIndexName, nMarketSegmentId, cGlobal, nOpen, nHigh, nLow, nValue, nPrevClose, nValue - nPrevClose AS nChange,
           ROUND((nValue - nPrevClose) * 100 / nPrevClose, 2) AS nPercentChange, dtUpdated
      FROM tbl_IndexInfo
     WHERE IF(p_sIndexNames <> '', FIND_IN_SET(sIndexName, p_sIndexNames),
              (p_nMarketSegmentId = 0 OR nMarketSegmentId = p_nMarketSegmentId) AND (p_cGlobal = '' OR cGlobal = p_cGlobal))
     ORDER BY cGlobal, nMarketSegmentId, sIndexName;
END //
DELIMITER ;
