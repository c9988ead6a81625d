<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xn.collect.collect_begin" %>
