-- netnet_webadmin: the WEBADMIN database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 4: users, their groups and managers (UserInfo: connection strings, queues, OC servers), WEBADMIN sessions,
-- the form session types of the base pages. sLoginAllowed: the market segments a user may trade, comma-separated
-- (CommonMethods.IsLoginAllowed; 1 NSE cash, 2 NSE F&O, 3 BSE cash, ...). News: sNewsVendorId the vendor ids,
-- sNewsVendorCategories each vendor's categories as vendor:cat,cat;vendor:cat.
CREATE TABLE tbl_ManagerMaster (
    nManagerId INT PRIMARY KEY, sManagerVersion VARCHAR(20), sOMIP VARCHAR(50), sPGOMIP VARCHAR(50),
    sOMConString VARCHAR(300), sOCProfileConString VARCHAR(300), sOFConString VARCHAR(300), sEIPOConString VARCHAR(300),
    sOCMsmqPath VARCHAR(200), sPGMsmqPath VARCHAR(200), sMultiOC CHAR(1), nTemplateId INT,
    sOCInteractiveIP VARCHAR(50), nOCInteractivePort INT, sOCBroadcastIP VARCHAR(50), nOCBroadcastPort INT,
    sOCPolicyIP VARCHAR(50), nOCPolicyPort INT, sOCBcastPolicyIP VARCHAR(50), nOCBcastPolicyPort INT);
CREATE TABLE tbl_GroupMaster (sGroupId VARCHAR(20) PRIMARY KEY, sGroupCode VARCHAR(20), nManagerId INT);
CREATE TABLE tbl_UserMaster (
    sUserId VARCHAR(50), sGroupId VARCHAR(20), sUserCode VARCHAR(50), nCategory INT, sProduct VARCHAR(30),
    nStatus INT, cOdinUser CHAR(1), cStreamingAllowed CHAR(1), nLoginMode INT, sLoginAllowed VARCHAR(200),
    nOnlineMsgMode INT, sNewsVendorId VARCHAR(20), sNewsCategories VARCHAR(200), sNewsVendorCategories VARCHAR(200),
    s2FAVendorId VARCHAR(20), cSSOEnabled CHAR(1), sSSOAppId VARCHAR(50), cLoginThroughOdin CHAR(1),
    sSessionId VARCHAR(100) NOT NULL DEFAULT '', PRIMARY KEY (sUserId, sGroupId), KEY (sSessionId));
CREATE TABLE tbl_FormMaster (sFormId VARCHAR(100) PRIMARY KEY, nSessionType INT, nViewStateType INT);
CREATE TABLE tbl_Dictionary (sCulture VARCHAR(10), sKeyV VARCHAR(100), sValue VARCHAR(500), PRIMARY KEY (sCulture, sKeyV));
INSERT INTO tbl_Dictionary VALUES ('en-GB', 'lblUserId', 'User Id'), ('en-GB', 'lblGroupId', 'Group Id'),
    ('hi-IN', 'lblUserId', 'उपयोगकर्ता आईडी'), ('hi-IN', 'lblGroupId', 'समूह आईडी');

INSERT INTO tbl_ManagerMaster VALUES
 (1, '10.0.0.2', '127.0.0.1', '127.0.0.1',
  'Server=127.0.0.1;Port=3306;Database=netnet_odin;User ID=netnet;Password=netnet;',
  'Server=127.0.0.1;Port=3306;Database=netnet_ocprofile;User ID=netnet;Password=netnet;',
  'Server=127.0.0.1;Port=3306;Database=netnet_of;User ID=netnet;Password=netnet;',
  'Server=127.0.0.1;Port=3306;Database=netnet_eipo;User ID=netnet;Password=netnet;',
  '.\\private$\\ocmessages', '.\\private$\\pgdeposit', 'N', 1,
  '127.0.0.1', 9001, '127.0.0.1', 9002, '127.0.0.1', 9003, '127.0.0.1', 9004),
 (2, '9.1.0.5', '127.0.0.1', '127.0.0.1',
  'Server=127.0.0.1;Port=3306;Database=netnet_odin;User ID=netnet;Password=netnet;',
  'Server=127.0.0.1;Port=3306;Database=netnet_ocprofile;User ID=netnet;Password=netnet;',
  'Server=127.0.0.1;Port=3306;Database=netnet_of;User ID=netnet;Password=netnet;',
  'Server=127.0.0.1;Port=3306;Database=netnet_eipo;User ID=netnet;Password=netnet;',
  '.\\private$\\ocmessages', '.\\private$\\pgdeposit', 'Y', 2,
  '127.0.0.1', 9011, '127.0.0.1', 9012, '127.0.0.1', 9013, '127.0.0.1', 9014);
