/*
 * Answers segment analysis, term search and entry lookup with fixed XML, ignoring every argument
 * including the credentials. Only analyze_segment parses its XML, into an XmlDocument; search and
 * get_entry_with_id return raw strings that the caller must parse. The methods share no state, so
 * they can be called in any order.
 */
using System.Xml;

namespace RentaZo.EuroTermBank
{
    public class DummyService
    {
        public XmlNode analyze_segment(string uname, string pwd, string segment, string term_language, string target_language, string subject)
        {
            XmlDocument segmentAnalyzerResult = new XmlDocument();
            // The outer term wraps two inner term elements, so a consumer walking this tree meets
            // a term nested inside a term. The text has no spaces around term boundaries, so "the"
            // and "street" come out as adjacent nodes without a separator.
            segmentAnalyzerResult.LoadXml("<segment>A gentleman on the<term>street</term>never<term><term>shakes</term><term>hands</term></term>with a lady without first removing his right glove.</segment>");
            // The document node itself is returned, not the segment element, so callers reach the
            // segment through DocumentElement or ChildNodes.
            return segmentAnalyzerResult;
        }

        public string search(string uname, string pwd, string search_text, string search_in_term, bool search_in_definition, bool search_in_notes, bool search_using_morph, string term_language, string subject, string term_type, string normative_authorization, string target_language, int search_type, bool use_compounding)
        {
            // All three items share one entry_title. subject_ids is semicolon-separated with a
            // trailing semicolon, so splitting "3226; 3231; 3236;" on ';' gives four pieces, the
            // last one empty. preview is a space-separated list of language codes.
            return "<?xml version=\"1.0\" ?>\r\n<results>\r\n" +
                "\t<result_item id=\"478800\" concept=\"404687\" entry_title=\"mouse\" rank=\"101\" language=\"EN\" iscompounded=\"1\" subject_ids=\"6836; 6831;\" preview=\"ET FI\" />\r\n" +
                "\t<result_item id=\"513728\" concept=\"349150\" entry_title=\"mouse\" rank=\"101\" language=\"EN\" iscompounded=\"1\" subject_ids=\"3226; 3231; 3236;\" preview=\"ET FR HU LT LV RU\" />\r\n" +
                "\t<result_item id=\"322808\" concept=\"-5693140\" entry_title=\"mouse\" rank=\"101\" language=\"EN\" iscompounded=\"0\" subject_ids=\"3606;\" preview=\"PL\" />\r\n" +
                "</results>\r\n";
        }

        public string get_entry_with_id(string uname, string pwd, long entry_id)
        {
            // The id attribute stays 2379 whatever entry_id is passed. Unlike search, this string
            // has no XML declaration. It holds two langSet elements, en and et, each with one
            // term.
            return "<termEntry id=\"2379\">\r\n" +
                "   <admin type=\"subsetOwner\">TU</admin>\r\n" +
                "   <admin type=\"securitySubset\">public</admin>\r\n" +
                "   <transacGrp>\r\n" +
                "      <transac type=\"transactionType\">origination</transac>\r\n" +
                "      <transacNote type=\"responsibility\">TU</transacNote>\r\n" +
                "      <date>before 2006</date>\r\n" +
                "   </transacGrp>\r\n" +
                "   <transacGrp>\r\n" +
                "      <transac type=\"transactionType\">creation</transac>\r\n" +
                "      <transacNote type=\"responsibility\">Imported automatically by Tilde</transacNote>\r\n" +
                "      <date>13:31:1, Wed Oct 25, 2006</date>\r\n" +
                "   </transacGrp>\r\n" +
                "   <descrip type=\"subjectField\">6836</descrip>\r\n" +
                "   <note>wood industry</note>\r\n" +
                "   <langSet lang=\"en\">\r\n" +
                "      <ntig>\r\n" +
                "         <termGrp>\r\n" +
                "            <admin type=\"intellectualPropertyRights\">Jane Sample</admin>\r\n" +
                "            <term>mouse</term>\r\n" +
                "         </termGrp>\r\n" +
                "      </ntig>\r\n" +
                "   </langSet>\r\n" +
                "   <langSet lang=\"et\">\r\n" +
                "      <ntig>\r\n" +
                "         <termGrp>\r\n" +
                "            <admin type=\"intellectualPropertyRights\">Jane Sample</admin>\r\n" +
                "            <term>hiir</term>\r\n" +
                "         </termGrp>\r\n" +
                "      </ntig>\r\n" +
                "   </langSet>\r\n" +
                "</termEntry>";
        }
    }
}
