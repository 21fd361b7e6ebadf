<%@ Page Language="C#" Inherits="LORVETRO.iNetNet.MappedUsers" %>
<html>
<head><title>Users</title></head>
<body>
<form id="frmMappedUsers" runat="server">
    <div id="divUsers"><asp:Literal ID="litUsers" runat="server" /></div>
</form>
</body>
</html>
