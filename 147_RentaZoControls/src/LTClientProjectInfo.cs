/*
 * Holds one client-side project record for XML serialization. It carries identifiers, dates,
 * currency data, sync results and enum-valued settings. Each enum property has a string twin that
 * returns the enum name and, when set, parses the text back. The enum changes only when that parse
 * succeeds. Child elements the serializer does not recognize are kept in a catch-all array, so a
 * record that is read and written again still contains them.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common.Job;
using RentaZo.Controls.LanguageTerminal.PersistedData;

namespace RentaZo.Controls
{
	public class LTClientProjectInfo
    {
        public enum CostCalculationMethods
        {
            PtaWhenAvailable,
            AlwaysStatistics
        }

        public enum LoggingMethods
        {
            AllowLoggingForAll,
            AllowLoggingForInHouse,
            DenyLogging
        }

        public class ExchangeRate
        {
            public DateTime CreatedAt;
            public string CurrencyFrom;
            public string CurrencyTo;
            public decimal? Rate;
        }

        /// <summary>
        /// XmlSerializer puts each child element with no matching member into this array and writes
        /// them back on serialization, so elements from a newer schema survive a load and save
        /// round trip.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public Guid ClientId { get; set; }
        public CostCalculationMethods CostCalculationMethod { get; set; }

        public string CostCalculationMethodString
	    {
            get
            {
                return CostCalculationMethod.ToString();
            }
            set
            {
                // Enum.TryParse without a case flag is case-sensitive. "AlwaysStatistics" sets the
                // method, while "alwaysstatistics" or null leaves the previous value in place.
                // Numeric strings such as "1" also parse.
                if (Enum.TryParse(value, out CostCalculationMethods cm))
                {
                    CostCalculationMethod = cm;
                }
            }
	    }

        public string Currency { get; set; }

        public DateTime Deadline { get; set; }

        public Guid? DomainId { get; set; }

        public string DownsyncErrorMessage { get; set; }

        public ExchangeRate[] ExchangeRates { get; set; }

        public string Keywords { get; set; }

        public DateTime? LastSuccessfulDownsync { get; set; }

        public DateTime? LastSuccessfulUpsync { get; set; }

        public LoggingMethods LoggingMethod { get; set; }

        public string LoggingMethodString
	    {
            get
            {
                return LoggingMethod.ToString();
            }
            set
            {
                // Same rule as the cost method string: text that does not parse is ignored
                // silently and the current logging method stays.
                if ( Enum.TryParse ( value, out LoggingMethods lm ) )
                {
                    LoggingMethod = lm;
                }
            }
	    }

	    public LTOrganizationInfoSnapshot OrganizationInfoSnapshot { get; set; }

        public Guid ProjectId { get; set; }

        public DateTime StartDate { get; set; }

        public LTProjectStates Status { get; set; }

        public string StatusString
	    {
            get
            {
                return Status.ToString();
            }
            set
            {
                // Follows the same parse-or-keep rule, here for the project state enum.
                if (Enum.TryParse(value, out LTProjectStates status))
                {
                    Status = status;
                }
            }
	    }

        public Guid? SubjectId { get; set; }

        public string UpsyncErrorMessage { get; set; }

        public bool AskWhetherKeepDeletedDocDataOnLT { get; set; }
    }
}
