/*
 * Turns the text of a search box into three things: a compiled predicate over T, colored spans for
 * syntax highlighting, and keyword suggestions. Every public entry point starts the same way.
 * SplitToWords cuts StrExpression into quoted runs, whitespace runs, operator separators and plain
 * words, and CleanWords merges neighbours into multiword keywords and drops whitespace.
 * PrepareCompiledFunction then maps words to tokens and inserts implicit And operators. It orders
 * the tokens into queue with the shunting-yard algorithm, folds them into operator trees on stack,
 * and joins the remaining roots with And. The words list, queue and stack are instance state that
 * each call rebuilds, so one instance serves one parse at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Windows.Media;
using System.Collections;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    /// <summary>
    /// Parses the search expression written in the textbox, and also prepares the
    /// elements for text coloring.
    /// </summary>
    public class SearchParser
    {
        /// <summary>
        /// Keywords for property names, operators and expressions, used for merging, highlighting,
        /// tokenizing and suggestions; it is filled by fillKeywordDictionary at the end of Init and
        /// then localized.
        /// </summary>
        protected readonly KeywordDictionary keywordDictionary = new KeywordDictionary();
        /// <summary>
        /// Built in the constructor because it needs operatorCollection; it maps CLR types and raw
        /// words to DataType objects for free-text and expression searches.
        /// </summary>
        protected readonly TypeRegistry typeRegistry;
        protected readonly QualifierCollection qualifierCollection = new QualifierCollection();
        public readonly PropertyDefinitionCollection PropertyDefinitionCollection = new PropertyDefinitionCollection();
        protected readonly OperatorCollection operatorCollection = new OperatorCollection();
        /// <summary>
        /// Named full expressions and operator expressions such as Today or Nextweek, created in
        /// the constructor with the shared operator collection.
        /// </summary>
        protected readonly CustomExpressionCollection CustomExpressionCollection;
        protected readonly SpecialTextCollection specialTextCollection = new SpecialTextCollection();
        /// <summary>
        /// Language element references (operators, special texts, expressions, properties); the
        /// source of the properties that searches and suggestions run over.
        /// </summary>
        public readonly ReferenceCollection ReferenceCollection = new ReferenceCollection();

        /// <summary>
        /// Raw search text; it must be non-null before any public entry point, since SplitToWords
        /// reads its Length.
        /// </summary>
        public string StrExpression { get; set; }
        /// <summary>
        /// Text of the body of the last lambda built by PrepareCompiledFunction.
        /// </summary>
        public string Lambda { get; set; }
        public OperatorCollection OperatorCollection
        {
            get { return operatorCollection; }
        }

        public KeywordDictionary Keywords
        {
            get { return keywordDictionary; }
        }

        /// <summary>
        /// Reverse Polish output of DefineOperationOrder, consumed by BuildTree.
        /// </summary>
        protected Queue<Token> queue;
        /// <summary>
        /// Operator stack during DefineOperationOrder, then the operand stack in BuildTree;
        /// GetFullExpression joins whatever roots remain on it.
        /// </summary>
        protected Stack<Token> stack;

        /// <summary>
        /// GetWordInfos indexes this map by WordType, so any type that a word can carry needs an
        /// entry here or the lookup throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<WordTypeEnum, System.Windows.Media.Brush> syntaxColors = new Dictionary<WordTypeEnum, System.Windows.Media.Brush>();

        /// <summary>
        /// Current word list; each entry point rebuilds it from StrExpression, and the later steps
        /// read and rewrite it in place.
        /// </summary>
        protected List<Word> words = new List<Word>();

        public SearchParser()
        {
            // The field initializers have already run, so operatorCollection exists and can be
            // shared with the registry and the expression collection.
            typeRegistry = new TypeRegistry(operatorCollection);
            keywordDictionary = new KeywordDictionary();

            this.CustomExpressionCollection = new CustomExpressionCollection(operatorCollection);

            // The order matters: Init looks up operators and expressions and creates the keywords,
            // and Localize can only translate keywords that already exist.
            SetColors();
            Init();
            Localize();
        }

        /// <summary>
        /// Produces words with their start offsets. For "ab cd" (with no operator separators
        /// inside), 'a' goes to ReadWord, which adds "ab" at 0 and leaves i on 'b'. The space is
        /// buffered and flushed as " " at 2 when 'c' arrives, then ReadWord adds "cd" at 3.
        /// </summary>
        protected void SplitToWords()
        {
            int i = 0;
            words = new List<Word>();
            StringBuilder appendToWord = new StringBuilder();
            for (; i < StrExpression.Length; i++)
            {
                int tmpStart = i;

                char c = StrExpression[i];

                // A quoted run becomes one word that keeps both quote marks, so spaces inside it
                // never split it.
                if (c == '\"')
                {
                    i = StrExpression.IndexOf('\"', i + 1);

                    // An unclosed quote runs to the end of the text.
                    if (i < 0)
                        i = StrExpression.Length - 1;

                    words.Add(new Word(StrExpression.Substring(tmpStart, i - tmpStart + 1), tmpStart));
                    continue;
                }

                // Whitespace is collected into one run so that a run of several spaces becomes a
                // single whitespace word.
                if (Char.IsWhiteSpace(StrExpression[i]))
                {
                    appendToWord.Append(StrExpression[i]);
                    continue;
                }

                // A non-space character ends any pending whitespace run, whose start is the
                // current index minus the run length.
                if (!string.IsNullOrEmpty(appendToWord.ToString()))
                    words.Add(new Word(appendToWord.ToString(), i - (appendToWord.ToString()).Length));

                appendToWord = new StringBuilder();
                // ReadWord adds the word itself and leaves i on its last consumed character, so
                // the loop's increment resumes right after it.
                ReadWord(ref i);
            }
            // Flushes trailing whitespace, which GetSuggestions later detects from StrExpression
            // rather than from the words.
            if (!string.IsNullOrEmpty(appendToWord.ToString()))
                words.Add(new Word(appendToWord.ToString(), StrExpression.Length - 1));
        }

        /// <summary>
        /// Replaces each run of words that forms a known keyword with a single word whose Length
        /// spans the whole run, whitespace included. For example, "Start"(5), " "(1) and "date"(4)
        /// become one word of length 10 if "Start date" is a keyword. It then removes all
        /// whitespace and merged words and strips quote marks.
        /// </summary>
        protected void CleanWords()
        {
            List<Word> whitespaces = new List<Word>();
            for (int i = 0; i < words.Count; i++)
            {
                if (words[i].IsWhiteSpace)
                    whitespaces.Add(words[i]);
                else
                {
                    string mergedWord = "";
                    // MergeWords is only called on a non-whitespace word, which keeps its
                    // tryAppend non-empty when the first whitespace word is reached.
                    int toIdx = MergeWords(ref i, ref mergedWord);
                    if (toIdx != -1)
                    {
                        // The text becomes the keyword text returned by the dictionary, even when
                        // the match is just this one word (toIdx == i).
                        words[i].Text = mergedWord;

                        for (int merge = i + 1; merge <= toIdx; merge++)
                        {
                            words[i].Length += words[merge].Length;
                            whitespaces.Add(words[merge]);

                        }
                        // Skips the words that were just absorbed, so they are not matched again.
                        i = toIdx;
                    }
                }
            }

            // Removal is deferred until the scan ends so that the indexes used by MergeWords stay
            // valid during the loop.
            whitespaces.ForEach(w => words.Remove(w));

            for (int i = 0; i < words.Count; i++)
            {
                words[i].Text = words[i].Text.Replace("\"", "");
            }
        }

        /// <summary>
        /// Greedily extends from word i, joining texts and turning each whitespace word into one
        /// space. The scan stops once no keyword starts with the joined text. It returns the last
        /// index at which a longest matching keyword existed and writes that keyword to
        /// matchString, or returns -1 if there was none.
        /// </summary>
        protected int MergeWords(ref int i, ref string matchString)
        {
            int toIdx = -1;

            string tryAppend = "";

            for (int j = i; j < words.Count; j++)
            {
                if (words[j].IsWhiteSpace)
                {
                    if (tryAppend.Last() != ' ')
                        tryAppend += " ";
                }
                else
                    tryAppend += words[j].Text;

                List<Keyword> foundWith = keywordDictionary.GetKeywordsStartingWith(tryAppend, false).ToList();
                string foundFor = keywordDictionary.GetLongestMatchingKeyword(tryAppend);

                // With no keyword left that could grow from this prefix, further words can't form
                // a match, so the best match so far is returned.
                if (foundWith.Count == 0)
                    return toIdx;
                else if (foundFor != null)
                {
                    toIdx = j;
                    matchString = foundFor;
                }
            }

            return toIdx;
        }


        /// <summary>
        /// Assigns a word type by priority: property, then operator, then operator or full
        /// expression, then quoted, then the property separator. A word with no keyword match
        /// becomes NotSet; a word matching only other keyword kinds keeps its current type.
        /// </summary>
        protected void HighlightWords()
        {
            for (int i = 0; i < words.Count; i++)
            {
                List<Keyword> matchingKeywords = keywordDictionary.GetMatchingKeywords(words[i].Text);

                if (matchingKeywords.Any(k => k.KeywordType == KeywordTypeEnum.Property))
                    words[i].WordType = WordTypeEnum.Property;
                else if (matchingKeywords.Any(k => k.KeywordType == KeywordTypeEnum.Operator))
                    words[i].WordType = WordTypeEnum.Operator;
                else if (matchingKeywords.Any(k => k.KeywordType == KeywordTypeEnum.OperatorExpression || k.KeywordType == KeywordTypeEnum.FullExpression))
                    words[i].WordType = WordTypeEnum.OtherKeyword;
                else if (words[i].Text.StartsWith("\"") && words[i].Text.EndsWith("\""))
                    words[i].WordType = WordTypeEnum.Quoted;
                else if (words[i].Text == keywordDictionary.PropertySeparator)
                    words[i].WordType = WordTypeEnum.Property;
                else if (matchingKeywords.Count == 0)
                    words[i].WordType = WordTypeEnum.NotSet;
            }
        }

        protected void SetColors()
        {
            // Property:  f79646
            // Quote:     a31515
            // Logic:     0000ff
            // Operator:  bdb76b
            // Keywords:  4f81bd

            syntaxColors.Add(WordTypeEnum.Property,
                                 new SolidColorBrush(
                                     System.Windows.Media.Color.FromRgb(0xf7, 0x96, 0x46)));
            // Each type gets its own brush; a second call would throw, because Dictionary.Add
            // rejects keys already present.
            syntaxColors.Add(WordTypeEnum.Quoted,
                                new SolidColorBrush(
                                    System.Windows.Media.Color.FromRgb(0xa3, 0x15, 0x15)));
            syntaxColors.Add(WordTypeEnum.LogicalOperator,
                                new SolidColorBrush(
                                    System.Windows.Media.Color.FromRgb(0x00, 0x00, 0xff)));
            syntaxColors.Add(WordTypeEnum.Operator, Brushes.DarkKhaki);
            syntaxColors.Add(WordTypeEnum.OtherKeyword,
                                new SolidColorBrush(
                                    System.Windows.Media.Color.FromRgb(0x4f, 0x81, 0xbd)));
            syntaxColors.Add(WordTypeEnum.NotSet, Brushes.Black);
            syntaxColors.Add(WordTypeEnum.UnexpectedWord,
                                new SolidColorBrush(
                                    System.Windows.Media.Color.FromRgb(0xff, 0x00, 0x00)));
        }

        /// <summary>
        /// Reads one non-whitespace word starting at pos. At each character it first tries
        /// ReadOperator; if that succeeds, ReadOperator has already added the words and this method
        /// returns at once. Otherwise the character is appended.
        /// </summary>
        protected void ReadWord(ref int pos)
        {
            StringBuilder word = new StringBuilder();
            int start = pos;
            while (pos < StrExpression.Length)
            {
                if (Char.IsWhiteSpace(StrExpression[pos]))
                {
                    // Steps back one place so that the caller's loop increment lands on the
                    // whitespace, which then gets buffered.
                    pos -= 1;
                    break;
                }
                else
                {
                    if (ReadOperator(ref pos))
                        return;
                    else
                        word.Append(StrExpression[pos]);
                }
                pos++;
            }
            words.Add(new Word(word.ToString(), start));
        }

        /// <summary>
        /// Scans from pos toward the next whitespace, growing subWord one character at a time. A
        /// hit in the first separator list adds the whole scanned text as one word. A hit in the
        /// second list treats the match as sitting at the end: it is cut off, and the remainder is
        /// added as a word.
        /// </summary>
        protected bool ReadOperator(ref int pos)
        {
            StringBuilder subWord = new StringBuilder();
            int savePos = pos;
            while (pos < StrExpression.Length)
            {
                if (Char.IsWhiteSpace(StrExpression[pos]))
                {
                    // Whitespace or the end of the text without a match restores pos, so the
                    // caller treats the character as part of a plain word.
                    pos = savePos;
                    return false;
                }
                subWord.Append(StrExpression[pos]);
                List<string> tmp1 = operatorCollection.GetMatchingSeparators(subWord.ToString(), true);
                List<string> tmp2 = operatorCollection.GetMatchingSeparators(subWord.ToString(), false);
                if (tmp1.Count != 0)
                {
                    words.Add(new Word(subWord.ToString(), savePos));
                    return true;
                }
                else if (tmp2.Count != 0)
                {
                    string s = subWord.ToString();
                    s = s.Substring(0, s.Length - (tmp2[0]).Length);
                    words.Add(new Word(s, savePos));
                    // Leaves pos on the last character of the remainder. For example, with a
                    // one-character separator at the end of "ab=", s is "ab" and pos becomes
                    // savePos + 1, so the caller's increment resumes at the separator.
                    pos = savePos = savePos + (s.Length - 1);
                    return true;
                }

                pos++;
            }
            pos = savePos;
            return false;
        }

        /// <summary>
        /// Adds the implicit conjunction between search terms. When the most recent property or
        /// operator token is a property and the next token is a property or "(", an And operator is
        /// inserted, so [P, P] becomes [P, And, P]. Parentheses don't reset lastToken, so "(a) b"
        /// also gets an And before b.
        /// </summary>
        protected void InsertAnds(List<Token> tokenList)
        {
            Token lastToken = null;
            for (int i = 0; i < tokenList.Count - 1; i++)
            {
                if (tokenList[i].Type == TokenType.SearchableProperty || tokenList[i].Type == TokenType.Operator)
                    lastToken = tokenList[i];

                if (lastToken != null && lastToken.Type == TokenType.SearchableProperty)
                {
                    if (tokenList[i + 1].Type == TokenType.SearchableProperty || tokenList[i + 1].Type == TokenType.LeftParenthesis)
                    {
                        // The inserted And becomes token i + 1 and sets lastToken to an operator
                        // on the next pass, which stops a second insertion; the loop bound reads
                        // Count again as the list grows.
                        tokenList.Insert(i + 1, new Token(TokenType.Operator, new OperatorExpression(operatorCollection.GetOperator("And"))));
                    }
                }
            }
        }


        /// <summary>
        /// Returns true (match everything) when nothing was parsed. Otherwise it joins every
        /// remaining root with Expression.And, which evaluates both operands for booleans.
        /// </summary>
        protected Expression GetFullExpression()
        {
            if (stack.Count == 0)
                return Expression.Constant(true);

            // stack[0].exp => stack[1] and stack[0].exp
            // stack[1].exp => stack[2] stack[1].exp
            Expression premExp = stack.Pop().OpExpression.GetExpression();
            while (stack.Count != 0)
            {
                Token nextExp = stack.Pop();
                premExp = Expression.And(premExp, nextExp.OpExpression.GetExpression());
            }

            return premExp;
        }

        // convert to RPN with the Shunting yard algorithm
        protected void DefineOperationOrder(List<Token> tokenList)
        {
            queue = new Queue<Token>();
            stack = new Stack<Token>();
            for (int i = 0; i < tokenList.Count; i++)
            {
                switch (tokenList[i].Type)
                {
                    case TokenType.Operator:
                        // Pops operators that bind at least as tightly to the output: those with a
                        // higher precedence, or an equal precedence when the incoming operator is
                        // left-associative. A "(" or a looser operator is pushed back and stops
                        // the popping.
                        while (stack.Count != 0)
                        {
                            Token tmpToken = stack.Pop();
                            if (tmpToken.Type == TokenType.Operator && ((tokenList[i].OpExpression.MyOperator.LeftAssoc && tokenList[i].OpExpression.MyOperator.Precedence == tmpToken.OpExpression.MyOperator.Precedence) || tokenList[i].OpExpression.MyOperator.Precedence < tmpToken.OpExpression.MyOperator.Precedence))
                            {
                                queue.Enqueue(tmpToken);
                            }
                            else
                            {
                                stack.Push(tmpToken);
                                break;
                            }
                        }
                        // For the tokens P1 Op1 P2 Op2 P3, where Op2 binds tighter, the queue ends
                        // as P1 P2 P3 Op2 Op1.
                        stack.Push(tokenList[i]);
                        break;

                    case TokenType.SearchableProperty:
                        queue.Enqueue(tokenList[i]);
                        break;

                    case TokenType.LeftParenthesis:
                        stack.Push(tokenList[i]);
                        break;

                    case TokenType.RightParenthesis:
                        // Moves operators to the output until the matching "(", which is dropped;
                        // with no "(" on the stack, the stack is simply emptied.
                        while (stack.Count != 0)
                        {
                            Token tmpToken = stack.Pop();
                            if (tmpToken.Type != TokenType.LeftParenthesis)
                                queue.Enqueue(tmpToken);
                            else
                                break;
                        }
                        break;
                }
            }

            // Any leftover "(" tokens also end up in the queue; BuildTree ignores tokens that are
            // neither properties nor operators.
            while (stack.Count != 0)
            {
                queue.Enqueue(stack.Pop());
            }
        }

        /// <summary>
        /// Evaluates the RPN queue: property tokens are pushed, and each operator takes up to
        /// ArgumentCount operands off the stack into its Arguments and is pushed as a new root.
        /// </summary>
        protected void BuildTree()
        {
            while (queue.Count != 0)
            {
                Token tmpToken = queue.Dequeue();
                if (tmpToken.Type == TokenType.SearchableProperty)
                    stack.Push(tmpToken);
                else if (tmpToken.Type == TokenType.Operator)
                {
                    // the number of operands depends on the operator
                    for (int i = 0; i < tmpToken.OpExpression.MyOperator.ArgumentCount && stack.Count != 0; i++)
                        tmpToken.OpExpression.Arguments.Add(stack.Pop().OpExpression);

                    stack.Push(tmpToken);
                }
            }
        }

        /// <summary>
        /// Turns cleaned words into tokens. Parentheses map directly. A word that names a logical
        /// operator becomes an operator token. A property keyword consumes the words that follow
        /// it. Operator-expression keywords expand over every property that allows them. A word
        /// with no keyword at all becomes a free-text search, and words matching only other keyword
        /// kinds yield no token.
        /// </summary>
        protected void Tokenize(ParameterExpression paramExpression, List<Token> tokenList)
        {
            for (int i = 0; i < words.Count; i++)
            {
                string tmpWord = words[i].Text;
                if (tmpWord == "(")
                {
                    tokenList.Add(new Token(TokenType.LeftParenthesis, null));
                }
                else if (tmpWord == ")")
                {
                    tokenList.Add(new Token(TokenType.RightParenthesis, null));
                }
                else
                {
                    List<Keyword> propertiesMatchingWord = keywordDictionary.GetMatchingKeywords(tmpWord);
                    // no and needed, since the words are or-connected in the background
                    OperatorExpression originalOr = new OperatorExpression(operatorCollection.GetOperator("Or"));
                    int savePos = i;

                    if (propertiesMatchingWord.Count != 0)
                    {
                        // search for the logical operator
                        var tmpPropWord = propertiesMatchingWord.FirstOrDefault(k => k.KeywordType == KeywordTypeEnum.Operator && ((k.ReferencedObject as OperatorReference).Operator.IsLogical));
                        if (tmpPropWord != null)
                        {
                            tokenList.Add(new Token(TokenType.Operator, new OperatorExpression((tmpPropWord.ReferencedObject as OperatorReference).Operator)));
                        }
                        else  // search for property
                        {
                            bool found = false;
                            // Each candidate property starts from the same word, since a failed
                            // ReadProperty may have moved i; the first that parses wins.
                            foreach (var property in propertiesMatchingWord.Where(k => k.KeywordType == KeywordTypeEnum.Property))
                            {
                                i = savePos;
                                PropertyExpression propExp = ReadProperty(property, paramExpression, ref i);
                                if (propExp != null)
                                {
                                    propExp.ParamExpression = paramExpression;
                                    originalOr.Arguments.Add(propExp);
                                    // On success i points past the words the property consumed, so
                                    // the loop's increment continues after them.
                                    tokenList.Add(new Token(TokenType.SearchableProperty, originalOr));
                                    found = true;
                                    break;
                                }
                            }


                            if (!found)
                            {
                                foreach (var operatorexp in propertiesMatchingWord.Where(k => k.KeywordType == KeywordTypeEnum.OperatorExpression))
                                {
                                    originalOr.Arguments.Add(PrepareSearchForOperatorExpression(paramExpression, operatorexp));
                                }

                                if (originalOr.Arguments.Count > 0)
                                    tokenList.Add(new Token(TokenType.SearchableProperty, originalOr));
                            }
                        }
                    }
                    else
                    {
                        // PrepareSearchExpression returns null when no property is
                        // free-searchable, which leaves the token without an expression and skips
                        // it below.
                        Token searchToken = PrepareSearchToken(paramExpression, tmpWord);
                        if (searchToken.OpExpression != null)
                            tokenList.Add(searchToken);
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least one word after the operator keyword. For each property whose element
        /// definitions allow the operator, it parses ArgumentCount - 1 arguments from the following
        /// words and skips list separators between them. It uses the data type's Parse, or the
        /// operator's own Parse when HasSpecialParse is set. Properties that reach the full
        /// argument count are joined with Or.
        /// </summary>
        private OperatorExpression PrepareSearchForOperator(ParameterExpression paramExpression, ref int wordPos, Keyword item)
        {
            if (words.Count <= wordPos + 1)
                return null;

            Operator currentOperator = (item.ReferencedObject as OperatorReference).Operator;

            IEnumerable<PropertyDefiniton> allProperties = ReferenceCollection.GetProperties();
            OperatorExpression originalOr = new OperatorExpression(operatorCollection.GetOperator("Or"));

            int savePos = wordPos;

            foreach (PropertyDefiniton pd in allProperties)
            {
                // Every property parses from the same starting word.
                wordPos = savePos;

                bool success = false;
                if (pd.ElementDefinitions.GetOperators().ToList().Contains(currentOperator))
                {
                    PropertyExpression tmpPropExp = new PropertyExpression(pd);
                    tmpPropExp.ParamExpression = paramExpression;
                    tmpPropExp.Operator = currentOperator;
                    tmpPropExp.Arguments = new List<IExpression>();
                    int i = wordPos = wordPos + 1;
                    for (int j = 0; j < currentOperator.ArgumentCount - 1; j++)
                    {
                        if (words.Count <= i)
                            break;

                        if (!currentOperator.HasSpecialParse)
                        {
                            if (words[i].Text == keywordDictionary.ListSeparator)
                            {
                                i++;

                                if (words.Count <= i)
                                    break;
                            }
                            if (!pd.DataType.Parse(ref i, words, keywordDictionary, tmpPropExp))
                                break;

                            // Success needs every argument; a Parse that fails partway breaks out
                            // with success still false.
                            if (tmpPropExp.Arguments.Count == currentOperator.ArgumentCount - 1)
                                success = true;

                            i++;

                        }
                        else
                        {
                            if (!currentOperator.Parse(ref i, words, keywordDictionary, tmpPropExp))
                                break;
                            else
                                success = true;
                        }
                    }

                    if (success)
                        originalOr.Arguments.Add(tmpPropExp);
                }
            }

            return originalOr;
        }

        /// <summary>
        /// Requires at least one word after the property keyword and lets the property definition
        /// parse from that word. On failure wordPos is restored, so the caller can try another
        /// reading of the same word; on success it stays where Parse left it.
        /// </summary>
        protected PropertyExpression ReadProperty(Keyword propKeyword, ParameterExpression paramExpression, ref int wordPos)
        {
            int savePos = wordPos;

            if (words.Count <= wordPos + 1)
                return null;

            PropertyReference pr = (PropertyReference)propKeyword.ReferencedObject;
            wordPos++;

            PropertyExpression propExp = pr.PropertyDefiniton.Parse(ref wordPos, words, keywordDictionary);

            if (propExp == null)
                wordPos = savePos;

            return propExp;
        }

        protected Token PrepareSearchToken(ParameterExpression paramExpression, string word)
        {
            OperatorExpression originalOr = PrepareSearchExpression(paramExpression, word);

            return new Token(TokenType.SearchableProperty, originalOr);
        }

        /// <summary>
        /// Clones the keyword's template expression once for each property whose element
        /// definitions reference that keyword. Each clone gets its own property expression as
        /// subject, and all clones are joined with Or.
        /// </summary>
        protected OperatorExpression PrepareSearchForOperatorExpression(ParameterExpression paramExpression, Keyword keyword)
        {
            List<PropertyDefiniton> allProperties = ReferenceCollection.GetProperties().ToList();
            DataType dt = typeRegistry.GetDataType(keyword.ReferencedObject.Type);

            OperatorExpression originalOr = new OperatorExpression(operatorCollection.GetOperator("Or"));
            List<IExpression> tmpArgs = new List<IExpression>();
            for (int i = 0; i < allProperties.Count; i++)
            {
                if (allProperties[i].ElementDefinitions.LanguageElementReferences.Contains(keyword.ReferencedObject))
                {
                    // The clone keeps properties from sharing one template instance whose
                    // SubjectExpression would otherwise be overwritten by each later property.
                    OperatorExpression prepExp = (((OperatorExpressionReference)keyword.ReferencedObject).Expression.Clone() as OperatorExpression);
                    PropertyDefiniton tmpPD = allProperties[i];
                    PropertyExpression tmpPropExp = new PropertyExpression(tmpPD);
                    tmpPropExp.ParamExpression = paramExpression;
                    prepExp.SubjectExpression = tmpPropExp;
                    tmpArgs.Add(prepExp);
                }
            }

            originalOr.Arguments = tmpArgs;

            return originalOr;
        }

        /// <summary>
        /// Like PrepareSearchForOperatorExpression, but picks property keywords whose referenced
        /// type is among the compatible types of the keyword's data type, rather than the
        /// properties that list the keyword.
        /// </summary>
        protected OperatorExpression PrepareSearchForFullExpression(ParameterExpression paramExpression, Keyword keyword)
        {
            List<Keyword> allProperties = keywordDictionary.GetAllPropertyKeywords().ToList();
            DataType dt = typeRegistry.GetDataType(keyword.ReferencedObject.Type);

            OperatorExpression originalOr = new OperatorExpression(operatorCollection.GetOperator("Or"));

            List<IExpression> tmpArgs = new List<IExpression>();

            for (int i = 0; i < allProperties.Count; i++)
            {
                if (dt.CompatibleTypes.Contains(allProperties[i].ReferencedObject.Type))
                {
                    OperatorExpression prepExp = (((OperatorExpressionReference)keyword.ReferencedObject).Expression.Clone() as OperatorExpression);
                    PropertyDefiniton tmpPD = (allProperties[i].ReferencedObject as PropertyReference).PropertyDefiniton;
                    PropertyExpression tmpPropExp = new PropertyExpression(tmpPD);
                    tmpPropExp.ParamExpression = paramExpression;
                    prepExp.SubjectExpression = tmpPropExp;
                    tmpArgs.Add(prepExp);
                }
            }

            originalOr.Arguments = tmpArgs;

            return originalOr;
        }

        /// <summary>
        /// Builds a free-text search over every free-searchable property. A word containing a quote
        /// is treated only as a string, with its quotes removed; other words take the types the
        /// registry deems possible. Each property whose DataType equals one of those types gets a
        /// DefaultOperator comparison with the converted value, and all comparisons are joined with
        /// Or.
        /// </summary>
        protected OperatorExpression PrepareSearchExpression(ParameterExpression paramExpression, string word)
        {
            List<PropertyDefiniton> freeSearchables = ReferenceCollection.GetProperties().Where(p => p.FreeSearchable).ToList();

            OperatorExpression originalOr = null;
            Operator or = operatorCollection.GetOperator("Or");

            if (freeSearchables.Count != 0)
                originalOr = new OperatorExpression(or);
            else
                return null;

            List<IExpression> tmpArgs = new List<IExpression>();
            List<DataType> possibleTypes = new List<DataType>();
            if (word.Contains("\""))
            {
                word = word.Replace("\"", "");
                possibleTypes.Add(typeRegistry.GetDataType(typeof(string)));
            }
            else
                possibleTypes.AddRange(typeRegistry.GetPossibleTypes(word));

            foreach (DataType possibleType in possibleTypes)
            {
                for (int i = 0; i < freeSearchables.Count; i++)
                {
                    // The match is by DataType identity, so two possible types each matched by one
                    // property give two comparisons in the Or.
                    if (possibleType == freeSearchables[i].DataType)
                    {
                        object tmpDataVal = possibleType.ConvertType(word, freeSearchables[i].Type);

                        OperatorExpression prepareExp = new OperatorExpression((possibleType).DefaultOperator);
                        PropertyExpression propExp = new PropertyExpression(freeSearchables[i]);
                        propExp.ParamExpression = paramExpression;
                        prepareExp.SubjectExpression = propExp;

                        prepareExp.Arguments.Add(new DataExpression(tmpDataVal));
                        tmpArgs.Add(prepareExp);
                    }
                }
            }

            originalOr.Arguments = tmpArgs;

            return originalOr;
        }

        protected Expression<T> GetExpression<T>(Expression exp, ParameterExpression param)
        {
            return Expression.Lambda<T>(exp, param);
        }

        /// <summary>
        /// Returns the suggestions in alphabetical order, depending on the current string expression.
        /// </summary>
        /// <returns></returns>
        public List<string> GetSuggestions()
        {
            // Words are split first only so that the quote count below is checked before
            // CleanWords strips the quotes.
            SplitToWords();

            // fixin a quote expression
            string expr = StrExpression;
            int matchingQuotes = expr.Count(c => c == '\"');
            // An odd number of quotes means the cursor is inside an open quoted value, where no
            // keyword applies.
            if (matchingQuotes % 2 == 1)
            {
                return new List<string>();
            }

            CleanWords();

            // expression is empty
            if (words.Count == 0)
            {
                return keywordDictionary.GetAllPropertyKeywords().Alphabetize();
            }
            // searching for property
            else if (words.Count == 1 && !Char.IsWhiteSpace(StrExpression.Last()))
            {
                return ReferenceCollection.GetPropertyKeywords().FilterKeywordsStartingWith(words[0].Text);
            }
            else
            {
                // Find the last inputted property, and look out for 1-2 words after it
                Word lastWord = words.LastOrDefault();
                PropertyDefiniton lastProperty = null;
                int pos = -1;
                // pos is the distance of the last property word from the end of the list. For
                // "Price gre" (with "Price" a property) pos is 1; if no word names a property, pos
                // stays -1, and lastProperty is only read when pos is 0, 1 or 2.
                for (int i = words.Count - 1; i >= 0; i--)
                {
                    IEnumerable<PropertyDefiniton> properties = ReferenceCollection.GetProperties(words[i].Text);
                    if (properties.Any())
                    {
                        lastProperty = properties.First();
                        pos = words.Count - 1 - i;
                        break;
                    }
                }

                // The words no longer contain whitespace, so whether the user has finished the
                // last word is read from the raw text.
                if (Char.IsWhiteSpace(StrExpression.Last()))
                {
                    if (pos == 0) // power of consistency: if the last input word is a property refenrece
                    {
                        return lastProperty.ElementDefinitions.GetOperatorReferences().Select(r => r.Keyword).Alphabetize();
                    }
                    else if (pos == 1) // fullexps
                    {
                        return lastProperty.ElementDefinitions.GetOperatorExpressionReferences(ReferenceContext.SearchBox).Select(r => r.Keyword).Alphabetize();
                    }
                    else return keywordDictionary.GetAllPropertyKeywords().Alphabetize();
                }
                else
                {
                    // pos 1 while typing means the last word is a partly typed operator after the
                    // property, and pos 2 a partly typed operator expression after property and
                    // operator.
                    if (pos == 1)
                    {
                        IEnumerable<OperatorReference> operSuggestions = lastProperty.ElementDefinitions.GetOperatorReferences();
                        return operSuggestions.Select(r => r.Keyword).FilterKeywordsStartingWith2(lastWord.Text).Alphabetize();
                    }
                    else if (pos == 2)
                    {
                        IEnumerable<OperatorExpressionReference> operExpSuggestions = lastProperty.ElementDefinitions.GetOperatorExpressionReferences(ReferenceContext.SearchBox);
                        return operExpSuggestions.Select(r => r.Keyword).FilterKeywordsStartingWith(lastWord.Text);
                    }
                    else
                        return keywordDictionary.GetAllPropertyKeywords().FilterKeywordsStartingWith2(lastWord.Text).Alphabetize();
                }
            }
        }

        /// <summary>
        /// Returns the highlighting color information for each word.
        /// </summary>
        /// <returns></returns>
        public List<Word> GetWordInfos()
        {
            // The words must be cleaned before highlighting so that multiword keywords color as
            // one span.
            SplitToWords();

            CleanWords();

            HighlightWords();

            List<Word> res = new List<Word>();
            for (int i = 0; i < words.Count; i++)
            {
                // Only position, length and brush are copied, in word order.
                res.Add(new Word(words[i].Start, words[i].Length, syntaxColors[words[i].WordType]));
            }

            return res;
        }

        /// <summary>
        /// Parses the search expression, and prepares a lambda function for filtering.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Func<T, bool> PrepareCompiledFunction<T>()
        {
            ParameterExpression paramExpression = Expression.Parameter(typeof(T));

            List<Token> tokenList = new List<Token>();

            // The order is required: tokens need cleaned words, And must be inserted before
            // ordering so that it takes part in precedence, BuildTree consumes the queue, and
            // GetFullExpression consumes the stack.
            SplitToWords();

            CleanWords();

            Tokenize(paramExpression, tokenList);
            InsertAnds(tokenList);
            DefineOperationOrder(tokenList);

            BuildTree();

            Expression fullExp = GetFullExpression();
            Expression<Func<T, bool>> lambda = GetExpression<Func<T, bool>>(fullExp, paramExpression);

            Lambda = lambda.Body.ToString();

            // Each call compiles a new delegate, so callers should keep it rather than call this
            // again for every item.
            return lambda.Compile();
        }

        /// <summary>
        /// Registers the enum value as a constant full expression under id, then adds that id as an
        /// element of the given property definition in the definition's own context.
        /// </summary>
        public void AddEnumValue(string id, Enum enumValue, PropertyDefiniton enumpropdef)
        {
            CustomExpressionCollection.AddFullExpression(new FullExpression(Expression.Constant(enumValue), id, enumValue.GetType()));
            enumpropdef.AddElement(id, CustomExpressionCollection, enumpropdef.Context);
        }

        /// <summary>
        /// Registers the definition both as a reference, for searches and suggestions, and in
        /// PropertyDefinitionCollection; by default it applies to both the search box and the edit
        /// grid.
        /// </summary>
        public void AddPropertyDefinition(PropertyDefiniton propDef, ReferenceContext context = ReferenceContext.SearchBox | ReferenceContext.EditGrid)
        {
            ReferenceCollection.LanguageElementReferences.Add(new PropertyReference(propDef, context));
            PropertyDefinitionCollection.AddPropertyDefinition(propDef);
        }

        public void Init()
        {
            // Common items come first, since AddCommonElements looks up operators, special texts
            // and expressions by name. The virtual hooks follow, and keywords are created last, so
            // that everything the hooks register gets a keyword.
            this.addCommonItems();
            this.AddCommonElements();
            this.AddSpecialOperators();
            this.AddSpecialTypes();
            this.AddOtherLanguageElements();
            this.AddPropertyDefinitions();
            this.fillKeywordDictionary();
        }

        private void addCommonItems()
        {
            operatorCollection.AddCommonItems();
            typeRegistry.Init();
            qualifierCollection.AddCommonItems();
            CustomExpressionCollection.AddCommonItems();
            specialTextCollection.AddCommonItems();
        }

        private void fillKeywordDictionary()
        {
            ReferenceCollection.CreateKeywords(keywordDictionary);
            PropertyDefinitionCollection.CreateKeywords(keywordDictionary);
        }

        public void Localize()
        {
            // Passes the current UI language followed by "en"; when the language is already "en",
            // only that one entry is passed.
            if (Application.UserSettings.UserApplicationData.Instance.CurrentUILanguage != "en")
                keywordDictionary.Localize(new string[] { Application.UserSettings.UserApplicationData.Instance.CurrentUILanguage, "en" });
            else
                keywordDictionary.Localize(new string[] { "en" });
        }

        /// <summary>
        /// Registers the And, Or and Not operators, the week, year, day and month texts in singular
        /// and plural forms, and the relative date expressions. Tokenize and InsertAnds look up
        /// "And" and "Or" by name through operatorCollection.
        /// </summary>
        protected virtual void AddCommonElements()
        {
            ReferenceCollection.LanguageElementReferences.Add(new OperatorReference(operatorCollection.GetOperator("And"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));
            ReferenceCollection.LanguageElementReferences.Add(new OperatorReference(operatorCollection.GetOperator("Or"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));
            ReferenceCollection.LanguageElementReferences.Add(new OperatorReference(operatorCollection.GetOperator("Not"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));

            ReferenceCollection.LanguageElementReferences.Add(new SpecialTextReference(specialTextCollection.GetSpecialText("Week")));
            ReferenceCollection.LanguageElementReferences.Add(new SpecialTextReference(specialTextCollection.GetSpecialText("Year")));
            ReferenceCollection.LanguageElementReferences.Add(new SpecialTextReference(specialTextCollection.GetSpecialText("Day")));
            ReferenceCollection.LanguageElementReferences.Add(new SpecialTextReference(specialTextCollection.GetSpecialText("Month")));

            ReferenceCollection.LanguageElementReferences.Add(new SpecialTextReference(specialTextCollection.GetSpecialText("Week"), "Weeks"));
            ReferenceCollection.LanguageElementReferences.Add(new SpecialTextReference(specialTextCollection.GetSpecialText("Year"), "Years"));
            ReferenceCollection.LanguageElementReferences.Add(new SpecialTextReference(specialTextCollection.GetSpecialText("Day"), "Days"));
            ReferenceCollection.LanguageElementReferences.Add(new SpecialTextReference(specialTextCollection.GetSpecialText("Month"), "Months"));

            ReferenceCollection.LanguageElementReferences.Add(new FullExpressionReference(CustomExpressionCollection.GetFullExpression("Tomorrow"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));

            ReferenceCollection.LanguageElementReferences.Add(new OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("Nextweek"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));
            ReferenceCollection.LanguageElementReferences.Add(new OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("Lastweek"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));

            ReferenceCollection.LanguageElementReferences.Add(new FullExpressionReference(CustomExpressionCollection.GetFullExpression("Yesterday"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));
            ReferenceCollection.LanguageElementReferences.Add(new FullExpressionReference(CustomExpressionCollection.GetFullExpression("Today"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));

            ReferenceCollection.LanguageElementReferences.Add(new OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("Nextmonth"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));
            ReferenceCollection.LanguageElementReferences.Add(new OperatorExpressionReference(CustomExpressionCollection.GetOperatorExpression("Lastmonth"), ReferenceContext.SearchBox | ReferenceContext.EditGrid));
        }

        /// <summary>
        /// Subclasses override this to call AddPropertyDefinition; Init runs it before creating
        /// keywords, so the registered properties get keywords.
        /// </summary>
        protected virtual void AddPropertyDefinitions()
        {
            // deliberately left empty
        }

        /// <summary>
        /// Hook for subclasses to add operators; Init calls it after the common items exist.
        /// </summary>
        protected virtual void AddSpecialOperators()
        {
            // deliberately left empty
        }

        /// <summary>
        /// Hook for subclasses to add data types; Init calls it after typeRegistry.Init has run.
        /// </summary>
        protected virtual void AddSpecialTypes()
        {
            // deliberately left empty
        }

        /// <summary>
        /// Hook for subclasses to register further references; Init calls it before the property
        /// definitions and the keyword fill.
        /// </summary>
        protected virtual void AddOtherLanguageElements()
        {
            // deliberately left empty
        }
    }
}
