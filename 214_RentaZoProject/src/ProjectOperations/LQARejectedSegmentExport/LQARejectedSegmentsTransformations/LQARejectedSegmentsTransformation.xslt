<?xml version="1.0" encoding="utf-8"?>
<!-- The rejected segments as an HTML page (LQAExportRejectedSegmentsResultHandler.XmlToHtml): written in its plainest form
     from the handler (no part holds it). Input: GlobalLQADocInfo's GlobalLQADocInfos (the whole export, or one document
     of SaveXMLSeparateFiles); a table of rejected rows a document, then each model's summary figures. The segment,
     correction, comment and error type texts come as HTML already and are written unescaped. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:param name="LabelReviewer"/>
  <xsl:param name="LabelTranslator"/>
  <xsl:param name="LabelDate"/>
  <xsl:param name="LabelRowNr"/>
  <xsl:param name="LabelSourceSegment"/>
  <xsl:param name="LabelTargetSegment"/>
  <xsl:param name="LabelCorrections"/>
  <xsl:param name="LabelComments"/>
  <xsl:param name="LabelErrorTypes"/>
  <xsl:param name="LabelLQAModelName"/>
  <xsl:param name="LabelTotal"/>
  <xsl:param name="LabelCategory"/>
  <xsl:param name="LabelTotalPoints"/>
  <xsl:param name="LabelSummaryHeaderForSpecDocs"/>
  <xsl:param name="LabelPassFailCriteria"/>
  <xsl:param name="LabelNoLQAModel"/>
  <xsl:param name="LabelNoSegments"/>
  <xsl:param name="LabelPassFail"/>
  <xsl:param name="LabelPassed"/>
  <xsl:param name="LabelFailed"/>
  <xsl:param name="LabelForErrorFreeDocuments"/>

  <xsl:template match="/GlobalLQADocInfos">
    <html>
      <head>
        <title><xsl:value-of select="Toplevelheader"/></title>
      </head>
      <body>
        <h1><xsl:value-of select="Toplevelheader"/></h1>
        <xsl:apply-templates select="GlobalLQADocInfo"/>
        <xsl:if test="EmptyDocuments/EmptyDocument">
          <h3><xsl:value-of select="$LabelNoSegments"/></h3>
          <xsl:for-each select="EmptyDocuments/EmptyDocument"><p><xsl:value-of select="Name"/></p></xsl:for-each>
        </xsl:if>
        <xsl:if test="DocumentsWithoutLQAModel/DocumentWithoutLQAModel/LQARejectedSegmentsDocInfo">
          <h3><xsl:value-of select="$LabelNoLQAModel"/></h3>
          <xsl:for-each select="DocumentsWithoutLQAModel/DocumentWithoutLQAModel/LQARejectedSegmentsDocInfo"><p><xsl:value-of select="DocName"/></p></xsl:for-each>
        </xsl:if>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="GlobalLQADocInfo">
    <xsl:apply-templates select="LQARejectedSegmentsDocInfo"/>
    <xsl:apply-templates select="SummaryInfo"/>
  </xsl:template>

  <xsl:template match="LQARejectedSegmentsDocInfo">
    <h2><xsl:value-of select="Header"/></h2>
    <table border="1">
      <tr><td><xsl:value-of select="$LabelReviewer"/></td><td><xsl:value-of select="Reviewer"/></td></tr>
      <tr><td><xsl:value-of select="$LabelTranslator"/></td><td><xsl:value-of select="Translator"/></td></tr>
      <tr><td><xsl:value-of select="$LabelDate"/></td><td><xsl:value-of select="Date"/></td></tr>
      <tr><td><xsl:value-of select="$LabelLQAModelName"/></td><td><xsl:value-of select="ModelName"/></td></tr>
      <tr>
        <td><xsl:value-of select="$LabelPassFailCriteria"/></td>
        <td><xsl:for-each select="PassFailCriteria/PassFailCriterion"><xsl:value-of select="Name"/><br/></xsl:for-each></td>
      </tr>
      <tr>
        <td><xsl:value-of select="$LabelPassFail"/></td>
        <td>
          <xsl:choose>
            <xsl:when test="Failed = 'true'"><xsl:value-of select="$LabelFailed"/></xsl:when>
            <xsl:otherwise><xsl:value-of select="$LabelPassed"/></xsl:otherwise>
          </xsl:choose>
        </td>
      </tr>
    </table>
    <xsl:choose>
      <xsl:when test="ErrorFree = 'true'"><p><xsl:value-of select="$LabelForErrorFreeDocuments"/></p></xsl:when>
      <xsl:otherwise>
        <table border="1">
          <tr>
            <th><xsl:value-of select="$LabelRowNr"/></th>
            <th><xsl:value-of select="$LabelSourceSegment"/></th>
            <th><xsl:value-of select="$LabelTargetSegment"/></th>
            <th><xsl:value-of select="$LabelCorrections"/></th>
            <th><xsl:value-of select="$LabelComments"/></th>
            <th><xsl:value-of select="$LabelErrorTypes"/></th>
          </tr>
          <xsl:for-each select="RejectedRowInfos/RejectedRowInfo">
            <tr>
              <td><xsl:value-of select="RowNumber"/></td>
              <td><xsl:value-of select="SourceSegment" disable-output-escaping="yes"/></td>
              <td><xsl:value-of select="TargetSegment" disable-output-escaping="yes"/></td>
              <td>
                <xsl:for-each select="ErrorDescriptions/ErrorDescription/Correction">
                  <xsl:value-of select="OrigText/Name" disable-output-escaping="yes"/> &#8594; <xsl:value-of select="CorrText/Name" disable-output-escaping="yes"/><br/>
                </xsl:for-each>
              </td>
              <td><xsl:for-each select="ErrorDescriptions/ErrorDescription/Comment"><xsl:value-of select="Name" disable-output-escaping="yes"/><br/></xsl:for-each></td>
              <td><xsl:for-each select="ErrorDescriptions/ErrorDescription/ErrorType"><xsl:value-of select="Name" disable-output-escaping="yes"/><br/></xsl:for-each></td>
            </tr>
          </xsl:for-each>
        </table>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- A model's summary: its documents, criteria and the error counts a category and severity (the Total block of
       LqaCountInfoPerDocument.Save's AggregatedCountInfos). -->
  <xsl:template match="SummaryInfo">
    <h2><xsl:value-of select="$LabelSummaryHeaderForSpecDocs"/></h2>
    <table border="1">
      <tr><td><xsl:value-of select="$LabelLQAModelName"/></td><td><xsl:value-of select="LQAModelName"/></td></tr>
      <tr><td></td><td><xsl:value-of select="ConcatDocNames"/></td></tr>
      <tr>
        <td><xsl:value-of select="$LabelPassFailCriteria"/></td>
        <td><xsl:for-each select="PassFailCriteria/PassFailCriterion"><xsl:value-of select="Name"/><br/></xsl:for-each></td>
      </tr>
    </table>
    <xsl:for-each select="CountInfoForDocument">
      <table border="1">
        <tr>
          <th><xsl:value-of select="$LabelCategory"/></th>
          <xsl:for-each select="AggregatedCountInfos/AggregatedCountInfo/Severity"><th><xsl:value-of select="Name"/></th></xsl:for-each>
        </tr>
        <xsl:for-each select="AggregatedCountInfos/AggregatedCountInfo[last()]/Severity/Counts/Entry">
          <xsl:variable name="category" select="Category"/>
          <tr>
            <td><xsl:value-of select="$category"/></td>
            <xsl:for-each select="../../../../AggregatedCountInfo/Severity"><td><xsl:value-of select="Counts/Entry[Category = $category]/Count"/></td></xsl:for-each>
          </tr>
        </xsl:for-each>
        <tr>
          <th><xsl:value-of select="$LabelTotal"/></th>
          <xsl:for-each select="AggregatedCountInfos/AggregatedCountInfo/Severity"><th><xsl:value-of select="Total"/></th></xsl:for-each>
        </tr>
        <tr>
          <th><xsl:value-of select="$LabelTotalPoints"/></th>
          <xsl:for-each select="AggregatedCountInfos/AggregatedCountInfo/Severity"><th><xsl:value-of select="NormalizedValue"/></th></xsl:for-each>
        </tr>
      </table>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
