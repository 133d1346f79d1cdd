<%@ Page Language="C#" Inherits="Gallery.UI.PluginSettingPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/UserCenterMenu.ascx" -->
<form method="post" action="<%= MakeQuerySaveSettingUrl() %>">
    <input type="hidden" name="Type" value="1" />
    <p>Counter code <textarea name="CounterCode"><%: PluginSetting.CounterCode %></textarea></p>
    <p>Post tool code <textarea name="PostToolPluginCode"><%: PluginSetting.PostToolPluginCode %></textarea></p>
    <p>Post comment code <textarea name="PostCommentPluginCode"><%: PluginSetting.PostCommentPluginCode %></textarea></p>
    <p>Post detail code <textarea name="PostDetailPluginCode"><%: PluginSetting.PostDetailPluginCode %></textarea></p>
    <p>Post list code <textarea name="PostListPluginCode"><%: PluginSetting.PostListPluginCode %></textarea></p>
    <p><button type="submit">Save</button></p>
</form>
</body>
</html>
