<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title>
<meta name="keywords" content="<%: SpaceSetting.MetaKeywords %>" />
<meta name="description" content="<%: SpaceSetting.MetaDescription %>" />
<!-- #include file="FormScript.ascx" -->
</head>
<body>
<script runat="server">
    string MakePostUrl(Gallery.Entity.Post post) {
        if (post.Type == PostType.Gallery) return MakeGalleryDetailUrl(post.PostId);
        if (post.Type == PostType.Topic) return MakeTopicDetailUrl(post.PostId);
        return MakeArticleDetailUrl(post.PostId);
    }
    string MakeNavMenuLink(NavMenu menu) {
        return "<a href=\"" + HttpUtility.HtmlAttributeEncode(menu.Link) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(menu.Title) + "\">" + HttpUtility.HtmlEncode(menu.Name) + "</a>";
    }
    void RenderNavMenus(List<NavMenu> menus) {
        if (menus == null) return;
        Response.Write("<ul class=\"nav\">");
        foreach (NavMenu menu in menus) {
            Response.Write("<li>" + MakeNavMenuLink(menu));
            foreach (NavMenu child in menu.ChildMenuList) Response.Write(" " + MakeNavMenuLink(child));
            Response.Write("</li>");
        }
        Response.Write("</ul>");
    }
</script>
<% RenderNavMenus(TopToolNavMenuList); %>
<div id="header">
    <h1><a href="<%= MakeHomeUrl() %>"><%: SpaceSetting.SpaceName %></a></h1>
    <p><%: SpaceSetting.SpaceHeader %></p>
    <% if (SpaceSetting.CustomizeNavigation) { RenderNavMenus(MainNavMenuList); } else { %>
    <p>
        <a href="<%= MakeHomeUrl() %>">Home</a> |
        <a href="<%= MakeArticleListUrl() %>">Articles</a> |
        <a href="<%= MakeGalleryListUrl() %>">Galleries</a> |
        <a href="<%= MakeTagCloudUrl() %>">Tags</a> |
        <a href="<%= MakeArchiveListUrl() %>">Archives</a>
    </p>
    <% } %>
    <p>
        <% if (IsLogin) { %>
        <a href="<%= MakeArticleManagerUrl() %>"><%: CurrentUser.ShowName %></a>
        <form method="post" action="<%= MakeQueryLogOutUrl() %>" data-next="<%= MakeHomeUrl() %>" style="display:inline"><button type="submit">Logout</button></form>
        <% } else { %>
        <a href="<%= MakeLoginUrl() %>">Login</a>
        <% } %>
    </p>
    <form method="get" action="<%= MakeSearchUrl() %>"><input name="kw" /> <button type="submit">Search</button></form>
</div>
