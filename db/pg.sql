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

-- ---------------------------------------------------------------------------------------------------------------
-- issue 13: the users' limits that the REST call POST /API/NetNet/UpdateUserLimit sets (WEBBL.PGDataFetcher.UpdateUserLimit).
CREATE TABLE tbl_UserLimit (sUserId VARCHAR(50), sGroupId VARCHAR(20), nLimit DECIMAL(18,2) NOT NULL, dtUpdated DATETIME,
    PRIMARY KEY (sUserId, sGroupId));
INSERT INTO tbl_UserLimit VALUES ('CLIENT1', 'HO', 10000, NOW());
DELIMITER //
-- sets the user's limit (a user without one gets it) and answers the user's limit row
CREATE PROCEDURE stp_UpdateUserLimit(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20), IN p_Limit DECIMAL(18,2))
BEGIN
    INSERT INTO tbl_UserLimit VALUES (p_UserId, p_GroupId, p_Limit, NOW()) ON DUPLICATE KEY UPDATE nLimit = p_Limit, dtUpdated = NOW();
    SELECT sUserId, sGroupId, nLimit FROM tbl_UserLimit WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
END //
DELIMITER ;
