<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.admin.update_PicUrl" %>
