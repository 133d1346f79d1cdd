<%@ Page Language="C#" Inherits="Gallery.UI.SpaceSettingPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%: PageTitle %></title></head>
<body>
<!-- #include file="../Shared/UserCenterMenu.ascx" -->
<form method="post" action="<%= MakeQuerySaveSettingUrl() %>">
    <input type="hidden" name="Type" value="0" />
    <p>Space name <input name="SpaceName" value="<%: SpaceSetting.SpaceName %>" /></p>
    <p>Space header <input name="SpaceHeader" value="<%: SpaceSetting.SpaceHeader %>" /></p>
    <p>Meta title <input name="MetaTitle" value="<%: SpaceSetting.MetaTitle %>" /></p>
    <p>Meta keywords <input name="MetaKeywords" value="<%: SpaceSetting.MetaKeywords %>" /></p>
    <p>Meta description <input name="MetaDescription" value="<%: SpaceSetting.MetaDescription %>" /></p>
    <p>Record number <input name="GovRecord" value="<%: SpaceSetting.GovRecord %>" /></p>
    <p>Custom navigation <select name="CustomizeNavigation"><option value="false">No</option><option value="true"<%= SpaceSetting.CustomizeNavigation ? " selected" : "" %>>Yes</option></select></p>
    <p><button type="submit">Save</button></p>
</form>
<h2>Profile</h2>
<form method="post" action="<%= MakeQuerySaveSettingUrl() %>">
    <input type="hidden" name="Type" value="2" />
    <p>Title <input name="Title" value="<%: ProfileSetting.Title %>" /></p>
    <p>Brief <input name="Brief" value="<%: ProfileSetting.Brief %>" /></p>
    <p>Content <textarea name="Content"><%: ProfileSetting.Content %></textarea></p>
    <p><button type="submit">Save</button></p>
</form>
</body>
</html>
