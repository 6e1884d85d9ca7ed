/*
 * Copies text from a source to a target and replaces each placeholder that follows a marker string
 * with its substitution; the marker itself is dropped. The marker and every placeholder are
 * ReplacementPair objects, each an incremental matcher that keeps its position between calls.
 * SubstitutePlaceholders reads one character at a time through three states. Plain text is copied.
 * Characters that may begin the marker are held back until the marker completes or fails. After a
 * full marker, characters go to all placeholders until one completes. A failed marker is written
 * back out, and a placeholder that never completes raises an exception.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Substitutes special character sequences in an Html file to a specific string. 
    /// The marker indicates a sequence of characters which must be found before attempting to match the placeholders.
    /// The marker won't be part of the substitution, since they serve for marking purpose only.
    /// </summary>
    public class HtmlPlaceholderReplacer
    {
        /// <summary>
        /// Matches one fixed string one character at a time. The position survives between
        /// MatchChar calls, so one instance must follow only one character stream.
        /// </summary>
        public class ReplacementPair
        {
            string placeholder;
            public string Placeholder { get { return placeholder; } }
            string substitution;
            public string Substitution { get { return substitution; } }
            int matchingIndex;
            bool isMatching;

            public ReplacementPair(string placeholder, string substitution)
            {
                this.placeholder = placeholder;
                this.substitution = substitution;
                matchingIndex = 0;
                isMatching = false;
            }

            /// <summary>
            /// Returns true only on the character that completes the string, then resets to the
            /// start while IsMatching stays true. A mismatch resets the position to 0 and clears
            /// IsMatching. For "ab": 'a' returns false with IsMatching true, 'b' returns true, and
            /// 'x' at any point returns false with IsMatching false.
            /// </summary>
            public bool MatchChar(char character)
            {
                if (Placeholder[matchingIndex] == character) //then go for another character (and check if the match is completed)
                {
                    isMatching = true;
                    ++matchingIndex;
                    if (matchingIndex == Length) //this was the last character in the row
                    {
                        matchingIndex = 0; //we should don't have state
                        return true;
                    }
                } else //it is definitely not a match yet
                {
                    isMatching = false;
                    matchingIndex = 0;
                }
                
                return false;
            }

            public int Length { get { return placeholder.Length; } }
            public bool IsMatching { get { return isMatching; } }
        }

        public HtmlPlaceholderReplacer(string[] placeholders, string[] substitutions, string marker)
        {
            // Placeholders and substitutions are paired by index, so both arrays must have the
            // same length.
            if (placeholders.Length != substitutions.Length)
            {
                throw new Exception("Not all entries have corresponding counterparts!");
            }

            replacementPairs = new ReplacementPair[placeholders.Length];
            for (int i = 0; i < placeholders.Length; ++i)
            {
                replacementPairs[i] = new ReplacementPair(placeholders[i], substitutions[i]);
            }

            setMarker(marker);
        }

        /// <summary>
        /// Keeps the given array itself, so the caller and this replacer share the pairs and their
        /// match positions.
        /// </summary>
        public HtmlPlaceholderReplacer(ReplacementPair[] replacementPairs, string marker)
        {
            this.replacementPairs = replacementPairs;
            setMarker(marker);
        }

        public void SubstitutePlaceholders(string sourcePath, string targetPath)
        {
            Stream source = new FileStream(sourcePath, FileMode.Open, FileAccess.Read);
            Stream target;
            // If the target cannot be created, the source already opened is released before the
            // exception goes on.
            try
            {
                target = new FileStream(targetPath, FileMode.Create, FileAccess.Write, FileShare.None);
            }
            catch
            {
                source.Dispose();
                throw;
            }
            // The file streams are not disposed here; the StreamReader and StreamWriter in the
            // Stream overload close them when they are disposed.
            SubstitutePlaceholders(source, target);
        }
        public void SubstitutePlaceholders(Stream sourceStream, Stream targetStream) 
        {
            int counter = 0;
            // The longest placeholder length bounds the give-up check below; Max throws when there
            // are no pairs at all.
            int maxCounter = replacementPairs.Max(x => x.Length);
            Queue<char> markerBuffer = new Queue<char>();
            ReaderStates readerState = ReaderStates.InText;

            // Holds the pairs still partially matching the current placeholder; it is refilled
            // with all pairs after each match.
            List<ReplacementPair> ambiguousCandidates = new List<ReplacementPair>();
            ambiguousCandidates = replacementPairs.ToList();

            using (StreamReader inform = new StreamReader(sourceStream))
            using (StreamWriter outform = new StreamWriter(targetStream))
            {
                StringBuilder debugInfo = new StringBuilder();
                while (!inform.EndOfStream)
                {
                    char c = (char)inform.Read();
                    
                    if (marker.MatchChar(c))
                    {
                        // A completed marker is never written: the next character is read at once
                        // as the first placeholder character, whatever the previous state was.
                        c = (char)inform.Read();
                        readerState = ReaderStates.InPlaceholder;
                    }

                    switch (readerState)
                    {
                        case ReaderStates.InText:
                            {
                                // A character that starts the marker is buffered, not written,
                                // because it may yet turn out to be marker text.
                                if (marker.IsMatching)
                                {
                                    markerBuffer.Enqueue(c);
                                    readerState = ReaderStates.InMarker;
                                }
                                else
                                {
                                    outform.Write(c);
                                }
                            }
                            break;

                        case ReaderStates.InMarker:
                            {
                                if (!marker.IsMatching) //it was an interruption on the way (we should write out the buffer and continue searching, there's nothing foreseen)
                                {
                                    while (0 < markerBuffer.Count)
                                    {
                                        outform.Write(markerBuffer.Dequeue());
                                    }
                                    marker.MatchChar(c); //re-check this char, since it is surely not part of the marker (the check of the current c will also be executed at the beginning of the loop)
                                    if (marker.IsMatching) //a new match was started (we eliminated the old buffer so no further optimization is needed)
                                    {
                                        markerBuffer.Enqueue(c);
                                    }
                                    else //no match was started, fall back to text state
                                    {
                                        outform.Write(c);
                                        readerState = ReaderStates.InText;
                                    }
                                }
                                else //continue the search of the marker ...
                                {
                                    markerBuffer.Enqueue(c);
                                }
                            }
                            break;

                        case ReaderStates.InPlaceholder:
                            {
                                // Collects the placeholder characters for the not-found message in
                                // DEBUG builds.
                                appendDebugInfo(debugInfo, c);

                                ReplacementPair foundRule = null;
                                // Every pair sees the character. If two complete on the same
                                // character, the later one in the array wins, and pairs that stop
                                // matching leave the candidate list.
                                foreach (ReplacementPair p in replacementPairs)
                                {
                                    if (p.MatchChar(c))
                                    {
                                        foundRule = p;
                                    }
                                    if (!p.IsMatching)
                                    {
                                        ambiguousCandidates.Remove(p);
                                    }
                                }

                                if (foundRule != null)
                                {
                                    // Any candidates left after removing the winner still share
                                    // its prefix; they are only traced, and the first placeholder
                                    // to complete is used.
                                    ambiguousCandidates.Remove(foundRule);
                                    if (0 < ambiguousCandidates.Count) 
                                        System.Diagnostics.Trace.WriteLine("Ambiguous matches: " + ambiguousCandidates.Count);

                                    ambiguousCandidates = replacementPairs.ToList();
                                    outform.Write(foundRule.Substitution);
                                    // Clearing the buffer drops the held marker characters, so the
                                    // marker never reaches the output.
                                    markerBuffer.Clear();
                                    readerState = ReaderStates.InText;
                                    counter = 0;
                                    clearDebugInfo(debugInfo);
                                }
                                else if (counter++ > maxCounter) //emergency exit
                                {
                                    throwAmbiguous(ambiguousCandidates);
                                    throwNotFound(debugInfo);
                                    throw new Exception("Placeholder not found!");
                                }
                            }
                            break;
                    }
                }
                // Input that ends inside a placeholder, even right after a marker, is an error.
                if (readerState == ReaderStates.InPlaceholder)
                {
                    throw new Exception("Placeholder not found!");
                }
                // A partial marker still held when the input ends is ordinary text, so it is
                // written out.
                while (0 < markerBuffer.Count)
                {
                    outform.Write(markerBuffer.Dequeue());
                }
            }
        }

        private void setMarker(string marker)
        {
            // The marker reuses the placeholder matcher, and its empty substitution is never
            // written. MatchChar indexes the string's characters, so the marker must not be empty.
            this.marker = new ReplacementPair(marker, String.Empty);
        }

        #region Private members
        ReplacementPair[] replacementPairs;
        ReplacementPair marker;
        #endregion

        #region Debug support
        /// <summary>
        /// Conditional("DEBUG") removes calls to these helpers from builds without DEBUG, so they
        /// never change release behaviour.
        /// </summary>
        [Conditional("DEBUG")]
        static private void appendDebugInfo(StringBuilder debugInfo, char c)
        {
            if (debugInfo == null) debugInfo = new StringBuilder();
            debugInfo.Append(c);
        }

        [Conditional("DEBUG")]
        static private void clearDebugInfo(StringBuilder debugInfo)
        {
            if (debugInfo == null) return;
            debugInfo.Clear();
        }

        [Conditional("DEBUG")]
        static private void throwNotFound(StringBuilder debugInfo)
        {
            throw new Exception("Placeholder not found: " + debugInfo.ToString());
        }

        /// <summary>
        /// Throws only when at least two candidates are still partially matching, and names them.
        /// With fewer it returns, so throwNotFound reports the collected characters.
        /// </summary>
        [Conditional("DEBUG")]
        static private void throwAmbiguous(List<ReplacementPair> ambiguous)
        {
            if (ambiguous.Count < 2) return;
            StringBuilder ret = new StringBuilder();
            foreach (ReplacementPair p in ambiguous)
            {
                ret.Append(p.Placeholder + " ");
            }
            throw new Exception("Ambiguous placeholders: " + ret.ToString());
        }
        #endregion

        #region Private types
        /// <summary>
        /// InText copies characters, InMarker holds a possible marker, and InPlaceholder feeds
        /// characters to the pairs.
        /// </summary>
        enum ReaderStates { InText, InMarker, InPlaceholder }
        #endregion
    }
}
