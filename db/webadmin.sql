-- netnet_webadmin: the WEBADMIN database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 4: users, their groups and managers (UserInfo: connection strings, queues, OC servers), WEBADMIN sessions,
-- the form session types of the base pages. sLoginAllowed: the segments a user may trade, as the sum of their mapped
-- segment ids (C_V_MAPPED_* of src/Constants.cs: 1 NSE cash, 2 NSE F&O, 8 BSE cash, ...). News: sNewsVendorId the vendor ids,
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
 ('CLIENT1', 'GRP1', 'C001', 4, 'NETNET', 1, 'Y', 'Y', 2, '11', 1, '737,738', '361,364,360', '737:361,364;738:360', '', 'N', '', 'Y', 'WA-SESSION-CLIENT1'),
 ('CLIENT2', 'GRP2', 'C002', 4, 'DIET', 1, 'Y', 'N', 1, '9', 0, '', '', '', 'TOTP', 'Y', 'ODINAPP', 'Y', 'WA-SESSION-CLIENT2'),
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
-- issue 7: the manager's own dealer id in the OMS, by the manager's address (a DP allocation names it).
CREATE TABLE tbl_ManagerDealerMaster (sManagerIP VARCHAR(50) PRIMARY KEY, sManagerDealerId VARCHAR(13));
INSERT INTO tbl_ManagerDealerMaster VALUES ('127.0.0.1', 'MGRDEALER1');
DELIMITER //
CREATE PROCEDURE stp_GetManagerDealerID(IN p_sManagerIP VARCHAR(50))
BEGIN
    SELECT sManagerDealerId FROM tbl_ManagerDealerMaster WHERE sManagerIP = p_sManagerIP;
END //
DELIMITER ;
