-- netnet_pg: the PG database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 3: DataFetcher tests (tests/DataFetcherTests.cs) call these in the T-SQL forms the code sends.
DELIMITER //
CREATE PROCEDURE stp_TestDataFetcher(IN sName VARCHAR(50), IN nCount INT)
BEGIN
    WITH RECURSIVE tblRows(nRow) AS (SELECT 1 UNION ALL SELECT nRow + 1 FROM tblRows WHERE nRow < nCount)
    SELECT sName AS sName, nRow FROM tblRows;
END //
CREATE PROCEDURE stp_TestDataFetcherOut(IN sName VARCHAR(50), OUT nLength INT)
BEGIN
    SET nLength = CHAR_LENGTH(sName);
END //
DELIMITER ;
