/*
 * Trains a phrase-correlation database from a file of source–target segment pairs, saves and loads
 * it, and answers lookups against it. Train reads the file twice. The first pass counts words in a
 * source and a target WordStore and normalises them. The second counts keyword expressions per
 * segment in two ExpressionStores, which are pruned and handed to a Correlator that builds the
 * database keyed by source-expression hash. Only the source word store and the database survive
 * training and are written by SaveDatabase; Lookup uses both, after Train or after loading. The
 * remaining classes hold the statistics each stage fills and a serialisable word record.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.Retrain;

namespace RentaZo.Muse.Engine
{
    /// <summary>
    /// Implements the engine logic for the Data Based Machine Translation.
    /// </summary>
    class MuseEngine
    {
        #region Structures

        /// <summary>
        /// Holds all the configurable training parameters
        /// </summary>
        TrainingOptions options;

        /// <summary>
        /// The actual database created by phrase correlation: srcWords and a list of correllating trgWords.
        /// </summary>
        Dictionary<int, List<MuseExpression>> myDataBase;

        /// <summary>
        /// The word structures is defined in the source side the target side.
        /// </summary>
        WordStore srcWords;

        /// <summary>
        /// All statistical informations are stored in this structure.
        /// </summary>
        public TrainingDetails Statistics;

        /// <summary>
        /// The word structures is defined in the source side the target side.
        /// </summary>
        WordStore trgWords;

        /// <summary>
        /// The expression structures is defined in the source side the target side.
        /// </summary>
        ExpressionStore srcExpressions;
        /// <summary>
        /// Both expression stores exist only from countExpressions until the end of Train, which
        /// sets them to null.
        /// </summary>
        ExpressionStore trgExpressions;

        /// <summary>
        /// Written as the first byte of a saved database; LoadDatabase rejects a file whose first
        /// byte differs.
        /// </summary>
        int engineVersion = 1;

        #endregion

        #region Initialization and Reset
        /// <summary>
        /// Creates an initially empty, unconfigured engine.
        /// </summary>
        public MuseEngine()
        {
            // detectWordFrequencies replaces both stores with ones bound to the training
            // statistics when training starts.
            srcWords = new WordStore(new WordProcessingDetails(), false);
            trgWords = new WordStore(new WordProcessingDetails(), false);

            myDataBase = new Dictionary<int, List<MuseExpression>>();
        }

        /// <summary>
        /// Loads the dabase from the given file. File must exist.
        /// </summary>
        /// <param name="dataFilePath">Path to the data file.</param>
        public MuseEngine(string dataFilePath)
        {
            // Checked up front so a missing path raises FileNotFoundException naming it. This
            // constructor leaves options, the target words and the statistics unset.
            if (!File.Exists(dataFilePath))
                throw new FileNotFoundException("Muse data file not found.", dataFilePath);
            this.LoadDatabase(dataFilePath);
        }

        /// <summary>
        /// Null until Train has been called, including on an engine loaded from a file.
        /// </summary>
        public TrainingOptions Options
        {
            get { return options; }
        }

        public void Dispose()
        {
        }
        #endregion

        #region Database lookup
        /// <summary>
        /// Gives the set of hits calculated from the current database that 
        /// correspond to the given segment.
        /// </summary>
        /// <param name="s">The source or target language segment.</param>
        public List<MuseHit> Lookup(Segment s)
        {
            return createHits(s); 
        }
        #endregion

        #region Analysing

        /// <summary>
        /// Collects hits for a segment. A throw-away ExpressionStore over the trained source words
        /// produces the segment's expressions. Each expression found in the database is located in
        /// the segment's text, and each of its candidate translations becomes a MuseHit. For each
        /// translation hint, only the hit with the highest score is kept.
        /// </summary>
        private List<MuseHit> createHits(Segment s)
        {
            Dictionary<string, MuseHit> results = new Dictionary<string, MuseHit>();

            // The null statistics is never touched, because no segment index is passed and
            // expressions are only returned.
            ExpressionStore es = new ExpressionStore(srcWords, null);
            List<string> collapsedExpressions = es.CreateAndAddExpressions(s);

            StringBuilder booster = new StringBuilder();
            // Maps each position of the collapsed text back to a position in FinalText; one extra
            // slot holds the end position.
            int[] indexer = new int[s.FinalText.Length + 1];

            int resultIndex = 0;
            // Markers and whitespace both become a space, and a run of them collapses into one,
            // matching the single spaces that join words inside an expression. For 'A' followed by
            // two spaces and 'b', text is 'a b' and indexer is [0, 1, 3, 4].
            bool lastCharSpaceExceptMarker = false;
            for (int i = 0; i < s.FinalText.Length; i++)
            {
                FormattedChar c = s.FinalText[i];
                char ch = Char.ToLower(c.CharValue);
                if (c.IsMarker || Char.IsWhiteSpace(c.CharValue))
                {
                    if (lastCharSpaceExceptMarker)
                        continue;
                    lastCharSpaceExceptMarker = true;
                    ch = ' ';
                }
                else
                    lastCharSpaceExceptMarker = false;
                booster.Append(ch);
                indexer[resultIndex++] = i;
            }
            // This sentinel lets an expression that ends at the end of the text map its end
            // position.
            indexer[resultIndex] = s.FinalText.Length;

            string text = booster.ToString();
            foreach (string expression in collapsedExpressions)
            {
                int expressionHash = StringHasher.GetHash(expression);
                if (myDataBase.ContainsKey(expressionHash))
                {
                    // Lower-cased because text is all lower case, while an expression keeps a
                    // word's capitals when the store knew it that way. Only the first occurrence
                    // is located.
                    int logPosition = text.IndexOf(expression.ToLower());
                    // Start and end are converted from collapsed to original positions. In the
                    // example above, 'a b' starts at 0 and its end 3 maps to 4, giving length 4
                    // across both spaces; 'b' starts at 2, which maps to 3, with length 1.
                    int length = indexer[logPosition + expression.Length];
                    logPosition = indexer[logPosition];
                    length -= logPosition;
                    foreach (MuseExpression me in myDataBase[expressionHash])
                    {
                        MuseHit mh = new MuseHit(expression, me.TranslationHint, me.Score, me.Support, (CharIndex)logPosition, length);

                        if (results.ContainsKey(me.TranslationHint))
                        {
                            MuseHit old = results[me.TranslationHint];
                            // On equal scores the newer hit replaces the older one.
                            if (old.Score > mh.Score) //max by key - value pair
                                continue;
                            else
                                results.Remove(me.TranslationHint);
                        }
                        results.Add(me.TranslationHint, mh);
                    }
                }
            }
			
            return new List<MuseHit>(results.Values);
        }
        #endregion

        #region Training
        /// <summary>
        /// Performs the training by calculating the statistics and building the database.
        /// </summary>
        /// <param name="fileName">The input file to get the translation memory segment pairs.</param>
        /// <param name="myOptions">Structure to configure training parameters.</param>
        public void Train(string fileName, TrainingOptions myOptions, RentaZo.Common.IBasicProgressContext progressContext)
        {
            // Runs four stages on a progress scale of 0 to 1000: word counting 0–300,
            // normalisation 300–340, expression counting 340–740, pruning 740–800, correlation
            // 800–900 and database creation 900–1000. Cancel checks after the word, expression and
            // database stages return early and leave the engine partly trained.
            if (myOptions == null)
                throw new ArgumentNullException("myOptions");
            options = myOptions;
            // Rejects a pruning cut below the minimum joint support; equal values are allowed.
            if (options.expressionCutFreq < options.minimumSupportForCorrelation)
                throw new ArgumentException("Individual occurence limit should not be smaller than joint occurence limit.");

            // The cast requires any supplied progress context to implement ISimpleProgressContext.
            if (progressContext != null)
                ((ISimpleProgressContext)progressContext).MaxProgress = 1000;
            this.Statistics = new TrainingDetails(fileName);

            // A run cancelled before the database stage therefore leaves the database empty.
            if (myDataBase != null)
                myDataBase.Clear();

            // Baseline taken after a forced collection; each stage's memory figure is the growth
            // over it, in whole megabytes.
            long memBefore = GC.GetTotalMemory(true);

            Stopper timer = new Stopper();
            timer.Start();

            //
            // Step 1. word processing
            //
            Statistics.allSegmentCount = detectWordFrequencies(new MuseProgressHelper(progressContext, 0, 300), fileName);

            // Normalisation has to finish before countExpressions, which checks each word against
            // these stores.
            this.srcWords.NormaliseWords(new MuseProgressHelper(progressContext, 300, 320), options.diffFreq, options.freqWordVolCutPercent, options.keyWordVolCutPercent);
            this.trgWords.NormaliseWords(new MuseProgressHelper(progressContext, 320, 340), options.diffFreq, options.freqWordVolCutPercent, options.keyWordVolCutPercent);

            Statistics.processingCounters.wordProcessingTime = timer.GetTicksInMiliSec();
            Statistics.processingCounters.wordProcessingMemoryMB = (GC.GetTotalMemory(true) - memBefore) / 1024 / 1024;

            if (progressContext != null && ((ISimpleProgressContext)progressContext).IsCancelled)
                return;

            string fileName2;

            //Make debug dump files
            if (options.createDumpFiles)
            {
                // Dump files are written beside the input file, named after it with a suffix, e.g.
                // data.tmx gives data_srcWords.csv.
                fileName2 = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName)) + "_srcWords.csv";
                using (StreamWriter logStream = new StreamWriter(fileName2, false, Encoding.UTF8))
                {
                    this.srcWords.DumpResults(logStream);
                }
                fileName2 = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName)) + "_trgWords.csv";
                using (StreamWriter logStream = new StreamWriter(fileName2, false, Encoding.UTF8))
                {
                    this.trgWords.DumpResults(logStream);
                }
            }


            //
            // Step 2. phrase extraction subset 1.
            //
            timer.Start();
            // Second pass over the file. The segment index within the pass is the occurrence
            // location in both stores, so source and target occurrences of the same pair carry the
            // same number.
            countExpressions(new MuseProgressHelper(progressContext, 340, 740), fileName);

            // Pruning here uses the configured cut, separate from the fixed cut of 3 that
            // ExpressionStore applies when it grows past four million entries.
            srcExpressions.RemoveInfrequentExpressions(new MuseProgressHelper(progressContext, 740, 770), options.expressionCutFreq);
            trgExpressions.RemoveInfrequentExpressions(new MuseProgressHelper(progressContext, 770, 800), options.expressionCutFreq);

            Statistics.processingCounters.expressionProcessingTime = timer.GetTicksInMiliSec();
            Statistics.processingCounters.expressionProcessingMemoryMB = (GC.GetTotalMemory(true) - memBefore) / 1024 / 1024;

            if (progressContext != null && ((ISimpleProgressContext)progressContext).IsCancelled)
                return;
            //Make debug dump files
            if (options.createDumpFiles)
            {
                fileName2 = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName)) + "_srcExpr.csv";
                using (StreamWriter logStream = new StreamWriter(fileName2, false, Encoding.UTF8))
                {
                    this.srcExpressions.DumpResults(logStream);
                }
                fileName2 = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName)) + "_trgExpr.csv";
                using (StreamWriter logStream = new StreamWriter(fileName2, false, Encoding.UTF8))
                {
                    this.trgExpressions.DumpResults(logStream);
                }
            }


            //
            // Step 3. correlation processing
            //
            timer.Start();
            // The correlator receives both pruned stores and the segment count; its statistics go
            // into correlatorDetails.
            Correlator report = new Correlator(this.Statistics.correlatorDetails, srcExpressions, trgExpressions, Statistics.allSegmentCount);
            report.CreateCorrelationMatrix(new MuseProgressHelper(progressContext, 800, 900), options.filterCutFrequencyRatio);

            Statistics.processingCounters.correlationProcessingTime = timer.GetTicksInMiliSec();
            Statistics.processingCounters.correlationProcessingMemoryMB = (GC.GetTotalMemory(true) - memBefore) / 1024 / 1024;

            //
            // Step 4. phrase extraction subset 2.
            //
            timer.Start();
            // The comparator is given the segment count before CreateDatabase uses it.
            options.comparator.ElementCount = Statistics.allSegmentCount;
            // Replaces the cleared dictionary with the one the correlator returns.
            myDataBase = report.CreateDatabase(new MuseProgressHelper(progressContext, 900, 1000), options.comparator, options.minimumSupportForCorrelation);

            Statistics.processingCounters.databaseCreationTime = timer.GetTicksInMiliSec();
            if (progressContext != null && ((ISimpleProgressContext)progressContext).IsCancelled)
                return;

            //Make debug dump files
            if (options.createDumpFiles)
            {
                fileName2 = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName)) + "_corMatrix.csv";
                using (StreamWriter logStream = new StreamWriter(fileName2, false, Encoding.UTF8))
                {
                    report.DumpResults(logStream, myDataBase);
                }
            }

            // Train saves the database only as this dump file; otherwise SaveDatabase has to be
            // called separately.
            if (options.createDumpFiles)
            {
                fileName2 = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName)) + "_FullDB.dat";
                SaveDatabase(fileName2);
                Statistics.processingCounters.finalDBsizeKB = new FileInfo(fileName2).Length / 1024;
            }

            // Drops the training-only structures so the collection below can reclaim them;
            // srcWords and the database stay for lookup and saving.
            report = null;
            srcExpressions = null;
            trgExpressions = null;

            GC.Collect();

        }
        #endregion

        #region Private methods

        /// <summary>
        /// First pass: fills fresh word stores for both sides and returns the number of pairs read,
        /// or 0 if cancelled. Progress uses the reader's position in tenths of a percent, out of
        /// 1000.
        /// </summary>
        private int detectWordFrequencies(MuseProgressHelper progressContext, string fileName)
        {
            this.srcWords = new WordStore(this.Statistics.srcWordProcessingDetails, true);
            this.trgWords = new WordStore(this.Statistics.trgWordProcessingDetails, false);

            int cntr = 0;
            // Both passes open the same file with the same segPairProcessingLimit.
            using (FileSegmentPairIterator rdr = new FileSegmentPairIterator(fileName, options.segPairProcessingLimit))
            {
                foreach (SegmentPair sp in rdr.GetSegPairs())
                {
                    this.srcWords.AddWords(sp.Source);
                    this.trgWords.AddWords(sp.Target);
                    cntr++;

                    if (cntr % 1000 == 0 && progressContext.CheckCancelAndSetProgress(rdr.ReadProgressTenthPercent, 1000))
                        return 0;
                }
            }

            return cntr;
        }

        /// <summary>
        /// Second pass: builds expressions for each pair, records them under the pair's index and
        /// adds up text lengths. A cancel returns before the averages and counts below are set.
        /// </summary>
        private void countExpressions(MuseProgressHelper progressContext, string fileName)
        {
            this.srcExpressions = new ExpressionStore(srcWords, this.Statistics.srcExpressionProcessingDetails);
            this.trgExpressions = new ExpressionStore(trgWords, this.Statistics.trgExpressionProcessingDetails);

            long srcLen = 0;
            long trgLen = 0;
            int cntr = 0;
            using (FileSegmentPairIterator rdr = new FileSegmentPairIterator(fileName, options.segPairProcessingLimit))
            {
                foreach (SegmentPair sp in rdr.GetSegPairs())
                {
                    srcLen += sp.Source.FinalText.Length;
                    trgLen += sp.Target.FinalText.Length;

                    List<string> srcStoredNow = srcExpressions.CreateAndAddExpressions(
                        sp.Source, 
                        cntr);
                    List<string> trgStoredNow = trgExpressions.CreateAndAddExpressions(
                        sp.Target, 
                        cntr);

                    // Incremented after use, so indexes start at 0, which the stores treat as a
                    // real location (anything above -1).
                    cntr++;

                    if (cntr % 1000 == 0 && progressContext.CheckCancelAndSetProgress(cntr, this.Statistics.allSegmentCount))
                        return;
                }
            }

            // Averages divide by the pair count from the first pass, not by cntr.
            this.Statistics.correlatorDetails.avgLenofSrcSegs = (double)srcLen / (double)this.Statistics.allSegmentCount;
            this.Statistics.correlatorDetails.avgLenofTrgSegs = (double)trgLen / (double)this.Statistics.allSegmentCount;

            this.Statistics.srcExpressionProcessingDetails.differentExpressions = srcExpressions.DifferentExpressions;
            this.Statistics.trgExpressionProcessingDetails.differentExpressions = trgExpressions.DifferentExpressions;
        }
        #endregion

        #region Database storing, loading
        /// <summary>
        /// File layout: one version byte, the source word store, then the database. Target words
        /// and options are not written.
        /// </summary>
        public void SaveDatabase(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                ByteBufferWithStream buf = new ByteBufferWithStream(fs, ByteBufferWithStream.Mode.Write);
                buf.WriteByte((byte)engineVersion);
                this.srcWords.CompactSave(buf);
                CompactSave(buf, this.myDataBase);
            }
        }

        public void LoadDatabase(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                ByteBufferWithStream buf = new ByteBufferWithStream(fs, ByteBufferWithStream.Mode.Read);

                // Any version byte other than engineVersion is rejected before anything else is
                // read.
                if (buf.ReadByte() != engineVersion)
                    throw new ApplicationException("MuseEngine from the future.");
                this.srcWords = new WordStore(buf);
                this.myDataBase = CompactLoad(buf);
            }
        }

        /// <summary>
        /// Writes a flag header and the entry count, then for each entry its key, the number of
        /// expressions and each expression; CompactLoad reads in the same order.
        /// </summary>
        internal void CompactSave(ByteBuffer buf, Dictionary<int, List<MuseExpression>> myDB)
        {
            CompactSerializationHelper csHelper = new CompactSerializationHelper(buf, false, false);
            csHelper.SaveFlags();

            buf.WriteInt(myDB.Count);
            foreach (int key in myDB.Keys)
            {
                buf.WriteInt(key);
                buf.WriteInt((myDB[key]).Count);

                foreach (MuseExpression me in myDB[key])
                {
                    me.CompactSave(buf);
                }
            }
        }
        /// <summary>
        /// Loads the supplied dictionary.
        /// </summary>
        /// <returns>The loaded dictionary.</returns>
        internal Dictionary<int, List<MuseExpression>> CompactLoad(ByteBuffer buf)
        {
            Dictionary<int, List<MuseExpression>> result = new Dictionary<int, List<MuseExpression>>(); 
            // Reads the flag header written by CompactSave. After the records, a skip region it
            // reports is jumped over, so the buffer ends past this block.
            CompactSerializationHelper csHelper = new CompactSerializationHelper(buf);
            int recordCount = buf.ReadInt();

            for (int i = 0; i < recordCount; i++)
            {
                int key = buf.ReadInt();
                int valueCount = buf.ReadInt();
                List<MuseExpression> values = new List<MuseExpression>(valueCount);
                for (int j = 0; j < valueCount; j++)
                {
                    values.Add(new MuseExpression(buf));
                }
                result.Add(key, values);
            }

            if (csHelper.GetSkipBytes())
                csHelper.SkipToEndOfSkipRegion();

            return result;
        }
        #endregion
    }

    /// <summary>
    /// A collection of statistics from the word processing step. An instance exists for both the
    /// source and the target language.
    /// </summary>
    class WordProcessingDetails
    {
        public int allAddedWordCount;
        public int punctuationCount;
        public int hapaxCount;
        public int allWordTypesBeforeNormalisation;
        public int allWordTypesAfterNormalisation;
        public int wordTypeCnt;
        public int keywordTypeCnt;

        /// <summary>
        /// Frequency threshold for cutting some frequent words from the collection.
        /// </summary>
        public int highestRemovedWordFrequency;

        /// <summary>
        /// Derives the normal word count: with 100 added, 10 hapax and 5 punctuation it reports 85
        /// normal. Frequent types are the kept types minus the keywords.
        /// </summary>
        public void DumpResults(System.IO.TextWriter logStream)
        {
            logStream.WriteLine();
            logStream.WriteLine(string.Format("{0} words were added: {1} normal, {2} hapax, {3} punctuation.",
                    allAddedWordCount,
                    allAddedWordCount - hapaxCount - punctuationCount,
                    hapaxCount, punctuationCount));
            logStream.WriteLine(string.Format("{0} normal words have {1} different types before normalisation and {2} after normalisation.",
                    allAddedWordCount - hapaxCount - punctuationCount,
                    allWordTypesBeforeNormalisation, allWordTypesAfterNormalisation));
            logStream.WriteLine(string.Format("{0} different word types kept: {1} frequent, {2} keyword.",
                    wordTypeCnt, wordTypeCnt - keywordTypeCnt, keywordTypeCnt));
        }
    };

    /// <summary>
    /// A collection of statistics from the expression processing step. An instance exists for both the
    /// source and the target language.
    /// </summary>
    class ExpressionProcessingDetails
    {
        /// <summary>
        /// Counts every window built during training, before the keyword and length filter.
        /// differentExpressions is copied from the store after the second pass, before pruning.
        /// </summary>
        public int generatedExpresssions;
        public int differentExpressions;

        public void DumpResults(System.IO.TextWriter logStream)
        {
            logStream.WriteLine();
            logStream.WriteLine(string.Format("{0} expressions generated, {1} different types found.",
                    generatedExpresssions, differentExpressions));
        }
    };
    /// <summary>
    /// A collection of statistics from the correlation processing step. This step gives an output
    /// based on both language sides.
    /// </summary>
    class CorrelatorDetails
    {
        public int resultCountofSrcExp;
        public int acceptedHitCandidates;
        public int rejectedHitCandidates;
        public long totalScore;
        public double avgNumofSrcExpPerRow;
        public double avgNumofTrgExpPerRow;
        public double avgLenofSrcSegs;
        public double avgLenofTrgSegs;

        /// <summary>
        /// Both averages are plain divisions of totals by counts; 300 accepted hits for 100 source
        /// expressions shows as 3.00.
        /// </summary>
        public void DumpResults(System.IO.TextWriter logStream)
        {
            logStream.WriteLine();
            logStream.WriteLine(string.Format("Hit generated for {0} source expressions, {1:f2} hit elements on average for each.",
                    resultCountofSrcExp, ((double)acceptedHitCandidates / (double)resultCountofSrcExp)));
            logStream.WriteLine(string.Format("Average score asssinged for a hit: {0:f2}", ((double)totalScore / (double)acceptedHitCandidates)));
        }
    };
    /// <summary>
    /// A collection of statistics about CPU time and memory usage in the various phases of the training.
    /// </summary>
    class PerformanceDatails
    {
        /// <summary>
        /// Training time of the word processing step, in milliseconds.
        /// </summary>
        public uint wordProcessingTime;

        /// <summary>
        /// Memory usage after the word processing step, in MegaBytes.
        /// </summary>
        public long wordProcessingMemoryMB;

        /// <summary>
        /// Training time of the expression processing step, in milliseconds.
        /// </summary>
        public uint expressionProcessingTime;

        /// <summary>
        /// Memory usage after the expression processing step, in MegaBytes.
        /// </summary>
        public long expressionProcessingMemoryMB;

        /// <summary>
        /// Training time of the correlation processing step, in milliseconds.
        /// </summary>
        public uint correlationProcessingTime;

        /// <summary>
        /// Memory usage after the correlation processing step, in MegaBytes.
        /// </summary>
        public long correlationProcessingMemoryMB;

        /// <summary>
        /// Training time of the database creation processing step, in milliseconds.
        /// </summary>
        public uint databaseCreationTime;

        /// <summary>
        /// File size of the saved database, in KiloBytes.
        /// </summary>
        public long finalDBsizeKB;

        /// <summary>
        /// The results are saved into a log file for each training session.
        /// </summary>
        public void DumpResults(System.IO.TextWriter logStream)
        {
            logStream.WriteLine();
            // Milliseconds are split into seconds and a zero-padded remainder: 12045 prints as
            // 12.045s.
            logStream.WriteLine(string.Format("Word processing completed in {0}.{1:D3}s.",
                    wordProcessingTime / 1000, wordProcessingTime % 1000));
            logStream.WriteLine(string.Format("Word processing memory usage {0:f2} MB.", (float)wordProcessingMemoryMB));
            logStream.WriteLine(string.Format("Expression processing completed in {0}.{1:D3}s.",
                    expressionProcessingTime / 1000, expressionProcessingTime % 1000));
            logStream.WriteLine(string.Format("Word and expression processing memory usage {0:f2} MB.", (float)expressionProcessingMemoryMB));
            logStream.WriteLine(string.Format("Correlation processing completed in {0}.{1:D3}s.",
                    correlationProcessingTime / 1000, correlationProcessingTime % 1000));
            logStream.WriteLine(string.Format("Word, expression and correlation processing memory usage {0:f2} MB.", (float)correlationProcessingMemoryMB));
        }
    };

    /// <summary>
    /// Collects all statistical information about the performed training session.
    /// </summary>
    class TrainingDetails
    {
        public WordProcessingDetails srcWordProcessingDetails;
        public WordProcessingDetails trgWordProcessingDetails;
        public ExpressionProcessingDetails srcExpressionProcessingDetails;
        public ExpressionProcessingDetails trgExpressionProcessingDetails;
        public PerformanceDatails processingCounters;
        public CorrelatorDetails correlatorDetails;

        /// <summary>
        /// The original full name of the training data file.
        /// </summary>
        public string inputFileName;

        /// <summary>
        /// Number of segment pairs examined in the training data.
        /// </summary>
        public int allSegmentCount;

        #region Initialize and reset

        /// <summary>
        /// Every part is created here, so each stage finds its statistics object ready to fill.
        /// </summary>
        public TrainingDetails(string fileName)
        {
            inputFileName = fileName;
            srcWordProcessingDetails = new WordProcessingDetails();
            trgWordProcessingDetails = new WordProcessingDetails();
            srcExpressionProcessingDetails = new ExpressionProcessingDetails();
            trgExpressionProcessingDetails = new ExpressionProcessingDetails();
            processingCounters = new PerformanceDatails();
            correlatorDetails = new CorrelatorDetails();
         }
        #endregion

        /// <summary>
        /// Saves a log file that contains all the collected statistical information.
        /// </summary>
        public void DumpResults(System.IO.TextWriter logStream)
        {
            // Output order: file name, pair count, timings, source side, target side, then
            // correlation.
            logStream.WriteLine(inputFileName);
            logStream.WriteLine("{0} segmentpairs were found.", allSegmentCount);
            processingCounters.DumpResults(logStream);
            logStream.WriteLine();

            logStream.WriteLine("Source side");
            srcWordProcessingDetails.DumpResults(logStream);
            srcExpressionProcessingDetails.DumpResults(logStream);
            logStream.WriteLine();

            logStream.WriteLine("Target side");
            trgWordProcessingDetails.DumpResults(logStream);
            trgExpressionProcessingDetails.DumpResults(logStream);
            logStream.WriteLine();

            correlatorDetails.DumpResults(logStream);
        }
    }

    /// <summary>
    /// Serialisable word record. CompactSave and the buffer constructor must keep the same order:
    /// flags (flag 1 = keyword), frequency, lowerCaseHash, text.
    /// </summary>
    class WordItem : Bridarix.Utils.Serialization.ICompactSerializable
    {
        public string text;
        public int lowerCaseHash;
        public int frequency;
        public bool isKeyWord;

        #region ICompactSerializable Members

        public WordItem()
        {
        }
        public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
            if (isKeyWord)
                csh.SetFlag(1);
            csh.SaveFlags();
            buf.WriteInt(frequency);
            buf.WriteInt(lowerCaseHash);
            buf.WriteString(text);
        }


        public WordItem(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);
            isKeyWord = csh.IsFlagSet(1);
            frequency = buf.ReadInt();
            lowerCaseHash = buf.ReadInt();
            text = buf.ReadString();
            // Moves past any skip region the header reports, leaving the buffer after this record.
            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
        }
        #endregion
    }
}
