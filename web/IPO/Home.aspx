<%@ Page Language="C#" Inherits="LORVETRO.IPO.BasePage" %>
<html>
<head><title>IPO</title></head>
<body>
<form id="frmIPOHome" runat="server">
    <p>User <%: Session["UserID"] %> (<%: Session["DealerCode"] %>), group <%: Session["GroupId"] %> (<%: Session["GroupCode"] %>),
       product <%: Session["Product"] %>, manager <%: Session["ManagerId"] %></p>
</form>
</body>
</html>
