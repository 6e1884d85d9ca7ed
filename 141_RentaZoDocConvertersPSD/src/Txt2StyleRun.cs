/*
 * Wraps a style run node whose first child is the style and whose second child is the run length,
 * and keeps that length in step with the node.
 */
using System;

namespace RentaZo.DocConverters.PSD
{
    public class Txt2StyleRun : StyleRun
    {
        private TdtaNode styleRunNode;
        private readonly Txt2Version txt2Version;

        public TdtaNode StyleRunNode
        {
            get { return styleRunNode; }
        }

        public Txt2StyleRun(TdtaNode styleRunNode, Txt2Version txt2Version)
        {
            this.styleRunNode = styleRunNode;
            this.txt2Version = txt2Version;
            this.length = Convert.ToInt32(styleRunNode.Children[1].Value);
            this.style = new Txt2Style(styleRunNode.Children[0], this.txt2Version);
        }

        public override int Length
        {
            get
            {
                return length;
            }
            // Writes the value back into the node so a changed length reaches exported data.
            set
            {
                this.styleRunNode.Children[1].Value = value.ToString();
                this.length = value;
            }
        }

        /// <summary>
        /// The style flags are copied by hand because a reparsed style loses bold and italic, which
        /// come from font resources.
        /// </summary>
        public override StyleRun Clone()
        {
            TdtaNode nodeToClone = styleRunNode.CloneNode();
            Txt2StyleRun cloned = new Txt2StyleRun(nodeToClone, this.txt2Version);
            cloned.style.IsBold = style.IsBold;
            cloned.style.IsItalic = style.IsItalic;
            cloned.style.IsSub = style.IsSub;
            cloned.style.IsSuper = style.IsSuper;
            cloned.style.IsUnderline = style.IsUnderline;
            return cloned;
        }

        /// <summary>
        /// Inserts this run's node into its parent's children at the given index; Parent must be
        /// set.
        /// </summary>
        public void Add(int styleRunIndex)
        {
            styleRunNode.Parent.Children.Insert(styleRunIndex, styleRunNode);
        }

        /// <summary>
        /// Produces text such as "Length: 5, Style: , Bold".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Length: {0}, Style: {1}", this.length, this.style.ToString());
        }
    }
}
