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
