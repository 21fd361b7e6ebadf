-- netnet_odin: the OM/ODIN database (stands in for its SQL Server database). Loaded by db/load.sh.

-- ---------------------------------------------------------------------------------------------------------------
-- issue 5: the OM database's copy of a PG limit credit (AllBankResponse writes here too for ODIN users).
CREATE TABLE tblPGFundPeriodicityMapping (sProductId VARCHAR(10), nPeriodicity BIGINT, sDealerId VARCHAR(30), sGroupId VARCHAR(20),
    nCashCollateral BIGINT, sTxnRefNo VARCHAR(30), cStatus VARCHAR(1), sCreatedBy VARCHAR(30), sManagerVersion VARCHAR(20), dtCreated DATETIME DEFAULT NOW());
CREATE TABLE tblPGFundAllocationRequest (nId INT AUTO_INCREMENT PRIMARY KEY, nFundRef INT, sClientId VARCHAR(30), nAmount DECIMAL(18,2),
    sTxnRefNo VARCHAR(30), sSource VARCHAR(10), sCreatedBy VARCHAR(30), sGroupId VARCHAR(20), dtCreated DATETIME DEFAULT NOW());
DELIMITER //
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
