/*
 * Contract for the tree the converter builds from a MAPI message: it exposes the root node, the
 * source text, the tree kind, a thread count, and flat lists of real nodes and text nodes; the
 * attributer visits it before the file maker reads it.
 */
using System.Collections.Generic;
using Aspose.Email.Mapi;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;


namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// 构建一个邮件的dom树
    /// 
    /// （1）. 根节点包括：邮件的“信头”、邮件正文，以及转发/回复的邮件数量。
    /// （2）. 每个邮件（亦即主邮件，回复的邮件或转发过去的邮件）都包含：
    ///       一个编号，1，2，3.... 
    ///       一个是否是主邮件的判断，一个邮件的头，由互动，则标签，以及头里面的子项目，从发件人到主题
    ///       一个转发或回复的信息
    ///       一个邮件体
    /// （3）.  Email header:
    ///       由子项目为：从，收到，到，抄送，主题，附件，转发或回复信息，邮件正文
    ///       
    /// </summary>
    internal interface IEmailDomTree
    {
        IEmailDomNode RootNode { get; }
        List<IEmailDomNode> GetAllRealNode();
        List<TextNode> GetAllTextNode();
        string SourceText { get; }
        DomTreeType TreeType { get; }
        int ThreadCount { get; }
    }

}
