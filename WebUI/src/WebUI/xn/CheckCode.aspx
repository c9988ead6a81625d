<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.CheckCode" %>
