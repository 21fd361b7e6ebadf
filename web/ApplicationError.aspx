<%@ Page Language="C#" %>
<html>
<head><title>Application error</title></head>
<body id="ApplicationError">
<% if (Request.QueryString["Type"] == "L") { %>
    <p>The licence of the application could not be verified: the application cannot be used.</p>
<% } else { %>
    <p>The application could not start: its startup parameters could not be loaded.</p>
<% } %>
</body>
</html>
