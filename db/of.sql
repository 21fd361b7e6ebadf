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
