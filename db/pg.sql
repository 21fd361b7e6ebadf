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
    sTxnRefNo VARCHAR(30), sSource VARCHAR(10), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), dtCreated DATETIME DEFAULT NOW());

INSERT INTO tblPGBankMaster VALUES
 ('HDFCEPI', 'HDFC Bank', 0, 'EPI', '1', 'http://127.0.0.1:8090/hdfc', 'http://127.0.0.1:8080/PG/ResultHDFC.aspx', 'http://127.0.0.1:8090', '', 1),
 ('AXIS', 'Axis Bank', 2, 'EPI', '1', 'http://127.0.0.1:8090/axis', 'http://127.0.0.1:8080/PG/ResultAxis.aspx', 'http://127.0.0.1:8090', '', 1),
 ('ATOMPG', 'ATOM', 10, 'EPI', '1', 'http://127.0.0.1:8090/atom', 'http://127.0.0.1:8080/PG/ResultAtom.aspx', 'http://127.0.0.1:8090', 'http://127.0.0.1:8090/atom', 1),
 ('BOIHOLD', 'Bank of India', 3, 'S2S', '1', 'http://127.0.0.1:8090/fcrtxn', 'http://127.0.0.1:8080/PG/S2SRequestResponse.aspx', '', '', 1),
 ('SIBHOLD', 'South Indian Bank', 20, 'EPI', '1', 'http://127.0.0.1:8090/sib', 'http://127.0.0.1:8080/PG/ResultSIB.aspx', '', '', 1),
 ('UPIHDFC', 'HDFC UPI', 35, 'EPI', '1', 'http://127.0.0.1:8090/upihdfc', 'http://127.0.0.1:8080/PG/ResultUPIHDFC.aspx', '', '', 1),
 ('ICI', 'ICICI Bank', 1, 'EPI', '1', 'http://127.0.0.1:8090/ici', 'http://127.0.0.1:8080/PG/ResultICICI.aspx', 'http://127.0.0.1:8090', 'http://127.0.0.1:8090/ici', 1);
-- keys shared with the bank stand-in (stubs/bank/bank.json); ATOM's request hash key is kept Base64-encoded, as BankRequest reads it
INSERT INTO tblPGBankMerchant VALUES
 ('HDFCEPI', '1', '', 'HDFCNETNET', '', '', 'HDFCCHECKSUMKEY1', '', ''),
 ('AXIS', '1', '', 'AXISNETNET', '', '', '', '', ''),
 ('ATOMPG', '1', '', 'ATOMNETNET', 'ATOMNETNET', 'Test@123', '', 'QVRPTVJFUUhBU0hLRVkwMQ==', ''),
 ('BOIHOLD', '1', '', 'BOINETNET', '', '', '', '', ''),
 ('SIBHOLD', '1', '', 'SIBNETNET', '', '', '', '', ''),
 ('UPIHDFC', '1', '', 'UPIHDFCNETNET', '', '', '', 'UPIHDFCREQKEY001', 'UPIHDFCRESKEY001'),
 ('ICI', '1', '', 'ICINETNET', '', '', '', '', '');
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
-- the referrer and reconciliation URL of a bank, with its latest request (ReconcileBankResponse checks that request with the bank)
CREATE PROCEDURE stp_GetUrlReferrer(IN p_sBankId VARCHAR(20))
BEGIN
    SELECT b.sUrlReferrer, b.sReconciliationURL, b.sReturnURL, b.nGroupId, r.sMerchantId, r.sFromCustId, r.sFromAccNo, r.nTxnRefNo,
        r.nAmount, r.sCurrency, r.sProductId, r.sGroupId, r.sDateTime, r.TransType
    FROM tblPGBankMaster b LEFT JOIN tblPGBankRequest r ON r.nTxnRefNo =
        (SELECT nTxnRefNo FROM tblPGBankRequest WHERE sBankId = b.sBankId ORDER BY sDateTime DESC LIMIT 1)
    WHERE b.sBankId = p_sBankId;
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
    IN p_sSource VARCHAR(10), IN p_sCreatedBy VARCHAR(30), IN p_sGroupId VARCHAR(20))
BEGIN
    INSERT INTO tblPGFundAllocationRequest (nFundRef, sClientId, nAmount, sTxnRefNo, sSource, sCreatedBy, sGroupId)
    VALUES (p_nFundRef, p_sClientId, p_nAmount, p_sTxnRefNo, p_sSource, p_sCreatedBy, p_sGroupId);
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