INSERT INTO tbl_GroupMaster VALUES ('GRP1', 'G1', 1), ('GRP2', 'G2', 2);
INSERT INTO tbl_UserMaster VALUES
 ('CLIENT1', 'GRP1', 'C001', 4, 'NETNET', 1, 'Y', 'Y', 2, '1,2,3', 1, '737,738', '361,364,360', '737:361,364;738:360', '', 'N', '', 'Y', 'WA-SESSION-CLIENT1'),
 ('CLIENT2', 'GRP2', 'C002', 4, 'DIET', 1, 'Y', 'N', 1, '1,3', 0, '', '', '', 'TOTP', 'Y', 'ODINAPP', 'Y', 'WA-SESSION-CLIENT2'),
 ('CLIENT3', 'GRP1', 'C003', 4, 'NETNET', 0, 'Y', 'Y', 2, '1', 0, '', '', '', '', 'N', '', 'Y', ''),
 ('MANAGER1', 'GRP1', 'M001', 8, 'ADMIN', 1, 'N', 'N', 2, '', 0, '', '', '', '', 'N', '', 'N', 'WA-SESSION-MANAGER1'),
 ('GADMIN1', 'GRP2', 'G001', 16, 'ADMIN', 1, 'N', 'N', 2, '', 0, '', '', '', '', 'N', '', 'N', '');
INSERT INTO tbl_FormMaster VALUES ('frmLogin', 1, 1), ('frmSessionExpire', 1, 0), ('frmApplicationError', 1, 0);

DELIMITER //
CREATE PROCEDURE stp_GetUserDetails(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20))
BEGIN
    SELECT u.*, g.sGroupCode, m.* FROM tbl_UserMaster u
      JOIN tbl_GroupMaster g ON g.sGroupId = u.sGroupId JOIN tbl_ManagerMaster m ON m.nManagerId = g.nManagerId
     WHERE u.sUserId = p_UserId AND (p_GroupId = '' OR u.sGroupId = p_GroupId) ORDER BY u.sGroupId LIMIT 1;
END //
CREATE PROCEDURE stp_GetUserDetailsDiet(IN p_SessionId VARCHAR(100))
BEGIN
    SELECT sUserId, sGroupId AS sGroupID FROM tbl_UserMaster WHERE sSessionId = p_SessionId AND p_SessionId <> '';
END //
CREATE PROCEDURE stp_WAGetSessionId(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20), IN p_ProductCode INT)
BEGIN
    SELECT sSessionId AS SessionId FROM tbl_UserMaster
     WHERE sUserId = p_UserId AND (p_GroupId = '' OR sGroupId = p_GroupId) ORDER BY sGroupId LIMIT 1;
END //
CREATE PROCEDURE stp_CheckWebAdminSession(IN p_UserId VARCHAR(50), IN p_SessionId VARCHAR(100))
BEGIN
    SELECT IF(COUNT(*) > 0, 1, 0) FROM tbl_UserMaster WHERE sUserId = p_UserId AND sSessionId = p_SessionId AND p_SessionId <> '';
END //
CREATE PROCEDURE stp_GetFormMaster()
BEGIN
    SELECT sFormId, nSessionType, nViewStateType FROM tbl_FormMaster;
END //
CREATE PROCEDURE stp_Get2FAVendorId(IN p_ClientCode VARCHAR(50))
BEGIN
    SELECT s2FAVendorId FROM tbl_UserMaster WHERE sUserId = p_ClientCode ORDER BY sGroupId LIMIT 1;
END //
CREATE PROCEDURE stp_GetSSOUserDetails(IN p_ClientCode VARCHAR(50))
BEGIN
    SELECT cSSOEnabled, sSSOAppId, cLoginThroughOdin FROM tbl_UserMaster WHERE sUserId = p_ClientCode ORDER BY sGroupId LIMIT 1;
