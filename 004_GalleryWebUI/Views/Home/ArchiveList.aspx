<%@ Page Language="C#" Inherits="Gallery.UI.ArchiveListPage" %>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<!-- #include file="../Shared/YearMonthArchives.ascx" -->
<!-- #include file="../Shared/Footer.ascx" -->
