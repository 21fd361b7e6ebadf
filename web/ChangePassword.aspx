<%@ Page Language="C#" Inherits="LORVETRO.iNetNet.ChangePassword" %>
<html>
<head><title>Change Password</title></head>
<body>
<form id="frmChangePassword" runat="server">
    <p>New password <input type="password" name="txtNewPassword" /></p>
    <p>Confirm password <input type="password" name="txtConfirmPassword" /></p>
    <p><input type="submit" name="btnChange" value="Change" /> <input type="submit" name="btnGenerate" value="Generate a password" /></p>
    <p><asp:Literal ID="litMessage" runat="server" /></p>
</form>
</body>
</html>