END //
-- a manager (8) looks after the retail users (4) of the groups on his manager, a group admin (16) those of his group
CREATE PROCEDURE stp_GetMappedRetailUsers(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20))
BEGIN
    SELECT u.sUserId, u.sGroupId, u.sUserCode, u.nStatus FROM tbl_UserMaster a
      JOIN tbl_GroupMaster ga ON ga.sGroupId = a.sGroupId
      JOIN tbl_GroupMaster g ON (a.nCategory = 8 AND g.nManagerId = ga.nManagerId) OR (a.nCategory = 16 AND g.sGroupId = a.sGroupId)
      JOIN tbl_UserMaster u ON u.sGroupId = g.sGroupId AND u.nCategory = 4
     WHERE a.sUserId = p_UserId AND a.sGroupId = p_GroupId ORDER BY u.sUserId;
END //
-- the masters CacheManager keeps, by id; 17: the dictionary of page texts per culture (the other ids come with their pages)
CREATE PROCEDURE stp_GetAdminMaster(IN p_MasterId INT)
BEGIN
    IF p_MasterId = 17 THEN
        SELECT sCulture, sKeyV, sValue FROM tbl_Dictionary ORDER BY sCulture, sKeyV;
    END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 3: server-instance templates (SITemplate.GetTemplate) and the message master (MsgManager).
CREATE TABLE tbl_SITemplateMaster (sTemplateName VARCHAR(50) PRIMARY KEY, sOCProfileConString VARCHAR(300) NOT NULL,
    sOMConString VARCHAR(300) NOT NULL DEFAULT '');
INSERT INTO tbl_SITemplateMaster VALUES
    ('DEFAULT', 'Server=127.0.0.1;Port=3306;Database=netnet_ocprofile;User ID=netnet;Password=netnet;',
     'Server=127.0.0.1;Port=3306;Database=netnet_odin;User ID=netnet;Password=netnet;');
CREATE TABLE tbl_MessageMaster (nMsgId INT PRIMARY KEY, sCulture VARCHAR(10) NOT NULL DEFAULT 'en-GB', sMessage VARCHAR(500) NOT NULL);
INSERT INTO tbl_MessageMaster VALUES (1, 'en-GB', 'Session expired. Please login again.'), (2, 'en-GB', 'Invalid user id or password.');
DELIMITER //
CREATE PROCEDURE stp_GetSITemplateMaster()
BEGIN
    SELECT sTemplateName, sOCProfileConString, sOMConString FROM tbl_SITemplateMaster;
END //
CREATE PROCEDURE stp_GetMessageMasterForSL()
BEGIN
    SELECT nMsgId, sCulture, sMessage FROM tbl_MessageMaster ORDER BY nMsgId;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 5: the result texts of a PG transaction (AllBankResponse.GetTransactionResponse reads the second column).
CREATE TABLE tblWADisclaimer (sDisclaimerId VARCHAR(20) PRIMARY KEY, sDisclaimerText VARCHAR(2000));
INSERT INTO tblWADisclaimer VALUES
 ('PG-FTR', '<p><b>Transaction Completed Successfully</b></p><p>Amount : <b>%%Amount%%</b></p><p>Transaction Reference No : <b>%%TransactionRefNo%%</b></p><p>Bank Reference No : <b>%%BankRefNo%%</b></p>'),
 ('PGFTR-INT', '<p><b>Transaction Completed Successfully</b></p><p>Amount : <b>%%Amount%%</b> will be credited to your trading limit.</p><p>Transaction Reference No : <b>%%TransactionRefNo%%</b></p><p>Bank Reference No : <b>%%BankRefNo%%</b></p>'),
 ('PG-FTR-FAIL', '<p><b>Transaction Failed</b></p><p>Amount : <b>%%Amount%%</b></p><p>Transaction Reference No : <b>%%TransactionRefNo%%</b></p>');
