<p>
    <a href="<%= Request.Path %>">All</a>
    <% foreach (PostStatus status in Enum.GetValues(typeof(PostStatus))) { %>
    | <a href="<%= CALVOVIA.Utilities.PathHelper.ResolveParamUrl(Request.Path, "PostStatus", status.ToString()) %>"><%= status %></a>
    <% } %>
</p>
<table>
    <% foreach (Post post in PostList) { %>
    <tr>
        <td><%: post.Title %></td>
        <td><%= post.Status %></td>
        <td><%= post.PublicTime.ToString("yyyy-MM-dd HH:mm") %></td>
        <td><a href="<%= post.Type == PostType.Gallery ? MakeEditGalleryUrl(post.PostId) : post.Type == PostType.Topic ? MakeEditTopicUrl(post.PostId) : MakeEditArticleUrl(post.PostId) %>">Edit</a></td>
        <td><form method="post" action="<%= MakeQueryDeletePostUrl() %>"><input type="hidden" name="PostId" value="<%= post.PostId %>" /><button type="submit">Delete</button></form></td>
    </tr>
    <% } %>
</table>
<%= PostPager %>
