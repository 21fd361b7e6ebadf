<%@ Page Language="C#" %>
<html><head><title>Payment gateway</title></head><body><p><b>Transaction could not be completed</b></p><p><%: Request["Msg"] %></p></body></html>