DELIMITER //
CREATE PROCEDURE stp_WAGetDisclaimer(IN p_sDisclaimerId VARCHAR(20))
BEGIN
    SELECT sDisclaimerId, sDisclaimerText FROM tblWADisclaimer WHERE sDisclaimerId = p_sDisclaimerId;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 13: end-user registrations sent to ODIN (web/EndUser/Registration.aspx, UserMSMQUpload: mobile and e-mail are kept
-- Base64 GZip-compressed) and the NetNet users a client code maps to (CommonIPOMethods.GetUserMappingDetails).
CREATE TABLE tbl_NewUserRegistration (sRegistrationId VARCHAR(50) PRIMARY KEY, sGroupId VARCHAR(20), sFirstName VARCHAR(50),
    sLastName VARCHAR(50), sPassword VARCHAR(50), nCategory INT, sAddressLine1 VARCHAR(100), sAddressLine2 VARCHAR(100),
    sCity VARCHAR(50), sPINCode VARCHAR(10), sMobileNo VARCHAR(100), sFax VARCHAR(30), sEMailId VARCHAR(200), nStatus INT);
INSERT INTO tbl_NewUserRegistration VALUES
    ('NEWUSER1', 'HO', 'Asha', 'Kulkarni', 'Welcome1', 4, '4 Shivaji Park', 'Dadar', 'Mumbai', '400028',
     'H4sIAAAAAAAAA7O0MDczNTE2MjQAALWw3YMKAAAA', '022-24440001', 'H4sIAAAAAAAAA0sszkh0SK1IzC3ISdVLzs8FAPc9TO0QAAAA', 1),
    ('NEWUSER2', 'BR1', 'Ravi', 'Deshmukh', 'Welcome2', 4, '9 FC Road', 'Shivajinagar', 'Pune', '411005',
     'H4sIAAAAAAAAA7O0MDczNTE2MjQAALWw3YMKAAAA', '', 'H4sIAAAAAAAAA0sszkh0SK1IzC3ISdVLzs8FAPc9TO0QAAAA', 2);
DELIMITER //
CREATE PROCEDURE stp_GetNewUserRegistration(IN p_RegistrationId VARCHAR(50))
BEGIN
    SELECT * FROM tbl_NewUserRegistration WHERE sRegistrationId = p_RegistrationId;
END //
CREATE PROCEDURE stp_GetUserMappingDetails(IN p_ClientId VARCHAR(50))
BEGIN
    SELECT sUserId, sGroupId, sUserCode FROM tbl_UserMaster WHERE sUserCode = p_ClientId OR sUserId = p_ClientId ORDER BY sGroupId;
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
INSERT INTO tbl_FormMaster VALUES ('frmCommonFunctions', 2, 1), ('frmMarketStatus', 2, 1), ('frmChangePassword', 2, 1),
    ('frmMarketWatch', 2, 1), ('frmMappedUsers', 2, 1);
ALTER TABLE tbl_UserMaster ADD COLUMN IF NOT EXISTS sPassword VARCHAR(100) NOT NULL DEFAULT '';
-- a retail user of GRP1 who may trade NSE cash only (segment 1)
INSERT INTO tbl_UserMaster (sUserId, sGroupId, sUserCode, nCategory, sProduct, nStatus, cOdinUser, cStreamingAllowed, nLoginMode,
    sLoginAllowed, nOnlineMsgMode, cLoginThroughOdin, sSessionId)
    VALUES ('CLIENT14', 'GRP1', 'C014', 4, 'NETNET', 1, 'Y', 'Y', 2, '1', 0, 'Y', 'WA-SESSION-CLIENT14');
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

-- ---------------------------------------------------------------------------------------------------------------
-- issue 11: a client code's groups as the two-step login reads them (ValidateUser, GetGroupId); nStatus 1 is active.
DELIMITER //
CREATE PROCEDURE stp_GetLoginUser(IN p_UserId VARCHAR(50))
BEGIN
    SELECT sUserId, sGroupId, nStatus, s2FAVendorId, cSSOEnabled FROM tbl_UserMaster WHERE sUserId = p_UserId ORDER BY nStatus DESC, sGroupId;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 12: what the terminal reads before and around login (NetNetWCF): its menus (nPlatform 1 Silverlight, 2 WinRT;
-- sGroupId '' for every group), the links of its frames, the broker's exchange memberships and market timings, the
-- secret questions, the groups' facility templates, the hotkeys and the cipher type of the second factor; the state
-- that the second-level authentication stand-in (stubs/SecondLevelAuth.cs) keeps per client and that the cipher check
-- reads (sCard: the client's cipher card, 25 values of rows A-E by columns 1-5; sCipher: the cells asked, sExpected:
-- their values; nStatus 0 none, 1 started, 2 authenticated under sAccessToken); and the terminal's test users.
CREATE TABLE tbl_SLMenu (nMenuId INT PRIMARY KEY, nParentId INT NOT NULL DEFAULT 0, sMenuName VARCHAR(50), sLink VARCHAR(200),
    nPlatform INT NOT NULL, sGroupId VARCHAR(20) NOT NULL DEFAULT '', nSequence INT NOT NULL DEFAULT 0);
