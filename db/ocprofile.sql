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
