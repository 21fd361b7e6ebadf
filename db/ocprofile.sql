-- netnet_ocprofile: the OC profile database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 4: OC sessions (the OC token of each signed-in user) and their checks.
CREATE TABLE tbl_RetailUserMaster (UserId VARCHAR(50), GroupId VARCHAR(20), SessionId VARCHAR(100) NOT NULL DEFAULT '',
    LastAccessTime DATETIME, PRIMARY KEY (UserId, GroupId));
INSERT INTO tbl_RetailUserMaster VALUES ('CLIENT1', 'HO', 'OCTOKEN-CLIENT1', NOW()), ('CLIENT2', 'BR1', 'OCTOKEN-CLIENT2', NOW()),
    ('CLIENT3', 'HO', '', NULL);

DELIMITER //
CREATE PROCEDURE stp_GetOCSessionId(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20))
BEGIN
    SELECT SessionId FROM tbl_RetailUserMaster WHERE UserId = p_UserId AND (p_GroupId = '' OR GroupId = p_GroupId)
     ORDER BY GroupId LIMIT 1;
END //
-- '1' when the session is the user's current one, '0' when not
CREATE PROCEDURE stp_GetSessionId(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20), IN p_SessionId VARCHAR(100))
BEGIN
    SELECT IF(COUNT(*) > 0, '1', '0') AS SessionId FROM tbl_RetailUserMaster
     WHERE UserId = p_UserId AND (p_GroupId = '' OR GroupId = p_GroupId) AND SessionId = p_SessionId AND p_SessionId <> '';
END //
-- 0 valid (access time updated when p_Update is 1), 1 timed out (p_TimeoutMinutes > 0), 2 not a live session of the user
CREATE PROCEDURE stp_CheckAndUpdateSessionId(IN p_SessionId VARCHAR(100), IN p_UserId VARCHAR(50), IN p_TimeoutMinutes INT, IN p_Update INT)
BEGIN
    DECLARE v_UserId VARCHAR(50) DEFAULT NULL;
    DECLARE v_LastAccess DATETIME DEFAULT NULL;
    SELECT UserId, LastAccessTime INTO v_UserId, v_LastAccess FROM tbl_RetailUserMaster
     WHERE SessionId = p_SessionId AND p_SessionId <> '' AND (p_UserId = '' OR UserId = p_UserId) LIMIT 1;
    IF v_UserId IS NULL THEN
        SELECT 2;
    ELSEIF p_TimeoutMinutes > 0 AND v_LastAccess < NOW() - INTERVAL p_TimeoutMinutes MINUTE THEN
        SELECT 1;
    ELSE
        IF p_Update = 1 THEN
            UPDATE tbl_RetailUserMaster SET LastAccessTime = NOW() WHERE SessionId = p_SessionId;
        END IF;
        SELECT 0;
    END IF;
END //
DELIMITER ;
