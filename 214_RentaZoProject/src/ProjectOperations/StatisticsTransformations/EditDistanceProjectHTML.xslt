<?xml version="1.0" encoding="utf-8"?>
<!-- The edit distance report as HTML (EditDistanceStatisticsResultHandler.TransformToHtml): written in its plainest form
     from the handler (no part holds it). Input: EditDistanceProjectResults' or EditDistanceDiffResults' XML
     (EditDistanceReport: Settings, then files by language or one diff); the captions come as parameters. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:param name="StatTitle"/>
  <xsl:param name="AvgMatchRate"/>
  <xsl:param name="AvgEditDistance"/>
  <xsl:param name="AvgFuzzyEditDistance"/>
  <xsl:param name="MatchType"/>
  <xsl:param name="Segments"/>
  <xsl:param name="Words"/>
  <xsl:param name="Rate_100"/>
  <xsl:param name="Rate_99_95"/>
  <xsl:param name="Rate_94_85"/>
  <xsl:param name="Rate_84_75"/>
  <xsl:param name="Rate_74_50"/>
  <xsl:param name="NoMatch"/>
  <xsl:param name="TargetWords"/>
  <xsl:param name="EditedSegments"/>
  <xsl:param name="AbsolutEditDistance"/>
  <xsl:param name="NormalizedEditDistance"/>
  <xsl:param name="FileName"/>
  <xsl:param name="Language"/>
  <xsl:param name="Versions"/>
  <xsl:param name="ReportParamVersionsLabel"/>
  <xsl:param name="ReportParamDistanceMeasurementLabel"/>
  <xsl:param name="ReportParamWordCountsLabel"/>
  <xsl:param name="AvgFuzzyDist"/>
  <xsl:param name="FileMode"/>
  <xsl:param name="ShowProjectDetails"/>
  <xsl:param name="ShowFileSummary"/>
  <xsl:param name="ShowFileDetails"/>
  <xsl:param name="DiffMode"/>

  <xsl:template match="/EditDistanceReport">
    <html>
      <head>
        <title><xsl:value-of select="$StatTitle"/></title>
      </head>
      <body>
        <h1><xsl:value-of select="$StatTitle"/></h1>
        <p>
          <xsl:value-of select="$ReportParamVersionsLabel"/>: <xsl:value-of select="Settings/ReportParams/Version1"/> - <xsl:value-of select="Settings/ReportParams/Version2"/><br/>
          <xsl:value-of select="$ReportParamDistanceMeasurementLabel"/>: <xsl:value-of select="Settings/ReportParams/LocalizedDistanceMeasurement"/><br/>
          <xsl:value-of select="$ReportParamWordCountsLabel"/>: <xsl:value-of select="Settings/ReportParams/LocalizedWordCount"/>
        </p>
        <xsl:apply-templates select="files/DocsWithTheSameLanguage/File | files/FuzzyEditDistForDocsWithTheSameLanguage/File | diffs/Diff"/>
      </body>
    </html>
  </xsl:template>

  <!-- A document's Levenshtein figures: a row a match type, the total first. -->
  <xsl:template match="File[Results]">
    <h2><xsl:value-of select="@Name"/> (<xsl:value-of select="@Language"/>)</h2>
    <p>
      <xsl:value-of select="$AvgMatchRate"/>: <xsl:value-of select="Stat/AvgMatchRate"/><br/>
      <xsl:value-of select="$AvgEditDistance"/>: <xsl:value-of select="Stat/AvgEditDistance"/>
    </p>
    <table border="1">
      <tr>
        <th><xsl:value-of select="$MatchType"/></th>
        <th><xsl:value-of select="$Segments"/></th>
        <th><xsl:value-of select="$Words"/></th>
        <th><xsl:value-of select="$EditedSegments"/></th>
        <th><xsl:value-of select="$AbsolutEditDistance"/></th>
        <th><xsl:value-of select="$NormalizedEditDistance"/></th>
      </tr>
      <xsl:for-each select="Results/EditDistanceResult">
        <tr>
          <td><xsl:value-of select="@Name"/></td>
          <td><xsl:value-of select="Segments"/></td>
          <td><xsl:value-of select="Words"/></td>
          <td><xsl:value-of select="EditedSegments"/></td>
          <td><xsl:value-of select="AbsolueEditDistance"/></td>
          <td><xsl:value-of select="NormalizedEditDistance"/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>

  <!-- A document's fuzzy figures: a row a match type, its counts as written. -->
  <xsl:template match="File[FuzzyResults]">
    <h2><xsl:value-of select="@Name"/> (<xsl:value-of select="@Language"/>)</h2>
    <p>
      <xsl:value-of select="$AvgMatchRate"/>: <xsl:value-of select="Stat/AvgMatchRate"/><br/>
      <xsl:value-of select="$AvgFuzzyDist"/>: <xsl:value-of select="Stat/AvgFuzzyEditDistance"/>
    </p>
    <table border="1">
      <xsl:for-each select="FuzzyResults/FuzzyResult">
        <tr>
          <xsl:for-each select="*"><td><xsl:value-of select="."/></td></xsl:for-each>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>

  <!-- Two versions compared. -->
  <xsl:template match="Diff">
    <table border="1">
      <tr><th><xsl:value-of select="$AbsolutEditDistance"/></th><td><xsl:value-of select="EditDistance"/></td></tr>
      <tr><th><xsl:value-of select="$NormalizedEditDistance"/></th><td><xsl:value-of select="NormalizedEditDistance"/></td></tr>
      <tr><th><xsl:value-of select="$EditedSegments"/></th><td><xsl:value-of select="ModifiedTranslationCount"/></td></tr>
      <tr><th><xsl:value-of select="$Segments"/></th><td><xsl:value-of select="ComparedSegments"/></td></tr>
      <tr><th><xsl:value-of select="$TargetWords"/></th><td><xsl:value-of select="NrOfTargetWordsInLaterVersion"/></td></tr>
      <tr><th><xsl:value-of select="$AvgFuzzyDist"/></th><td><xsl:value-of select="AvgFuzzyDistance"/></td></tr>
      <tr><th><xsl:value-of select="$Rate_100"/></th><td><xsl:value-of select="MatchRates/Rate100"/></td></tr>
      <tr><th><xsl:value-of select="$Rate_99_95"/></th><td><xsl:value-of select="MatchRates/Rate_95_99"/></td></tr>
      <tr><th><xsl:value-of select="$Rate_94_85"/></th><td><xsl:value-of select="MatchRates/Rate_85_94"/></td></tr>
      <tr><th><xsl:value-of select="$Rate_84_75"/></th><td><xsl:value-of select="MatchRates/Rate_75_84"/></td></tr>
      <tr><th><xsl:value-of select="$Rate_74_50"/></th><td><xsl:value-of select="MatchRates/Rate_50_74"/></td></tr>
      <tr><th><xsl:value-of select="$NoMatch"/></th><td><xsl:value-of select="MatchRates/NoMatch"/></td></tr>
    </table>
  </xsl:template>
</xsl:stylesheet>
