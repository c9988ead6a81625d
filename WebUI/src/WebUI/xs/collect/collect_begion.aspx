<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebUI.xs.collect.collect_begion" %>
