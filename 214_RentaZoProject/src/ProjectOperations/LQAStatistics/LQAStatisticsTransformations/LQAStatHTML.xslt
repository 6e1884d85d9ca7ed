<?xml version="1.0" encoding="utf-8"?>
<!-- The LQA statistics as HTML (LQAStatisticsResultHandler.XmlToHtml): written in its plainest form from the handler
     (no part holds it). Input: LQACountInfos.WriteXmlToStream's LQAStatistics (the project figures, then one
     CountInfoForDocument a document or a model); the labels come as parameters. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:param name="LabelCategory"/>
  <xsl:param name="LabelSubcategory"/>
  <xsl:param name="LabelTotalPoints"/>
  <xsl:param name="LabelTotals"/>
  <xsl:param name="LabelNormalizedScore"/>
  <xsl:param name="LabelRelativeScore"/>
  <xsl:param name="LabelNumberOfLQAModels"/>
  <xsl:param name="LabelScope"/>
  <xsl:param name="LabelTotalNumberOfError"/>
  <xsl:param name="LabelLQAProjectLevelStatHeaderString"/>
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
    <html>
      <head>
        <title><xsl:value-of select="Project/ProjectName"/></title>
      </head>
      <body>
        <h2><xsl:value-of select="$LabelLQAProjectLevelStatHeaderString"/></h2>
        <table border="1">
          <tr><td><xsl:value-of select="$LabelProjectName"/></td><td><xsl:value-of select="Project/ProjectName"/></td></tr>
          <tr><td><xsl:value-of select="$LabelFiles"/></td><td><xsl:value-of select="Project/Files"/></td></tr>
          <tr><td><xsl:value-of select="$LabelReviewed"/></td><td><xsl:value-of select="Project/Reviewed"/></td></tr>
          <tr><td><xsl:value-of select="$LabelPassed"/></td><td><xsl:value-of select="Project/Passed"/></td></tr>
          <tr><td><xsl:value-of select="$LabelFailed"/></td><td><xsl:value-of select="Project/Failed"/></td></tr>
          <tr><td><xsl:value-of select="$LabelNumberOfLQAModels"/></td><td><xsl:value-of select="Project/NumberOfLQAModels"/></td></tr>
        </table>
        <xsl:apply-templates select="CountInfoForDocument"/>
      </body>
    </html>
  </xsl:template>

  <!-- One table a document (or model): a row a category (its subtotals) and a row a subcategory, one column a severity. -->
  <xsl:template match="CountInfoForDocument">
    <xsl:variable name="columns" select="count(Severities/Severity)"/>
    <br/>
    <xsl:if test="Scope">
      <table border="1">
        <tr><td><xsl:value-of select="$LabelScope"/></td><td><xsl:value-of select="Scope/ScopeHTML"/></td></tr>
        <tr><td><xsl:value-of select="$LabelTotalSegments"/></td><td><xsl:value-of select="Scope/TotalNrOfSemgnets"/></td></tr>
        <tr><td><xsl:value-of select="$LabelTotalWords"/></td><td><xsl:value-of select="Scope/TotalNrOfWords"/></td></tr>
        <tr>
          <td><xsl:value-of select="$LabelPassFail"/></td>
          <td>
            <xsl:choose>
              <xsl:when test="Scope/Failed = 'true'"><xsl:value-of select="$LabelFail"/></xsl:when>
              <xsl:otherwise><xsl:value-of select="$LabelPass"/></xsl:otherwise>
            </xsl:choose>
          </td>
        </tr>
      </table>
    </xsl:if>
    <table border="1">
      <tr>
        <th><xsl:value-of select="$LabelCategory"/></th>
        <th><xsl:value-of select="$LabelSubcategory"/></th>
        <xsl:for-each select="Severities/Severity"><th><xsl:value-of select="Name"/></th></xsl:for-each>
        <th><xsl:value-of select="$LabelTotalPoints"/></th>
      </tr>
      <xsl:for-each select="CountInfos/CountInfoPerCategory/Category">
        <xsl:if test="Subtotals">
          <tr>
            <td><xsl:value-of select="Subtotals/CategoryName"/></td>
            <td></td>
            <xsl:for-each select="Subtotals/Severity"><td><xsl:value-of select="Subtotal"/></td></xsl:for-each>
            <td><xsl:value-of select="Subtotals/PenalyPoints"/></td>
          </tr>
        </xsl:if>
        <xsl:if test="Subcategory">
          <tr>
            <td></td>
            <td><xsl:value-of select="Subcategory/Name"/></td>
            <xsl:for-each select="Subcategory/Severity"><td><xsl:value-of select="Count"/></td></xsl:for-each>
            <td><xsl:value-of select="PenalyPoints"/></td>
          </tr>
        </xsl:if>
      </xsl:for-each>
      <tr>
        <th><xsl:value-of select="$LabelTotals"/></th>
        <th></th>
        <xsl:for-each select="CountInfos/Totals/Severity"><th><xsl:value-of select="Count"/></th></xsl:for-each>
        <th><xsl:value-of select="CountInfos/Totals/PenaltyPoints"/></th>
      </tr>
      <tr>
        <th>
          <xsl:choose>
            <xsl:when test="Relative = 'true'"><xsl:value-of select="$LabelRelativeScore"/></xsl:when>
            <xsl:otherwise><xsl:value-of select="$LabelNormalizedScore"/></xsl:otherwise>
          </xsl:choose>
        </th>
        <th></th>
        <xsl:for-each select="CountInfos/NormalizedValues/Normalized"><th><xsl:value-of select="Value"/></th></xsl:for-each>
        <th><xsl:value-of select="CountInfos/NormalizedValues/NormalizedPenaltyPoints"/></th>
      </tr>
      <tr>
        <th><xsl:value-of select="$LabelTotalNumberOfError"/></th>
        <th></th>
        <th colspan="{$columns + 1}"><xsl:value-of select="CountInfos/Totals/TotalNumberOfErrors"/></th>
      </tr>
    </table>
  </xsl:template>
</xsl:stylesheet>
