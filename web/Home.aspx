<%@ Page Language="C#" Inherits="LORVETRO.BasePage" %>
<html>
<head><title><%: LoginPageTitle %></title></head>
<body>
<form id="frmConsoleHome" runat="server">
    <p>User <%: Session["UserID"] %> (<%: Session["DealerCode"] %>), group <%: Session["GroupId"] %>, product <%: Session["Product"] %></p>
</form>
</body>
</html>
