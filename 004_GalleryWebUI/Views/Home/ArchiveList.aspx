<%@ Page Language="C#" Inherits="Gallery.UI.ArchiveListPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/Header.ascx" -->
<h2><%: PageTitle %></h2>
<ul><% foreach (Archive archive in AllArchives) { %>
    <li><a href="<%= MakeArchiveUrl(archive.Year, archive.Month) %>"><%= archive.Date.ToString("yyyy-MM-dd") %></a> (<%= archive.PostCount %>)</li>
<% } %></ul>
</body>
</html>
