<%@ Page Language="C#" Inherits="LORVETRO.iNetNet.CommonFunctions" %>
<html>
<head><title>Logout</title></head>
<body>
<form id="frmCommonFunctions" runat="server">
    <p><asp:Literal ID="litMessage" runat="server" /></p>
</form>
</body>
</html>
