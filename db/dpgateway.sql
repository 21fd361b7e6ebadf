-- netnet_dpgateway: the DPGATEWAY database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 7: depository (DP) hold, release and holdings view. The DP banks (URL of the bank stand-in, the group of
-- clsDPSendRequest.FormQueryString that builds their request), the users' demat accounts (DP id + client id), the
-- holdings view as the bank last reported it, DP requests and responses, where a request was initiated from,
-- unique ids, trace numbers and the request log of DP allocations sent to the OMS (the OMS marks its answer there).
CREATE TABLE tblDPBankMaster (sBankId VARCHAR(20) PRIMARY KEY, sGroupCode VARCHAR(5), sBankURL VARCHAR(200),
    sRelationId VARCHAR(20), sSystemId VARCHAR(20), sBrokerId VARCHAR(20), sExchange VARCHAR(5));
INSERT INTO tblDPBankMaster VALUES ('PNB', '1', 'http://127.0.0.1:8090/dp/PNB', '', '', 'BRK001', 'NSE'),
    ('BOM', '2', 'http://127.0.0.1:8090/dp/BOM', 'NETNETREL', 'NETNET', 'BRK001', 'NSE'),
    ('ING', '4', 'http://127.0.0.1:8090/dp/ING', 'NETNETREL', 'NETNET', 'BRK001', 'NSE');
CREATE TABLE tblDPUserDetails (sUserId VARCHAR(50), sGroupId VARCHAR(20), sDPBankId VARCHAR(20), sDPClientId VARCHAR(16),
    PRIMARY KEY (sDPBankId, sDPClientId));
INSERT INTO tblDPUserDetails VALUES ('CLIENT1', 'GRP1', 'PNB', 'IN30045620000002'), ('CLIENT1', 'GRP1', 'BOM', 'IN30012310000001'),
    ('CLIENT1', 'GRP1', 'ING', 'IN30078930000003');
CREATE TABLE tblDPHoldingView (sUserId VARCHAR(50), sGroupId VARCHAR(20), sDPBankId VARCHAR(20), sClientId VARCHAR(16), sDPId VARCHAR(8),
    sScripName VARCHAR(100), sISIN VARCHAR(12), nFreeQty INT, nBlockedQty INT, nAvailableQty INT, nUPQty INT, nPrice DECIMAL(18,2),
    dtUpdated DATETIME DEFAULT NOW(), PRIMARY KEY (sUserId, sGroupId, sDPBankId, sISIN));
-- as the bank stand-in's accounts start (stubs/bank/bank.json): free = total, available = total - blocked
INSERT INTO tblDPHoldingView (sUserId, sGroupId, sDPBankId, sClientId, sDPId, sScripName, sISIN, nFreeQty, nBlockedQty, nAvailableQty, nUPQty, nPrice) VALUES
    ('CLIENT1', 'GRP1', 'BOM', '10000001', 'IN300123', 'RELIANCE INDUSTRIES LTD', 'INE002A01018', 1000, 50, 950, 0, 0),
    ('CLIENT1', 'GRP1', 'BOM', '10000001', 'IN300123', 'INFOSYS LIMITED', 'INE009A01021', 600, 40, 560, 0, 0),
    ('CLIENT1', 'GRP1', 'PNB', '20000002', 'IN300456', 'RELIANCE INDUSTRIES LTD', 'INE002A01018', 200, 0, 200, 0, 0);
