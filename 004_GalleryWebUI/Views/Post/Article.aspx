<%@ Page Language="C#" Inherits="Gallery.UI.PostDetailPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/Header.ascx" -->
<!-- #include file="../Shared/PostDetail.ascx" -->
</body>
</html>
