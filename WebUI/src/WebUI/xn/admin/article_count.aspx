<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_admin_article_count" %>
