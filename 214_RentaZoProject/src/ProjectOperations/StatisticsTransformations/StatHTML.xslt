<?xml version="1.0" encoding="utf-8"?>
<!-- The statistics report as HTML (StatisticsResultHandler.transformHTML): written in its plainest form from the handler
     (no part holds it). Input: the serialized StatisticsResult.StatInfo; the labels and weights come as parameters. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:param name="LabelCounts"/>
  <xsl:param name="LabelAnalysis"/>
  <xsl:param name="LabelScope"/>
  <xsl:param name="LabelResources"/>
  <xsl:param name="LabelType"/>
  <xsl:param name="LabelSegments"/>
  <xsl:param name="LabelSourceWords"/>
  <xsl:param name="LabelSourceChars"/>
  <xsl:param name="LabelSourceTags"/>
  <xsl:param name="LabelPercent"/>
  <xsl:param name="LabelAll"/>
  <xsl:param name="LabelXTranslated"/>
  <xsl:param name="LabelRepetition"/>
  <xsl:param name="LabelNoMatch"/>
  <xsl:param name="LabelFragments"/>
  <xsl:param name="LabelMT"/>
  <xsl:param name="LabelLocked"/>
  <xsl:param name="WriteMTTranslatedSegments" select="true()"/>

  <xsl:template match="/StatInfo">
    <html>
      <head>
        <title><xsl:value-of select="HeaderInfo/Title"/></title>
      </head>
      <body>
        <h1><xsl:value-of select="HeaderInfo/Title"/></h1>
        <xsl:apply-templates select="SummaryInfo/AnalysisGroup"/>
        <xsl:apply-templates select="DocumentInfos/DocumentInfo/AnalysisGroup"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="AnalysisGroup">
    <xsl:if test="TMAnalysisInfo">
      <h2><xsl:value-of select="$LabelAnalysis"/></h2>
      <p>
        <xsl:value-of select="$LabelScope"/>: <xsl:value-of select="TMAnalysisInfo/ScopeHTML"/><br/>
        <xsl:value-of select="$LabelResources"/>: <xsl:value-of select="TMAnalysisInfo/Resources"/>
      </p>
      <table border="1">
        <tr>
          <th><xsl:value-of select="$LabelType"/></th>
          <th><xsl:value-of select="$LabelSegments"/></th>
          <th><xsl:value-of select="$LabelSourceWords"/></th>
          <th><xsl:value-of select="$LabelSourceChars"/></th>
          <th><xsl:value-of select="$LabelSourceTags"/></th>
          <th><xsl:value-of select="$LabelPercent"/></th>
        </tr>
        <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelXTranslated"/><xsl:with-param name="e" select="TMAnalysisInfo/XTranslated"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="'101%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits101"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelRepetition"/><xsl:with-param name="e" select="TMAnalysisInfo/TMRepetition"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="'100%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits100"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="'95%-99%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits95_99"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="'85%-94%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits85_94"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="'75%-84%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits75_84"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="'50%-74%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits50_74"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelNoMatch"/><xsl:with-param name="e" select="TMAnalysisInfo/TMNoHits"/></xsl:call-template>
        <xsl:if test="string($WriteMTTranslatedSegments) = 'true' and TMAnalysisInfo/MachineTranslated">
          <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelMT"/><xsl:with-param name="e" select="TMAnalysisInfo/MachineTranslated"/></xsl:call-template>
        </xsl:if>
        <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelAll"/><xsl:with-param name="e" select="TMAnalysisInfo/TMAll"/></xsl:call-template>
      </table>
    </xsl:if>
    <xsl:if test="CountInfo and /StatInfo/HeaderInfo/CountOptions/ShowCounts = 'true'">
      <h2><xsl:value-of select="$LabelCounts"/></h2>
      <table border="1">
        <tr>
          <th><xsl:value-of select="$LabelType"/></th>
          <th><xsl:value-of select="$LabelSegments"/></th>
          <th><xsl:value-of select="$LabelSourceWords"/></th>
          <th><xsl:value-of select="$LabelSourceChars"/></th>
          <th><xsl:value-of select="$LabelSourceTags"/></th>
          <th><xsl:value-of select="$LabelPercent"/></th>
        </tr>
        <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelAll"/><xsl:with-param name="e" select="CountInfo/All"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelRepetition"/><xsl:with-param name="e" select="CountInfo/Repetition"/></xsl:call-template>
        <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelLocked"/><xsl:with-param name="e" select="CountInfo/Locked"/></xsl:call-template>
      </table>
    </xsl:if>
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
      <td><xsl:value-of select="$e/PercentExLocal"/></td>
    </tr>
  </xsl:template>
</xsl:stylesheet>
