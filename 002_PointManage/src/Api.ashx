<%@ WebHandler Language="C#" Class="PointManage.Api" %>
