<%@ Page Language="C#" Inherits="LORVETRO.EndUserDetails.UserRegistration" %>
<html>
<head><title>End-user registration</title></head>
<body>
    <p id="result"><%: strResult %></p>
</body>
</html>
