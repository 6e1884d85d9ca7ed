<?xml version="1.0" encoding="utf-8"?>
<!-- The statistics report as a CSV table (StatisticsResultHandler.TransformCSV, SaveFormat.CSVWithTable): written in its
     plainest form from the handler (no part holds it). Input: the serialized StatisticsResult.StatInfo; one block per scope
     (the summary, then each document), one line per match category. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8"/>

  <xsl:param name="SeparatorChar" select="';'"/>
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

  <xsl:template match="/StatInfo">
    <xsl:apply-templates select="SummaryInfo/AnalysisGroup[TMAnalysisInfo]"/>
    <xsl:apply-templates select="DocumentInfos/DocumentInfo/AnalysisGroup[TMAnalysisInfo]"/>
  </xsl:template>

  <xsl:template match="AnalysisGroup">
    <xsl:value-of select="concat($LabelScope, $SeparatorChar, TMAnalysisInfo/Scope, '&#10;')"/>
    <xsl:value-of select="concat($LabelResources, $SeparatorChar, TMAnalysisInfo/Resources, '&#10;')"/>
    <xsl:value-of select="concat($LabelType, $SeparatorChar, $LabelSegments, $SeparatorChar, $LabelSourceWords, $SeparatorChar, $LabelSourceChars, $SeparatorChar, $LabelSourceTags, $SeparatorChar, $LabelPercent, '&#10;')"/>
    <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelXTranslated"/><xsl:with-param name="e" select="TMAnalysisInfo/XTranslated"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="'101%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits101"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelRepetition"/><xsl:with-param name="e" select="TMAnalysisInfo/TMRepetition"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="'100%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits100"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="'95%-99%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits95_99"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="'85%-94%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits85_94"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="'75%-84%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits75_84"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="'50%-74%'"/><xsl:with-param name="e" select="TMAnalysisInfo/TMHits50_74"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelNoMatch"/><xsl:with-param name="e" select="TMAnalysisInfo/TMNoHits"/></xsl:call-template>
    <xsl:call-template name="row"><xsl:with-param name="label" select="$LabelAll"/><xsl:with-param name="e" select="TMAnalysisInfo/TMAll"/></xsl:call-template>
    <xsl:text>&#10;</xsl:text>
  </xsl:template>

  <xsl:template name="row">
    <xsl:param name="label"/>
    <xsl:param name="e"/>
    <xsl:value-of select="concat($label, $SeparatorChar, $e/SegmentCount, $SeparatorChar, $e/SourceWordCount, $SeparatorChar, $e/SourceCharCount, $SeparatorChar, $e/SourceTagCount, $SeparatorChar, $e/PercentEx, '&#10;')"/>
  </xsl:template>
</xsl:stylesheet>
