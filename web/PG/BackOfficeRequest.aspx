<%@ Page Language="C#" %>
<html><head><title>Payment gateway</title></head><body>
<p><b>Deposit sent to the back office</b></p>
<p>Client <%: Request["ClientCode"] %>, amount <%: Request["Amount"] %>, product <%: Request["ProductType"] %> (segment <%: Request["SegmentId"] %>), bank reference <%: Request["BankRefNo"] %></p>
</body></html>
