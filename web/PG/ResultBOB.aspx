<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.ResultBOB" %>
