<%@ Page Language="C#" Inherits="LORVETRO.PMS.BasePage" MasterPageFile="PMSMaster.master" %>
<asp:Content ContentPlaceHolderID="cphMain" runat="server">
    <p>User <%: Session["UserID"] %> (<%: Session["DealerCode"] %>), group <%: Session["GroupId"] %> (<%: Session["GroupCode"] %>),
       product <%: Session["Product"] %></p>
</asp:Content>
