<%@ Page Language="C#" Inherits="Gallery.UI.PostEditorPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/UserCenterMenu.ascx" -->
<form method="post" action="<%= MakeQuerySavePostUrl() %>">
    <input type="hidden" name="PostId" value="<%= ThePost.PostId %>" />
    <input type="hidden" name="Type" value="<%= EditorType %>" />
    <p>Title <input name="Title" value="<%: ThePost.Title %>" /></p>
    <p>Content<br /><textarea name="Content" rows="12" cols="80"><%: ThePost.Content %></textarea></p>
    <p>Page breaks (offsets, comma separated) <input name="PageBreaks" value="<%: ThePost.PageBreaks %>" /></p>
    <p>More position (-1 for none) <input name="MorePosition" value="<%= ThePost.MorePosition %>" /></p>
    <p>Tags (comma separated) <input name="Tags" value="<%: ThePost.Tags %>" /></p>
    <p>Publish time <input name="PublicTime" value="<%= ThePost.PublicTime.ToString("yyyy-MM-dd HH:mm:ss") %>" /></p>
    <p>Status <select name="Status">
        <% foreach (PostStatus status in Enum.GetValues(typeof(PostStatus))) { %><option value="<%= status %>"<%= status == ThePost.Status ? " selected" : "" %>><%= status %></option><% } %>
    </select></p>
    <p>Recommend <select name="Recommend"><option value="false">No</option><option value="true"<%= ThePost.Recommend ? " selected" : "" %>>Yes</option></select></p>
    <p>Comments <select name="EnableComment"><option value="false">No</option><option value="true"<%= ThePost.EnableComment ? " selected" : "" %>>Yes</option></select></p>
    <p><button type="submit">Save</button></p>
</form>
<% if (PostId > 0) { %>
<form method="post" action="<%= MakeQueryDeletePostUrl() %>" data-next="<%= EditorType == PostType.Gallery ? MakeGalleryManagerUrl() : EditorType == PostType.Topic ? MakeTopicManagerUrl() : MakeArticleManagerUrl() %>"><input type="hidden" name="PostId" value="<%= PostId %>" /><button type="submit">Delete</button></form>
<% } %>
<h2>Photos</h2>
<% foreach (Photo photo in PhotoList) { %>
<div><a href="<%= photo.WebPath %>"><img src="<%= photo.GetWebThumbPath(100, 100) %>" alt="<%: photo.FileName %>" /></a>
    <form method="post" action="<%= MakeQueryDeleteImageUrl() %>"><input type="hidden" name="PhotoId" value="<%= photo.PhotoId %>" /><button type="submit">Delete</button></form></div>
<% } %>
<form method="post" enctype="multipart/form-data" action="<%= MakeQueryUploadImageUrl() %>">
    <input type="hidden" name="PostId" value="<%= PostId %>" />
    <input type="hidden" name="PhotoType" value="<%= PhotoType %>" />
    <input type="file" name="PhotoFile" /> <button type="submit">Upload photo</button>
</form>
<h2>Attachments</h2>
<% foreach (AttachFile attach in AttachList) { %>
<div><a href="<%= attach.WebPath %>"><%: attach.FullName %></a>
    <form method="post" action="<%= MakeQueryRenameAttachUrl() %>"><input type="hidden" name="AttachId" value="<%= attach.AttachId %>" /><input name="Name" value="<%: attach.Name %>" /><button type="submit">Rename</button></form>
    <form method="post" action="<%= MakeQueryDeleteAttachUrl() %>"><input type="hidden" name="AttachId" value="<%= attach.AttachId %>" /><button type="submit">Delete</button></form></div>
<% } %>
<form method="post" enctype="multipart/form-data" action="<%= MakeQueryUploadAttachUrl() %>">
    <input type="hidden" name="PostId" value="<%= PostId %>" />
    <input type="hidden" name="AttachType" value="<%= AttachType %>" />
    <input type="file" name="AttachFile" /> <button type="submit">Upload attachment</button>
</form>
</body>
</html>
