<?xml version="1.0" encoding="utf-8"?>
<!-- The statistics report as a Trados-style CSV (StatisticsResultHandler.TransformCSV, SaveFormat.CSV_TRADOS): written in its
     plainest form from the handler (no part holds it). Input: the serialized StatisticsResult.StatInfo; one line per document
     and one for the summary, the segments and words of each match category (the handler passes only SeparatorChar). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8"/>

  <xsl:param name="SeparatorChar" select="';'"/>

  <xsl:template match="/StatInfo">
    <xsl:value-of select="concat('File', $SeparatorChar, 'Context Match', $SeparatorChar, $SeparatorChar, 'Repetitions', $SeparatorChar, $SeparatorChar, '100%', $SeparatorChar, $SeparatorChar, '95% - 99%', $SeparatorChar, $SeparatorChar, '85% - 94%', $SeparatorChar, $SeparatorChar, '75% - 84%', $SeparatorChar, $SeparatorChar, '50% - 74%', $SeparatorChar, $SeparatorChar, 'No Match', $SeparatorChar, $SeparatorChar, 'Total', $SeparatorChar,'&#10;')"/>
    <xsl:value-of select="concat('', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', $SeparatorChar, 'Segments', $SeparatorChar, 'Words', '&#10;')"/>
    <xsl:apply-templates select="DocumentInfos/DocumentInfo[AnalysisGroup/TMAnalysisInfo]"/>
    <xsl:apply-templates select="SummaryInfo[AnalysisGroup/TMAnalysisInfo]"/>
  </xsl:template>

  <xsl:template match="DocumentInfo">
    <xsl:value-of select="concat(FileName, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits101/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits101/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMRepetition/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMRepetition/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits100/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits100/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits95_99/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits95_99/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits85_94/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits85_94/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits75_84/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits75_84/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits50_74/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits50_74/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMNoHits/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMNoHits/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMAll/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMAll/SourceWordCount, '&#10;')"/>
  </xsl:template>

  <xsl:template match="SummaryInfo">
    <xsl:value-of select="concat('Total', $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits101/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits101/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMRepetition/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMRepetition/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits100/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits100/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits95_99/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits95_99/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits85_94/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits85_94/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits75_84/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits75_84/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits50_74/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMHits50_74/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMNoHits/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMNoHits/SourceWordCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMAll/SegmentCount, $SeparatorChar, AnalysisGroup/TMAnalysisInfo/TMAll/SourceWordCount, '&#10;')"/>
  </xsl:template>
</xsl:stylesheet>
