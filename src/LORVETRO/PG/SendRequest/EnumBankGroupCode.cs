namespace LORVETRO.PG.SendRequest
{
    /// <summary>
    /// Bank groups (nGroupId of the bank row): each value is the group code under which BankRequest.FormQueryString
    /// builds that bank's request, so that one nGroupId selects both the request and the response format.
    /// </summary>
    public enum EnumBankGroupCode
    {
        fedBank = 0,            // HDFC (CRC32 checksum)
        iciciBank = 1,          // bay_mc_login, Base64 QS
        citiBank = 2,           // Axis
        pnbBank = 4,
        axisBank = 5,
        idbibank = 6,
        iobBank = 7,
        aubank = 8,
        pnbDebitBank = 9,       // PNB lien marking
        atomBank = 10,          // ATOM net banking
        csbBank = 11,
        wsfbank = 12,           // MalltoCiti / CititoMall
        bobBank = 13,
        autonBank = 14,
        federal_bank = 15,
        ttyBank = 16,
        ttypg_Bank = 17,
        billDeskBank = 18,
        pnb_ccavenue_Bank = 19, // ING (ResultING.aspx)
        kvb_Bank = 20,          // SIB block (ResultSIB.aspx)
        cbiBank = 21,
        citybank = 22,
        nainitalBank = 23,
        maharashtraBank = 24,
        rblBank = 25,
        obcBank = 26,
        rblBlock = 27,
        pnbdbintent = 28,
        atomBankJhk = 29,       // ATOM debit card
        yesBankRBlock = 30,
        kotak_Bank = 31,
        yesBankWPS = 32,
        IOB_PayU = 33,
        atomUPIBank = 34,
        aubankUPI = 35,
        icici_fastag = 36,
        OBC_Fastag = 37,
        sib_Bank = 38,
        Paytm_Bank = 40,
        Paytm_UPI_Bank = 41,
        Paytm_BlockBank = 42,
        Paytm_UPI_Block_Bank = 43
    }
}
