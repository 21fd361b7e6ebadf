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
-- '1' when the session is the user's current one, '0' when not; given the user id alone (NewsWebService), the user's session id
CREATE OR REPLACE PROCEDURE stp_GetSessionId(IN p_UserId VARCHAR(30), IN p_GroupId VARCHAR(30), IN p_SessionId VARCHAR(64))
BEGIN
    IF p_SessionId IS NULL THEN
        SELECT SessionId FROM tbl_RetailUserMaster WHERE UserId = p_UserId;
    ELSE
    SELECT IF(COUNT(*) > 0, '1', '0') AS SessionId FROM tbl_RetailUserMaster
     WHERE UserId = p_UserId AND (p_GroupId = '' OR GroupId = p_GroupId) AND SessionId = p_SessionId AND p_SessionId <> '';
    END IF;
END //
CREATE OR REPLACE PROCEDURE stp_GetUserBySessionId(IN p_sSessionId VARCHAR(64))
BEGIN
    SELECT UserId, GroupId FROM tbl_RetailUserMaster WHERE p_sSessionId <> '' AND SessionId = p_sSessionId;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 9: the terminal user's market-watch profiles (ordered by nSequence, scrips by nRowNo), column templates of the
-- grids (page numbers of LORVETRO.iNetNet.Constants C_V_COLUMN_PROFILE_*; sUserId '' is a broker template every user
-- sees and none may change) and preferences (a tag=value request kept per kind: MW, ORDER, PIVOT, OPTCHAIN).
CREATE TABLE tbl_MWProfile (nProfileId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(30) NOT NULL, sProfileName VARCHAR(50) NOT NULL,
    nSequence INT NOT NULL DEFAULT 0, bDefault TINYINT NOT NULL DEFAULT 0, UNIQUE (sUserId, sProfileName));
CREATE TABLE tbl_MWProfileScrip (nProfileId INT NOT NULL, nRowNo INT NOT NULL, nMarketSegmentId INT NOT NULL, nToken INT NOT NULL,
    PRIMARY KEY (nProfileId, nRowNo));
INSERT INTO tbl_MWProfile (sUserId, sProfileName, nSequence, bDefault) VALUES ('CLIENT1', 'MYWATCH', 1, 1), ('CLIENT2', 'MYWATCH', 1, 1);
INSERT INTO tbl_MWProfileScrip VALUES (1, 1, 1, 2885), (1, 2, 3, 500325), (2, 1, 1, 1594);
CREATE TABLE tbl_ColumnTemplate (nTemplateId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(30) NOT NULL, nPageNo INT NOT NULL,
    sTemplateName VARCHAR(50) NOT NULL, sColumns VARCHAR(1000) NOT NULL, UNIQUE (sUserId, nPageNo, sTemplateName));
INSERT INTO tbl_ColumnTemplate (sUserId, nPageNo, sTemplateName, sColumns) VALUES
    ('', 3, 'Standard', '31,32,2,3,6,5,8,54'), ('', 1, 'Standard', '31,11,12,14,20,18');
CREATE TABLE tbl_UserSLPreferences (sUserId VARCHAR(30) NOT NULL, sPrefType VARCHAR(10) NOT NULL, sPreferences TEXT NOT NULL,
    PRIMARY KEY (sUserId, sPrefType));
