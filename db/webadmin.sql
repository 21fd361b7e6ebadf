-- netnet_webadmin: the WEBADMIN database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 3: server-instance templates (SITemplate.GetTemplate) and the message master (MsgManager).
CREATE TABLE tbl_SITemplateMaster (sTemplateName VARCHAR(50) PRIMARY KEY, sOCProfileConString VARCHAR(300) NOT NULL);
INSERT INTO tbl_SITemplateMaster VALUES
    ('DEFAULT', 'Server=127.0.0.1;Port=3306;Database=netnet_ocprofile;User ID=netnet;Password=netnet;');
CREATE TABLE tbl_MessageMaster (nMsgId INT PRIMARY KEY, sCulture VARCHAR(10) NOT NULL DEFAULT 'en-GB', sMessage VARCHAR(500) NOT NULL);
INSERT INTO tbl_MessageMaster VALUES (1, 'en-GB', 'Session expired. Please login again.'), (2, 'en-GB', 'Invalid user id or password.');
DELIMITER //
CREATE PROCEDURE stp_GetSITemplateMaster()
BEGIN
    SELECT sTemplateName, sOCProfileConString FROM tbl_SITemplateMaster;
END //
CREATE PROCEDURE stp_GetMessageMasterForSL()
BEGIN
    SELECT nMsgId, sCulture, sMessage FROM tbl_MessageMaster ORDER BY nMsgId;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 14: the masters that CacheManager caches (AdminMaster.CreateMasterCache: stp_GetAdminMaster, redefined here with
-- every master id CacheManager asks for; MFManager.CreateMasterCache: stp_GetMFMaster) and the password a user changes
-- (CommonMethods.UpdatePasswordinWebAdmin), the web-admin logout (CommonMethods.DeleteSessionWebAdmin).
-- Code masters: 3 occupation, 4 tax status, 7 state, 8 city, 15 DP, 22/23/24 VTS country/state/city;
-- sParentCode is the state of a city and the country of a state.
CREATE TABLE tbl_CodeMaster (nMasterId INT, sCode VARCHAR(20), sName VARCHAR(100), sParentCode VARCHAR(20) NOT NULL DEFAULT '',
    PRIMARY KEY (nMasterId, sCode));
INSERT INTO tbl_CodeMaster VALUES
 (3, '01', 'Salaried', ''), (3, '02', 'Business', ''), (4, '01', 'Individual', ''), (4, '02', 'HUF', ''),
 (7, 'MH', 'Maharashtra', 'IN'), (7, 'KA', 'Karnataka', 'IN'), (7, 'OT', 'Others', 'IN'),
 (8, 'MUM', 'Mumbai', 'MH'), (8, 'PUN', 'Pune', 'MH'), (8, 'BLR', 'Bengaluru', 'KA'), (8, 'OTH', 'Other City', 'OT'),
 (15, 'IN300000', 'NSDL Participant', ''), (15, '12000000', 'CDSL Participant', ''),
 (22, 'IN', 'India', ''), (22, 'AE', 'United Arab Emirates', ''),
 (23, 'MH', 'Maharashtra', 'IN'), (23, 'DU', 'Dubai', 'AE'), (23, 'OT', 'Others', 'OT'),
 (24, 'MUM', 'Mumbai', 'MH'), (24, 'DXB', 'Dubai', 'DU'), (24, 'OTH', 'Other City', 'OT');
CREATE TABLE tbl_VendorMaster (nVendorId INT PRIMARY KEY, sVendorName VARCHAR(50), nServerState INT);
INSERT INTO tbl_VendorMaster VALUES (1, 'RSA', 1), (2, 'VASCO', 1), (3, 'TOTP', 0);
-- MF masters: 1 exchange, 2 transaction type, 3 frequency, 4 SIP date
CREATE TABLE tbl_MFMaster (nMasterId INT, sCode VARCHAR(20), sName VARCHAR(100), PRIMARY KEY (nMasterId, sCode));
INSERT INTO tbl_MFMaster VALUES
 (1, 'NSE', 'NSE MF II'), (1, 'BSE', 'BSE StAR MF'), (2, 'P', 'Purchase'), (2, 'R', 'Redemption'), (2, 'SIP', 'SIP'),
 (3, 'M', 'Monthly'), (3, 'Q', 'Quarterly'), (4, '1', '1'), (4, '10', '10'), (4, '20', '20');
-- the console pages of issue 14 need a user in the session (SessionType.STANDARD)
INSERT INTO tbl_FormMaster VALUES ('frmCommonFunctions', 2, 1), ('frmMarketStatus', 2, 1), ('frmChangePassword', 2, 1), ('frmMarketWatch', 2, 1);
ALTER TABLE tbl_UserMaster ADD COLUMN IF NOT EXISTS sPassword VARCHAR(100) NOT NULL DEFAULT '';
DELIMITER //
CREATE OR REPLACE PROCEDURE stp_GetAdminMaster(IN p_MasterId INT)
BEGIN
    IF p_MasterId = 12 THEN
        SELECT nVendorId, sVendorName, nServerState FROM tbl_VendorMaster ORDER BY nVendorId;
    ELSEIF p_MasterId = 14 THEN
        SELECT sUserId, sGroupId, sUserCode, nStatus FROM tbl_UserMaster WHERE nCategory = 4 ORDER BY sUserId;
    ELSEIF p_MasterId = 17 THEN
        SELECT sCulture, sKeyV, sValue FROM tbl_Dictionary ORDER BY sCulture, sKeyV;
    ELSEIF p_MasterId IN (7, 23) THEN
        SELECT sCode AS sStateCode, sName AS sStateName, sParentCode AS sCountryMappingCode FROM tbl_CodeMaster WHERE nMasterId = p_MasterId;
    ELSEIF p_MasterId IN (8, 24) THEN
        SELECT sCode AS sCityCode, sName AS sCityName, sParentCode AS sStateMappingCode FROM tbl_CodeMaster WHERE nMasterId = p_MasterId;
    ELSE
        SELECT sCode, sName FROM tbl_CodeMaster WHERE nMasterId = p_MasterId ORDER BY sCode;
    END IF;
END //
CREATE PROCEDURE stp_GetMFMaster(IN p_MasterId INT)
BEGIN
    IF p_MasterId = -1 THEN
        SELECT sCode, sName FROM tbl_MFMaster WHERE nMasterId = 1 ORDER BY sCode;
        SELECT sCode, sName FROM tbl_MFMaster WHERE nMasterId = 2 ORDER BY sCode;
        SELECT sCode, sName FROM tbl_MFMaster WHERE nMasterId = 3 ORDER BY sCode;
        SELECT sCode, sName FROM tbl_MFMaster WHERE nMasterId = 4 ORDER BY sCode;
    ELSE
        SELECT sCode, sName FROM tbl_MFMaster WHERE nMasterId = p_MasterId ORDER BY sCode;
    END IF;
END //
-- the new password of a user of the group (NetNet Lite change-password)
CREATE PROCEDURE stp_UpdatePasswordFromNetNetLite(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20), IN p_Password VARCHAR(100))
BEGIN
    UPDATE tbl_UserMaster SET sPassword = p_Password WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
END //
-- the user's web-admin session ends (logout): its session id is cleared
CREATE PROCEDURE stp_DeleteSession(IN p_UserId VARCHAR(50), IN p_SessionId VARCHAR(100), IN p_ClientIP VARCHAR(50))
BEGIN
    UPDATE tbl_UserMaster SET sSessionId = '' WHERE sUserId = p_UserId AND (p_SessionId = '' OR sSessionId = p_SessionId);
END //
DELIMITER ;
