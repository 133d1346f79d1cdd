<%@ Page Language="C#" Inherits="Gallery.UI.GalleryListPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<!-- #include file="../Shared/PostList.ascx" -->
</body>
</html>
