<%@ Page Language="C#" Inherits="Gallery.UI.LoginPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<form method="post" action="<%= MakeQueryLoginUrl() %>">
    <p>Account <input name="AccountName" /></p>
    <p>Password <input name="Password" type="password" /></p>
    <p><button type="submit">Login</button></p>
</form>
</body>
</html>
