<%@ WebService Language="C#" Class="NewsService.NewsWebService" %>
