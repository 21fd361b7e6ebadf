-- netnet_pg: the PG database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 3: DataFetcher tests (tests/DataFetcherTests.cs) call these in the T-SQL forms the code sends.
DELIMITER //
CREATE PROCEDURE stp_TestDataFetcher(IN sName VARCHAR(50), IN nCount INT)
BEGIN
    WITH RECURSIVE tblRows(nRow) AS (SELECT 1 UNION ALL SELECT nRow + 1 FROM tblRows WHERE nRow < nCount)
    SELECT sName AS sName, nRow FROM tblRows;
END //
CREATE PROCEDURE stp_TestDataFetcherOut(IN sName VARCHAR(50), OUT nLength INT)
BEGIN
    SET nLength = CHAR_LENGTH(sName);
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 5: PG deposit through a bank (DataSender, BankRequest, AllBankResponse, CommonMethods.ProcessBankResponse,
-- web/PG/SendDataPG.aspx). Bank URLs point at the bank stand-in (stubs/bank/bank.py) on 127.0.0.1:8090.
CREATE TABLE tblPGBankMaster (sBankId VARCHAR(20) PRIMARY KEY, sBankName VARCHAR(100), nGroupId INT, sInterfaceType VARCHAR(5),
    BlockThirdParty VARCHAR(1), sBankURL VARCHAR(300), sReturnURL VARCHAR(300), sUrlReferrer VARCHAR(300), sReconciliationURL VARCHAR(300),
    nActive INT DEFAULT 1);
CREATE TABLE tblPGBankMerchant (sBankId VARCHAR(20), sProductId VARCHAR(10), sGroupId VARCHAR(20) DEFAULT '', sMerchantId VARCHAR(50),
    sMemberLoginId VARCHAR(50), sMemberPassword VARCHAR(100), sChecksumKey VARCHAR(100), sRequestHashKey VARCHAR(100), sResponseHashKey VARCHAR(100));
CREATE TABLE tblPGProduct (sProductId VARCHAR(10), sManagerVersion VARCHAR(20) DEFAULT '', sProductName VARCHAR(50), sProductType VARCHAR(20));
CREATE TABLE tblPGPeriodicityMapping (sProductId VARCHAR(10), sManagerVersion VARCHAR(20) DEFAULT '', nPGPeriodicityId BIGINT, sPGPeriodicityName VARCHAR(50));
CREATE TABLE tblPGBankRequest (nTxnRefNo VARCHAR(30) PRIMARY KEY, sBankId VARCHAR(20), sInterfaceType VARCHAR(5), sFromCustId VARCHAR(30),
    sGroupId VARCHAR(20), sMerchantId VARCHAR(50), sFromAccNo VARCHAR(30), sToAccNo VARCHAR(30) DEFAULT '', sUPIID VARCHAR(50) DEFAULT '',
    sDescription VARCHAR(50) DEFAULT '', nAmount DECIMAL(18,2), sCurrency VARCHAR(5), sProductId VARCHAR(10), sManagerId VARCHAR(30),
    sDateTime VARCHAR(30), TransType VARCHAR(2) DEFAULT 'H', cStatusFlag VARCHAR(1) DEFAULT 'N', sATOMRefNo VARCHAR(50));
