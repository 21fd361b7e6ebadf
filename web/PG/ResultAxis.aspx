<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.BankReturnPage" BankId="AXIS" %>
