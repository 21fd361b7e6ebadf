<%@ Page Language="C#" Inherits="LORVETRO.iNetNet.MarketWatch" %>
<html>
<head><title>Market Watch</title></head>
<body>
<form id="frmMarketWatch" runat="server">
    <asp:PlaceHolder ID="plhMarketWatch" runat="server" />
    <asp:HiddenField ID="hidScrips" runat="server" />
</form>
</body>
</html>
