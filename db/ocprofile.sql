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
-- issue 11: the user's index choices (nType 1: the indices bar as the terminal saves it, 2: the 'more and global'
-- index names), broker notices and who accepted them, the links menu, the session's connection time.
CREATE TABLE tbl_UserIndexPreference (sUserId VARCHAR(50), nType INT, sData VARCHAR(2000), PRIMARY KEY (sUserId, nType));
CREATE TABLE tbl_NoticeMaster (nNoticeId INT PRIMARY KEY, sTitle VARCHAR(100), sNotice VARCHAR(1000), dtFrom DATETIME, dtTo DATETIME);
INSERT INTO tbl_NoticeMaster VALUES (1, 'Risk disclosure', 'Trading in derivatives carries a high risk.', '2024-01-01', '2099-12-31'),
    (2, 'Holiday', 'Markets are closed on 25 December.', '2024-12-01', '2099-12-31'), (3, 'Old notice', 'Withdrawn.', '2023-01-01', '2023-12-31');
CREATE TABLE tbl_NoticeStatus (sUserId VARCHAR(50), nNoticeId INT, cAccepted CHAR(1), dtUpdated DATETIME, PRIMARY KEY (sUserId, nNoticeId));
-- a link of no group (empty sGroupId) is for every group
CREATE TABLE tbl_LinksMenu (nLinkId INT PRIMARY KEY, sGroupId VARCHAR(30), sLinkName VARCHAR(50), sURL VARCHAR(300), nSequence INT);
INSERT INTO tbl_LinksMenu VALUES (1, '', 'Research', 'http://127.0.0.1:8080/research', 2), (2, '', 'Back office', 'http://127.0.0.1:8080/bo', 1),
    (3, 'GRP2', 'Group 2 desk', 'http://127.0.0.1:8080/grp2', 3);
DELIMITER //
CREATE PROCEDURE stp_GetUserIndexPreference(IN p_UserId VARCHAR(50), IN p_nType INT)
BEGIN
    SELECT sData FROM tbl_UserIndexPreference WHERE sUserId = p_UserId AND nType = p_nType;
END //
CREATE PROCEDURE stp_SaveUserIndexPreference(IN p_UserId VARCHAR(50), IN p_nType INT, IN p_sData VARCHAR(2000))
BEGIN
    REPLACE INTO tbl_UserIndexPreference VALUES (p_UserId, p_nType, p_sData);
END //
-- the notices in force, with whether the user accepted them ('Y') or not ('N')
CREATE PROCEDURE stp_GetNoticeStatus(IN p_UserId VARCHAR(50))
BEGIN
    SELECT n.nNoticeId, n.sTitle, n.sNotice, IFNULL(s.cAccepted, 'N') AS cAccepted, s.dtUpdated
      FROM tbl_NoticeMaster n LEFT JOIN tbl_NoticeStatus s ON s.nNoticeId = n.nNoticeId AND s.sUserId = p_UserId
     WHERE NOW() BETWEEN n.dtFrom AND n.dtTo ORDER BY n.nNoticeId;
END //
-- records the user's answer to a notice in force; answers 1, or 0 when there is no such notice
CREATE PROCEDURE stp_SaveNoticeStatus(IN p_UserId VARCHAR(50), IN p_nNoticeId INT, IN p_cAccepted CHAR(1))
BEGIN
    IF EXISTS (SELECT 1 FROM tbl_NoticeMaster WHERE nNoticeId = p_nNoticeId AND NOW() BETWEEN dtFrom AND dtTo) AND p_cAccepted IN ('Y', 'N') THEN
        REPLACE INTO tbl_NoticeStatus VALUES (p_UserId, p_nNoticeId, p_cAccepted, NOW());
        SELECT 1 AS nSaved;
    ELSE
        SELECT 0 AS nSaved;
    END IF;
END //
CREATE PROCEDURE stp_GetLinksMenu(IN p_GroupId VARCHAR(30))
BEGIN
    SELECT nLinkId, sLinkName, sURL FROM tbl_LinksMenu WHERE sGroupId = '' OR sGroupId = p_GroupId ORDER BY nSequence;
END //
CREATE PROCEDURE stp_GetSessionInfo(IN p_sSessionId VARCHAR(64))
BEGIN
    SELECT UserId, GroupId, dtSessionTime FROM tbl_RetailUserMaster WHERE p_sSessionId <> '' AND SessionId = p_sSessionId;
END //
DELIMITER ;
