<?xml version="1.0" encoding="utf-8"?>
<!-- The analysis reports as HTML (AnalysisReportsHandler.transformHTML): written in its plainest form from the handler
     (no part holds it). Input: the handler's AnalysisReports XML (an AnalysisReport a language, a Document element a
     document and a Summary over them, each category holding its counts); the labels come as parameters. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:param name="LabelSegments"/>
  <xsl:param name="LabelPercent"/>
  <xsl:param name="LabelNoMatch"/>
  <xsl:param name="LabelXTranslated"/>
  <xsl:param name="LabelAnalysis"/>
  <xsl:param name="LabelScope"/>
  <xsl:param name="LabelLanguage"/>
  <xsl:param name="LabelResources"/>
  <xsl:param name="LabelSourceWords"/>
  <xsl:param name="LabelSourceChars"/>
  <xsl:param name="LabelWeight"/>
  <xsl:param name="LabelSourceTags"/>
  <xsl:param name="LabelType"/>
  <xsl:param name="LabelAll"/>
  <xsl:param name="LabelRepetition"/>
  <xsl:param name="LabelSummary"/>
  <xsl:param name="Resources"/>

  <xsl:template match="/AnalysisReports">
    <html>
      <head>
        <title><xsl:value-of select="$LabelAnalysis"/></title>
      </head>
      <body>
        <h1><xsl:value-of select="$LabelAnalysis"/></h1>
        <p><xsl:value-of select="$LabelResources"/>: <xsl:value-of select="$Resources"/></p>
        <xsl:apply-templates select="AnalysisReport/Document | AnalysisReport/Summary"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="Document | Summary">
    <h2>
      <xsl:choose>
        <xsl:when test="self::Summary"><xsl:value-of select="$LabelSummary"/></xsl:when>
        <xsl:otherwise><xsl:value-of select="DocumentName"/></xsl:otherwise>
      </xsl:choose>
    </h2>
    <p><xsl:value-of select="$LabelLanguage"/>: <xsl:value-of select="Language"/></p>
    <table border="1">
      <tr>
        <th><xsl:value-of select="$LabelType"/></th>
        <th><xsl:value-of select="$LabelSegments"/></th>
        <th><xsl:value-of select="$LabelSourceWords"/></th>
        <th><xsl:value-of select="$LabelSourceChars"/></th>
        <th><xsl:value-of select="$LabelSourceTags"/></th>
        <th><xsl:value-of select="$LabelWeight"/></th>
        <th><xsl:value-of select="$LabelPercent"/></th>
      </tr>
      <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelXTranslated"/><xsl:with-param name="e" select="XTranslated"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="'101%'"/><xsl:with-param name="e" select="TMHits101"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelRepetition"/><xsl:with-param name="e" select="TMRepetition"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="'100%'"/><xsl:with-param name="e" select="TMHits100"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="'95%-99%'"/><xsl:with-param name="e" select="TMHits95_99"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="'85%-94%'"/><xsl:with-param name="e" select="TMHits85_94"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="'75%-84%'"/><xsl:with-param name="e" select="TMHits75_84"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="'50%-74%'"/><xsl:with-param name="e" select="TMHits50_74"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelNoMatch"/><xsl:with-param name="e" select="TMNoHits"/></xsl:call-template>
      <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelAll"/><xsl:with-param name="e" select="TMAll"/></xsl:call-template>
    </table>
  </xsl:template>

  <xsl:template name="row">
    <xsl:param name="label"/>
    <xsl:param name="e"/>
    <tr>
      <td><xsl:value-of select="$label"/></td>
      <td><xsl:value-of select="$e/SegmentCount"/></td>
      <td><xsl:value-of select="$e/SourceWordCount"/></td>
      <td><xsl:value-of select="$e/SourceCharCount"/></td>
      <td><xsl:value-of select="$e/SourceTagCount"/></td>
      <td><xsl:value-of select="$e/Weight"/></td>
      <td><xsl:value-of select="$e/Percent"/></td>
    </tr>
  </xsl:template>
</xsl:stylesheet>
