<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.BankRequestPage" %>
