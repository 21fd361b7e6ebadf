<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.ResultUPIHDFC" BankId="UPIHDFC" %>
