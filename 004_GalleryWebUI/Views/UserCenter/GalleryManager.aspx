<%@ Page Language="C#" Inherits="Gallery.UI.GalleryManagerPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/UserCenterMenu.ascx" -->
<!-- #include file="../Shared/PostManager.ascx" -->
</body>
</html>
