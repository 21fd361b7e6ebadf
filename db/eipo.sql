-- netnet_eipo: the EIPO database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 4: IPO sessions (ClsNetNetUtility.IsValidIPOSession; CommonMethods.DeleteSessionIPO clears them).
CREATE TABLE tbl_SessionMaster (sUserId VARCHAR(50) PRIMARY KEY, sSessionId VARCHAR(100) NOT NULL DEFAULT '', dtLoginTime DATETIME);
DELIMITER //
CREATE PROCEDURE stp_CheckIPOSession(IN p_UserId VARCHAR(50), IN p_SessionId VARCHAR(100))
BEGIN
    SELECT IF(COUNT(*) > 0, 1, 0) FROM tbl_SessionMaster WHERE sUserId = p_UserId AND sSessionId = p_SessionId AND p_SessionId <> '';
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 13: IPO/OFS applications (LORVETRO.IPO.CommonIPOMethods): the broker, IPO users and their branches, the
-- issues on offer with their margins and discounts, the IPO clients with their DP accounts.
-- Passwords are stored as CommonMethods.Encrypting (DES, Base64) of the text: 'ipo@123' = 'E1I2Tuq2Wvs='.
CREATE TABLE tbl_MemberMaster (n_MemberNo INT PRIMARY KEY, s_MemberCode VARCHAR(20), s_MemberName VARCHAR(100),
    s_Address1 VARCHAR(100), s_Address2 VARCHAR(100), s_City VARCHAR(50), s_TelNo VARCHAR(30), s_SyndicateName VARCHAR(100),
    s_EMailAddress VARCHAR(100), s_FMCName VARCHAR(100), s_SEBIRegNo VARCHAR(30));
INSERT INTO tbl_MemberMaster VALUES (1, 'LRV', 'Lorvetro Securities Ltd', '12 Dalal Street', 'Fort', 'Mumbai', '022-22001122',
    'Lorvetro Capital Markets', 'ipo@lorvetro.example', 'Lorvetro Commodities Ltd', 'INZ000123456');
CREATE TABLE tbl_BranchMaster (n_BranchNo INT PRIMARY KEY, s_BranchName VARCHAR(50), c_Active CHAR(1));
INSERT INTO tbl_BranchMaster VALUES (1, 'Mumbai', 'Y'), (2, 'Pune', 'N');
CREATE TABLE tbl_IPOUserMaster (s_UserId VARCHAR(50) PRIMARY KEY, s_Password VARCHAR(100), n_UserCodeNo INT, n_BranchNo INT,
    c_NetNetUser CHAR(1), d_PasswordExpiry DATE);
INSERT INTO tbl_IPOUserMaster VALUES ('CLIENT1', 'E1I2Tuq2Wvs=', 101, 1, 'Y', CURDATE() + INTERVAL 30 DAY),
    ('CLIENT2', 'E1I2Tuq2Wvs=', 102, 2, 'Y', CURDATE() + INTERVAL 30 DAY), ('IPOADMIN', 'E1I2Tuq2Wvs=', 1, 1, 'N', NULL);
-- n_IssueType: 1 IPO, 2 OFS
CREATE TABLE tbl_IPOMaster (n_IPONo INT PRIMARY KEY, s_IssueName VARCHAR(100), s_Symbol VARCHAR(20), n_IssueType INT,
    d_OpenDate DATE, d_CloseDate DATE, n_PriceFrom DECIMAL(12,2), n_PriceTo DECIMAL(12,2), n_MarketLot INT, c_Active CHAR(1),
    n_MarginRetail INT, n_MarginHNI INT, n_MarginQIB INT, n_DiscountRetail INT, n_DiscountHNI INT, n_DiscountQIB INT);
