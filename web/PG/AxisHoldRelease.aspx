<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.AxisHoldRelease" %>
