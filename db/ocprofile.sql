-- netnet_ocprofile: the OC profile database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issues 4 and 8: the OC sessions that the terminal's token stands for (the token is the user's SessionId; a session is
-- live while it was used in the last 30 minutes) and the checks of a user's session.
CREATE TABLE IF NOT EXISTS tbl_RetailUserMaster (
    UserId VARCHAR(30) NOT NULL PRIMARY KEY,
    GroupId VARCHAR(30) NOT NULL DEFAULT '',
    SessionId VARCHAR(64) NOT NULL DEFAULT '',
    dtSessionTime DATETIME NULL
);
INSERT IGNORE INTO tbl_RetailUserMaster (UserId, GroupId, SessionId, dtSessionTime) VALUES
    ('CLIENT1', 'GRP1', 'TOKEN-LIVE-1', NOW()), ('CLIENT2', 'GRP2', 'TOKEN-OLD-2', NOW() - INTERVAL 1 DAY),
    ('CLIENT3', 'GRP1', '', NULL);
DELIMITER //
-- 0: live (its time is renewed), 1: timed out, 2: unknown token
CREATE OR REPLACE PROCEDURE stp_CheckAndUpdateSessionId(IN p_sSessionId VARCHAR(64), IN p_sIsLogout CHAR(1), IN p_sIsAdmin CHAR(1))
BEGIN
    DECLARE v_dtTime DATETIME;
    DECLARE v_nFound INT DEFAULT 0;
    SELECT COUNT(*), MAX(dtSessionTime) INTO v_nFound, v_dtTime FROM tbl_RetailUserMaster WHERE p_sSessionId <> '' AND SessionId = p_sSessionId;
    IF v_nFound = 0 THEN
        SELECT 2 AS nResult;
    ELSEIF v_dtTime IS NULL OR v_dtTime < NOW() - INTERVAL 30 MINUTE THEN
        SELECT 1 AS nResult;
    ELSE
        UPDATE tbl_RetailUserMaster SET dtSessionTime = NOW() WHERE SessionId = p_sSessionId;
        SELECT 0 AS nResult;
    END IF;
END //
CREATE OR REPLACE PROCEDURE stp_GetOCSessionId(IN p_UserId VARCHAR(30), IN p_GroupId VARCHAR(30))
BEGIN
    SELECT SessionId FROM tbl_RetailUserMaster WHERE UserId = p_UserId AND (p_GroupId = '' OR GroupId = p_GroupId);
END //
-- '1' when the session is the user's current one, '0' when not
CREATE OR REPLACE PROCEDURE stp_GetSessionId(IN p_UserId VARCHAR(30), IN p_GroupId VARCHAR(30), IN p_SessionId VARCHAR(64))
BEGIN
    SELECT IF(COUNT(*) > 0, '1', '0') AS SessionId FROM tbl_RetailUserMaster
     WHERE UserId = p_UserId AND (p_GroupId = '' OR GroupId = p_GroupId) AND SessionId = p_SessionId AND p_SessionId <> '';
END //
CREATE OR REPLACE PROCEDURE stp_GetUserBySessionId(IN p_sSessionId VARCHAR(64))
BEGIN
    SELECT UserId, GroupId FROM tbl_RetailUserMaster WHERE p_sSessionId <> '' AND SessionId = p_sSessionId;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 10: a second live user in another group (books, positions and funds are per user)
INSERT IGNORE INTO tbl_RetailUserMaster (UserId, GroupId, SessionId, dtSessionTime) VALUES ('CLIENT4', 'GRP2', 'TOKEN-LIVE-4', NOW());
