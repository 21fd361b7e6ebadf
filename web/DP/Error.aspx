<%@ Page Language="C#" %>
<html><head><title>Depository</title></head><body><p><b>The depository request could not be completed.</b></p></body></html>
