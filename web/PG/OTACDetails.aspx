<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.OTACDetails" %>
