<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_guestbook_del" %>
