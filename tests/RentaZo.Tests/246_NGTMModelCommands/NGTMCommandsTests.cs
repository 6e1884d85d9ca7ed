using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NGTM.Model;
using NGTM.Model.Commands;
using Xunit;

namespace RentaZo.Tests
{
    public class NGTMCommandsTests
    {
        [Fact]
        public void CommandGoesOutAsJsonAndListResultComesBack()
        {
            var cmd = new Command<ReplaceAll>(new ReplaceAll("tm1", "colour", "color", ReplaceAll.ReplaceAllType.Both, true, false));
            var json = JObject.Parse(JsonConvert.SerializeObject(cmd))["cmd"];
            Assert.Equal("ReplaceAll", (string)json["name"]);
            Assert.Equal("tm1", (string)json["TM"]);
            Assert.Equal(2, (int)json["placeToSearch"]);
            Assert.True((bool)json["caseSensitive"]);

            var res = JsonConvert.DeserializeObject<ListResult>("{\"result\":{\"list\":[{\"name\":\"tm1\",\"location\":\"/tms/tm1\"}]}}");
            Assert.Equal(1, res.Result.Count);
            Assert.Equal("/tms/tm1", res.Result.List[0].Location);
        }

        [Fact]
        public void OptionalAndMissingFieldsFollowTheirRules()
        {
            var config = JsonConvert.DeserializeObject<NGTMCustomConfig>("{\"SimplifiedSpectreProcessing\":true}");
            Assert.True(config.SimplifiedSpectreProcessing);
            Assert.Equal("", config.NGTMIndexBehaviour);

            var tags = JObject.FromObject(new RemoveTags("tm1", new List<Tag.TagType> { Tag.TagType.Start }));
            Assert.Equal(JTokenType.Null, tags["legacyIDs"].Type);
            Assert.Equal(JTokenType.Null, tags["tagName"].Type);

            var meta = new ChangeMetadata("tm1", new List<int> { 7 }, new List<ChangeMetadata.MetaToChange> { new ChangeMetadata.MetaToChange("k", MetaItem.MetaType.Text, 5, true) });
            Assert.Equal(JTokenType.Integer, JObject.FromObject(meta)["metas"][0]["value"].Type);
        }
    }
}
