<%@ Page Language="C#" Inherits="LORVETRO.IPO.IPOLogin" %>
<html>
<head><title>IPO login</title></head>
<body>
<form id="frmIPOLogin" runat="server">
    <p id="result"><%: strResult %></p>
</form>
</body>
</html>
