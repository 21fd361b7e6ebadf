<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.S2SRequestResponsePage" BankId="BOIHOLD" %>
