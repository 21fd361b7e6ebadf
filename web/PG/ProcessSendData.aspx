<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.ProcessSendData" %>
