<%@ Page Language="C#" Inherits="LORVETRO.iNetNet.MarketStatus" %>
<html>
<head><title>Market Status</title></head>
<body>
<form id="frmMarketStatus" runat="server">
    <asp:PlaceHolder ID="plhMarketStatus" runat="server" />
    <div id="divIndexTicker"><asp:Literal ID="litIndexTicker" runat="server" /></div>
</form>
</body>
</html>