INSERT INTO tbl_IPOMaster VALUES
    (1, 'Sahyadri Power Ltd', 'SAHPOW', 1, '2024-03-04', '2024-03-06', 210, 222, 65, 'Y', 100, 100, 100, 0, 0, 0),
    (2, 'Konkan Foods Ltd', 'KONFOOD', 1, '2024-03-18', '2024-03-20', 95, 100, 150, 'Y', 100, 50, 10, 5, 0, 0),
    (3, 'Deccan Rail OFS', 'DECRAIL', 2, '2024-03-11', '2024-03-12', 480, 480, 1, 'Y', 100, 100, 100, 0, 0, 0),
    (4, 'Narmada Textiles Ltd', 'NARTEX', 1, CURDATE() - INTERVAL 1 DAY, CURDATE() + INTERVAL 2 DAY, 140, 148, 100, 'Y', 100, 100, 100, 10, 0, 0),
    (5, 'Godavari Steel OFS', 'GODSTL', 2, CURDATE(), CURDATE() + INTERVAL 1 DAY, 310, 310, 1, 'Y', 100, 100, 100, 0, 0, 0),
    (6, 'Withdrawn Issue Ltd', 'WDRAWN', 1, CURDATE(), CURDATE() + INTERVAL 2 DAY, 50, 55, 200, 'N', 100, 100, 100, 0, 0, 0);
CREATE TABLE tbl_ClientTypeMaster (n_ClientTypeNo INT PRIMARY KEY, s_ClientTypeCode VARCHAR(10));
INSERT INTO tbl_ClientTypeMaster VALUES (1, 'IND'), (2, 'HUF'), (3, 'CO');
CREATE TABLE tbl_ClientMaster (n_ClientNo INT PRIMARY KEY, s_ClientCode VARCHAR(20), s_ClientName VARCHAR(100), n_ClientTypeNo INT,
    n_BranchNo INT, s_Address1 VARCHAR(100), s_Address2 VARCHAR(100), s_Address3 VARCHAR(100), s_Address4 VARCHAR(100),
    s_City VARCHAR(50), s_EMailAddress VARCHAR(100), s_PanNo VARCHAR(10), s_MobileNo VARCHAR(15), s_TelNo VARCHAR(30),
    s_FaxNo VARCHAR(30), s_MapInID VARCHAR(20), s_BankName VARCHAR(50), s_BankBranch VARCHAR(50));
INSERT INTO tbl_ClientMaster VALUES
    (1, 'C001', 'Asha Kulkarni', 1, 1, '4 Shivaji Park', 'Dadar', 'Mumbai', '400028', 'Mumbai', 'asha@example.com', 'ABCPK1234F',
     '9876543210', '022-24440000', '', 'MAP001', 'State Bank', 'Dadar'),
    (2, 'C002', 'Kulkarni HUF', 2, 1, '4 Shivaji Park', 'Dadar', 'Mumbai', '400028', 'Mumbai', 'huf@example.com', 'AAAHK5678L',
     '9876500000', '', '', 'MAP002', 'HDFC Bank', 'Worli'),
    (3, 'C003', 'Ravi Deshmukh', 1, 2, '9 FC Road', 'Shivajinagar', 'Pune', '411005', 'Pune', 'ravi@example.com', 'BCDPD4321K',
     '9822000000', '', '', 'MAP003', 'Axis Bank', 'Pune');
-- the DP accounts of a NetNet user, the default one first
CREATE TABLE tbl_ClientDP (s_UserId VARCHAR(50), s_ClientDPNo VARCHAR(20), s_DPId VARCHAR(20), n_Default INT, PRIMARY KEY (s_UserId, s_ClientDPNo));
INSERT INTO tbl_ClientDP VALUES ('CLIENT1', '10293847', 'IN300214', 0), ('CLIENT1', '1201090000012345', '12010900', 1),
    ('CLIENT2', '20394857', 'IN301549', 1);

DELIMITER //
CREATE PROCEDURE stp_MemberRetrieve(IN p_MemberNo INT)
BEGIN
    SELECT n_MemberNo, s_MemberCode, s_MemberName, s_Address1, s_Address2, s_City, s_TelNo, s_SyndicateName, s_EMailAddress,
           s_FMCName, s_SEBIRegNo FROM tbl_MemberMaster WHERE p_MemberNo IS NULL OR n_MemberNo = p_MemberNo ORDER BY n_MemberNo;
