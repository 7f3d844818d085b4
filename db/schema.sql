CREATE TABLE IF NOT EXISTS tblBankProductMapping (
    sBankCode VARCHAR(10) NOT NULL,
    sProductId VARCHAR(50) NOT NULL,
    sATOMRequestHASHKey VARCHAR(200) NOT NULL
);

CREATE OR REPLACE PROCEDURE stp_GetBankProductMappingDetails(p_sBankCode VARCHAR(10), p_sProductId VARCHAR(50), p_sOther VARCHAR(50))
SELECT * FROM tblBankProductMapping WHERE sBankCode = p_sBankCode AND sProductId = p_sProductId;
