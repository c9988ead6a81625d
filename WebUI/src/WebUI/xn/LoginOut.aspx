<%@ Page Language="C#" AutoEventWireup="true" Inherits="xn_LoginOut" %>
