<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_comment_del" %>
