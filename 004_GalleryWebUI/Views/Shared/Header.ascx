<script runat="server">
    string MakePostUrl(Gallery.Entity.Post post) {
        if (post.Type == PostType.Gallery) return MakeGalleryDetailUrl(post.PostId);
        if (post.Type == PostType.Topic) return MakeTopicDetailUrl(post.PostId);
        return MakeArticleDetailUrl(post.PostId);
    }
</script>
<div id="header">
    <h1><a href="<%= MakeHomeUrl() %>"><%: SpaceSetting.SpaceName %></a></h1>
    <p>
        <a href="<%= MakeHomeUrl() %>">Home</a> |
        <a href="<%= MakeArticleListUrl() %>">Articles</a> |
        <a href="<%= MakeGalleryListUrl() %>">Galleries</a> |
        <a href="<%= MakeTagCloudUrl() %>">Tags</a> |
        <a href="<%= MakeArchiveListUrl() %>">Archives</a> |
        <% if (IsLogin) { %>
        <a href="<%= MakeArticleManagerUrl() %>"><%: CurrentUser.ShowName %></a>
        <form method="post" action="<%= MakeQueryLogOutUrl() %>" style="display:inline"><button type="submit">Logout</button></form>
        <% } else { %>
        <a href="<%= MakeLoginUrl() %>">Login</a>
        <% } %>
    </p>
    <form method="get" action="<%= MakeSearchUrl() %>"><input name="kw" /> <button type="submit">Search</button></form>
</div>
