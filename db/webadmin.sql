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
