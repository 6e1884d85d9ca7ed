/*
 * Indexes DocumentInfo records by their StaticInfo.DocumentGuid and answers lookups by guid, by
 * position and membership checks. Both constructors fill the dictionary, then copy its keys and
 * values into lists that the two getter methods return; those copies are made once and are not
 * updated afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    public class ViewMemberDocumentContainer
    {
       
        private Dictionary<Guid, DocumentInfo> viewMemberDocuments;

        private List<Guid> allMemersGuid;

        private IEnumerable<DocumentInfo> allMemberDocumentInfo;

        public ViewMemberDocumentContainer(DocumentInfo[] docuemtInfoList)
        {
            viewMemberDocuments = new Dictionary<Guid, DocumentInfo>();

            foreach (DocumentInfo docInfo in docuemtInfoList)
            {
                // The indexer assignment, unlike Add, lets a later record with the same guid
                // replace the earlier one instead of throwing; an empty array gives an empty
                // container.
                viewMemberDocuments[docInfo.StaticInfo.DocumentGuid] = docInfo;
            }

            allMemersGuid = viewMemberDocuments.Keys.ToList();
            allMemberDocumentInfo = viewMemberDocuments.Values.ToList(); 

        }

        public ViewMemberDocumentContainer(DocumentInfo docInfo)
        {
            viewMemberDocuments = new Dictionary<Guid, DocumentInfo>();
            viewMemberDocuments[docInfo.StaticInfo.DocumentGuid] = docInfo;

            allMemersGuid = viewMemberDocuments.Keys.ToList();
            allMemberDocumentInfo = viewMemberDocuments.Values.ToList();


        }

        public IEnumerable<DocumentInfo> GetAllViewMemebers()
        {
            return allMemberDocumentInfo;
        }

        public List<Guid> GetAllViewMemerGuid()
        {
            return allMemersGuid;
        }

        public DocumentInfo GetDocumentInfoByGuid(Guid documentGuid)
        {
            // Throws KeyNotFoundException when the guid is absent, so check with IsViewMember
            // first.
            return viewMemberDocuments[documentGuid];
        }

        public int GetNumberOfMemers()
        {
            return viewMemberDocuments.Count();
        }
     
        public DocumentInfo this[int i]
        {
            // ElementAt walks the dictionary values in enumeration order, so cost grows with i; an
            // out-of-range i throws ArgumentOutOfRangeException.
            get { return viewMemberDocuments.Values.ElementAt(i);}
        }

        public DocumentInfo this[Guid g]
        {
            get { return viewMemberDocuments[g]; }
        }

        public bool IsViewMember(Guid documentGuid)
        {
            return viewMemberDocuments.ContainsKey(documentGuid);
        }


    }
}
