<%@ Application Language="C#" Inherits="LORVETRO.Global" %>
