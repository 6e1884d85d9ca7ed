/*
 * Builds and handles a tree parsed from the nested "<<" … ">>" key/value text that TdtaReader
 * tokenises, and reads, copies, compares, searches and writes that tree. Parsing is recursive.
 * ReadSeparateTdtaNode reads the first name, and the main constructor then pulls blocks from the
 * shared reader, creating one child per key and returning once its own value, close tag or array
 * end has been consumed. Every node under construction shares the reader's position and its last
 * BlockType. A child that stops on a block it cannot use leaves that block for its parent, which
 * readAnotherBlock detects. A built tree can be written as indented text, as bytes through
 * BEBinaryWriter, or as XML, each by recursing over Children in order.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.PSD
{
    public class TdtaNode
    {
        /// <summary>
        /// Sub-nodes in document order. The list is created for composite, array and array-element
        /// nodes and for the "/TDTA" root, and is null for data, binary and value-less nodes unless
        /// assigned from outside.
        /// </summary>
        public List<TdtaNode> Children;
        /// <summary>
        /// Text of a data node as returned by readStringValue, already trimmed; Export and Write
        /// output it unchanged.
        /// </summary>
        public String Value;
        public String Name;
        /// <summary>
        /// Raw bytes of a binary data node. They exclude the three-byte opener that
        /// isBinaryDataNext consumes and the bytes readBinaryValue stops on.
        /// </summary>
        public byte[] ByteValues;
        /// <summary>
        /// Stays None for a key that is followed directly by another key or a close tag; such a
        /// node is written as its bare name.
        /// </summary>
        private TdtaNodeType nodeType;
        /// <summary>
        /// Set by the parsing constructor; null for the root and for nodes made with the (name,
        /// type) constructor.
        /// </summary>
        public TdtaNode Parent;
        /// <summary>
        /// File system abstraction used by the file-writing methods; every constructor sets it to
        /// DocConverterFileSystem.Default.
        /// </summary>
        private IFileSystem fileSystem;

        /// <summary>
        /// Parses one node from the reader's current position, after the caller has already read
        /// its name, and consumes blocks until this node's value, close tag or array close is
        /// reached. With array set, the node is an element of an array whose opening "&lt;&lt;" the
        /// parent has already consumed, so it starts collecting keys at once.
        /// </summary>
        public TdtaNode(TdtaNode parent, TdtaReader reader, String name, bool array = false)
        {
            // Nesting depth equals recursion depth here, so deeply nested input throws
            // InsufficientExecutionStackException rather than exhausting the stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            fileSystem = DocConverterFileSystem.Default;
            Parent = parent;
            Name = name;
            // Array elements receive keys without ever seeing an OpenTag of their own, so they
            // need the list before the loop; the "/TDTA" root gets one as well.
            if (array || name == "/TDTA")
            {
                Children = new List<TdtaNode>();
            }

            if (array)
            {
                nodeType = TdtaNodeType.ArrayElement;
            }

            bool endOfThisNode = false;
            String lastNodeName = "";

            while (!reader.EndOfStream && !endOfThisNode)
            {
                long prevPosition = reader.Position;
                reader.Position = prevPosition;

                // Skips the read when the previous child stopped on a block it did not consume, so
                // that block is handled here instead.
                if (readAnotherBlock(reader))
                {
                    reader.ReadNextUnit();
                }
                switch (reader.BlockType)
                {
                    case TdtaReader.TdtaBlockType.OpenTag:
                        // Inside an array each "<<" opens one element. The element is given the
                        // array's own name and parses up to its matching ">>", after which this
                        // loop waits for the next "<<" or "]".
                        if (nodeType == TdtaNodeType.Array)
                        {
                            if (Children == null)
                            {
                                Children = new List<TdtaNode>();
                            }
                            lastNodeName = Name;
                            TdtaNode array1 = new TdtaNode(this, reader, lastNodeName, true);
                            Children.Add(array1);
                        }
                        else
                        {
                            // First "<<" after a key: this node becomes a composite whose keys
                            // follow as Element blocks.
                            nodeType = TdtaNodeType.Composite;
                            Children = new List<TdtaNode>();
                        }

                        break;
                    case TdtaReader.TdtaBlockType.CloseTag:
                        endOfThisNode = true;
                        break;
                    case TdtaReader.TdtaBlockType.Element:
                        // A key arriving while this node still has no kind means this node had no
                        // value. It returns with the reader left on that key so the parent reuses
                        // it.
                        if (nodeType == TdtaNodeType.None)
                        {
                            return;
                        }
                        lastNodeName = reader.Value;
                        // The child returns either with the reader past its value, or sitting on a
                        // block for this loop to reprocess.
                        TdtaNode element = new TdtaNode(this, reader, lastNodeName);
                        Children.Add(element);
                        break;
                    // A scalar value ends the node. readStringValue has already stepped the reader
                    // back onto the following key or close tag.
                    case TdtaReader.TdtaBlockType.Data:
                        Value = reader.Value;
                        endOfThisNode = true;
                        nodeType = TdtaNodeType.DataNode;
                        break;
                    case TdtaReader.TdtaBlockType.BinaryData:
                        ByteValues = reader.ByteValues;
                        endOfThisNode = true;
                        nodeType = TdtaNodeType.BinaryDataNode;
                        break;
                    // Only sets the kind; the elements arrive as later OpenTag blocks.
                    case TdtaReader.TdtaBlockType.ArrayOpen:
                        nodeType = TdtaNodeType.Array;
                        break;
                    // Ends an array node; an array element ends at its CloseTag instead.
                    case TdtaReader.TdtaBlockType.ArrayClose:
                        endOfThisNode = true;
                        break;
                    case TdtaReader.TdtaBlockType.None:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Used by CloneNode, which fills in every other field itself.
        /// </summary>
        private TdtaNode()
        {
            fileSystem = DocConverterFileSystem.Default;
        }

        /// <summary>
        /// Builds an empty node of the given kind for assembling trees by hand. Container kinds get
        /// an empty Children list, Parent stays null, and an undefined enum value throws.
        /// </summary>
        public TdtaNode(String name, TdtaNodeType nodeType)
        {
            fileSystem = DocConverterFileSystem.Default;
            Name = name;
            this.nodeType = nodeType;
            switch (nodeType)
            {
                case TdtaNodeType.Composite:
                    Children = new List<TdtaNode>();
                    break;
                case TdtaNodeType.Array:
                    Children = new List<TdtaNode>();
                    break;
                case TdtaNodeType.ArrayElement:
                    Children = new List<TdtaNode>();
                    break;
                case TdtaNodeType.None:
                    break;
                case TdtaNodeType.DataNode:
                    break;
                case TdtaNodeType.BinaryDataNode:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("nodeType");
            }
        }

        /// <summary>
        /// Decides whether the next loop pass must read a new block. It returns false only when the
        /// last child ended with kind None and the current block is an Element or CloseTag: that
        /// child read one block past its name, and the key or close tag belongs to this node.
        /// Example: in "/A &lt;&lt; /B /C 1 &gt;&gt;", child /B reads /C and returns with kind
        /// None, so /A processes /C without reading again. In "/A &lt;&lt; /B &gt;&gt;", /B reads
        /// "&gt;&gt;", and /A ends on it.
        /// </summary>
        private bool readAnotherBlock(TdtaReader reader)
        {
            if (Children == null)
            {
                return true;
            }

            if (Children.Count == 0)
            {
                return true;
            }
            if (Children.Last().nodeType == TdtaNodeType.None)
            {
                if (reader.BlockType == TdtaReader.TdtaBlockType.Element || reader.BlockType == TdtaReader.TdtaBlockType.CloseTag)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the subtree as indented text. Composites are written as name, "&lt;&lt;",
        /// indented children and "&gt;&gt;". Arrays are written as "name[", their elements, and
        /// "]". Data is written as "name value", and value-less nodes as the bare name.
        /// </summary>
        public void Write(IndentedTextWriter writer)
        {
            switch (nodeType)
            {
                case TdtaNodeType.Composite:
                    writer.WriteLine(Name);
                    writer.WriteLine("<<");
                    writer.Indent++;
                    foreach (TdtaNode node in Children)
                    {
                        node.Write(writer);
                    }
                    writer.Indent--;
                    writer.WriteLine(">>");
                    break;
                case TdtaNodeType.Array:
                    writer.WriteLine(Name + "[");
                    foreach (TdtaNode node in Children)
                    {
                        node.Write(writer);
                    }
                    writer.WriteLine("]");
                    break;
                case TdtaNodeType.ArrayElement:
                    writer.WriteLine("<<");
                    writer.Indent++;
                    foreach (TdtaNode node in Children)
                    {
                        node.Write(writer);
                    }
                    writer.Indent--;
                    writer.WriteLine(">>");
                    break;
                case TdtaNodeType.DataNode:
                    writer.Write(Name + " ");
                    writer.WriteLine(Value);
                    break;
                case TdtaNodeType.BinaryDataNode:
                    writer.Write(Name);
                    // The same three bytes isBinaryDataNext recognises on input; each byte is
                    // written as the char with the same code.
                    byte[] header = { 0x28, 0xfe, 0xff };
                    WriteByteArray(writer, header);
                    WriteByteArray(writer, ByteValues);
                    writer.WriteLine(")");
                    break;
                case TdtaNodeType.None:
                    writer.WriteLine(Name);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Serialises the subtree back to the tokenised form. Every node begins with a single
        /// space, which keeps tokens apart, and containers close with " &gt;&gt;" or " ]". Data
        /// values are written exactly as stored, so they keep whatever delimiters readStringValue
        /// captured.
        /// </summary>
        public void Export(BEBinaryWriter writer)
        {
            bool hackOrder = false;
            writer.WriteString(" ");
            switch (nodeType)
            {
                case TdtaNodeType.Composite:
                    writer.WriteString(Name);
                    writer.WriteString(" <<");
                    foreach (TdtaNode node in Children)
                    {
                        node.Export(writer);
                    }
                    writer.Flush();
                    writer.WriteString(" >>");
                    break;
                case TdtaNodeType.Array:
                    writer.WriteString(Name + " [");
                    if (hackOrder)
                    {
                        Children[1].Export(writer);
                        Children[0].Export(writer);
                    }
                    else
                    {
                        foreach (TdtaNode node in Children)
                        {
                            node.Export(writer);
                        }
                    }
                    writer.WriteString(" ]");
                    break;
                case TdtaNodeType.ArrayElement:
                    // The only separator before this "<<" is the space written at the top of the
                    // method.
                    writer.WriteString("<<");
                    foreach (TdtaNode node in Children)
                    {
                        node.Export(writer);
                    }
                    writer.WriteString(" >>");
                    break;
                case TdtaNodeType.DataNode:
                    writer.WriteString(Name + " ");
                    writer.WriteString(Value);
                    break;
                case TdtaNodeType.BinaryDataNode:
                    writer.WriteString(Name);
                    // A space followed by the three-byte opener isBinaryDataNext checks for; the
                    // opener and the values go out through Write as raw bytes rather than through
                    // WriteString.
                    byte[] header = { 0x20, 0x28, 0xfe, 0xff };
                    writer.Write(header);
                    writer.Write(ByteValues);
                    writer.WriteString(")");
                    break;
                case TdtaNodeType.None:
                    writer.WriteString(Name);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Creates or overwrites the file and writes the indented text form produced by Write, not
        /// the BEBinaryWriter form; disposing the writers flushes the text into the file.
        /// </summary>
        public void Export(String filename)
        {
            using (FileSystemStream file = this.fileSystem.File.Create(filename))
            using (TextWriter textWriter = new StreamWriter(file))
            using (IndentedTextWriter writer = new IndentedTextWriter(textWriter))
            {
                Write(writer);
            }
        }
        /// <summary>
        /// Creates or overwrites the file and writes the indented text form via Write.
        /// </summary>
        public void WriteIndented(String filename)
        {
            using (FileSystemStream file = this.fileSystem.File.Create(filename))
            using (TextWriter textWriter = new StreamWriter(file))
            using (IndentedTextWriter writer = new IndentedTextWriter(textWriter))
            {
                Write(writer);
            }
        }
        /// <summary>
        /// Mirrors the tree as XML elements named after each node. Arrays wrap their elements in an
        /// element whose name has an "s" suffix, data nodes become text content, and value-less
        /// nodes become empty elements.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // Throws on an empty Name. XML element names cannot begin with a digit, so such names
            // get a "NODE" prefix, e.g. "0" becomes "NODE0".
            char startChar = Name.First();
            String elementName = Name;
            if (Char.IsDigit(startChar))
            {
                elementName = "NODE" + Name;
            }

            switch (nodeType)
            {
                case TdtaNodeType.Composite:
                    writer.WriteStartElement(elementName);
                    foreach (TdtaNode node in Children)
                    {
                        node.WriteXml(writer);
                    }
                    writer.WriteEndElement();
                    break;
                case TdtaNodeType.Array:
                    writer.WriteStartElement(elementName + "s");
                    foreach (TdtaNode node in Children)
                    {
                        node.WriteXml(writer);
                    }
                    writer.WriteEndElement();
                    break;
                case TdtaNodeType.ArrayElement:
                    writer.WriteStartElement(elementName);
                    foreach (TdtaNode node in Children)
                    {
                        node.WriteXml(writer);
                    }
                    writer.WriteEndElement();
                    break;
                case TdtaNodeType.DataNode:
                    writer.WriteStartElement(elementName);
                    writer.WriteString(Value);
                    writer.WriteEndElement();
                    break;
                case TdtaNodeType.BinaryDataNode:
                    writer.WriteStartElement(elementName);
                    byte[] header = { 0x28, 0xfe, 0xff };
                    // The header and the value bytes are each decoded separately as big-endian
                    // UTF-16 text.
                    var headerString = Encoding.BigEndianUnicode.GetString(header);
                    var valuesString = Encoding.BigEndianUnicode.GetString(ByteValues);
                    writer.WriteString(headerString);
                    writer.WriteString(valuesString);
                    writer.WriteEndElement();
                    break;
                case TdtaNodeType.None:
                    writer.WriteStartElement(elementName);
                    writer.WriteEndElement();
                    break;
                default:
                    return;
            }
        }

        private void WriteByteArray(TextWriter writer, byte[] bytes)
        {
            char[] chars = new char[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                chars[i] = (char)bytes[i];
            }
            writer.Write(chars);
        }

        /// <summary>
        /// Deep-copies the subtree: children are cloned recursively and reparented to their copies,
        /// while the ByteValues array is shared by reference. The returned root keeps the
        /// original's Parent but is not added to that parent's Children.
        /// </summary>
        public TdtaNode CloneNode()
        {
            TdtaNode newNode = new TdtaNode();
            newNode.Name = this.Name;
            newNode.nodeType = this.nodeType;
            newNode.Value = this.Value;
            newNode.ByteValues = this.ByteValues;
            newNode.Parent = this.Parent;

            if (newNode.nodeType == TdtaNodeType.Array ||
                newNode.nodeType == TdtaNodeType.Composite ||
                newNode.nodeType == TdtaNodeType.ArrayElement)
            {
                newNode.Children = new List<TdtaNode>();
                foreach (TdtaNode child in Children)
                {
                    TdtaNode childClone = child.CloneNode();
                    childClone.Parent = newNode;
                    newNode.Children.Add(childClone);
                }
            }


            return newNode;
        }

        /// <summary>
        /// Searches direct children only and returns the first with a matching name. It returns
        /// null when there is no list or no match.
        /// </summary>
        public TdtaNode GetChildByUniqueName(String name)
        {
            if (Children == null)
            {
                return null;
            }

            return Children.FirstOrDefault(c => c.Name == name);
        }

        /// <summary>
        /// The count is 0 when the list is null.
        /// </summary>
        public override string ToString()
        {
            int nameCount = 0;
            if (Children != null)
            {
                nameCount = Children.Count;
            }

            return Name + ", ChildrenCount: " + nameCount;
        }

        /// <summary>
        /// Detaches this node from its parent's list, but Parent itself stays set; calling this on
        /// a node whose Parent is null throws.
        /// </summary>
        public void Remove()
        {
            Parent.Children.Remove(this);
        }

        /// <summary>
        /// Collects every node reached by following cspath from this node, matching one name per
        /// depth. Array nodes are transparent: a child of an array that does not match the step is
        /// searched again at the same depth. Example: path ["/A","/B"] where /A is an array of two
        /// elements that each hold /B adds both /B nodes. An empty path adds this node itself.
        /// </summary>
        public void FindNodesOnPath(List<String> cspath, List<TdtaNode> foundNodes, int depth = 0)
        {
            if (cspath.Count <= depth)
            {
                foundNodes.Add(this);
                return;
            }

            string stepName = cspath[depth];
            if (Children != null)
            {
                foreach (TdtaNode child in Children)
                {
                    if (stepName == child.Name)
                    {
                        child.FindNodesOnPath(cspath, foundNodes, depth + 1);
                    }
                    else if (nodeType == TdtaNodeType.Array)
                    {
                        child.FindNodesOnPath(cspath, foundNodes, depth);
                    }
                }
            }
        }

        /// <summary>
        /// Structural equality requires the same name and kind. Depending on kind, it then compares
        /// children in order recursively, Value, or byte contents; value-less nodes compare by name
        /// and kind alone.
        /// </summary>
        public bool Equals(TdtaNode node)
        {
            if (node == null)
                return false;

            if (this.Name != node.Name || this.nodeType != node.nodeType)
            {
                return false;
            }

            switch (this.nodeType)
            {
                case TdtaNodeType.Composite:
                    {
                        if (node.Children.Count != this.Children.Count)
                            return false;

                        for (int i = 0; i < node.Children.Count; ++i)
                        {
                            if (this.Children[i].Equals(node.Children[i]) == false)
                                return false;
                        }
                        break;
                    }
                case TdtaNodeType.Array:
                    {
                        if (node.Children.Count != this.Children.Count)
                            return false;

                        for (int i = 0; i < node.Children.Count; ++i)
                        {
                            if (this.Children[i].Equals(node.Children[i]) == false)
                                return false;
                        }
                        break;
                    }
                case TdtaNodeType.ArrayElement:
                    {
                        if (node.Children.Count != this.Children.Count)
                            return false;

                        for (int i = 0; i < node.Children.Count; ++i)
                        {
                            if (this.Children[i].Equals(node.Children[i]) == false)
                                return false;
                        }
                        break;
                    }
                case TdtaNodeType.DataNode:
                    {
                        if (node.Value != this.Value)
                            return false;
                        break;
                    }
                case TdtaNodeType.BinaryDataNode:
                    {
                        if (new ReadOnlySpan<byte>(this.ByteValues).SequenceEqual(new ReadOnlySpan<byte>(node.ByteValues)) == false)
                            return false;
                        break;
                    }
            }
            return true;
        }
        public override bool Equals(object obj)
        {
            if ((obj == null))
            {
                return false;
            }
            TdtaNode node = obj as TdtaNode;
            if ((node == null))
            {
                return false;
            }
            return this.Equals(node);
        }

        /// <summary>
        /// Folds in the same parts Equals compares, so equal trees hash equally. Binary nodes
        /// contribute only their length, which equal byte contents always share.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 19;
                hash = hash * 31 + this.Name.GetHashCode();
                hash = hash * 31 + (int)this.nodeType;
                switch (this.nodeType)
                {
                    case TdtaNodeType.Composite:
                        {
                            foreach (TdtaNode child in this.Children)
                            {
                                hash = hash * 31 + child.GetHashCode();
                            }
                            break;
                        }
                    case TdtaNodeType.Array:
                        {
                            foreach (TdtaNode child in this.Children)
                            {
                                hash = hash * 31 + child.GetHashCode();
                            }
                            break;
                        }
                    case TdtaNodeType.ArrayElement:
                        {
                            foreach (TdtaNode child in this.Children)
                            {
                                hash = hash * 31 + child.GetHashCode();
                            }
                            break;
                        }
                    case TdtaNodeType.DataNode:
                        {
                            hash = hash * 31 + this.Value.GetHashCode();
                            break;
                        }
                    case TdtaNodeType.BinaryDataNode:
                        {
                            hash = hash * 31 + this.ByteValues.Length;
                            break;
                        }
                }

                return hash;
            }
        }

        /// <summary>
        /// Entry point for parsing: reads the first block as the root's name and parses the rest of
        /// the tree under it; the root's Parent is null.
        /// </summary>
        public static TdtaNode ReadSeparateTdtaNode(TdtaReader reader)
        {
            reader.ReadNextUnit();
            TdtaNode newRoot = new TdtaNode(null, reader, reader.Value);
            return newRoot;
        }
    }
}
