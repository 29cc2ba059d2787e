<?xml version="1.0" encoding="UTF-8"?>
<!-- Stylesheet for a simplified invoice (FSM10, TD07 to TD09): renders the parties, the document
     data and the goods lines (Descrizione, Importo, DatiIVA) as plain HTML tables. Written for
     this project (no served stylesheet). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="UTF-8" indent="yes"/>

  <xsl:template match="/">
    <html>
      <head><title>Fattura semplificata</title></head>
      <body>
        <h1>Fattura semplificata <xsl:value-of select="/*/@versione"/></h1>
        <h2>Cedente/Prestatore</h2>
        <xsl:apply-templates select="/*/FatturaElettronicaHeader/CedentePrestatore"/>
        <h2>Cessionario/Committente</h2>
        <xsl:apply-templates select="/*/FatturaElettronicaHeader/CessionarioCommittente"/>
        <xsl:apply-templates select="/*/FatturaElettronicaBody"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="CedentePrestatore | CessionarioCommittente">
    <table border="1">
      <tr><th>Denominazione</th><td><xsl:value-of select=".//Denominazione"/><xsl:value-of select=".//Nome"/><xsl:text> </xsl:text><xsl:value-of select=".//Cognome"/></td></tr>
      <tr><th>Partita IVA</th><td><xsl:value-of select=".//IdFiscaleIVA/IdPaese"/><xsl:value-of select=".//IdFiscaleIVA/IdCodice"/></td></tr>
      <tr><th>Codice fiscale</th><td><xsl:value-of select=".//CodiceFiscale"/></td></tr>
      <tr><th>Sede</th><td><xsl:value-of select=".//Sede/Indirizzo"/>, <xsl:value-of select=".//Sede/CAP"/><xsl:text> </xsl:text><xsl:value-of select=".//Sede/Comune"/><xsl:text> </xsl:text><xsl:value-of select=".//Sede/Nazione"/></td></tr>
    </table>
  </xsl:template>

  <xsl:template match="FatturaElettronicaBody">
    <h2>Documento <xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/TipoDocumento"/> n. <xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/Numero"/> del <xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/Data"/> (<xsl:value-of select="DatiGenerali/DatiGeneraliDocumento/Divisa"/>)</h2>
    <table border="1">
      <tr><th>Descrizione</th><th>Importo</th><th>Imposta</th><th>IVA %</th><th>Natura</th></tr>
      <xsl:for-each select="DatiBeniServizi | DatiBeniServizi/DettaglioLinee">
        <xsl:if test="Descrizione">
          <tr><td><xsl:value-of select="Descrizione"/></td><td><xsl:value-of select="Importo"/><xsl:value-of select="PrezzoTotale"/></td><td><xsl:value-of select="DatiIVA/Imposta"/></td><td><xsl:value-of select="DatiIVA/Aliquota"/><xsl:value-of select="AliquotaIVA"/></td><td><xsl:value-of select="Natura"/></td></tr>
        </xsl:if>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
