<%@ Page Language="C#" Inherits="Gallery.UI.IndexPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/Header.ascx" -->
<% foreach (List<NavMenu> menus in new[] { MainNavMenuList, TopToolNavMenuList, FootToolNavMenuList }) { if (menus == null) continue; %>
<ul class="nav">
    <% foreach (NavMenu menu in menus) { %>
    <li><a href="<%: menu.Link %>" title="<%: menu.Title %>"><%: menu.Name %></a>
        <% foreach (NavMenu child in menu.ChildMenuList) { %> <a href="<%: child.Link %>" title="<%: child.Title %>"><%: child.Name %></a><% } %></li>
    <% } %>
</ul>
<% } %>
<!-- #include file="../Shared/PostList.ascx" -->
<h3>Tags</h3>
<p><% foreach (Tag tag in AllTagList) { %><a href="<%= MakeTagUrl(tag.Name) %>"><%: tag.Name %></a> (<%= tag.PostCount %>) <% } %></p>
<h3>Archives</h3>
<ul><% foreach (KeyValuePair<string, int> archive in YearMonthArchives) { string[] yearMonth = archive.Key.Split('-'); %>
    <li><a href="<%= MakeArchiveUrl(int.Parse(yearMonth[0]), int.Parse(yearMonth[1])) %>"><%= archive.Key %></a> (<%= archive.Value %>)</li>
<% } %></ul>
</body>
</html>
