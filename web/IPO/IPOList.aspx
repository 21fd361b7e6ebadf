<%@ Page Language="C#" Inherits="LORVETRO.IPO.IPOList" %>
<html>
<head><title>IPO / OFS</title></head>
<body>
<form id="frmIPOList" runat="server">
    <%= strResult %>
</form>
</body>
</html>
