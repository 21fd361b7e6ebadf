<%@ Page Language="C#" %>
<html>
<head><title>Session expired</title></head>
<body id="SessionExpireTablet">
    <p>Your session has expired or is not valid. Please sign in again.</p>
    <p>Code: <%= HttpUtility.HtmlEncode(Request.QueryString["SessionExpired"]) %></p>
</body>
</html>
