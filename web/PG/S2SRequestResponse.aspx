<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.S2SRequestResponsePage" %>
