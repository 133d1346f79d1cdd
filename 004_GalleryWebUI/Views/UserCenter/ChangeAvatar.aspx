<%@ Page Language="C#" Inherits="Gallery.UI.ChangeAvatarPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/UserCenterMenu.ascx" -->
<p><img src="<%= MakeAvatarUrl(120, 120) %>" alt="avatar" /> <img src="<%= MakeAvatarUrl(48, 48) %>" alt="avatar" /></p>
<form method="post" enctype="multipart/form-data" action="<%= MakeQueryUploadAvatarUrl() %>">
    <p><select name="Type"><option value="0">Space avatar</option><option value="2">Site icon</option></select>
        <input type="file" name="ImageFile" /> <button type="submit">Upload</button></p>
</form>
</body>
</html>