INSERT INTO tbl_SLMenu VALUES (1, 0, 'Market', '', 1, '', 1), (2, 1, 'Market Watch', 'MarketWatch', 1, '', 1),
    (3, 0, 'Orders', '', 1, '', 2), (4, 3, 'Order Book', 'OrderBook', 1, '', 1), (5, 3, 'Net Position', 'NetPosition', 1, '', 2),
    (6, 0, 'Group 2 desk', 'Grp2Desk', 1, 'GRP2', 3), (11, 0, 'Watch', 'MarketWatch', 2, '', 1), (12, 0, 'Orders', 'OrderBook', 2, '', 2);
CREATE TABLE tbl_FrameLink (nLinkId INT PRIMARY KEY, sLinkName VARCHAR(50), sURL VARCHAR(300));
INSERT INTO tbl_FrameLink VALUES (1, 'Research', 'http://127.0.0.1:8080/research'), (2, 'Back office', 'http://127.0.0.1:8080/bo');
CREATE TABLE tbl_Membership (sExchange VARCHAR(20) PRIMARY KEY, sMemberId VARCHAR(20));
INSERT INTO tbl_Membership VALUES ('NSE', '90001'), ('BSE', '6012');
CREATE TABLE tbl_MarketTiming (sSegment VARCHAR(20) PRIMARY KEY, tmOpen TIME, tmClose TIME);
INSERT INTO tbl_MarketTiming VALUES ('NSE EQ', '09:15', '15:30'), ('NSE DERV', '09:15', '15:30'), ('BSE EQ', '09:15', '15:30');
CREATE TABLE tbl_SecretQuestion (nQuestionId INT PRIMARY KEY, sQuestion VARCHAR(200));
INSERT INTO tbl_SecretQuestion VALUES (1, 'In which city were you born?'), (2, 'What was the name of your first school?');
CREATE TABLE tbl_FacilityTemplate (sGroupId VARCHAR(20), sFacility VARCHAR(50), cAllowed CHAR(1), PRIMARY KEY (sGroupId, sFacility));
INSERT INTO tbl_FacilityTemplate VALUES ('GRP1', 'AMO', 'Y'), ('GRP1', 'BRACKETORDER', 'N'), ('GRP2', 'AMO', 'N');
CREATE TABLE tbl_HotkeyTemplate (sFunction VARCHAR(50) PRIMARY KEY, sHotkey VARCHAR(20));
INSERT INTO tbl_HotkeyTemplate VALUES ('BuyOrder', 'F1'), ('SellOrder', 'F2'), ('OrderBook', 'F3'), ('MarketWatch', 'F4');
CREATE TABLE tbl_CipherType (sCipherType VARCHAR(20) PRIMARY KEY, cActive CHAR(1));
INSERT INTO tbl_CipherType VALUES ('GRID', 'Y'), ('OTP', 'N');
CREATE TABLE tbl_SecondLevelAuth (sUserId VARCHAR(50) PRIMARY KEY, sGroupId VARCHAR(20), sAccessToken VARCHAR(100), sCard VARCHAR(25),
    sCipher VARCHAR(30), sExpected VARCHAR(10), dtCipher DATETIME, nStatus INT NOT NULL DEFAULT 0);
INSERT INTO tbl_UserMaster (sUserId, sGroupId, sUserCode, nCategory, sProduct, nStatus, cOdinUser, cStreamingAllowed, nLoginMode,
    sLoginAllowed, nOnlineMsgMode, s2FAVendorId) VALUES
 ('CLIENT5', 'GRP1', 'C005', 4, 'NETNET', 1, 'Y', 'Y', 2, '1,2,3', 0, 'ECIPHER'), ('CLIENT6', 'GRP1', 'C006', 4, 'NETNET', 1, 'Y', 'Y', 2, '1', 0, ''),
 ('CLIENT7', 'GRP2', 'C007', 4, 'NETNET', 1, 'Y', 'Y', 2, '1,3', 0, '');
