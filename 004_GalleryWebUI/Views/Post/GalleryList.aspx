<%@ Page Language="C#" Inherits="Gallery.UI.GalleryListPage" %>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<!-- #include file="../Shared/PostList.ascx" -->
<!-- #include file="../Shared/Footer.ascx" -->
