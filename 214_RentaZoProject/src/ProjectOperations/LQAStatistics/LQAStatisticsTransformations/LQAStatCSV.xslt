<?xml version="1.0" encoding="utf-8"?>
<!-- The LQA statistics as CSV (LQAStatisticsResultHandler.XmlToCsv): written in its plainest form from the handler
     (no part holds it). Input: LQACountInfos.WriteXmlToStream's LQAStatistics; the same figures as LQAStatHTML.xslt,
     a line a table row, the cells joined by the SeparatorChar parameter. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8"/>

  <xsl:param name="SeparatorChar" select="';'"/>
  <xsl:param name="LabelCategory"/>
  <xsl:param name="LabelSubcategory"/>
  <xsl:param name="LabelTotalPoints"/>
  <xsl:param name="LabelTotals"/>
  <xsl:param name="LabelNormalizedScore"/>
  <xsl:param name="LabelRelativeScore"/>
  <xsl:param name="LabelNumberOfLQAModels"/>
  <xsl:param name="LabelScope"/>
  <xsl:param name="LabelTotalNumberOfError"/>
  <xsl:param name="LabelProjectName"/>
  <xsl:param name="LabelFiles"/>
  <xsl:param name="LabelReviewed"/>
  <xsl:param name="LabelPassed"/>
  <xsl:param name="LabelFailed"/>
  <xsl:param name="LabelTotalSegments"/>
  <xsl:param name="LabelTotalWords"/>
  <xsl:param name="LabelPassFail"/>
  <xsl:param name="LabelPass"/>
  <xsl:param name="LabelFail"/>

  <xsl:template match="/LQAStatistics">
    <xsl:value-of select="concat($LabelProjectName, $SeparatorChar, Project/ProjectName, '&#10;')"/>
    <xsl:value-of select="concat($LabelFiles, $SeparatorChar, Project/Files, '&#10;')"/>
    <xsl:value-of select="concat($LabelReviewed, $SeparatorChar, Project/Reviewed, '&#10;')"/>
    <xsl:value-of select="concat($LabelPassed, $SeparatorChar, Project/Passed, '&#10;')"/>
    <xsl:value-of select="concat($LabelFailed, $SeparatorChar, Project/Failed, '&#10;')"/>
    <xsl:value-of select="concat($LabelNumberOfLQAModels, $SeparatorChar, Project/NumberOfLQAModels, '&#10;')"/>
    <xsl:text>&#10;</xsl:text>
    <xsl:apply-templates select="CountInfoForDocument"/>
  </xsl:template>

  <xsl:template match="CountInfoForDocument">
    <xsl:if test="Scope">
      <xsl:value-of select="concat($LabelScope, $SeparatorChar, Scope/ScopeHTML, '&#10;')"/>
      <xsl:value-of select="concat($LabelTotalSegments, $SeparatorChar, Scope/TotalNrOfSemgnets, '&#10;')"/>
      <xsl:value-of select="concat($LabelTotalWords, $SeparatorChar, Scope/TotalNrOfWords, '&#10;')"/>
      <xsl:value-of select="concat($LabelPassFail, $SeparatorChar)"/>
      <xsl:choose>
        <xsl:when test="Scope/Failed = 'true'"><xsl:value-of select="$LabelFail"/></xsl:when>
        <xsl:otherwise><xsl:value-of select="$LabelPass"/></xsl:otherwise>
      </xsl:choose>
      <xsl:text>&#10;</xsl:text>
    </xsl:if>
    <xsl:value-of select="concat($LabelCategory, $SeparatorChar, $LabelSubcategory)"/>
    <xsl:for-each select="Severities/Severity"><xsl:value-of select="concat($SeparatorChar, Name)"/></xsl:for-each>
    <xsl:value-of select="concat($SeparatorChar, $LabelTotalPoints, '&#10;')"/>
    <xsl:for-each select="CountInfos/CountInfoPerCategory/Category">
      <xsl:if test="Subtotals">
        <xsl:value-of select="concat(Subtotals/CategoryName, $SeparatorChar)"/>
        <xsl:for-each select="Subtotals/Severity"><xsl:value-of select="concat($SeparatorChar, Subtotal)"/></xsl:for-each>
        <xsl:value-of select="concat($SeparatorChar, Subtotals/PenalyPoints, '&#10;')"/>
      </xsl:if>
      <xsl:if test="Subcategory">
        <xsl:value-of select="concat($SeparatorChar, Subcategory/Name)"/>
        <xsl:for-each select="Subcategory/Severity"><xsl:value-of select="concat($SeparatorChar, Count)"/></xsl:for-each>
        <xsl:value-of select="concat($SeparatorChar, PenalyPoints, '&#10;')"/>
      </xsl:if>
    </xsl:for-each>
    <xsl:value-of select="concat($LabelTotals, $SeparatorChar)"/>
    <xsl:for-each select="CountInfos/Totals/Severity"><xsl:value-of select="concat($SeparatorChar, Count)"/></xsl:for-each>
    <xsl:value-of select="concat($SeparatorChar, CountInfos/Totals/PenaltyPoints, '&#10;')"/>
    <xsl:choose>
      <xsl:when test="Relative = 'true'"><xsl:value-of select="$LabelRelativeScore"/></xsl:when>
      <xsl:otherwise><xsl:value-of select="$LabelNormalizedScore"/></xsl:otherwise>
    </xsl:choose>
    <xsl:value-of select="$SeparatorChar"/>
    <xsl:for-each select="CountInfos/NormalizedValues/Normalized"><xsl:value-of select="concat($SeparatorChar, Value)"/></xsl:for-each>
    <xsl:value-of select="concat($SeparatorChar, CountInfos/NormalizedValues/NormalizedPenaltyPoints, '&#10;')"/>
    <xsl:value-of select="concat($LabelTotalNumberOfError, $SeparatorChar, $SeparatorChar, CountInfos/Totals/TotalNumberOfErrors, '&#10;')"/>
    <xsl:text>&#10;</xsl:text>
  </xsl:template>
</xsl:stylesheet>