CREATE TABLE tblPGFundTransferRequest (nTxnRefNo VARCHAR(30), sRequestQuery VARCHAR(1000), sMerchantId VARCHAR(50), sBankId VARCHAR(20), sProductId VARCHAR(10));
CREATE TABLE tblPGBankResponse (nId INT AUTO_INCREMENT PRIMARY KEY, sInterfaceType VARCHAR(5), nTxnRefNo VARCHAR(30), nResponseCode INT,
    sCustId VARCHAR(30), sTaxDetails VARCHAR(100), sCurrency VARCHAR(5), nAmount DECIMAL(18,2), nServiceCharge DECIMAL(18,2),
    cSuccessFlag VARCHAR(1), cFailureFlag VARCHAR(1), sDateTime VARCHAR(30), sBankRefNo VARCHAR(50), sResponseMsg VARCHAR(500),
    sBankId VARCHAR(20), sFromAccNo VARCHAR(30), sGroupId VARCHAR(20), sINBRefNo VARCHAR(50), dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblPGFundPeriodicityMapping (sProductId VARCHAR(10), nPeriodicity BIGINT, sDealerId VARCHAR(30), sGroupId VARCHAR(20),
    nCashCollateral BIGINT, sTxnRefNo VARCHAR(30), cStatus VARCHAR(1), sCreatedBy VARCHAR(30), sManagerVersion VARCHAR(20), dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblPGFundAllocationRequest (nId INT AUTO_INCREMENT PRIMARY KEY, nFundRef INT, sClientId VARCHAR(30), nAmount DECIMAL(18,2),
    sTxnRefNo VARCHAR(30), sSource VARCHAR(10), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), nPeriodicity BIGINT, nSentToOMS INT, dtCreated DATETIME DEFAULT NOW());

INSERT INTO tblPGBankMaster VALUES
 ('HDFCEPI', 'HDFC Bank', 0, 'EPI', '1', 'http://127.0.0.1:8090/hdfc', 'http://127.0.0.1:8080/PG/ResultHDFC.aspx', 'http://127.0.0.1:8090', '', 1),
 ('AXIS', 'Axis Bank', 2, 'EPI', '1', 'http://127.0.0.1:8090/axis', 'http://127.0.0.1:8080/PG/ResultAxis.aspx', 'http://127.0.0.1:8090', '', 1),
 ('ATOMPG', 'ATOM', 10, 'EPI', '1', 'http://127.0.0.1:8090/atom', 'http://127.0.0.1:8080/PG/ResultAtom.aspx', 'http://127.0.0.1:8090', 'http://127.0.0.1:8090/atom', 1),
 ('BOIHOLD', 'Bank of India', 3, 'S2S', '1', 'http://127.0.0.1:8090/fcrtxn', 'http://127.0.0.1:8080/PG/S2SRequestResponse.aspx', '', '', 1),
 ('SIBHOLD', 'South Indian Bank', 20, 'EPI', '1', 'http://127.0.0.1:8090/sib', 'http://127.0.0.1:8080/PG/ResultSIB.aspx', '', '', 1),
 ('UPIHDFC', 'HDFC UPI', 35, 'EPI', '1', 'http://127.0.0.1:8090/upihdfc', 'http://127.0.0.1:8080/PG/ResultUPIHDFC.aspx', '', '', 1),
 ('ICI', 'ICICI Bank', 1, 'EPI', '1', 'http://127.0.0.1:8090/ici', 'http://127.0.0.1:8080/PG/ResultICICI.aspx', 'http://127.0.0.1:8090', 'http://127.0.0.1:8090/ici', 1),
 ('TechView1', 'TechProcess', 3, 'S2S', '1', 'http://127.0.0.1:8090/fcrtxn', 'http://127.0.0.1:8080/PG/S2SRequestResponse.aspx', 'http://127.0.0.1:8080', 'http://127.0.0.1:8090/recon', 1);
-- keys shared with the bank stand-in (stubs/bank/bank.json); ATOM's request hash key is kept Base64-encoded, as BankRequest reads it
INSERT INTO tblPGBankMerchant VALUES
 ('HDFCEPI', '1', '', 'HDFCNETNET', '', '', 'HDFCCHECKSUMKEY1', '', ''),
 ('AXIS', '1', '', 'AXISNETNET', '', '', '', '', ''),
 ('ATOMPG', '1', '', 'ATOMNETNET', 'ATOMNETNET', 'Test@123', '', 'QVRPTVJFUUhBU0hLRVkwMQ==', ''),
 ('BOIHOLD', '1', '', 'BOINETNET', '', '', '', '', ''),
 ('SIBHOLD', '1', '', 'SIBNETNET', '', '', '', '', ''),
 ('UPIHDFC', '1', '', 'UPIHDFCNETNET', '', '', '', 'UPIHDFCREQKEY001', 'UPIHDFCRESKEY001'),
 ('ICI', '1', '', 'ICINETNET', '', '', '', '', ''),
 ('TechView1', '1', '', 'TECHNETNET', 'TECHNETNET', '', '', '', '');
INSERT INTO tblPGProduct VALUES ('1', '', 'Equity', 'EQ'), ('7', '', 'IPO', 'IPO'), ('8', '', 'Mutual Fund', 'MF');
INSERT INTO tblPGPeriodicityMapping VALUES ('1', '', 1, 'NSE Cash'), ('1', '', 2, 'NSE Derivatives');

DELIMITER //
CREATE PROCEDURE stp_GetActiveBankDetails(IN p_sBankId VARCHAR(20))
BEGIN
    SELECT * FROM tblPGBankMaster WHERE sBankId = p_sBankId AND nActive = 1;
END //
CREATE PROCEDURE stp_GetBankDetails(IN p_sBankId VARCHAR(20))
BEGIN
    SELECT sBankId, sBankName FROM tblPGBankMaster WHERE sBankId = p_sBankId;
END //
CREATE PROCEDURE stp_GetBankMerchantAndGroupId(IN p_sBankId VARCHAR(20), IN p_sProductId VARCHAR(10), IN p_sGroupId VARCHAR(20))
BEGIN
    SELECT m.*, b.nGroupId FROM tblPGBankMerchant m JOIN tblPGBankMaster b ON b.sBankId = m.sBankId
    WHERE m.sBankId = p_sBankId AND m.sProductId = p_sProductId AND (m.sGroupId = '' OR m.sGroupId = p_sGroupId)
    ORDER BY m.sGroupId DESC LIMIT 1;
END //
CREATE PROCEDURE stp_GetProductName(IN p_sProductId VARCHAR(10), IN p_sManagerVersion VARCHAR(20))
BEGIN
    SELECT sProductName, sProductType FROM tblPGProduct WHERE sProductId = p_sProductId AND (sManagerVersion = '' OR sManagerVersion = p_sManagerVersion)
    ORDER BY sManagerVersion DESC LIMIT 1;
END //
-- the referrer and reconciliation URL of a bank, with the request being returned (ReconcileBankResponse checks that request with the bank)
CREATE PROCEDURE stp_GetUrlReferrer(IN p_sBankId VARCHAR(20), IN p_nTxnRefNo VARCHAR(30))
BEGIN
    SELECT b.sUrlReferrer, b.sReconciliationURL, b.sReturnURL, b.nGroupId, r.sMerchantId, r.sFromCustId, r.sFromAccNo, r.nTxnRefNo,
        r.nAmount, r.sCurrency, r.sProductId, r.sGroupId, r.sDateTime, r.TransType
    FROM tblPGBankMaster b LEFT JOIN tblPGBankRequest r ON r.nTxnRefNo = p_nTxnRefNo AND r.sBankId = b.sBankId
    WHERE b.sBankId = p_sBankId;
END //
-- the bank's URL and merchant, where BankResponse verifies an ICICI return
CREATE PROCEDURE stp_GetBankURLDetails(IN p_sBankId VARCHAR(20))
BEGIN
    SELECT b.sBankURL, m.sMerchantId FROM tblPGBankMaster b LEFT JOIN tblPGBankMerchant m ON m.sBankId = b.sBankId
    WHERE b.sBankId = p_sBankId ORDER BY m.sProductId LIMIT 1;
END //
-- the request the deposit page records before it sends the client to the bank
CREATE PROCEDURE stp_InsertBankRequest(IN p_nTxnRefNo VARCHAR(30), IN p_sBankId VARCHAR(20), IN p_sInterfaceType VARCHAR(5), IN p_sFromCustId VARCHAR(30),
    IN p_sGroupId VARCHAR(20), IN p_sMerchantId VARCHAR(50), IN p_sFromAccNo VARCHAR(30), IN p_nAmount DECIMAL(18,2), IN p_sCurrency VARCHAR(5),
    IN p_sProductId VARCHAR(10), IN p_sManagerId VARCHAR(30), IN p_sDescription VARCHAR(50))
BEGIN
    INSERT INTO tblPGBankRequest (nTxnRefNo, sBankId, sInterfaceType, sFromCustId, sGroupId, sMerchantId, sFromAccNo, nAmount, sCurrency, sProductId,
        sManagerId, sDescription, sDateTime)
    VALUES (p_nTxnRefNo, p_sBankId, p_sInterfaceType, p_sFromCustId, p_sGroupId, p_sMerchantId, p_sFromAccNo, p_nAmount, p_sCurrency, p_sProductId,
        p_sManagerId, p_sDescription, DATE_FORMAT(NOW(), '%Y-%m-%d %H:%i:%s'));
END //
CREATE PROCEDURE stp_PGInsertFundTransferRequest(IN p_nTxnRefNo VARCHAR(30), IN p_sRequestQuery VARCHAR(1000), IN p_sMerchantId VARCHAR(50),
    IN p_sBankId VARCHAR(20), IN p_sProductId VARCHAR(10))
BEGIN
    INSERT INTO tblPGFundTransferRequest VALUES (p_nTxnRefNo, p_sRequestQuery, p_sMerchantId, p_sBankId, p_sProductId);
END //
-- the recorded request (its checksum key) that BankResponse checks an HDFC return's checksum with
CREATE PROCEDURE stp_PGGetFundTransferRequest(IN p_nTxnRefNo VARCHAR(30))
BEGIN
    SELECT * FROM tblPGFundTransferRequest WHERE nTxnRefNo = p_nTxnRefNo;
END //
CREATE PROCEDURE stp_GetBankRequestDetails(IN p_sBankId VARCHAR(20), IN p_nTxnRefNo VARCHAR(30), IN p_sInterfaceType VARCHAR(5))
BEGIN
    SELECT * FROM tblPGBankRequest WHERE nTxnRefNo = p_nTxnRefNo AND (p_sBankId = '' OR sBankId = p_sBankId);
END //
CREATE PROCEDURE stp_UpdatePGATOMResponse(IN p_nTxnRefNo VARCHAR(30), IN p_sATOMRefNo VARCHAR(50), IN p_sCustId VARCHAR(30))
BEGIN
    UPDATE tblPGBankRequest SET sATOMRefNo = p_sATOMRefNo WHERE nTxnRefNo = p_nTxnRefNo AND sFromCustId = p_sCustId;
END //
CREATE PROCEDURE stp_InsertBankResponse(IN p_sInterfaceType VARCHAR(5), IN p_nTxnRefNo VARCHAR(30), IN p_nResponseCode INT, IN p_sCustId VARCHAR(30),
    IN p_sTaxDetails VARCHAR(100), IN p_sCurrency VARCHAR(5), IN p_nAmount DECIMAL(18,2), IN p_nServiceCharge DECIMAL(18,2), IN p_cSuccessFlag VARCHAR(1),
    IN p_cFailureFlag VARCHAR(1), IN p_sDateTime VARCHAR(30), IN p_sBankRefNo VARCHAR(50), IN p_sResponseMsg VARCHAR(500), IN p_sBankId VARCHAR(20),
    IN p_sFromAccNo VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_sINBRefNo VARCHAR(50))
BEGIN
    INSERT INTO tblPGBankResponse (sInterfaceType, nTxnRefNo, nResponseCode, sCustId, sTaxDetails, sCurrency, nAmount, nServiceCharge, cSuccessFlag,
        cFailureFlag, sDateTime, sBankRefNo, sResponseMsg, sBankId, sFromAccNo, sGroupId, sINBRefNo)
    VALUES (p_sInterfaceType, p_nTxnRefNo, p_nResponseCode, p_sCustId, p_sTaxDetails, p_sCurrency, p_nAmount, p_nServiceCharge, p_cSuccessFlag,
        p_cFailureFlag, p_sDateTime, p_sBankRefNo, p_sResponseMsg, p_sBankId, p_sFromAccNo, p_sGroupId, p_sINBRefNo);
END //
CREATE PROCEDURE stp_PGUpdateBankRequestFlag(IN p_nTxnRefNo VARCHAR(30), IN p_cStatusFlag VARCHAR(1))
BEGIN
    UPDATE tblPGBankRequest SET cStatusFlag = p_cStatusFlag WHERE nTxnRefNo = p_nTxnRefNo;
END //
CREATE PROCEDURE stp_GetManagerIPAndProductType(IN p_nTxnRefNo VARCHAR(30))
BEGIN
    SELECT r.sManagerId, p.sProductType FROM tblPGBankRequest r LEFT JOIN tblPGProduct p ON p.sProductId = r.sProductId WHERE r.nTxnRefNo = p_nTxnRefNo;
END //
-- the request, then the limit credits already made for it (a second return of the same transaction credits nothing)
CREATE PROCEDURE stp_GetTransactionDetail1(IN p_nTxnRefNo VARCHAR(30))
BEGIN
    SELECT sGroupId, sFromCustId AS sLoginId, sProductId, nAmount FROM tblPGBankRequest WHERE nTxnRefNo = p_nTxnRefNo;
    SELECT * FROM tblPGFundPeriodicityMapping WHERE sTxnRefNo = p_nTxnRefNo;
END //
CREATE PROCEDURE stp_GetMappedPGPeriodicity(IN p_sProductId VARCHAR(10), IN p_sFlag VARCHAR(1), IN p_sManagerVersion VARCHAR(20))
BEGIN
    SELECT nPGPeriodicityId, sPGPeriodicityName FROM tblPGPeriodicityMapping
    WHERE sProductId = p_sProductId AND (sManagerVersion = '' OR sManagerVersion = p_sManagerVersion) ORDER BY nPGPeriodicityId;
END //
CREATE PROCEDURE stp_PGInsertFundPeriodicityMapping(IN p_sProductId VARCHAR(10), IN p_nPeriodicity BIGINT, IN p_sDealerId VARCHAR(30),
    IN p_sGroupId VARCHAR(20), IN p_nCash BIGINT, IN p_sTxnRefNo VARCHAR(30), IN p_cStatus VARCHAR(1), IN p_sCreatedBy VARCHAR(30), IN p_sManagerVersion VARCHAR(20))
BEGIN
    INSERT INTO tblPGFundPeriodicityMapping (sProductId, nPeriodicity, sDealerId, sGroupId, nCashCollateral, sTxnRefNo, cStatus, sCreatedBy, sManagerVersion)
    VALUES (p_sProductId, p_nPeriodicity, p_sDealerId, p_sGroupId, p_nCash, p_sTxnRefNo, p_cStatus, p_sCreatedBy, p_sManagerVersion);
END //
CREATE PROCEDURE stp_PGInsertFundAllocationRequest(IN p_nFundRef INT, IN p_sClientId VARCHAR(30), IN p_nAmount DECIMAL(18,2), IN p_sTxnRefNo VARCHAR(30),
    IN p_sSource VARCHAR(10), IN p_sCreatedBy VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nPeriodicity BIGINT, IN p_nSentToOMS INT)
BEGIN
    INSERT INTO tblPGFundAllocationRequest (nFundRef, sClientId, nAmount, sTxnRefNo, sSource, sCreatedBy, sGroupId, nPeriodicity, nSentToOMS)
    VALUES (p_nFundRef, p_sClientId, p_nAmount, p_sTxnRefNo, p_sSource, p_sCreatedBy, p_sGroupId, p_nPeriodicity, p_nSentToOMS);
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 13: the users' limits that the REST call POST /API/NetNet/UpdateUserLimit sets (WEBBL.PGDataFetcher.UpdateUserLimit).
CREATE TABLE tbl_UserLimit (sUserId VARCHAR(50), sGroupId VARCHAR(20), nLimit DECIMAL(18,2) NOT NULL, dtUpdated DATETIME,
    PRIMARY KEY (sUserId, sGroupId));
INSERT INTO tbl_UserLimit VALUES ('CLIENT1', 'GRP1', 10000, NOW());
DELIMITER //
-- sets the user's limit (a user without one gets it) and answers the user's limit row
CREATE PROCEDURE stp_UpdateUserLimit(IN p_UserId VARCHAR(50), IN p_GroupId VARCHAR(20), IN p_Limit DECIMAL(18,2))
BEGIN
    INSERT INTO tbl_UserLimit VALUES (p_UserId, p_GroupId, p_Limit, NOW()) ON DUPLICATE KEY UPDATE nLimit = p_Limit, dtUpdated = NOW();
    SELECT sUserId, sGroupId, nLimit FROM tbl_UserLimit WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 6: fund allocation between products (clsPGFundAllocation; FundAllocation.aspx, ProcessSendData.aspx), withdrawal
-- requests (FundWithdrawalRequests.aspx), BOB/Axis hold and release (ResultBOB.aspx, AxisHoldRelease.aspx), ING OTAC
-- records (OTACDetails.aspx) and the terminal's PG service (PGWCF, WEBBL/DataFetcher.PG.cs). Product balances, moves
-- and withdrawals are kept in paise (clsPGFundAllocation's "DB unit", amount x 100); the reports answer rupees.
-- Products: 1 equity (the OMS's limits), 7 IPO, 8 mutual fund. A withdrawal request is P(ending) until the client
-- C(ancels) it or an admin A(pproves: the funds move) or R(ejects) it; the OM database keeps a copy (db/odin.sql).
-- Dates are asked as yyyyMMdd numbers.
CREATE TABLE tblPGProductBalance (sClientId VARCHAR(30), sGroupId VARCHAR(20), nProductId INT, nAmount DECIMAL(18,2),
    PRIMARY KEY (sClientId, sGroupId, nProductId));
CREATE TABLE tblPGFundWithdrawalRequest (nId INT AUTO_INCREMENT PRIMARY KEY, nFromProduct INT, nToProduct INT, sClientId VARCHAR(30),
    nAmount DECIMAL(18,2), sTxnRefNo VARCHAR(30), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), nSentToOMS INT, cStatus VARCHAR(1) DEFAULT 'P',
    nOMSStatus INT DEFAULT 0, dtCreated DATETIME DEFAULT NOW(), dtUpdated DATETIME);
CREATE TABLE tblPGFundMovement (nId INT AUTO_INCREMENT PRIMARY KEY, nFromProduct INT, nToProduct INT, sClientId VARCHAR(30), nAmount DECIMAL(18,2),
    sTxnRefNo VARCHAR(30), sSource VARCHAR(10), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblPGPrioritySettings (sClientId VARCHAR(30), sGroupId VARCHAR(20), nProductId INT, nPriority INT);
CREATE TABLE tblPGManagerStatus (sManagerIp VARCHAR(50) PRIMARY KEY, sStatus VARCHAR(2));
CREATE TABLE tblPGUniqueId (sType VARCHAR(5) PRIMARY KEY, nLastId BIGINT);
CREATE TABLE tblPGOMSError (sTxnRefNo VARCHAR(30), dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblPGOTACDetails (sClientId VARCHAR(30), sGroupId VARCHAR(20), nFailureAttempts INT, sTxnRefNo VARCHAR(30), dtUpdated DATETIME,
    PRIMARY KEY (sClientId, sGroupId));
CREATE TABLE tblPGBOBRequestResponse (sTxnRefNo VARCHAR(30), sBankId VARCHAR(20), sUserId VARCHAR(30), sGroupId VARCHAR(20),
    nRequestType INT, nBlockedAmt DECIMAL(18,2), nAvailBalance DECIMAL(18,2), bRespReceived INT, sResponse VARCHAR(500), sEnteredBy VARCHAR(30),
    dtUpdated DATETIME, PRIMARY KEY (sTxnRefNo, nRequestType));
CREATE TABLE tblPGPayoutRequest (sTxnRefNo VARCHAR(30) PRIMARY KEY, sClientId VARCHAR(30), sGroupId VARCHAR(20), sExchange VARCHAR(20),
    sNarration VARCHAR(200), nAmount DECIMAL(18,2), cStatus VARCHAR(1) DEFAULT 'P', dtCreated DATETIME DEFAULT NOW());

INSERT INTO tblPGProductBalance VALUES ('CLIENT1', 'GRP1', 1, 500000), ('CLIENT1', 'GRP1', 7, 0), ('CLIENT1', 'GRP1', 8, 100000);
INSERT INTO tblPGPrioritySettings VALUES ('CLIENT1', 'GRP1', 1, 1), ('CLIENT1', 'GRP1', 8, 2);
INSERT INTO tblPGManagerStatus VALUES ('127.0.0.1', '1');
INSERT INTO tblPGUniqueId VALUES ('12', 1000);
-- BOB eDrishti (group 30): DataSender sends the client to ResultBOB.aspx, which puts the hold on the bank's queue
INSERT INTO tblPGBankMaster VALUES ('BOB', 'Bank of Baroda', 30, 'EPI', '1', '', 'http://127.0.0.1:8080/PG/ResultBOB.aspx', '', '', 1);
INSERT INTO tblPGBankMerchant VALUES ('BOB', '1', '', 'BOBNETNET', '', '', '', '', '');

DELIMITER //
CREATE PROCEDURE stp_PGInsertFundWithdrawalRequest(IN p_nFromProduct INT, IN p_nToProduct INT, IN p_sClientId VARCHAR(30), IN p_nAmount DECIMAL(18,2),
    IN p_sTxnRefNo VARCHAR(30), IN p_sCreatedBy VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nSentToOMS INT)
BEGIN
    INSERT INTO tblPGFundWithdrawalRequest (nFromProduct, nToProduct, sClientId, nAmount, sTxnRefNo, sCreatedBy, sGroupId, nSentToOMS)
    VALUES (p_nFromProduct, p_nToProduct, p_sClientId, p_nAmount, p_sTxnRefNo, p_sCreatedBy, p_sGroupId, p_nSentToOMS);
END //
CREATE PROCEDURE stp_PGMoveFunds(IN p_nFromProduct INT, IN p_nToProduct INT, IN p_sClientId VARCHAR(30), IN p_nAmount DECIMAL(18,2),
    IN p_sTxnRefNo VARCHAR(30), IN p_sSource VARCHAR(10), IN p_sCreatedBy VARCHAR(30), IN p_sGroupId VARCHAR(20))
BEGIN
    IF p_nAmount <= 0 OR p_nFromProduct = p_nToProduct OR COALESCE((SELECT nAmount FROM tblPGProductBalance WHERE sClientId = p_sClientId
        AND sGroupId = p_sGroupId AND nProductId = p_nFromProduct), 0) < p_nAmount THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Insufficient balance in the product';
    END IF;
    UPDATE tblPGProductBalance SET nAmount = nAmount - p_nAmount WHERE sClientId = p_sClientId AND sGroupId = p_sGroupId AND nProductId = p_nFromProduct;
    INSERT INTO tblPGProductBalance VALUES (p_sClientId, p_sGroupId, p_nToProduct, p_nAmount) ON DUPLICATE KEY UPDATE nAmount = nAmount + p_nAmount;
    INSERT INTO tblPGFundMovement (nFromProduct, nToProduct, sClientId, nAmount, sTxnRefNo, sSource, sCreatedBy, sGroupId)
    VALUES (p_nFromProduct, p_nToProduct, p_sClientId, p_nAmount, p_sTxnRefNo, p_sSource, p_sCreatedBy, p_sGroupId);
END //
-- a client (p_nAdminUser 0) may only cancel, an admin approve or reject, a pending request; approval moves the funds
CREATE PROCEDURE stp_PGUpdateFundWithdrawalStatus(IN p_sClientId VARCHAR(30), IN p_sTxnRefNo VARCHAR(30), IN p_sStatus VARCHAR(1), IN p_nAdminUser INT)
BEGIN
    DECLARE v_cStatus VARCHAR(1);
    DECLARE v_nFrom, v_nTo INT;
    DECLARE v_nAmount DECIMAL(18,2);
    DECLARE v_sGroupId VARCHAR(20);
    SELECT cStatus, nFromProduct, nToProduct, nAmount, sGroupId INTO v_cStatus, v_nFrom, v_nTo, v_nAmount, v_sGroupId
    FROM tblPGFundWithdrawalRequest WHERE sTxnRefNo = p_sTxnRefNo AND sClientId = p_sClientId LIMIT 1;
    IF v_cStatus IS NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'No such withdrawal request';
    ELSEIF v_cStatus <> 'P' THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The request is no longer pending';
    ELSEIF (p_nAdminUser = 0 AND p_sStatus <> 'C') OR (p_nAdminUser <> 0 AND p_sStatus NOT IN ('A', 'R')) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The status may not be set by this user';
    END IF;
    IF p_sStatus = 'A' THEN
        CALL stp_PGMoveFunds(v_nFrom, v_nTo, p_sClientId, v_nAmount, p_sTxnRefNo, 'FW', 'ADMIN', v_sGroupId);
    END IF;
    UPDATE tblPGFundWithdrawalRequest SET cStatus = p_sStatus, dtUpdated = NOW() WHERE sTxnRefNo = p_sTxnRefNo AND sClientId = p_sClientId;
END //
-- a client sees his own requests; an admin those of the client asked for (all when none), of every group
CREATE PROCEDURE stp_PGGetFundsWithdrawalRequests(IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nFromDate BIGINT, IN p_nToDate BIGINT,
    IN p_sStatus VARCHAR(1), IN p_bAdminUser INT)
BEGIN
    SELECT sTxnRefNo, sClientId, sGroupId, nFromProduct, nToProduct, CAST(nAmount / 100 AS DECIMAL(18,2)) AS nAmount, cStatus, dtCreated FROM tblPGFundWithdrawalRequest
    WHERE (p_sClientId = '' AND p_bAdminUser <> 0 OR sClientId = p_sClientId AND (p_bAdminUser <> 0 OR sGroupId = p_sGroupId))
      AND DATE_FORMAT(dtCreated, '%Y%m%d') + 0 BETWEEN p_nFromDate AND p_nToDate AND (p_sStatus = '' OR cStatus = p_sStatus)
    ORDER BY nId DESC;
END //
-- the periodicities a fund allocation of the product is sent to the OMS for (clsPGFundAllocation.FundWithdrawal)
CREATE PROCEDURE stp_GetMappedPeriodicity(IN p_nProductId INT, IN p_sManagerVersion VARCHAR(20))
BEGIN
    SELECT nPGPeriodicityId, sPGPeriodicityName FROM tblPGPeriodicityMapping
    WHERE sProductId = p_nProductId AND (sManagerVersion = '' OR sManagerVersion = p_sManagerVersion) ORDER BY nPGPeriodicityId;
END //
CREATE PROCEDURE stp_PGDeleteFundAllocation(IN p_sTxnRefNo VARCHAR(30))
BEGIN
    DELETE FROM tblPGFundAllocationRequest WHERE sTxnRefNo = p_sTxnRefNo;
    IF ROW_COUNT() = 0 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'No fund allocation on hold';
    END IF;
END //
-- the user's products in his priority order (unset ones last); 'A' (the addition screen): those without a priority
CREATE PROCEDURE stp_GetPGPrioritySettings(IN p_sUserId VARCHAR(30), IN p_sFlag VARCHAR(1), IN p_sGroupId VARCHAR(20))
BEGIN
    SELECT p.sProductId, p.sProductName, s.nPriority FROM tblPGProduct p
    LEFT JOIN tblPGPrioritySettings s ON s.nProductId = p.sProductId AND s.sClientId = p_sUserId AND s.sGroupId = p_sGroupId
    WHERE p.sManagerVersion = '' AND (p_sFlag <> 'A' OR s.nPriority IS NULL) ORDER BY COALESCE(s.nPriority, 99), p.sProductId + 0;
END //
CREATE PROCEDURE stp_GetManagerStatus(IN p_sManagerIp VARCHAR(50))
BEGIN
    SELECT sStatus FROM tblPGManagerStatus WHERE sManagerIp = p_sManagerIp;
END //
CREATE PROCEDURE stp_GetUniqueID(IN p_sType VARCHAR(5))
BEGIN
    UPDATE tblPGUniqueId SET nLastId = LAST_INSERT_ID(nLastId + 1) WHERE sType = p_sType;
    SELECT CONCAT(DATE_FORMAT(NOW(), '%y%m%d'), LAST_INSERT_ID()) AS sUniqueId;
END //
CREATE PROCEDURE stp_InsertPGOMSError(IN p_sTxnRefNo VARCHAR(30))
BEGIN
    INSERT INTO tblPGOMSError (sTxnRefNo) VALUES (p_sTxnRefNo);
END //
-- ING OTAC: the client's record while it is younger than the expiry (minutes), flagged blocked at the failure limit
CREATE PROCEDURE stp_PGGetOTACDetails(IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nExpiryMinutes INT, IN p_nMaxFailures INT)
BEGIN
    SELECT sClientId, sGroupId, nFailureAttempts, sTxnRefNo, dtUpdated, IF(nFailureAttempts >= p_nMaxFailures, 'Y', 'N') AS cBlocked
    FROM tblPGOTACDetails WHERE sClientId = p_sClientId AND sGroupId = p_sGroupId AND dtUpdated >= NOW() - INTERVAL p_nExpiryMinutes MINUTE;
END //
CREATE PROCEDURE stp_PGAddUpdateOTACDetails(IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nFailureAttempts INT, IN p_sTxnRefNo VARCHAR(30))
BEGIN
    INSERT INTO tblPGOTACDetails VALUES (p_sClientId, p_sGroupId, p_nFailureAttempts, p_sTxnRefNo, NOW())
    ON DUPLICATE KEY UPDATE nFailureAttempts = p_nFailureAttempts, sTxnRefNo = p_sTxnRefNo, dtUpdated = NOW();
END //
CREATE PROCEDURE stp_PGDeleteOTACDetails(IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20))
BEGIN
    DELETE FROM tblPGOTACDetails WHERE sClientId = p_sClientId AND sGroupId = p_sGroupId;
END //
-- BOB/Axis: the hold, release or balance enquiry sent to the bank's queue (1 balance, 2 hold, 3 release), updated on a resend of the same
-- request type (a release carries its hold's reference and is kept beside it)
CREATE PROCEDURE stp_PGUpdateBOBRequestResponse(IN p_sBankId VARCHAR(20), IN p_sTxnRefNo VARCHAR(30), IN p_sUserId VARCHAR(30), IN p_sGroupId VARCHAR(20),
    IN p_nRequestType INT, IN p_nBlockedAmt DECIMAL(18,2), IN p_nAvailBalance DECIMAL(18,2), IN p_bRespReceived INT, IN p_sResponse VARCHAR(500),
    IN p_sEnteredBy VARCHAR(30))
BEGIN
    INSERT INTO tblPGBOBRequestResponse VALUES (p_sTxnRefNo, p_sBankId, p_sUserId, p_sGroupId, p_nRequestType, p_nBlockedAmt, p_nAvailBalance,
        p_bRespReceived, p_sResponse, p_sEnteredBy, NOW())
    ON DUPLICATE KEY UPDATE nRequestType = p_nRequestType, nBlockedAmt = p_nBlockedAmt, nAvailBalance = p_nAvailBalance,
        bRespReceived = p_bRespReceived, sResponse = p_sResponse, sEnteredBy = p_sEnteredBy, dtUpdated = NOW();
END //
-- PGWCF: what is on hold with a bank (holds less releases) and whether the bank serves the product
CREATE PROCEDURE stp_PGGetHoldDetails(IN p_sUserId VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_sBankId VARCHAR(20), IN p_sProductId VARCHAR(10))
BEGIN
    SELECT COALESCE(SUM(CASE nRequestType WHEN 2 THEN nBlockedAmt WHEN 3 THEN -nBlockedAmt ELSE 0 END), 0) AS nHeld,
        (SELECT COUNT(*) FROM tblPGBankMerchant WHERE sBankId = p_sBankId AND sProductId = p_sProductId) AS nBankAllowed
    FROM tblPGBOBRequestResponse WHERE sUserId = p_sUserId AND sGroupId = p_sGroupId AND sBankId = p_sBankId;
END //
CREATE PROCEDURE stp_PGGetBanks(IN p_nActiveOnly INT)
BEGIN
    SELECT sBankId, sBankName, nGroupId, sInterfaceType FROM tblPGBankMaster WHERE p_nActiveOnly = 0 OR nActive = 1 ORDER BY sBankName;
END //
CREATE PROCEDURE stp_PGGetProductBankDetails(IN p_sGroupCode VARCHAR(20))
BEGIN
    SELECT DISTINCT m.sProductId, p.sProductName, b.sBankId, b.sBankName FROM tblPGBankMerchant m
    JOIN tblPGBankMaster b ON b.sBankId = m.sBankId AND b.nActive = 1 JOIN tblPGProduct p ON p.sProductId = m.sProductId AND p.sManagerVersion = ''
    WHERE m.sGroupId = '' OR m.sGroupId = p_sGroupCode ORDER BY m.sProductId, b.sBankName;
END //
CREATE PROCEDURE stp_PGGetProducts()
BEGIN
    SELECT sProductId, sProductName, sProductType FROM tblPGProduct WHERE sManagerVersion = '' ORDER BY sProductId + 0;
END //
CREATE PROCEDURE stp_PGGetProductBalances(IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20))
BEGIN
    SELECT p.sProductId, p.sProductName, CAST(COALESCE(b.nAmount, 0) / 100 AS DECIMAL(18,2)) AS nBalance FROM tblPGProduct p
    LEFT JOIN tblPGProductBalance b ON b.nProductId = p.sProductId AND b.sClientId = p_sClientId AND b.sGroupId = p_sGroupId
    WHERE p.sManagerVersion = '' ORDER BY p.sProductId + 0;
END //
-- the deposits through the banks with the bank's latest reply (S success, F failure, P no reply yet)
CREATE PROCEDURE stp_PGGetFundsReport(IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nFromDate BIGINT, IN p_nToDate BIGINT, IN p_sBankId VARCHAR(20))
BEGIN
    SELECT r.nTxnRefNo, r.sBankId, b.sBankName, r.sProductId, r.nAmount, r.sDateTime,
        CASE WHEN s.nResponseCode IS NULL THEN 'P' WHEN s.nResponseCode = 0 THEN 'S' ELSE 'F' END AS cStatus, s.sBankRefNo, s.sResponseMsg
    FROM tblPGBankRequest r JOIN tblPGBankMaster b ON b.sBankId = r.sBankId
    LEFT JOIN tblPGBankResponse s ON s.nId = (SELECT MAX(nId) FROM tblPGBankResponse WHERE nTxnRefNo = r.nTxnRefNo)
    WHERE r.sFromCustId = p_sClientId AND r.sGroupId = p_sGroupId AND (p_sBankId = '' OR r.sBankId = p_sBankId)
      AND REPLACE(LEFT(r.sDateTime, 10), '-', '') + 0 BETWEEN p_nFromDate AND p_nToDate
    ORDER BY r.sDateTime DESC;
END //
CREATE PROCEDURE stp_PGGetFundAllocationReport(IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nFromDate BIGINT, IN p_nToDate BIGINT)
BEGIN
    SELECT sTxnRefNo, nFromProduct, nToProduct, CAST(nAmount / 100 AS DECIMAL(18,2)) AS nAmount, sSource, dtCreated FROM tblPGFundMovement
    WHERE sClientId = p_sClientId AND sGroupId = p_sGroupId AND DATE_FORMAT(dtCreated, '%Y%m%d') + 0 BETWEEN p_nFromDate AND p_nToDate
    ORDER BY nId DESC;
END //
CREATE PROCEDURE stp_PGInsertPayoutRequest(IN p_sTxnRefNo VARCHAR(30), IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_sExchange VARCHAR(20),
    IN p_sNarration VARCHAR(200), IN p_nAmount DECIMAL(18,2))
BEGIN
    INSERT INTO tblPGPayoutRequest (sTxnRefNo, sClientId, sGroupId, sExchange, sNarration, nAmount)
    VALUES (p_sTxnRefNo, p_sClientId, p_sGroupId, p_sExchange, p_sNarration, p_nAmount);
END //
CREATE PROCEDURE stp_PGGetPayoutReport(IN p_sClientId VARCHAR(30), IN p_sGroupId VARCHAR(20), IN p_nFromDate BIGINT, IN p_nToDate BIGINT, IN p_nRecords INT)
BEGIN
    SELECT sTxnRefNo, sExchange, sNarration, nAmount, cStatus, dtCreated FROM tblPGPayoutRequest
    WHERE sClientId = p_sClientId AND sGroupId = p_sGroupId AND DATE_FORMAT(dtCreated, '%Y%m%d') + 0 BETWEEN p_nFromDate AND p_nToDate
    ORDER BY dtCreated DESC, sTxnRefNo DESC LIMIT p_nRecords;
END //
DELIMITER ;

-- ---------------------------------------------------------------------------------------------------------------
-- issue 5 (UPI): the HDFC UPI return pages (ResultUPIHDFC.aspx, ResponseUPIHDFC.aspx) find the merchant whose response key
-- decrypts the reply (the UPIHDFC bank and merchant rows are in the issue-5 block above).
DELIMITER //
CREATE PROCEDURE stp_GetBankMerchantKeys(IN p_sBankId VARCHAR(20))
BEGIN
    SELECT sMerchantId, sResponseHashKey FROM tblPGBankMerchant WHERE sBankId = p_sBankId;
END //
DELIMITER ;