END //
-- p_Output: 1 logged in (p_Days: days until the password expires), 2 not a NetNet user, 3 wrong password, 6 branch not active;
-- p_KillSession 'Y' ends the user's earlier IPO session
CREATE PROCEDURE stp_Login(IN p_UserId VARCHAR(50), IN p_Password VARCHAR(100), OUT p_Output INT, OUT p_Days INT, IN p_KillSession CHAR(1))
BEGIN
    DECLARE v_Password VARCHAR(100);
    DECLARE v_Active CHAR(1);
    DECLARE v_Expiry DATE;
    SELECT u.s_Password, b.c_Active, u.d_PasswordExpiry INTO v_Password, v_Active, v_Expiry FROM tbl_IPOUserMaster u
      LEFT JOIN tbl_BranchMaster b ON b.n_BranchNo = u.n_BranchNo WHERE u.s_UserId = p_UserId AND u.c_NetNetUser = 'Y';
    IF v_Password IS NULL THEN SET p_Output = 2;
    ELSEIF v_Password <> p_Password THEN SET p_Output = 3;
    ELSEIF IFNULL(v_Active, 'N') <> 'Y' THEN SET p_Output = 6;
    ELSE
        SET p_Output = 1, p_Days = DATEDIFF(v_Expiry, CURDATE());
        IF p_KillSession = 'Y' THEN DELETE FROM tbl_SessionMaster WHERE sUserId = p_UserId; END IF;
    END IF;
END //
-- the user's row when the password is right; a non-empty p_NewPassword replaces it (for another 90 days)
CREATE PROCEDURE stp_UserAuthenticate(IN p_UserId VARCHAR(50), IN p_Password VARCHAR(100), IN p_NewPassword VARCHAR(100))
BEGIN
    IF p_NewPassword <> '' THEN
        UPDATE tbl_IPOUserMaster SET s_Password = p_NewPassword, d_PasswordExpiry = CURDATE() + INTERVAL 90 DAY
         WHERE s_UserId = p_UserId AND s_Password = p_Password;
        SET p_Password = IF(ROW_COUNT() > 0, p_NewPassword, p_Password);
    END IF;
    SELECT s_UserId, n_UserCodeNo, n_BranchNo, d_PasswordExpiry FROM tbl_IPOUserMaster WHERE s_UserId = p_UserId AND s_Password = p_Password;
END //
CREATE PROCEDURE stp_AddIPOSession(IN p_UserId VARCHAR(50), IN p_SessionId VARCHAR(100))
BEGIN
    REPLACE INTO tbl_SessionMaster (sUserId, sSessionId, dtLoginTime) VALUES (p_UserId, p_SessionId, NOW());
END //
CREATE PROCEDURE stp_KillUserThis(IN p_UserId VARCHAR(50), IN p_SessionId VARCHAR(100))
BEGIN
    DELETE FROM tbl_SessionMaster WHERE sUserId = p_UserId AND sSessionId = p_SessionId;
END //
CREATE PROCEDURE stp_GetUserCodeBranchNo(IN p_UserId VARCHAR(50))
BEGIN
    SELECT n_UserCodeNo, n_BranchNo FROM tbl_IPOUserMaster WHERE s_UserId = p_UserId;
END //
CREATE PROCEDURE stp_GetClientDP(IN p_UserId VARCHAR(50))
BEGIN
    SELECT s_ClientDPNo, s_DPId FROM tbl_ClientDP WHERE s_UserId = p_UserId ORDER BY n_Default DESC, s_ClientDPNo;
