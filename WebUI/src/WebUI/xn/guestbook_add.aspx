<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="xn_guestbook_add" %>
