<%@ Page Language="C#" Inherits="LORVETRO.IPO.IPOApplication" %>
<html>
<head><title>IPO application</title></head>
<body>
<form id="frmIPOApplication" runat="server">
    <%= strResult %>
</form>
</body>
</html>
