using System;
using System.IO;
using System.Reflection;
using ProtoBuf.Meta;
using RentaZo.Networking.Common.Discussion;
using Xunit;

namespace RentaZo.Tests
{
    public class DiscussionHistoryProtobufTests
    {
        // A topic's history travels as HistoryEntry; the subtype tag brings back the concrete entry (167's registrars).
        [Fact]
        public void HistoryEntryComesBackAsItsSubtype()
        {
            var model = RuntimeTypeModel.Create();
            var ext = typeof(RentaZo.Server.Api.Desktop.Model.ProtoBufExtensions);
            foreach (var name in new[] { "RegisterHistoryEntry", "RegisterTopicCreatedHistoryEntry", "RegisterTopicFieldChangedHistoryEntry", "RegisterTopicNoteHistoryEntry",
                "RegisterSecondaryRelationHistoryEntry", "RegisterPermissionTypeChangedHistoryEntry", "RegisterPermissionChangedHistoryEntry", "RegisterPermissionFieldChangedHistoryEntry" })
                ext.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { model });

            var topic = Guid.NewGuid();
            var ms = new MemoryStream();
            model.Serialize(ms, new TopicFieldChangedHistoryEntry { TopicGuid = topic, CreatedByUserName = "anna", FromValue = "a", ToValue = "b" });
            ms.Position = 0;
            var back = Assert.IsType<TopicFieldChangedHistoryEntry>(model.Deserialize(ms, null, typeof(HistoryEntry)));
            Assert.Equal(topic, back.TopicGuid);
            Assert.Equal("anna", back.CreatedByUserName);
            Assert.Equal("b", back.ToValue);
        }
    }
}
