<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>404 Not Found</title></head>
<body>
    <h1>404 Not Found</h1>
    <p>This page can not be found. <a href="<%= CALVOVIA.Common.Globals.RelativeWebRoot %>">Home</a></p>
</body>
</html>
