<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.SendDataPG" %>
