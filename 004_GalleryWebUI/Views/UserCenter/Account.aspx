<%@ Page Language="C#" Inherits="Gallery.UI.AccountPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/UserCenterMenu.ascx" -->
<form method="post" action="<%= MakeQuerySaveAccountUrl() %>">
    <p>Account <input name="Account" value="<%: CurrentUser.Account %>" /></p>
    <p>New password <input name="Password" type="password" /> (empty keeps the password)</p>
    <p>Show name <input name="ShowName" value="<%: CurrentUser.ShowName %>" /></p>
    <p><button type="submit">Save</button></p>
</form>
</body>
</html>
