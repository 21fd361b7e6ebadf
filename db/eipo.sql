-- netnet_eipo: the EIPO database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 4: IPO sessions (ClsNetNetUtility.IsValidIPOSession; CommonMethods.DeleteSessionIPO clears them).
CREATE TABLE tbl_SessionMaster (sUserId VARCHAR(50) PRIMARY KEY, sSessionId VARCHAR(100) NOT NULL DEFAULT '', dtLoginTime DATETIME);
DELIMITER //
CREATE PROCEDURE stp_CheckIPOSession(IN p_UserId VARCHAR(50), IN p_SessionId VARCHAR(100))
BEGIN
    SELECT IF(COUNT(*) > 0, 1, 0) FROM tbl_SessionMaster WHERE sUserId = p_UserId AND sSessionId = p_SessionId AND p_SessionId <> '';
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 14: the IPO session of the console's seed user CLIENT14 (logout deletes it).
INSERT INTO tbl_SessionMaster VALUES ('CLIENT14', 'IPO-SESSION-14', NOW());