DELIMITER //
CREATE PROCEDURE stp_GetProfileList(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT p.nProfileId, p.sProfileName, p.nSequence, p.bDefault, (SELECT COUNT(*) FROM tbl_MWProfileScrip s WHERE s.nProfileId = p.nProfileId) AS nScrips
      FROM tbl_MWProfile p WHERE p.sUserId = p_sUserId ORDER BY p.nSequence, p.nProfileId;
END //
CREATE PROCEDURE stp_GetProfileScrips(IN p_sUserId VARCHAR(30), IN p_nProfileId INT)
BEGIN
    SELECT s.nRowNo, s.nMarketSegmentId, s.nToken FROM tbl_MWProfileScrip s JOIN tbl_MWProfile p ON p.nProfileId = s.nProfileId
     WHERE p.sUserId = p_sUserId AND p.nProfileId = p_nProfileId ORDER BY s.nRowNo;
END //
-- a new profile (p_nProfileId 0, placed last) or the user's own one renamed; its scrips are cleared for stp_AddMWProfileScrip.
-- Answers the profile id, -1 when the user has another profile of the name, 0 when the profile is not the user's.
CREATE PROCEDURE stp_SaveMWProfile(IN p_sUserId VARCHAR(30), IN p_nProfileId INT, IN p_sProfileName VARCHAR(50), IN p_bDefault TINYINT)
BEGIN
    DECLARE v_nId INT DEFAULT p_nProfileId;
    IF EXISTS (SELECT 1 FROM tbl_MWProfile WHERE sUserId = p_sUserId AND sProfileName = p_sProfileName AND nProfileId <> p_nProfileId) THEN
        SET v_nId = -1;
    ELSEIF p_nProfileId = 0 THEN
        INSERT INTO tbl_MWProfile (sUserId, sProfileName, nSequence)
            SELECT p_sUserId, p_sProfileName, IFNULL(MAX(nSequence), 0) + 1 FROM tbl_MWProfile WHERE sUserId = p_sUserId;
        SET v_nId = LAST_INSERT_ID();
    ELSEIF NOT EXISTS (SELECT 1 FROM tbl_MWProfile WHERE sUserId = p_sUserId AND nProfileId = p_nProfileId) THEN
        SET v_nId = 0;
    ELSE
        UPDATE tbl_MWProfile SET sProfileName = p_sProfileName WHERE nProfileId = v_nId;
    END IF;
    IF v_nId > 0 THEN
        DELETE FROM tbl_MWProfileScrip WHERE nProfileId = v_nId;
        IF p_bDefault = 1 THEN UPDATE tbl_MWProfile SET bDefault = (nProfileId = v_nId) WHERE sUserId = p_sUserId; END IF;
    END IF;
    SELECT v_nId AS nProfileId;
END //
CREATE PROCEDURE stp_AddMWProfileScrip(IN p_nProfileId INT, IN p_nRowNo INT, IN p_nSeg INT, IN p_nToken INT)
BEGIN
    INSERT INTO tbl_MWProfileScrip VALUES (p_nProfileId, p_nRowNo, p_nSeg, p_nToken);
END //
-- the rows changed: 0 when the profile is not the user's or the user has another of the name
CREATE PROCEDURE stp_RenameMWProfile(IN p_sUserId VARCHAR(30), IN p_nProfileId INT, IN p_sProfileName VARCHAR(50))
BEGIN
    UPDATE tbl_MWProfile SET sProfileName = p_sProfileName WHERE sUserId = p_sUserId AND nProfileId = p_nProfileId
       AND NOT EXISTS (SELECT 1 FROM (SELECT nProfileId FROM tbl_MWProfile WHERE sUserId = p_sUserId AND sProfileName = p_sProfileName) d);
    SELECT ROW_COUNT() AS nRows;
END //
CREATE PROCEDURE stp_RemoveMWProfile(IN p_sUserId VARCHAR(30), IN p_nProfileId INT)
BEGIN
    DELETE s FROM tbl_MWProfileScrip s JOIN tbl_MWProfile p ON p.nProfileId = s.nProfileId WHERE p.sUserId = p_sUserId AND p.nProfileId = p_nProfileId;
    DELETE FROM tbl_MWProfile WHERE sUserId = p_sUserId AND nProfileId = p_nProfileId;
    SELECT ROW_COUNT() AS nRows;
END //
CREATE PROCEDURE stp_SaveProfileSequence(IN p_sUserId VARCHAR(30), IN p_nProfileId INT, IN p_nSequence INT)
BEGIN
    UPDATE tbl_MWProfile SET nSequence = p_nSequence WHERE sUserId = p_sUserId AND nProfileId = p_nProfileId;
    SELECT ROW_COUNT() AS nRows;
END //
CREATE PROCEDURE stp_GetTemplateList(IN p_sUserId VARCHAR(30), IN p_nPageNo INT)
BEGIN
    SELECT nTemplateId, sTemplateName, sUserId = '' AS bBroker FROM tbl_ColumnTemplate
     WHERE sUserId IN ('', p_sUserId) AND nPageNo = p_nPageNo ORDER BY sUserId, sTemplateName;
END //
CREATE PROCEDURE stp_GetColumnTemplateDetails(IN p_sUserId VARCHAR(30), IN p_nTemplateId INT)
BEGIN
    SELECT nTemplateId, nPageNo, sTemplateName, sColumns FROM tbl_ColumnTemplate WHERE sUserId IN ('', p_sUserId) AND nTemplateId = p_nTemplateId;
END //
-- the user's template of the page and name is created or its columns replaced; answers its id
CREATE PROCEDURE stp_SaveColumnTemplateDetails(IN p_sUserId VARCHAR(30), IN p_nPageNo INT, IN p_sTemplateName VARCHAR(50), IN p_sColumns VARCHAR(1000))
BEGIN
    INSERT INTO tbl_ColumnTemplate (sUserId, nPageNo, sTemplateName, sColumns) VALUES (p_sUserId, p_nPageNo, p_sTemplateName, p_sColumns)
        ON DUPLICATE KEY UPDATE sColumns = p_sColumns;
    SELECT nTemplateId FROM tbl_ColumnTemplate WHERE sUserId = p_sUserId AND nPageNo = p_nPageNo AND sTemplateName = p_sTemplateName;
END //
CREATE PROCEDURE stp_DeleteColumnTemplateDetails(IN p_sUserId VARCHAR(30), IN p_nTemplateId INT)
BEGIN
    DELETE FROM tbl_ColumnTemplate WHERE sUserId = p_sUserId AND nTemplateId = p_nTemplateId;
    SELECT ROW_COUNT() AS nRows;
END //
CREATE PROCEDURE stp_SaveUserSLPreferences(IN p_sUserId VARCHAR(30), IN p_sPrefType VARCHAR(10), IN p_sPreferences TEXT)
BEGIN
    REPLACE INTO tbl_UserSLPreferences VALUES (p_sUserId, p_sPrefType, p_sPreferences);
END //
CREATE PROCEDURE stp_RestoreUserSLPreferences(IN p_sUserId VARCHAR(30), IN p_sPrefType VARCHAR(10))
BEGIN
    SELECT sPreferences FROM tbl_UserSLPreferences WHERE sUserId = p_sUserId AND sPrefType = p_sPrefType;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 14: the OC session of the console's seed user CLIENT14 (logout clears it) and its market-watch profile (issue 9's).