DELIMITER //
CREATE PROCEDURE stp_GetSLMenus(IN p_UserId VARCHAR(50))
BEGIN
    SELECT nMenuId, nParentId, sMenuName, sLink FROM tbl_SLMenu WHERE nPlatform = 1
       AND (sGroupId = '' OR sGroupId IN (SELECT sGroupId FROM tbl_UserMaster WHERE sUserId = p_UserId AND nStatus = 1)) ORDER BY nParentId, nSequence;
END //
CREATE PROCEDURE stp_GetWinRTMenus()
BEGIN
    SELECT nMenuId, nParentId, sMenuName, sLink FROM tbl_SLMenu WHERE nPlatform = 2 ORDER BY nParentId, nSequence;
END //
CREATE PROCEDURE stp_GetFrameLinks()
BEGIN
    SELECT sLinkName, sURL FROM tbl_FrameLink ORDER BY nLinkId;
END //
CREATE PROCEDURE stp_GetMembershipDetails()
BEGIN
    SELECT sExchange, sMemberId FROM tbl_Membership ORDER BY sExchange;
END //
CREATE PROCEDURE stp_GetMarketTimings()
BEGIN
    SELECT sSegment, CONCAT(TIME_FORMAT(tmOpen, '%H:%i'), '-', TIME_FORMAT(tmClose, '%H:%i')) AS sTiming FROM tbl_MarketTiming ORDER BY sSegment;
END //
CREATE PROCEDURE stp_GetSecretQuestions()
BEGIN
    SELECT nQuestionId, sQuestion FROM tbl_SecretQuestion ORDER BY nQuestionId;
END //
CREATE PROCEDURE stp_GetFacilityTemplate(IN p_GroupId VARCHAR(20))
BEGIN
    SELECT sFacility, cAllowed FROM tbl_FacilityTemplate WHERE sGroupId = p_GroupId ORDER BY sFacility;
END //
CREATE PROCEDURE stp_GetHotkeyTemplate()
BEGIN
    SELECT sFunction, sHotkey FROM tbl_HotkeyTemplate ORDER BY sFunction;
END //
CREATE PROCEDURE stp_GetCipherType()
BEGIN
    SELECT sCipherType FROM tbl_CipherType WHERE cActive = 'Y';
END //
CREATE PROCEDURE stp_Get2FAState(IN p_UserId VARCHAR(50))
BEGIN
    SELECT sUserId, sGroupId, sAccessToken, sCard, sCipher, sExpected, TIMESTAMPDIFF(SECOND, dtCipher, NOW()) AS nCipherAge, nStatus
      FROM tbl_SecondLevelAuth WHERE sUserId = p_UserId;
END //
-- dtCipher is the time the cipher asked last changed
CREATE PROCEDURE stp_Save2FAState(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20), IN p_sAccessToken VARCHAR(100), IN p_sCard VARCHAR(25),
    IN p_sCipher VARCHAR(30), IN p_sExpected VARCHAR(10), IN p_nStatus INT)
BEGIN
    INSERT INTO tbl_SecondLevelAuth VALUES (p_UserId, p_GroupId, p_sAccessToken, p_sCard, p_sCipher, p_sExpected, NOW(), p_nStatus)
        ON DUPLICATE KEY UPDATE dtCipher = IF(sCipher = p_sCipher, dtCipher, NOW()), sGroupId = p_GroupId, sAccessToken = p_sAccessToken,
            sCard = p_sCard, sCipher = p_sCipher, sExpected = p_sExpected, nStatus = p_nStatus;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 7: the manager's own dealer id in the OMS, by the manager's address (a DP allocation names it).
CREATE TABLE tbl_ManagerDealerMaster (sManagerIP VARCHAR(50) PRIMARY KEY, sManagerDealerId VARCHAR(13));
INSERT INTO tbl_ManagerDealerMaster VALUES ('127.0.0.1', 'MGRDEALER1');
DELIMITER //
CREATE PROCEDURE stp_GetManagerDealerID(IN p_sManagerIP VARCHAR(50))
BEGIN
    SELECT sManagerDealerId FROM tbl_ManagerDealerMaster WHERE sManagerIP = p_sManagerIP;
END //
DELIMITER ;
