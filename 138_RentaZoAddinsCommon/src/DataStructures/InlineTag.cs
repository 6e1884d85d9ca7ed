using System;
using System.Collections;
using System.Collections.Generic;

using Bridarix.Utils;

namespace RentaZo.Addins.Common.DataStructures
{
    #region InlineTagTypes enum

    /// <summary>
    /// Describes the possible types of inline tags.
    /// </summary>
	public enum InlineTagTypes
    {
        /// <summary>
        /// Inline tag opens a paired tag (&lt;someTag&gt; This goes to &lt;/someTag&gt;).
        /// </summary>
		Open,
        
        /// <summary>
        /// Inline tag closes a paired tag (&lt;someTag&gt; This goes to &lt;/someTag&gt;).
        /// </summary>
		Close,

        /// <summary>
        /// Inline tag is empty tag (a single tag such as &lt;brk&gt;).
        /// </summary>
		Empty,

        /// <summary>
        /// A placeholder tag that a plug-in puts around text the engine must not translate (067's Amazon MT): a single tag.
        /// </summary>
		TemplateTag = Empty
        }
    #endregion

    #region InlineTag class

    /// <summary>
    /// Contains information about inline tags of a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>
    /// </summary>
    public class InlineTag
    {
        private readonly InlineTagTypes tagType;
        private readonly string name;
        private readonly AttrValPair[] attrs;

        private int hash; // only to be used if hashCalculated is true.
        private bool hashCalculated;
        public InlineTag(InlineTagTypes tagType, string name, AttrValPair[] attrs)
        {
            this.tagType = tagType;
            this.name = name;
            // A null attribute array becomes a shared empty array, so attrs is never null.
            this.attrs = attrs == null ? emptyAttrValArr : attrs;
        }

        /// <summary>
        /// Inline tag types from enum <c>InlineTagTypes</c>.
        /// </summary>
        /// <value><c>Open</c>, <c>Close</c>, or <c>Empty</c>.</value>
        public InlineTagTypes TagType
        {
            get { return tagType; }
        }

        /// <summary>
        /// The name of the XML tag, e.g. the name of <c>&lt;bold&gt;</c>, etc.
        /// </summary>
        /// <value>The tag's name.</value>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Number of attributes on this tag.
        /// </summary>
        /// <value>Number of attributes on this tag.</value>
        public int AttrCount
        {
            get { return attrs.Length; }
        }

        /// <summary>
        /// Returns the <c>AttrValPair</c> struct located at a given position.
        /// </summary>
        /// <param name="pos">Position of attribute-value pair.</param>
        /// <returns>The <c>AttrValPair</c>, e.g. structure holding pairs of attributes and values.</returns>
        public AttrValPair GetAttrAt(int pos)
        {
            return attrs[pos];
        }

        /// <summary>
        /// Get the whole list of attributes and values.
        /// </summary>
        /// <value>The whole collection of pairs of attributes and values.</value>
        public IEnumerable<AttrValPair> Attributes 
        {
            get { return attrs; } 
        }

        /// <summary>
        /// Returns a hashed value for this InlineTag.
        /// </summary>
        /// <returns>An integer hash for the <c>InlineTag</c>.</returns>
        public override int GetHashCode()
        {
            // The hash is cached; the fields are readonly, so it never goes stale.
            if (hashCalculated)
                return hash;
            else
            {
                int result = (int)tagType;
                result = (result * 31) + StringHasher.GetHash(name);
                foreach (AttrValPair avp in attrs)
                {
                    result = (result * 31) + avp.GetHashCode();
                }

                hash = result;
                hashCalculated = true;
                return result;

            }
        }

        /// <summary>
        /// Overloaded method compare the content at a specified analytical level.
        /// </summary>
        /// <param name="it1">First object</param>
        /// <param name="it2">Second object</param>
        /// <param name="compLevel">Attribute comparison level</param>
        /// <returns></returns>
        public static bool Equals(InlineTag it1, InlineTag it2, AttributeComparisonLevel compLevel = AttributeComparisonLevel.NameValueComparison)
        {
            if (it1 == null)
                return it2 == null;

            if (it2 == null)
                return false;
            // A cheap hash mismatch rejects early; the hash covers all attributes in order, so it
            // is only used when attributes are compared by location.
            if (compLevel == AttributeComparisonLevel.NameValueLocationComparison && it1.GetHashCode() != it2.GetHashCode())
                return false;

            if (it1.tagType != it2.tagType)
                return false;

            if (it1.name != it2.name)
                return false;

            if (compLevel == AttributeComparisonLevel.NoComparison)
                return true;

            // attrs is never null after the constructor, so these null checks always pass.
            if ((it1.attrs == null && it2.attrs != null) || (it1.attrs != null && it2.attrs == null))
                return false;

            if (it1.attrs != null)
            {
                if (it1.attrs.Length != it2.attrs.Length)
                    return false;

                bool[] used = new bool[it2.attrs.Length];
                for (int i = 0; i != it1.attrs.Length; i++)
                {
                    // Attributes are compared pairwise in order only at the location level;
                    // otherwise each attribute must match an unused attribute anywhere in the other tag.
                    if (compLevel == AttributeComparisonLevel.NameValueLocationComparison)
                    {
                        if (!AttrValPair.Equals(it1.attrs[i], it2.attrs[i], compLevel))
                            return false;
                    }
                    else
                    {
                        bool found = false;
                        for (int j = 0; j != it2.attrs.Length; j++)
                        {
                            if (!used[j] && AttrValPair.Equals(it1.attrs[i], it2.attrs[j], compLevel))
                            {
                                used[j] = true;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Overloaded method that compares whether the provided object is equal
        /// to another object.
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>True if the objects are equal, else false.</returns>
        public override bool Equals(object obj)
        {
            return
                obj != null && obj is InlineTag && Equals(this, (InlineTag)obj, AttributeComparisonLevel.NameValueComparison);
        }
        
        private static readonly AttrValPair[] emptyAttrValArr = new AttrValPair[0];

        #region Comparison levels
        /// <summary>
        /// Possibilities for attribute comparison.
        /// </summary>
		public enum AttributeComparisonLevel
        {
            /// <summary>
            /// Do not compare attributes, only inline tag type and tag name.
            /// </summary>
			NoComparison,
            
            /// <summary>
            /// Compare names and values of attributes.
            /// </summary>
			NameValueComparison,

            /// <summary>
            /// Compare the names and values of attributes, and their order
            /// (attribute location) in the initial declaration.
            /// </summary>
			NameValueLocationComparison
        }
        #endregion
    }
    #endregion // InlineTag class
}