INSERT IGNORE INTO tbl_RetailUserMaster (UserId, GroupId, SessionId, dtSessionTime) VALUES ('CLIENT14', 'GRP1', 'TOKEN-LIVE-14', NOW());
INSERT INTO tbl_MWProfile (sUserId, sProfileName, nSequence, bDefault) VALUES ('CLIENT14', 'MYWATCH', 1, 1);
INSERT INTO tbl_MWProfileScrip SELECT nProfileId, 1, 1, 2885 FROM tbl_MWProfile WHERE sUserId = 'CLIENT14';
INSERT INTO tbl_MWProfileScrip SELECT nProfileId, 2, 3, 500325 FROM tbl_MWProfile WHERE sUserId = 'CLIENT14';

-- ---------------------------------------------------------------------------------------------------------------
-- issue 10: a second live user in another group (books, positions and funds are per user)
INSERT IGNORE INTO tbl_RetailUserMaster (UserId, GroupId, SessionId, dtSessionTime) VALUES ('CLIENT4', 'GRP2', 'TOKEN-LIVE-4', NOW());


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

-- ---------------------------------------------------------------------------------------------------------------
-- issue 12: the terminal user's sign-in (NetNetWCF login, password and account operations): the password (SHA-256 of
-- user id ':' password), the failed logins in a row (the caller gives the limit at which the user is locked), the secret
-- question and answer of the password settings (answer kept as SHA-256 of user id ':' the answer in small letters), the
-- last login; the client's inbox and its subject categories. Status codes are those of src/Constants.cs (10000 ...).
CREATE TABLE tbl_UserLogin (UserId VARCHAR(30) PRIMARY KEY, sPassword CHAR(64) NOT NULL, nFailedLogins INT NOT NULL DEFAULT 0,
    cLocked CHAR(1) NOT NULL DEFAULT 'N', nQuestionId INT NOT NULL DEFAULT 0, sAnswer CHAR(64) NOT NULL DEFAULT '', dtLastLogin DATETIME NULL);
