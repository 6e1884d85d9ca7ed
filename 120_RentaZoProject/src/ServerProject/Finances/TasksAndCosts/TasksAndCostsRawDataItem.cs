/*
 * Holds one row of a tasks-and-costs report as plain get/set properties: the document and its
 * language, the user and their role, the price in the actual and default currencies, the size in
 * the actual and default units, and the time settings. Nothing is computed or checked here, so
 * every value is exactly what a caller assigned.
 */
using System;
using RentaZo.Networking.Common.LanguageTerminal.UC3;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    /// <summary>
    /// Represents one element of tasks and costs report of a project/package.
    /// </summary>
    internal class TasksAndCostsRawDataItem
    {
        /// <summary>
        /// Role is not nullable, so a row whose role is never set reads as Translator, the first
        /// member.
        /// </summary>
        public enum UserRoles
        {
            Translator,
            Reviewer1,
            Reviewer2
        }

        #region Private variables

        private Guid documentGuid;
        private string document;
        private string language;
        /// <summary>
        /// Prices, sizes, unit, time override and calculation base are nullable, so a row can leave
        /// any of them unset, unlike the Guid and bool fields, which default to Guid.Empty and
        /// false.
        /// </summary>
        private decimal? priceInActualCurrency;
        private string actualCurrency;
        private bool isHourBased;
        /// <summary>
        /// Paired with SizeInActualUnit, while SizeInDefaultUnit carries no unit of its own in this
        /// class.
        /// </summary>
        private UC3Units? actualUnit;
        private decimal? priceInDefaultCurrency;
        /// <summary>
        /// Holds the assigned reference, so changes made to that object later are seen through this
        /// row.
        /// </summary>
        private TasksAndCostsReportInfo reportInfo;
        private int? sizeInDefaultUnit;
        private int? sizeInActualUnit;
        
        /// <summary>
        /// Defaults to Guid.Empty when no user is assigned, and the name in user is not kept in
        /// step with it.
        /// </summary>
        private Guid userId;
        private string user;

        private UserRoles role;
        private int? timeOverride;
        private TasksAndCostsTimeCalculationBase? timeCalculationBase;

        /// <summary>
        /// Defaults to false; nothing in this class ties it to the price or size values.
        /// </summary>
        private bool isEstimation;

        #endregion
             
        #region Public properties

        public Guid DocumentGuid
        {
            get { return documentGuid; }
            set { documentGuid = value; }
        }
        public string Document
        {
            get { return document; }
            set { document = value; }
        }
        public string Language
        {
            get { return language; }
            set { language = value; }
        }
        public decimal? PriceInActualCurrency
        {
            get { return priceInActualCurrency; }
            set { priceInActualCurrency = value; }
        }
        public string ActualCurrency
        {
            get { return actualCurrency; }
            set { actualCurrency = value; }
        }
        public bool IsHourBased
        {
            get { return isHourBased; }
            set { isHourBased = value; }
        }
        public UC3Units? ActualUnit
        {
            get { return actualUnit; }
            set { actualUnit = value; }
        }
        public decimal? PriceInDefaultCurrency
        {
            get { return priceInDefaultCurrency; }
            set { priceInDefaultCurrency = value; }
        }
        public TasksAndCostsReportInfo ReportInfo
        {
            get { return reportInfo; }
            set { reportInfo = value; }
        }
        public int? SizeInDefaultUnit
        {
            get { return sizeInDefaultUnit; }
            set { sizeInDefaultUnit = value; }
        }
        /// <summary>
        /// This field contains the quantity/size of the work with the unit displayed in columns "Size" and "Unit" of the report.
        /// </summary>
        public int? SizeInActualUnit
        {
            get { return sizeInActualUnit; }
            set { sizeInActualUnit = value; }
        }
        public Guid UserId
        {
            get { return userId; }
            set { userId = value; }
        }
        public string User
        {
            get { return user; }
            set { user = value; }
        }
        public UserRoles Role
        {
            get { return role; }
            set { role = value; }
        }
        public int? TimeOverride
        {
            get { return timeOverride; }
            set { timeOverride = value; }
        }
        public TasksAndCostsTimeCalculationBase? TimeCalculationBase
        {
            get { return timeCalculationBase; }
            set { timeCalculationBase = value; }
        }
        public bool IsEstimation
        {
            get { return isEstimation; }
            set { isEstimation = value; }
        }

        #endregion
    }
}
