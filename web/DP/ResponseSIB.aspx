<%@ Page Language="C#" Inherits="LORVETRO.DP.DPBankReturnPage" ValidateRequest="false" BankId="SIB" %>
