<?xml version="1.0" encoding="UTF-8"?>
<!-- Stylesheet for an ordinary FatturaPA invoice (FPR12): renders the header and each body of
     the document as plain HTML tables. Written for this project (no served stylesheet). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="UTF-8" indent="yes"/>

  <xsl:template match="/">
    <html>
      <head><title>Fattura elettronica</title></head>
      <body>
        <h1>Fattura elettronica <xsl:value-of select="/*/@versione"/></h1>
        <xsl:apply-templates select="/*/FatturaElettronicaHeader"/>
        <xsl:apply-templates select="/*/FatturaElettronicaBody"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="FatturaElettronicaHeader">
    <table border="1">
      <tr><th>Trasmittente</th><td><xsl:value-of select="DatiTrasmissione/IdTrasmittente/IdPaese"/><xsl:value-of select="DatiTrasmissione/IdTrasmittente/IdCodice"/></td></tr>
      <tr><th>Progressivo invio</th><td><xsl:value-of select="DatiTrasmissione/ProgressivoInvio"/></td></tr>
      <tr><th>Codice destinatario</th><td><xsl:value-of select="DatiTrasmissione/CodiceDestinatario"/></td></tr>
      <tr><th>PEC destinatario</th><td><xsl:value-of select="DatiTrasmissione/PECDestinatario"/></td></tr>
    </table>
    <h2>Cedente/Prestatore</h2>
    <xsl:apply-templates select="CedentePrestatore"/>
    <h2>Cessionario/Committente</h2>
    <xsl:apply-templates select="CessionarioCommittente"/>
  </xsl:template>

  <xsl:template match="CedentePrestatore | CessionarioCommittente">
    <table border="1">
      <tr><th>Denominazione</th><td><xsl:value-of select="DatiAnagrafici/Anagrafica/Denominazione"/><xsl:value-of select="DatiAnagrafici/Anagrafica/Nome"/><xsl:text> </xsl:text><xsl:value-of select="DatiAnagrafici/Anagrafica/Cognome"/></td></tr>
      <tr><th>Partita IVA</th><td><xsl:value-of select="DatiAnagrafici/IdFiscaleIVA/IdPaese"/><xsl:value-of select="DatiAnagrafici/IdFiscaleIVA/IdCodice"/></td></tr>
      <tr><th>Codice fiscale</th><td><xsl:value-of select="DatiAnagrafici/CodiceFiscale"/></td></tr>
      <tr><th>Regime fiscale</th><td><xsl:value-of select="DatiAnagrafici/RegimeFiscale"/></td></tr>
      <tr><th>Sede</th><td><xsl:value-of select="Sede/Indirizzo"/><xsl:text> </xsl:text><xsl:value-of select="Sede/NumeroCivico"/>, <xsl:value-of select="Sede/CAP"/><xsl:text> </xsl:text><xsl:value-of select="Sede/Comune"/> (<xsl:value-of select="Sede/Provincia"/>) <xsl:value-of select="Sede/Nazione"/></td></tr>
    </table>
  </xsl:template>

  <xsl:template match="FatturaElettronicaBody">
    <h2>Documento <xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/TipoDocumento"/> n. <xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/Numero"/> del <xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/Data"/></h2>
    <table border="1">
      <tr><th>Divisa</th><td><xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/Divisa"/></td></tr>
      <tr><th>Importo totale</th><td><xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/ImportoTotaleDocumento"/></td></tr>
      <xsl:for-each select="DatiGenerali/DatiGeneraliDocumento/Causale">
        <tr><th>Causale</th><td><xsl:value-of select="."/></td></tr>
      </xsl:for-each>
    </table>
    <h3>Dettaglio linee</h3>
    <table border="1">
      <tr><th>N.</th><th>Descrizione</th><th>Quantit&#224;</th><th>U.M.</th><th>Prezzo unitario</th><th>Prezzo totale</th><th>IVA %</th><th>Natura</th></tr>
      <xsl:for-each select="DatiBeniServizi/DettaglioLinee">
        <tr><td><xsl:value-of select="NumeroLinea"/></td><td><xsl:value-of select="Descrizione"/></td><td><xsl:value-of select="Quantita"/></td><td><xsl:value-of select="UnitaMisura"/></td><td><xsl:value-of select="PrezzoUnitario"/></td><td><xsl:value-of select="PrezzoTotale"/></td><td><xsl:value-of select="AliquotaIVA"/></td><td><xsl:value-of select="Natura"/></td></tr>
      </xsl:for-each>
    </table>
    <h3>Riepilogo</h3>
    <table border="1">
      <tr><th>IVA %</th><th>Natura</th><th>Imponibile</th><th>Imposta</th><th>Esigibilit&#224;</th><th>Riferimento normativo</th></tr>
      <xsl:for-each select="DatiBeniServizi/DatiRiepilogo">
        <tr><td><xsl:value-of select="AliquotaIVA"/></td><td><xsl:value-of select="Natura"/></td><td><xsl:value-of select="ImponibileImporto"/></td><td><xsl:value-of select="Imposta"/></td><td><xsl:value-of select="EsigibilitaIVA"/></td><td><xsl:value-of select="RiferimentoNormativo"/></td></tr>
      </xsl:for-each>
    </table>
    <xsl:if test="DatiPagamento">
      <h3>Pagamento</h3>
      <table border="1">
        <tr><th>Condizioni</th><th>Modalit&#224;</th><th>Scadenza</th><th>Importo</th><th>IBAN</th></tr>
        <xsl:for-each select="DatiPagamento/DettaglioPagamento">
          <tr><td><xsl:value-of select="../CondizioniPagamento"/></td><td><xsl:value-of select="ModalitaPagamento"/></td><td><xsl:value-of select="DataScadenzaPagamento"/></td><td><xsl:value-of select="ImportoPagamento"/></td><td><xsl:value-of select="IBAN"/></td></tr>
        </xsl:for-each>
      </table>
    </xsl:if>
    <xsl:for-each select="Allegati">
      <p>Allegato: <xsl:value-of select="NomeAttachment"/></p>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
