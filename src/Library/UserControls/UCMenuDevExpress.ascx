<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="UCMenuDevExpress.ascx.cs" Inherits="RedeVendaPos.Library.UserControls.UCMenuDevExpress" %>
<ul class="menu">
    <li><a href="/WebForms/PosTransportador/ConsPosTransportador.aspx?acao=1">Transportadores</a></li>
    <li><a href="/WebForms/PosAgente/ConsPosAgente.aspx?acao=1">Agentes</a></li>
    <li><a href="/WebForms/PosEscala/ConsPosEscala.aspx?acao=1">Escalas</a></li>
</ul>
