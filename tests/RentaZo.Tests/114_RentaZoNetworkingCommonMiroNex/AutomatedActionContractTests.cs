using System;
using System.IO;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Common.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Assignment.Role;
using Xunit;

namespace RentaZo.Tests
{
    public class AutomatedActionContractTests
    {
        [Fact]
        public void ActionSettingsTravelAsBaseTypeThroughDataContract()
        {
            var id = Guid.NewGuid();
            var sent = new AutomatedActionInfo(id, new CreateProgressReportSettings(AutomatedActionScope.Documents, 0.5, 1.5, true,
                WordCountMode.Trados, "weekly", true, false, ReportExportFormat.Html, "{ProjectName}.html", ReportCalculationMode.Words),
                AutomatedActionType.CreateProgressReport);
            var serializer = new DataContractSerializer(typeof(AutomatedActionInfo));
            var ms = new MemoryStream();
            serializer.WriteObject(ms, sent);
            ms.Position = 0;

            var got = (AutomatedActionInfo)serializer.ReadObject(ms);
            Assert.Equal(id, got.ActionId);
            Assert.Equal(AutomatedActionType.CreateProgressReport, got.ActionType);
            var settings = Assert.IsType<CreateProgressReportSettings>(got.Settings);
            Assert.Equal(AutomatedActionScope.Documents, settings.Scope);
            Assert.Equal(1.5, settings.TagCharWeight);
            Assert.Equal(WordCountMode.Trados, settings.WordCountMode);
            Assert.Equal("weekly", settings.Comment);
            Assert.Equal(ReportExportFormat.Html, settings.ExportFormat);
            Assert.Equal("{ProjectName}.html", settings.ExportPathRule);
            Assert.Equal(ReportCalculationMode.Words, settings.ReportCalculationMode);
        }

        [Fact]
        public void DistributeAssignmentTravelsAsBaseTypeThroughDataContract()
        {
            var users = new[] { Guid.NewGuid(), Guid.NewGuid() };
            var sent = new DocumentInfo { Name = "a.docx", TrAssignment = new DistributeAssignment { Role = AssignmentRole.Translator, AssignedUsers = users } };
            var serializer = new DataContractSerializer(typeof(DocumentInfo));
            var ms = new MemoryStream();
            serializer.WriteObject(ms, sent);
            ms.Position = 0;

            var got = (DocumentInfo)serializer.ReadObject(ms);
            Assert.Equal(users, Assert.IsType<DistributeAssignment>(got.TrAssignment).AssignedUsers);
        }
    }
}
