-- netnet_webadmin: the WEBADMIN database (stands in for its SQL Server database). Loaded by db/load.sh.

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
