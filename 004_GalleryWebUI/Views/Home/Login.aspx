<%@ Page Language="C#" Inherits="Gallery.UI.LoginPage" %>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<form method="post" action="<%= MakeQueryLoginUrl() %>" data-next="<%= MakeArticleManagerUrl() %>">
    <p>Account <input name="AccountName" /></p>
    <p>Password <input name="Password" type="password" /></p>
    <p><button type="submit">Login</button></p>
</form>
<!-- #include file="../Shared/Footer.ascx" -->
