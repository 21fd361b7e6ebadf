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
 ('CLIENT5', 'GRP1', 'C005', 4, 'NETNET', 1, 'Y', 'Y', 2, '11', 0, 'ECIPHER'), ('CLIENT6', 'GRP1', 'C006', 4, 'NETNET', 1, 'Y', 'Y', 2, '1', 0, ''),
 ('CLIENT7', 'GRP2', 'C007', 4, 'NETNET', 1, 'Y', 'Y', 2, '9', 0, '');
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
