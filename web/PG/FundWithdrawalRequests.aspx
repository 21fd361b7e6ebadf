<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.FundWithdrawalRequests" %>
