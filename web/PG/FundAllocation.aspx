<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.FundAllocation" %>
