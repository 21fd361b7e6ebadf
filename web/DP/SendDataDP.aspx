<%@ Page Language="C#" Inherits="LORVETRO.DP.SendDataDP" %>
