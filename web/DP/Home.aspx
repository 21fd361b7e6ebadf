<%@ Page Language="C#" Inherits="LORVETRO.DP.BasePage" %>
<html>
<head><title>Depository</title></head>
<body>
<form id="frmDPHome" runat="server">
    <p>User <%: Session["UserID"] %> (<%: Session["DealerCode"] %>), group <%: Session["GroupId"] %> (<%: Session["GroupCode"] %>),
       product <%: Session["Product"] %>, manager <%: Session["ManagerId"] %></p>
</form>
</body>
</html>