INSERT INTO tbl_RetailUserMaster (UserId, GroupId, SessionId, dtSessionTime) VALUES ('CLIENT5', 'GRP1', '', NULL), ('CLIENT6', 'GRP1', '', NULL),
    ('CLIENT7', 'GRP2', '', NULL);
INSERT INTO tbl_UserLogin (UserId, sPassword, cLocked, nQuestionId, sAnswer)
    SELECT UserId, SHA2(CONCAT(UserId, ':Secret12'), 256), IF(UserId = 'CLIENT6', 'Y', 'N'), IF(UserId = 'CLIENT7', 1, 0),
           IF(UserId = 'CLIENT7', SHA2(CONCAT(UserId, ':mumbai'), 256), '') FROM tbl_RetailUserMaster;
CREATE TABLE tbl_MailCategory (nCategoryId INT PRIMARY KEY, sCategory VARCHAR(50));
INSERT INTO tbl_MailCategory VALUES (1, 'Funds'), (2, 'Orders and trades'), (3, 'Account');
CREATE TABLE tbl_ClientMail (nMailId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(30), nCategoryId INT, cFromClient CHAR(1),
    sSubject VARCHAR(100), sMessage VARCHAR(2000), dtTime DATETIME);
INSERT INTO tbl_ClientMail (sUserId, nCategoryId, cFromClient, sSubject, sMessage, dtTime) VALUES
    ('CLIENT5', 1, 'N', 'Funds received', 'Your deposit of 5000 is credited.', '2024-12-02 10:00');
DELIMITER //
-- p_sSessionId '' only checks the password; else a right one opens that session. Answers nStatus: 10000 right, 10001 no
-- such user, 10002 wrong, 10003 locked, 10005 wrong and now locked; and the login before this one.
CREATE PROCEDURE stp_LoginUser(IN p_UserId VARCHAR(30), IN p_sPassword VARCHAR(100), IN p_sSessionId VARCHAR(64), IN p_nMaxFailed INT)
BEGIN
    DECLARE v_nFound INT; DECLARE v_cLocked CHAR(1); DECLARE v_nRight INT; DECLARE v_nFailed INT; DECLARE v_dtLast DATETIME;
    SELECT COUNT(*), MAX(cLocked), MAX(sPassword = SHA2(CONCAT(UserId, ':', p_sPassword), 256)), MAX(nFailedLogins) + 1, MAX(dtLastLogin)
      INTO v_nFound, v_cLocked, v_nRight, v_nFailed, v_dtLast FROM tbl_UserLogin WHERE UserId = p_UserId;
    IF v_nFound = 0 THEN
        SELECT 10001 AS nStatus, NULL AS dtLastLogin;
    ELSEIF v_cLocked = 'Y' THEN
        SELECT 10003 AS nStatus, NULL AS dtLastLogin;
    ELSEIF v_nRight = 0 THEN
        UPDATE tbl_UserLogin SET nFailedLogins = v_nFailed, cLocked = IF(v_nFailed >= p_nMaxFailed, 'Y', 'N') WHERE UserId = p_UserId;
        SELECT IF(v_nFailed >= p_nMaxFailed, 10005, 10002) AS nStatus, NULL AS dtLastLogin;
    ELSE
        UPDATE tbl_UserLogin SET nFailedLogins = 0, dtLastLogin = IF(p_sSessionId = '', dtLastLogin, NOW()) WHERE UserId = p_UserId;
        UPDATE tbl_RetailUserMaster SET SessionId = p_sSessionId, dtSessionTime = NOW() WHERE UserId = p_UserId AND p_sSessionId <> '';
        SELECT 10000 AS nStatus, v_dtLast AS dtLastLogin;
    END IF;
