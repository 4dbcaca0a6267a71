using System.Collections.Generic;
using IXBERO.Cloud;
using IXBERO.Cloud.Boomlagoon.JSON;
using UnityEngine;
using Xunit;

namespace Game.Tests.Cloud
{
    public class JsonTests
    {
        [Fact]
        public void Json_decodes_numbers_as_doubles_and_refuses_what_it_can_not_read_or_write()
        {
            bool valid = false;
            Dictionary<string, object> decoded = (Dictionary<string, object>)Json.Decode("{\"n\":3,\"list\":[true,null,\"x\"]}", ref valid);
            Assert.True(valid);
            Assert.Equal(3.0, Assert.IsType<double>(decoded["n"]));
            Assert.Equal(new List<object> { true, null, "x" }, decoded["list"]);

            Json.Decode("{broken", ref valid);
            Assert.False(valid);
            Assert.Null(Json.Encode(new Dictionary<string, object> { { "where", new GameObject("Island") } }));
            Assert.Equal("{\"a\":[1,\"b\"]}", Json.Encode(new Dictionary<string, object> { { "a", new List<object> { 1, "b" } } }));
        }

        [Fact]
        public void JSONObject_parses_writes_back_and_gives_defaults_for_missing_or_mistyped_fields()
        {
            JSONObject record = JSONObject.Parse("{\"rank\":4,\"name\":\"Ann\",\"ready\":true,\"tags\":[1,2]}");
            Assert.Equal(4, JSONParse.IntField(record, "rank", -1));
            Assert.Equal(-1, JSONParse.IntField(record, "name", -1));
            Assert.Equal("none", JSONParse.StringField(record, "missing", "none"));
            Assert.True(JSONParse.BoolField(record, "ready", false));
            Assert.Equal("{\"rank\":4,\"name\":\"Ann\",\"ready\":true,\"tags\":[1,2]}", new JSONValue(record).ToString());
            Assert.Null(JSONObject.Parse("[1,2]"));
            Assert.Null(JSONObject.Parse("not json"));
        }
    }
}