END //
-- p_IPOType: 1 IPOs and 3 OFS open from p_FromDate (today), 2 IPOs and 4 OFS whose bidding fell in the dates (dd-MM-yyyy)
CREATE PROCEDURE stp_RetrieveIPOMaster(IN p_IPONo INT, IN p_Active CHAR(1), IN p_FromDate VARCHAR(10), IN p_ToDate VARCHAR(10), IN p_IPOType INT)
BEGIN
    DECLARE v_From DATE DEFAULT STR_TO_DATE(p_FromDate, '%d-%m-%Y');
    DECLARE v_To DATE DEFAULT IFNULL(STR_TO_DATE(NULLIF(p_ToDate, ''), '%d-%m-%Y'), '9999-12-31');
    SELECT n_IPONo, s_IssueName, s_Symbol, n_IssueType, DATE_FORMAT(d_OpenDate, '%d/%m/%Y') AS OpenDate,
           DATE_FORMAT(d_CloseDate, '%d/%m/%Y') AS CloseDate, n_PriceFrom, n_PriceTo, n_MarketLot FROM tbl_IPOMaster
     WHERE (p_IPONo = 0 OR n_IPONo = p_IPONo) AND c_Active = p_Active AND n_IssueType = IF(p_IPOType IN (3, 4), 2, 1)
       AND d_CloseDate >= v_From AND d_OpenDate <= v_To ORDER BY d_OpenDate, n_IPONo;
END //
CREATE PROCEDURE stp_GetMarginDetails(IN p_IPONo INT)
BEGIN
    SELECT n_MarginRetail, n_MarginHNI, n_MarginQIB FROM tbl_IPOMaster WHERE n_IPONo = p_IPONo;
END //
CREATE PROCEDURE stp_GetDicountDetails(IN p_IPONo INT)
BEGIN
    SELECT n_DiscountRetail, n_DiscountHNI, n_DiscountQIB FROM tbl_IPOMaster WHERE n_IPONo = p_IPONo;
END //
-- the first client whose code and name are like the ones given
CREATE PROCEDURE stp_RetrieveClientDPMaster(IN p_ClientCode VARCHAR(20), IN p_ClientName VARCHAR(100))
BEGIN
    SELECT c.n_ClientNo AS n_ClientNO, c.n_ClientTypeNo, t.s_ClientTypeCode AS ClientTypeCode, c.s_ClientCode AS ClientCode,
           c.s_ClientName AS ClientName FROM tbl_ClientMaster c JOIN tbl_ClientTypeMaster t ON t.n_ClientTypeNo = c.n_ClientTypeNo
     WHERE c.s_ClientCode LIKE CONCAT('%', p_ClientCode, '%') AND c.s_ClientName LIKE CONCAT('%', p_ClientName, '%')
     ORDER BY c.n_ClientNo LIMIT 1;
END //
-- the client's details, when the client is of the IPO user's branch (an empty branch: any)
CREATE PROCEDURE sp_MasterClientRetrieve(IN p_ClientNo INT, IN p_ClientName VARCHAR(100), IN p_ClientTypeNo INT,
    IN p_UserCodeNo VARCHAR(20), IN p_BranchNo VARCHAR(20))
BEGIN
    SELECT c.s_Address1, c.s_Address2, c.s_Address3, c.s_Address4, c.s_EMailAddress, c.s_PanNo AS PanNo, c.s_MobileNo AS MobileNo,
           c.s_City AS City, c.s_TelNo AS TelNo, c.s_FaxNo AS FaxNo, c.s_MapInID, CONCAT(c.s_BankName, ', ', c.s_BankBranch) AS BankAndBranch,
           m.s_SEBIRegNo AS SEBIRegNo FROM tbl_ClientMaster c JOIN tbl_MemberMaster m ON m.n_MemberNo = 1
     WHERE c.n_ClientNo = p_ClientNo AND c.n_ClientTypeNo = p_ClientTypeNo AND (p_ClientName = '' OR c.s_ClientName = p_ClientName)
       AND (p_BranchNo = '' OR c.n_BranchNo = p_BranchNo);
END //
DELIMITER ;
-- issue 14: the IPO session of the console's seed user CLIENT14 (logout deletes it).
INSERT INTO tbl_SessionMaster VALUES ('CLIENT14', 'IPO-SESSION-14', NOW());
