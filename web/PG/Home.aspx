<%@ Page Language="C#" Inherits="LORVETRO.PaymentGateway.PGPage" %>
<script runat="server">
    // the payment-gateway home of a handed-over user; with no one signed on, or a user that WEBADMIN does not know (or not active), there is no session here
    protected void Page_Load(object sender, EventArgs e)
    {
        if (PGUser == null) Server.Transfer("~/SessionExpire.aspx?SessionExpired=1");
    }
</script>
<html>
<head><title>Payment gateway</title></head>
<body>
<form id="frmPGHome" runat="server">
    <p>User <%: Session["UserID"] %> (<%: Session["UserCode"] %>), group <%: Session["GroupId"] %> (<%: Session["GroupCode"] %>),
       product <%: Session["Product"] %>, manager <%: Session["ManagerId"] %></p>
</form>
</body>
</html>