CREATE TABLE tblDPBankRequest (nId INT AUTO_INCREMENT PRIMARY KEY, sAppId VARCHAR(20), sMessageType VARCHAR(10), sTxnRefNo VARCHAR(30),
    sUserId VARCHAR(50), sGroupId VARCHAR(20), sDealerCode VARCHAR(20), sManagerId VARCHAR(50), sExchange VARCHAR(5), sDPBankId VARCHAR(20),
    sClientId VARCHAR(16), sDPId VARCHAR(8), sScripName VARCHAR(100), sISIN VARCHAR(12), nQuantity INT, sDescription VARCHAR(50),
    sBatchId VARCHAR(30), sCNTDealerId VARCHAR(20), nSegmentId INT, nLCP DECIMAL(18,2), nHairCutPer DECIMAL(18,2),
    nCollateralValue DECIMAL(18,2), cResponseStatus CHAR(1) NOT NULL DEFAULT 'N', dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblDPBankResponse (nId INT AUTO_INCREMENT PRIMARY KEY, sAppId VARCHAR(20), sMessageType VARCHAR(10), sTxnRefNo VARCHAR(30),
    sUserId VARCHAR(50), sGroupId VARCHAR(20), sExchange VARCHAR(5), sDPBankId VARCHAR(20), sClientId VARCHAR(16), sDPId VARCHAR(8),
    sISIN VARCHAR(12), nQuantity INT, sBankRefNo VARCHAR(30), nResponseCode INT, sResponseMsg VARCHAR(100), sRespCode VARCHAR(10),
    dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblDPRequestInitiatedFrom (nId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(50), sGroupId VARCHAR(20), sDealerCode VARCHAR(20),
    sGroupCode VARCHAR(20), sBankId VARCHAR(20), sCallingProduct VARCHAR(30), sCallingPage VARCHAR(200), bIsMobileDevice TINYINT,
    dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblDPUniqueId (nLastId BIGINT NOT NULL);
INSERT INTO tblDPUniqueId VALUES (7000000);
CREATE TABLE tblDPTraceNo (sBankId VARCHAR(20) PRIMARY KEY, sDPSMID CHAR(8), sTxnRefNo VARCHAR(30));
INSERT INTO tblDPTraceNo VALUES ('FED', 'AAAA0000', '');
CREATE TABLE tblDPOMSRequest (nId INT AUTO_INCREMENT PRIMARY KEY, sTxnRefNo VARCHAR(30), sDealerId VARCHAR(50), sGroupId VARCHAR(20),
    sDealerCode VARCHAR(20), sMGRDealerId VARCHAR(20), sManagerId VARCHAR(50), sExchange VARCHAR(5), sDPBankId VARCHAR(20), sDPId VARCHAR(16),
    sISIN VARCHAR(12), nIncrementalQty INT, nCollateralQty INT, nCollateralPrice DOUBLE, nHaircutPer INT, nDPMessageCode INT, sDesc VARCHAR(100),
    cResponseReceived CHAR(1) NOT NULL DEFAULT '0', sResponseFlag VARCHAR(50) NOT NULL DEFAULT '', dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblDPOMSError (sTxnRefNo VARCHAR(30), dtCreated DATETIME DEFAULT NOW());
DELIMITER //
-- the DP bank with the user's demat account at it
CREATE PROCEDURE stp_GetDPBankDetails(IN p_sBankId VARCHAR(20), IN p_sUserId VARCHAR(50), IN p_sGroupId VARCHAR(20))
BEGIN
    SELECT b.*, u.sDPClientId FROM tblDPBankMaster b JOIN tblDPUserDetails u ON u.sDPBankId = b.sBankId
     WHERE b.sBankId = p_sBankId AND u.sUserId = p_sUserId AND u.sGroupId = p_sGroupId;
END //
-- the user of a DP client id (the 8 digits after the DP id, or the whole demat account), narrowed by bank and user when given
CREATE PROCEDURE stp_GetDPUserDetails(IN p_sDPClientId VARCHAR(16), IN p_sDPBankId VARCHAR(20), IN p_sUserId VARCHAR(50))
BEGIN
    SELECT sUserId, sGroupId, sDPClientId FROM tblDPUserDetails
     WHERE p_sDPClientId IN (sDPClientId, SUBSTRING(sDPClientId, 9)) AND (p_sDPBankId = '' OR sDPBankId = p_sDPBankId)
       AND (p_sUserId = '' OR sUserId = p_sUserId);
END //
CREATE PROCEDURE stp_GetDPHoldingView(IN p_sUserId VARCHAR(50), IN p_sGroupId VARCHAR(20))
BEGIN
    SELECT sDPBankId, sISIN, sScripName, nFreeQty, nBlockedQty, nAvailableQty, dtUpdated FROM tblDPHoldingView
     WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId ORDER BY sDPBankId, sISIN;
END //
-- one holding of the bank's holdings view; 'D' on the first row clears the user's view at that bank
CREATE PROCEDURE stp_InsertHoldingView(IN p_cFlag CHAR(1), IN p_sUserId VARCHAR(50), IN p_sGroupId VARCHAR(20), IN p_sDPBankId VARCHAR(20),
    IN p_sClientId VARCHAR(16), IN p_sDPId VARCHAR(8), IN p_sScripName VARCHAR(100), IN p_sISIN VARCHAR(12), IN p_nFreeQty INT,
    IN p_nBlockedQty INT, IN p_nAvailableQty INT, IN p_nUPQty INT, IN p_nPrice DECIMAL(18,2))
BEGIN
    IF p_cFlag = 'D' THEN
        DELETE FROM tblDPHoldingView WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId AND sDPBankId = p_sDPBankId;
    END IF;
    REPLACE INTO tblDPHoldingView (sUserId, sGroupId, sDPBankId, sClientId, sDPId, sScripName, sISIN, nFreeQty, nBlockedQty, nAvailableQty, nUPQty, nPrice)
    VALUES (p_sUserId, p_sGroupId, p_sDPBankId, p_sClientId, p_sDPId, p_sScripName, p_sISIN, p_nFreeQty, p_nBlockedQty, p_nAvailableQty,
            IFNULL(p_nUPQty, 0), IFNULL(p_nPrice, 0));
END //
-- a confirmed hold (positive) or release (negative) moves the quantity between available and blocked
CREATE PROCEDURE stp_UpdateHoldingView(IN p_sUserId VARCHAR(50), IN p_sGroupId VARCHAR(20), IN p_sDPBankId VARCHAR(20), IN p_sClientId VARCHAR(16),
    IN p_sDPId VARCHAR(8), IN p_sISIN VARCHAR(12), IN p_nQty INT)
BEGIN
    UPDATE tblDPHoldingView SET nBlockedQty = nBlockedQty + p_nQty, nAvailableQty = nAvailableQty - p_nQty, dtUpdated = NOW()
     WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId AND sDPBankId = p_sDPBankId AND sISIN = p_sISIN;
END //
CREATE PROCEDURE stp_InsertDPBankRequest(IN p_sAppId VARCHAR(20), IN p_sMessageType VARCHAR(10), IN p_sTxnRefNo VARCHAR(30), IN p_sUserId VARCHAR(50),
    IN p_sGroupId VARCHAR(20), IN p_sDealerCode VARCHAR(20), IN p_sManagerId VARCHAR(50), IN p_sExchange VARCHAR(5), IN p_sDPBankId VARCHAR(20),
    IN p_sClientId VARCHAR(16), IN p_sDPId VARCHAR(8), IN p_sScripName VARCHAR(100), IN p_sISIN VARCHAR(12), IN p_nQuantity INT,
    IN p_sDescription VARCHAR(50), IN p_sBatchId VARCHAR(30), IN p_sCNTDealerId VARCHAR(20), IN p_nSegmentId INT, IN p_nLCP DECIMAL(18,2),
    IN p_nHairCutPer DECIMAL(18,2), IN p_nCollateralValue DECIMAL(18,2))
BEGIN
    INSERT INTO tblDPBankRequest (sAppId, sMessageType, sTxnRefNo, sUserId, sGroupId, sDealerCode, sManagerId, sExchange, sDPBankId, sClientId,
        sDPId, sScripName, sISIN, nQuantity, sDescription, sBatchId, sCNTDealerId, nSegmentId, nLCP, nHairCutPer, nCollateralValue)
    VALUES (p_sAppId, p_sMessageType, p_sTxnRefNo, p_sUserId, p_sGroupId, p_sDealerCode, p_sManagerId, p_sExchange, p_sDPBankId, p_sClientId,
        p_sDPId, p_sScripName, p_sISIN, p_nQuantity, p_sDescription, p_sBatchId, p_sCNTDealerId, p_nSegmentId, p_nLCP, p_nHairCutPer, p_nCollateralValue);
END //
CREATE PROCEDURE stp_InsertDPUCOHoldSyncResponse(IN p_nMessageValue INT, IN p_sTxnRefNo VARCHAR(30), IN p_sUserId VARCHAR(50), IN p_sGroupId VARCHAR(20),
    IN p_sExchange VARCHAR(5), IN p_sDPBankId VARCHAR(20), IN p_sClientId VARCHAR(16), IN p_sDPId VARCHAR(8), IN p_sScripName VARCHAR(100),
    IN p_sISIN VARCHAR(12), IN p_nQuantity INT, IN p_sDescription VARCHAR(50))
BEGIN
    INSERT INTO tblDPBankRequest (sMessageType, sTxnRefNo, sUserId, sGroupId, sExchange, sDPBankId, sClientId, sDPId, sScripName, sISIN, nQuantity, sDescription)
    VALUES (p_nMessageValue, p_sTxnRefNo, p_sUserId, p_sGroupId, p_sExchange, p_sDPBankId, p_sClientId, p_sDPId, p_sScripName, p_sISIN, p_nQuantity, p_sDescription);
    SELECT LAST_INSERT_ID();
END //
CREATE PROCEDURE stp_InsertDPBankResponse(IN p_sAppId VARCHAR(20), IN p_sMessageType VARCHAR(10), IN p_sTxnRefNo VARCHAR(30), IN p_sUserId VARCHAR(50),
    IN p_sGroupId VARCHAR(20), IN p_sExchange VARCHAR(5), IN p_sDPBankId VARCHAR(20), IN p_sClientId VARCHAR(16), IN p_sDPId VARCHAR(8),
    IN p_sISIN VARCHAR(12), IN p_nQuantity INT, IN p_sBankRefNo VARCHAR(30), IN p_nResponseCode INT, IN p_sResponseMsg VARCHAR(100), IN p_sRespCode VARCHAR(10))
BEGIN
    INSERT INTO tblDPBankResponse (sAppId, sMessageType, sTxnRefNo, sUserId, sGroupId, sExchange, sDPBankId, sClientId, sDPId, sISIN, nQuantity,
        sBankRefNo, nResponseCode, sResponseMsg, sRespCode)
    VALUES (p_sAppId, p_sMessageType, p_sTxnRefNo, p_sUserId, p_sGroupId, p_sExchange, p_sDPBankId, p_sClientId, p_sDPId, p_sISIN, p_nQuantity,
        p_sBankRefNo, p_nResponseCode, p_sResponseMsg, p_sRespCode);
END //
CREATE PROCEDURE stp_DPUpdateResponseStatus(IN p_sUserId VARCHAR(50), IN p_sGroupId VARCHAR(20), IN p_sISIN VARCHAR(12), IN p_sTxnRefNo VARCHAR(30),
    IN p_cFlag CHAR(1))
BEGIN
    UPDATE tblDPBankRequest SET cResponseStatus = p_cFlag
     WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId AND sISIN = p_sISIN AND sTxnRefNo = p_sTxnRefNo;
END //
-- manager and dealer code of the request a response answers (nProductId: the segment/product the request named)
CREATE PROCEDURE stp_GetDPOMSDetails(IN p_sTxnRefNo VARCHAR(30), IN p_sISIN VARCHAR(12))
BEGIN
    SELECT sManagerId, sDealerCode, nSegmentId AS nProductId FROM tblDPBankRequest
     WHERE sTxnRefNo = p_sTxnRefNo AND sISIN = p_sISIN ORDER BY nId DESC LIMIT 1;
END //
CREATE PROCEDURE stp_DPInsertRequestInitiatedFrom(IN p_sUserId VARCHAR(50), IN p_sGroupId VARCHAR(20), IN p_sDealerCode VARCHAR(20),
    IN p_sGroupCode VARCHAR(20), IN p_sBankId VARCHAR(20), IN p_sCallingProduct VARCHAR(30), IN p_sCallingPage VARCHAR(200), IN p_bIsMobile TINYINT)
BEGIN
    INSERT INTO tblDPRequestInitiatedFrom (sUserId, sGroupId, sDealerCode, sGroupCode, sBankId, sCallingProduct, sCallingPage, bIsMobileDevice)
    VALUES (p_sUserId, p_sGroupId, p_sDealerCode, p_sGroupCode, p_sBankId, p_sCallingProduct, p_sCallingPage, p_bIsMobile);
END //
CREATE PROCEDURE stp_DPGetRequestInitiatedFrom(IN p_sUserId VARCHAR(50), IN p_sGroupId VARCHAR(20))
BEGIN
    SELECT sCallingProduct, sCallingPage, sBankId FROM tblDPRequestInitiatedFrom
     WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId ORDER BY nId DESC LIMIT 1;
END //
CREATE PROCEDURE stp_GetUniqueDPID()
BEGIN
    UPDATE tblDPUniqueId SET nLastId = LAST_INSERT_ID(nLastId + 1);
    SELECT LAST_INSERT_ID();
END //
CREATE PROCEDURE stp_GetDPTraceNo(IN p_sBankId VARCHAR(20))
BEGIN
    SELECT sDPSMID FROM tblDPTraceNo WHERE sBankId = p_sBankId;
END //
CREATE PROCEDURE stp_SetDPTraceNo(IN p_sBankId VARCHAR(20), IN p_sTxnRefNo VARCHAR(30), IN p_sDPSMID CHAR(8))
BEGIN
    REPLACE INTO tblDPTraceNo VALUES (p_sBankId, p_sDPSMID, p_sTxnRefNo);
END //
-- what the user had held at the bank today (holds less releases confirmed), by ISIN
CREATE PROCEDURE stp_DPGetTodaysHoldQty(IN p_sUserId VARCHAR(50), IN p_sDPBankId VARCHAR(20), IN p_sISIN VARCHAR(12), IN p_sDPId VARCHAR(8),
    IN p_sBeneficiaryAccNo VARCHAR(16), IN p_nProductId INT)
BEGIN
    SELECT sISIN, SUM(IF(sMessageType = '2', -nQuantity, nQuantity)) AS nHoldQty FROM tblDPBankResponse
     WHERE nResponseCode = 0 AND sUserId = p_sUserId AND sDPBankId = p_sDPBankId AND (p_sISIN = '' OR sISIN = p_sISIN)
       AND (p_sDPId = '' OR sDPId = p_sDPId) AND (p_sBeneficiaryAccNo = '' OR sClientId = p_sBeneficiaryAccNo) AND dtCreated >= CURDATE()
     GROUP BY sISIN;
END //
CREATE PROCEDURE stp_InsertDPOMSRequest(IN p_sTxnRefNo VARCHAR(30), IN p_sDealerId VARCHAR(50), IN p_sGroupId VARCHAR(20), IN p_sDealerCode VARCHAR(20),
    IN p_sMGRDealerId VARCHAR(20), IN p_sManagerId VARCHAR(50), IN p_sExchange VARCHAR(5), IN p_sDPBankId VARCHAR(20), IN p_sDPId VARCHAR(16),
    IN p_sISIN VARCHAR(12), IN p_nIncrementalQty INT, IN p_nCollateralQty INT, IN p_nCollateralPrice DOUBLE, IN p_nHaircutPer INT,
    IN p_nDPMessageCode INT, IN p_sDesc VARCHAR(100))
BEGIN
    INSERT INTO tblDPOMSRequest (sTxnRefNo, sDealerId, sGroupId, sDealerCode, sMGRDealerId, sManagerId, sExchange, sDPBankId, sDPId, sISIN,
        nIncrementalQty, nCollateralQty, nCollateralPrice, nHaircutPer, nDPMessageCode, sDesc)
    VALUES (p_sTxnRefNo, p_sDealerId, p_sGroupId, p_sDealerCode, p_sMGRDealerId, p_sManagerId, p_sExchange, p_sDPBankId, p_sDPId, p_sISIN,
        p_nIncrementalQty, p_nCollateralQty, p_nCollateralPrice, p_nHaircutPer, p_nDPMessageCode, p_sDesc);
END //
-- whether the OMS answered a DP allocation ('1') and its answer
CREATE PROCEDURE stp_GetDPTransactionId(IN p_sTxnRefNo VARCHAR(30))
BEGIN
    SELECT cResponseReceived, sResponseFlag FROM tblDPOMSRequest WHERE sTxnRefNo = p_sTxnRefNo ORDER BY nId DESC LIMIT 1;
END //
CREATE PROCEDURE stp_InsertDPOMSError(IN p_sTxnRefNo VARCHAR(30))
BEGIN
    INSERT INTO tblDPOMSError (sTxnRefNo) VALUES (p_sTxnRefNo);
END //
DELIMITER ;
