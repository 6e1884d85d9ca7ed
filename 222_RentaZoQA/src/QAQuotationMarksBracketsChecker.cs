/*
 * Checks quotation marks, apostrophes and brackets in a target segment against the symbol
 * categories configured for the source and target languages. ProcessSegment first reloads the
 * per-language category lists from the configuration. It then scans the target once: it raises
 * warning 91 for marks the target language does not allow, and warning 93 for two same-side marks
 * in a row that the source does not also contain. Next it gathers the marks of both texts into
 * sourceSigns and targetSigns. The recursive checkSegmentForSigns turns each list into
 * per-category count vectors, and warning 92 is raised when no source vector equals any target
 * vector. All of this state lives in instance fields and is rebuilt on every call, so the lists
 * must be filled before the recursion runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using System.Text.RegularExpressions;
using System.Reflection;

namespace RentaZo.QA
{
    class QAQuotationMarksBracketsChecker : QACheckerBase
    {
        /// <summary>
        /// These global sets are recognised in every language. Some characters appear in more than
        /// one of them: '"' and '«' are both left and right quotation marks, and '\'' is both a
        /// quotation mark and an apostrophe.
        /// </summary>
        static char[] globalLeftQM = { '"',             '“', '„', '«', '»', '\'', '‘', '‚', '‛', '‹', '›', '❛', '❝', '❮', '〝', '〟', '＂' }; //list of all left quotation mark
        static char[] globalRightQM = { '"', '”', '‟', '«', '»', '\'', '’', '‚', '‛', '‹', '›', '❜', '❞', '❯', '〞', '〟', '＂' }; //list of all right quotation mark
        static char[] globalApostrophes = { '\'', '‘', '’', '‚', '‛', '‹', '›', '❛', '❜' }; //list of all apostrophes
        static char[] globalLeftBrackets = { '(', '[', '{', '〈' }; //list of all left brackets
        static char[] globalRightBrackets = { ')', ']', '}', '〉' }; //list of all right brackets

        /// <summary>
        /// Records which side of a mark was seen last; none holds until the first bracket or
        /// quotation mark of the segment.
        /// </summary>
        enum BracketQMType
        {
            left, right, none
        }

        /// <summary>
        /// Filled from the language configuration on each call; one symbol may belong to several of
        /// these lists at once.
        /// </summary>
        List<char> sourceLeftQM = new List<char>();
        List<char> sourceRightQM = new List<char>();
        List<char> sourceApostrophes = new List<char>();
        List<char> sourceLeftBrackets = new List<char>();
        List<char> sourceRightBrackets = new List<char>();

        List<char> targetLeftQM = new List<char>();
        List<char> targetRightQM = new List<char>();
        List<char> targetApostrophes = new List<char>();
        List<char> targetLeftBrackets = new List<char>();
        List<char> targetRightBrackets = new List<char>();

        /// <summary>
        /// Each entry is one possible reading of the segment's marks, so a segment can have many
        /// vectors.
        /// </summary>
        List<int[]> sourceSignNumbers; //[][0] - leftQmNr;[][1]-rightQmNr;[][2]-leftBracketNr;[][3]-rightBracketNr;[][4]-apostropheNr
        List<int[]> targetSignNumbers; //[][0] - leftQmNr;[][1]-rightQmNr;[][2]-leftBracketNr;[][3]-rightBracketNr;[][4]-apostropheNr

        /// <summary>
        /// Holds the segment's recognised marks in text order, including characters known only from
        /// the global sets.
        /// </summary>
        List<char> sourceSigns;
        List<char> targetSigns;

        public QAQuotationMarksBracketsChecker(int providerId)
            : base(providerId)
        {
        }

        public override bool Enabled
        { 
            get
            {
                return QAModule.QAConfiguration != null ? QAModule.QAConfiguration.CheckForQAB : false;
            }
        }

        public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
        {
            // An empty target ends the check with no warnings at all, even if the source contains
            // marks.
            if (target.IsTextEmpty())
            {
                return;
            }

            // The instance fields keep their contents between calls, so they are recreated or
            // cleared here before anything is added.
            sourceSignNumbers = new List<int[]>();
            targetSignNumbers = new List<int[]>();

            sourceSigns = new List<char>();
            targetSigns = new List<char>();
            
            sourceApostrophes.Clear();
            sourceRightBrackets.Clear();
            sourceRightQM.Clear();
            sourceLeftBrackets.Clear();
            sourceLeftQM.Clear();

            targetApostrophes.Clear();
            targetRightBrackets.Clear();
            targetRightQM.Clear();
            targetLeftBrackets.Clear();
            targetLeftQM.Clear();

            
            // Separate ifs rather than else-if let a symbol join every category it is flagged for.
            // This loop reads the configuration without testing it for null.
            foreach (QALanguageSpecificConfiguration.QASymbolsCategorizedQAB option in QAModule.QAConfiguration.SourceLangOptions.QabOptions)
            {
                if (option.IsApostrophe)
                {
                    sourceApostrophes.Add(option.Symbol);
                }
                if (option.IsLeftBracket)
                {
                    sourceLeftBrackets.Add(option.Symbol);
                }
                if (option.IsRightBracket)
                {
                    sourceRightBrackets.Add(option.Symbol);
                }
                if (option.IsLeftQuotationMark)
                {
                    sourceLeftQM.Add(option.Symbol);
                }
                if (option.IsRightQuotationMark)
                {
                    sourceRightQM.Add(option.Symbol);
                }
            }

            
            foreach (QALanguageSpecificConfiguration.QASymbolsCategorizedQAB option in QAModule.QAConfiguration.TargetLangOptions.QabOptions)
            {
                if (option.IsApostrophe)
                {
                    targetApostrophes.Add(option.Symbol);
                }
                if (option.IsLeftBracket)
                {
                    targetLeftBrackets.Add(option.Symbol);
                }
                if (option.IsRightBracket)
                {
                    targetRightBrackets.Add(option.Symbol);
                }
                if (option.IsLeftQuotationMark)
                {
                    targetLeftQM.Add(option.Symbol);
                }
                if (option.IsRightQuotationMark)
                {
                    targetRightQM.Add(option.Symbol);
                }
            }


            // These '\0' values are never compared, because a current mark is only read after
            // lastBracketType or lastQMType shows that one was stored.
            char currentLQM = '\0';
            char currentRQM = '\0';
            char currentLeftBracket = '\0';
            char currentRightBracket = '\0';

            string longDesc;
            string shortDesc;

            // Brackets and quotation marks are tracked apart, so in "(“a”)" the quotation marks
            // never affect the bracket pairing.
            BracketQMType lastBracketType = BracketQMType.none;

            BracketQMType lastQMType = BracketQMType.none;
            
            // Start indexes into target.Text of the last mark of each kind; they give the text
            // shown in warning 93.
            int rightBracketPosition = 0;
            int leftBracketPosition = 0;
            int rightQMPosition = 0;
            int leftQMPosition = 0;

            for (int i = 0; i < target.Text.Length; i++)//this is just to save the number in the List<>s those will be compared to the source numbers
            {
                char current = (target.Text)[i];

                // Marks known only from the global sets are collected too; checkSegmentForSigns
                // later skips those that fit no target category.
                if (targetApostrophes.Contains(current) || targetRightBrackets.Contains(current) || targetRightQM.Contains(current) || targetLeftBrackets.Contains(current) || targetLeftQM.Contains(current) || contains(globalLeftQM, current)
                    || contains(globalRightQM, current) || contains(globalApostrophes, current) || contains(globalLeftBrackets, current) || contains(globalRightBrackets, current))
                {
                    targetSigns.Add(current);                
                }

                // A global quotation mark that the target language lists neither as a quotation
                // mark nor as an apostrophe gets warning 91, and continue skips the pairing
                // checks, so it does not change lastQMType.
                if (contains(globalLeftQM, current) || contains(globalRightQM, current))
                {
                    if (!targetLeftQM.Contains(current) && !targetRightQM.Contains(current) && !targetApostrophes.Contains(current))
                    {
                        shortDesc = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.Warning091.QuotationMark");
                        longDesc = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.LongDescription091.QuotationMark"), current);

                        warnings.Add(new SegmentInfo(ProviderId, 91, shortDesc, true, true, target.Id, trDocName, longDesc, current.ToString()));
                        continue;
                    }
                }
                //Apostrophe check
                if (contains(globalApostrophes, current) && !targetApostrophes.Contains(current) && !targetLeftQM.Contains(current) && !targetRightQM.Contains(current))
                {
                    shortDesc = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.Warning091.Apostrophe");
                    longDesc = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.LongDescription091.Apostrophe"), current);

                    warnings.Add(new SegmentInfo(ProviderId, 91, shortDesc, true, true, target.Id, trDocName, longDesc,current.ToString()));
                }
                else
                {
                    //check for brackets
                    if (contains(globalLeftBrackets, current) || contains(globalRightBrackets, current))
                    {
                        // Unlike the quotation-mark case there is no continue here, so an unlisted
                        // bracket still takes part in pairing.
                        if (!targetLeftBrackets.Contains(current) && !targetRightBrackets.Contains(current))
                        {
                            shortDesc = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.Warning091.Bracket");
                            longDesc = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.LongDescription091.Bracket"), current);

                            warnings.Add(new SegmentInfo(ProviderId, 91, shortDesc, true, true, target.Id, trDocName, longDesc, current.ToString()));
                        }
                    }

                    if (contains(globalLeftBrackets, current) || targetLeftBrackets.Contains(current))
                    {
                        // Two left brackets in a row are reported unless the source also has the
                        // same pair in that order. In target "(a (b" the second '(' at index 3
                        // gives the substring "(a (", and a source such as "(x (y" stops the
                        // warning.
                        if (lastBracketType == BracketQMType.left && !checkSourceForMismatchedSigns(source.Text,currentLeftBracket,current))
                        {
                            string substring = target.Text.Substring(leftBracketPosition, i - leftBracketPosition + 1);
                            shortDesc = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.Warning093.LeftBracket");
                            longDesc = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.LongDescription093.LeftBracket"), substring);

                            warnings.Add(new SegmentInfo(ProviderId, 93, shortDesc, true, true, target.Id, trDocName, longDesc, substring));
                        }
                        lastBracketType = BracketQMType.left;
                        leftBracketPosition = i;
                        currentLeftBracket = current;
                    }


                    if (contains(globalRightBrackets, current) || targetRightBrackets.Contains(current))
                    {
                        // In the same way, target "a) b)" reports ") b)" when the previous mark
                        // was a right bracket and the source has no ')' followed later by ')'.
                        if (lastBracketType == BracketQMType.right && !checkSourceForMismatchedSigns(source.Text,currentRightBracket,current))
                        {
                            string substring = target.Text.Substring(rightBracketPosition, i - rightBracketPosition + 1);
                            shortDesc = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.Warning093.RightBracket");
                            longDesc = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.LongDescription093.RightBracket"), substring);

                            warnings.Add(new SegmentInfo(ProviderId, 93, shortDesc, true, true, target.Id, trDocName, longDesc, substring));
                        }
                        lastBracketType = BracketQMType.right;
                        rightBracketPosition = i;
                        currentRightBracket = current;
                    }

                    //getting the positions and after, the numbers of sign in both cases 
                    //this is not the quickest code, but easy to read
                    if (contains(globalLeftQM, current) || targetLeftQM.Contains(current))
                    {
                        // A character in both the left and right sets, such as '"', passes through
                        // this block and the next one. It sets lastQMType to left and then to
                        // right each time, so "a" "b" never raises warning 93 for it.
                        if (lastQMType == BracketQMType.left && !checkSourceForMismatchedSigns(source.Text,currentLQM,current))
                        {
                            string substring = target.Text.Substring(leftQMPosition, i - leftQMPosition + 1);
                            shortDesc = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.Warning093.LeftQuotationMark");
                            longDesc = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.LongDescription093.LeftQuotationMark"), substring);

                            warnings.Add(new SegmentInfo(ProviderId, 93, shortDesc, true, true, target.Id, trDocName, longDesc, substring));
                        }
                        lastQMType = BracketQMType.left;
                        leftQMPosition = i;
                        currentLQM = current;
                    }


                    if (contains(globalRightQM, current) || targetRightQM.Contains(current))
                    {
                        if (lastQMType == BracketQMType.right && !checkSourceForMismatchedSigns(source.Text,currentRQM,current))
                        {
                            string substring = target.Text.Substring(rightQMPosition, i - rightQMPosition + 1);
                            shortDesc = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.Warning093.RightQuotationMark");
                            longDesc = String.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.LongDescription093.RightQuotationMark"), substring);

                            warnings.Add(new SegmentInfo(ProviderId, 93, shortDesc, true, true, target.Id, trDocName, longDesc, substring ));
                        }
                        lastQMType = BracketQMType.right;
                        rightQMPosition = i;
                        currentRQM = current;
                    }
                }
            }


            //contolling the signs, which are placed in the wrong order-no need to set the right left special chars in the case of control, as long as i have a list of possible signs (the globals)
            for (int i = 0; i < source.Text.Length; i++) //this is just to save the numbers in the List<>s, those will be compared to the target numbers
            {
                char current = (source.Text)[i];

                if (sourceApostrophes.Contains(current) || sourceRightBrackets.Contains(current) || sourceRightQM.Contains(current) || sourceLeftBrackets.Contains(current) || sourceLeftQM.Contains(current) || contains(globalLeftQM, current)
                    || contains(globalRightQM, current) || contains(globalApostrophes, current) || contains(globalLeftBrackets, current) || contains(globalRightBrackets, current))
                {

                    sourceSigns.Add(current);
                }
            }

            // The source call must run first, since it reads only the source lists and the target
            // call only the target lists; each call adds at least one vector.
            checkSegmentForSigns(0, true, 0, 0, 0, 0,0); //recursive function to know, what the last sign was, to control the signs order
            checkSegmentForSigns(0, false, 0, 0, 0, 0,0);

            // Stays true only if no source vector equals any target vector in all five counts. The
            // counts ignore order, so "(a) b" and "a) (b" can match.
            bool allrightToWarn = true;

            for (int i = 0; i < sourceSignNumbers.Count; i++) //controling the numbers in the list of ints[] (sourceSignNumbers and targetSignNumbers)
            {
                for (int j = 0; j < targetSignNumbers.Count; j++) //the sign order is important in both segment, if not same, WARN!
                {
                    // If source '"a"' treats '"' as both a left and a right mark, its readings
                    // include [1,1,0,0,0]. Target "«a»" with « left and » right gives exactly that
                    // vector, so no warning follows.
                    if (sourceSignNumbers[i][0] == targetSignNumbers[j][0] && sourceSignNumbers[i][1] == targetSignNumbers[j][1] && sourceSignNumbers[i][2] == targetSignNumbers[j][2]
                        && sourceSignNumbers[i][3] == targetSignNumbers[j][3] && sourceSignNumbers[i][4] == targetSignNumbers[j][4])
                    {
                        allrightToWarn = false;
                    }
                }
            }
            // Warning 92 carries no long description and no substring, unlike 91 and 93. If
            // neither text has marks, both vectors are all zeros and no warning is raised.
            if (allrightToWarn)
            {
                string shortString = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QAQuotationMarksBracketsChecker.Warning092");
                warnings.Add(new SegmentInfo(ProviderId, 92, shortString, true,true, target.Id, trDocName));
            }
        }

        private bool contains(char[] charArray, char c)
        {
            // A linear search, used for the static arrays where List.Contains is not available.
            return Array.IndexOf<char>(charArray, c) >= 0;
        }

        private bool checkSourceForMismatchedSigns(String text, char first, char second)
        {
            // Matches first, then the nearest later second, with both characters escaped. Regex
            // '.' does not cross a line break, so a pair split over lines is not found.
            Regex regEx = new Regex(Regex.Escape(first.ToString()) + ".*?" + Regex.Escape(second.ToString()));
            return regEx.IsMatch(text);
        }

        /// <summary>
        /// Enumerates every way of reading the marks. A mark that belongs to k categories is
        /// counted once in each category on a separate branch, and each finished branch stores one
        /// vector of counts. Two '"' marks, each left and right, give four vectors, so n such marks
        /// give 2^n vectors, and the recursion depth grows with the number of marks.
        /// </summary>
        private void checkSegmentForSigns(int index, bool source, int lqm, int rqm, int lb, int rb, int ap)
        {
            List<char> signs;
            List<char> apostrophes;
            List<char> leftBrackets;
            List<char> rightBrackets;
            List<char> leftQM;
            List<char> rightQM;

            if (source)
            {
                signs = sourceSigns;
                apostrophes = sourceApostrophes;
                leftBrackets  = sourceLeftBrackets;
                rightBrackets = sourceRightBrackets;
                leftQM = sourceLeftQM;
                rightQM = sourceRightQM;
            }
            else
            {
                signs = targetSigns;
                apostrophes = targetApostrophes;
                leftBrackets = targetLeftBrackets;
                rightBrackets = targetRightBrackets;
                leftQM = targetLeftQM;
                rightQM = targetRightQM; ;
            }
            // Past the last mark: the counts of this branch are stored as one vector.
            if (index + 1 > signs.Count) //there are no more signs in the segment
            {
                if (source)
                {
                    sourceSignNumbers.Add(new int[] { lqm, rqm, lb, rb, ap }); //storing numbers in the array
                }
                else
                {
                    targetSignNumbers.Add(new int[] { lqm, rqm, lb, rb, ap }); //storing numbers in the array                    
                }
                return;
            }

           // A sign that fits no category of this language is skipped without being counted.
           if (!apostrophes.Contains(signs[index]) && !rightBrackets.Contains(signs[index]) && !rightQM.Contains(signs[index]) && !leftBrackets.Contains(signs[index]) && !leftQM.Contains(signs[index]))
           {
               checkSegmentForSigns(index + 1, source, lqm, rqm, lb, rb, ap);
               return;
           }

           // After counting the mark as an apostrophe, index-1 is the same mark again. If it also
           // fits a later category, index and ap are undone so the code below branches on it;
           // otherwise this branch is finished.
           if(apostrophes.Contains(signs[index]))
           {
               checkSegmentForSigns(++index,source,lqm,rqm,lb,rb,++ap);
               if(rightBrackets.Contains(signs[index-1]) || rightQM.Contains(signs[index-1])||leftBrackets.Contains(signs[index-1])||leftQM.Contains(signs[index-1]))
               {
                   index--;
                   ap--;
               }
               else
               {
                   return;
               }
           }
           // The undo test checks only the categories tried after this one, so each category pair
           // is explored once and never counted twice.
           if(rightBrackets.Contains(signs[index]))
           {
               checkSegmentForSigns(++index,source,lqm,rqm,lb,++rb,ap);
               if(rightQM.Contains(signs[index-1]) || leftBrackets.Contains(signs[index-1])||leftQM.Contains(signs[index-1]))
               {
                   index--;
                   rb--;
               }
               else
               {
                   return;
               }
           }

           // A right quotation mark that is also a left one falls through to the left quotation
           // mark branch below.
           if(rightQM.Contains(signs[index]))
           {
               checkSegmentForSigns(++index,source,lqm,++rqm,lb,rb,ap);
               if(leftBrackets.Contains(signs[index-1])||leftQM.Contains(signs[index-1]))
               {
                   index--;
                   rqm--;
               }
               else
               {
                   return;
               }
           }
           // Only a left quotation mark remains to be tried after a left bracket.
           if(leftBrackets.Contains(signs[index]))
           {
               checkSegmentForSigns(++index,source,lqm,rqm,++lb,rb,ap);
               if(leftQM.Contains(signs[index-1]))
               {
                   index--;
                   lb--;
               }
               else
               {
                   return;
               }
           }
           // This is the last category, so no undo follows. A sign that fits no category was
           // already skipped above, so every path stores a vector.
           if (leftQM.Contains(signs[index]))
           {
               checkSegmentForSigns(++index,source,++lqm,rqm,lb,rb,ap);
           }
        }
    }
}
