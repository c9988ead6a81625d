<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_IP_GetIPAddress" %>
