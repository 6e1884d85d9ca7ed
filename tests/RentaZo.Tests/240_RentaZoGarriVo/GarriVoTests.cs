using RentaZo.GarriVo;
using RentaZo.GarriVo.GarriVoAPI;
using Xunit;

namespace RentaZo.Tests
{
    public class GarriVoTests
    {
        private static Language Lang(string code, string name) => new Language { Code = code, Name = new LocalizedText { Text = name } };

        [Fact]
        public void SystemFromServiceTakesLanguagesTitleAndLastStatus()
        {
            var system = (PluginSystem)new MTSystem
            {
                ID = "s1",
                Title = new LocalizedText { Text = "EN-DE" },
                SourceLanguage = Lang("en", "English"),
                TargetLanguage = Lang("de", "German"),
                Metadata = new[]
                {
                    new ObjectProperty { Key = "status", Value = "training" },
                    new ObjectProperty { Key = "owner", Value = "x" },
                    new ObjectProperty { Key = "status", Value = "queuingtransl" },
                },
            };
            Assert.Equal("s1", system.ID);
            Assert.Equal("EN-DE", system.Name);
            Assert.Equal(new PluginLanguage("en", "English"), system.SourceLanguage);
            Assert.Equal("German", system.TargetLanguage.Name);
            Assert.Equal("Queuing", system.NiceStatus);
        }

        [Fact]
        public void UserTakesTrimmedNameOfActiveGroup()
        {
            var user = (PluginUser)new UserData
            {
                activeGroup = "2",
                userGroups = new[] { new UserGroup { id = "1", name = "A" }, new UserGroup { id = "2", name = " Team B " } },
            };
            Assert.Equal("Team B", user.GroupName);
        }
    }
}
