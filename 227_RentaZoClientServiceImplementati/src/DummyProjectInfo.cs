/*
 * Supplies fixed project information for work done without a real project. The name is always
 * "project", the other text fields are empty, and only the source language comes from the
 * constructor.
 */
using System;
using RentaZo.Common;

namespace RentaZo.ClientService.Implementation
{
    class DummyProjectInfo : ProjectInfoWithInternalID
    {
        public DummyProjectInfo(string sourceLangCode)
        {
            this.SourceLangCode = sourceLangCode;
        }

        public string Name
        {
            get { return "project"; }
        }

        public string SourceLangCode
        {
            get;
            // Set only by the constructor.
            private set;
        }

        public string ClientID
        {
            get
            {
                return String.Empty; 
            }
            // Assignments are discarded, so reads always return an empty string.
            set
            {    

            }
        }

        public string ProjectID
        {
            get
            {
                return String.Empty;                 
            }
            set
            {

            }
        }

        public string Domain
        {
            get
            {
                return String.Empty;                
            }
            set
            {

            }
        }

        public string Subject
        {
            get
            {
                return String.Empty;                  
            }
            set
            {

            }
        }

        // a dummy project is a plain local one with no strict sub-language matching
        public bool IsPackageProject => false;
        public bool StrictSubLangMatchingTM => false;
        public bool StrictSubLangMatchingLiveDocs => false;

        // no project behind it: the statistics result carries no project id (120's PreTranslateAndStatisticsJob)
        public Guid ProjectGuid => Guid.Empty;
    }
}
