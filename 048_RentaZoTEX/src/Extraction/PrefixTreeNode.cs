/*
 * Builds a word-level prefix tree in which each node stands for the word sequence leading to it
 * from the root. Adding an expression walks its words from the root, creating missing child nodes,
 * and at the node for the whole expression adds to its count and merges occurrence pointers.
 * Enumerating a node yields it and then every descendant, depth first.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.TEX.Extraction
{
public class PrefixTreeNode : IEnumerable<PrefixTreeNode>
{
    public struct Range
    {
        public int StartPos;
        public int Length;

        public Range(int pos, int len)
        {
            this.StartPos = pos;
            this.Length = len;
        }
    }

    public string[] Expression { get; private set; }
    public int Count { get; private set; }
    /// <summary>
    /// Keyed by occurrence pointer; when a key arrives again, the first stored range is kept and
    /// the later one is ignored.
    /// </summary>
    public Dictionary<long, Range> OccurrencePointers { get; private set; }

    private Dictionary<string, PrefixTreeNode> children = new Dictionary<string, PrefixTreeNode>();

    public PrefixTreeNode(string[] expression)
    {
        this.Count = 0;
        this.Expression = expression;

        this.OccurrencePointers = new Dictionary<long, Range>();
    }

    /// <summary>
    /// Records a single occurrence: count 1 and one pointer mapped to the range pos, len.
    /// </summary>
    public bool Add(List<string> expression, int pos, int len, long occurrencePointer)
    {
        if (expression == null) { throw new ArgumentNullException("expression"); }
        var pointerList = new Dictionary<long, Range>();
        pointerList[occurrencePointer] = new Range(pos, len);
        return this.Add(expression, 0, 1, pointerList);
    }

    public bool Add(List<string> expression, int count, Dictionary<long, Range> occurrencePointers)
    {
        if (expression == null) { throw new ArgumentNullException("expression"); }
        return this.Add(expression, 0, count, occurrencePointers);
    }

    private bool Add(List<string> expression, int wordIdx, int count, Dictionary<long, Range> occurrencePointers)
    {
        bool isChildNew = false;
        // An empty expression stops here at once, so its count and pointers land on this node
        // itself.
        if (expression.Count == wordIdx)
        {
            isChildNew = false;
            Count += count;
            foreach (var kvp in occurrencePointers)
            {
                if (!OccurrencePointers.ContainsKey(kvp.Key))
                {
                    OccurrencePointers[kvp.Key] = kvp.Value;
                }
            }
        }
        else
        {
            string curWord = expression[wordIdx];
            // A node created here gets the first wordIdx + 1 words, so its Expression is the whole
            // prefix for its depth.
            string[] curExpression = new string[wordIdx + 1];
            for (int i = 0; i <= wordIdx; i++)
            {
                curExpression[i] = expression[i];
            }

            if (false == children.ContainsKey(curWord))
            {
                isChildNew = true;
                children.Add(curWord, new PrefixTreeNode(curExpression));
            }

            // Passes true up if any node on the path was new; e.g. adding ["a","b"] to an empty
            // root creates two nodes and returns true, while adding it again returns false and
            // raises the "b" node's Count to 2.
            bool condition = children[curWord].Add(expression, wordIdx + 1, count, occurrencePointers);
            if (condition)
            {
                isChildNew = true;
            }
        }

        return isChildNew;
    }

    public IEnumerator<PrefixTreeNode> GetEnumerator()
    {
        yield return this;
        foreach (var child in children.Values)
        {
            foreach (var node in child)
            {
                yield return node;
            }
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
}