END //
CREATE PROCEDURE stp_LogoutSession(IN p_sSessionId VARCHAR(64))
BEGIN
    UPDATE tbl_RetailUserMaster SET SessionId = '', dtSessionTime = NULL WHERE SessionId = p_sSessionId AND p_sSessionId <> '';
END //
-- a new password (NULL: the password stays) clears the failed logins and unlocks the user; 10013 when it is the one in use
CREATE PROCEDURE stp_SetPassword(IN p_UserId VARCHAR(30), IN p_sPassword VARCHAR(100))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM tbl_UserLogin WHERE UserId = p_UserId) THEN
        SELECT 10001 AS nStatus;
    ELSEIF EXISTS (SELECT 1 FROM tbl_UserLogin WHERE UserId = p_UserId AND sPassword = SHA2(CONCAT(UserId, ':', p_sPassword), 256)) THEN
        SELECT 10013 AS nStatus;
    ELSE
        UPDATE tbl_UserLogin SET sPassword = IFNULL(SHA2(CONCAT(UserId, ':', p_sPassword), 256), sPassword), nFailedLogins = 0, cLocked = 'N'
         WHERE UserId = p_UserId;
        SELECT 10006 AS nStatus;
    END IF;
END //
CREATE PROCEDURE stp_SavePasswordSettings(IN p_UserId VARCHAR(30), IN p_nQuestionId INT, IN p_sAnswer VARCHAR(100))
BEGIN
    UPDATE tbl_UserLogin SET nQuestionId = p_nQuestionId, sAnswer = SHA2(CONCAT(UserId, ':', LOWER(TRIM(p_sAnswer))), 256) WHERE UserId = p_UserId;
END //
CREATE PROCEDURE stp_GetPasswordSettings(IN p_UserId VARCHAR(30))
BEGIN
    SELECT nQuestionId, nFailedLogins, cLocked, dtLastLogin FROM tbl_UserLogin WHERE UserId = p_UserId AND nQuestionId > 0 AND sAnswer <> '';
END //
CREATE PROCEDURE stp_CheckSecretAnswer(IN p_UserId VARCHAR(30), IN p_nQuestionId INT, IN p_sAnswer VARCHAR(100))
BEGIN
    SELECT COUNT(*) AS nRight FROM tbl_UserLogin WHERE UserId = p_UserId AND nQuestionId = p_nQuestionId AND p_nQuestionId > 0
       AND sAnswer = SHA2(CONCAT(UserId, ':', LOWER(TRIM(p_sAnswer))), 256);
END //
CREATE PROCEDURE stp_GetUserSLPreferences(IN p_sUserId VARCHAR(30))
BEGIN
    SELECT sPrefType, sPreferences FROM tbl_UserSLPreferences WHERE sUserId = p_sUserId ORDER BY sPrefType;
END //
CREATE PROCEDURE stp_GetMailCategories()
BEGIN
    SELECT nCategoryId, sCategory FROM tbl_MailCategory ORDER BY nCategoryId;
END //
CREATE PROCEDURE stp_GetClientInbox(IN p_UserId VARCHAR(30))
BEGIN
    SELECT m.nMailId, c.sCategory, m.cFromClient, m.sSubject, m.sMessage, m.dtTime FROM tbl_ClientMail m
      JOIN tbl_MailCategory c ON c.nCategoryId = m.nCategoryId WHERE m.sUserId = p_UserId ORDER BY m.dtTime DESC, m.nMailId DESC;
END //
-- the client's mail to the broker: its id, 0 when the category is not known
CREATE PROCEDURE stp_InsertClientMail(IN p_UserId VARCHAR(30), IN p_nCategoryId INT, IN p_sSubject VARCHAR(100), IN p_sMessage VARCHAR(2000))
BEGIN
    IF EXISTS (SELECT 1 FROM tbl_MailCategory WHERE nCategoryId = p_nCategoryId) THEN
        INSERT INTO tbl_ClientMail (sUserId, nCategoryId, cFromClient, sSubject, sMessage, dtTime) VALUES (p_UserId, p_nCategoryId, 'Y', p_sSubject, p_sMessage, NOW());
        SELECT LAST_INSERT_ID() AS nMailId;
    ELSE
        SELECT 0 AS nMailId;
    END IF;
END //
DELIMITER ;
