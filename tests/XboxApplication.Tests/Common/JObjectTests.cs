/*
 * Covers the library's JSON object model: navigation by key and by index, leaf values and their
 * casts, and writing a parsed tree back out as text.
 */
using System;
using Microsoft.Xbox.Samples.Video.Common.Serialization.Json;
using Xunit;

namespace XboxApplication.Tests.Common
{
    public class JObjectTests
    {
        [Fact]
        public void ParsesObjectsArraysAndLeaves()
        {
            var json = JObject.ParseJson("{\"name\":\"alpha\",\"viewers\":42,\"ratio\":1.5,\"tags\":[\"a\",\"b\"],\"channel\":{\"mature\":true,\"logo\":null}}");

            Assert.Equal("alpha", (string)json["name"]);
            Assert.Equal(42, (int)json["viewers"]);
            Assert.Equal(1.5, (double)json["ratio"]);
            Assert.Equal(2, json["tags"].Count);
            Assert.Equal("b", (string)json["tags"][1]);
            Assert.Equal(true, json["channel"]["mature"].SingleValue);
            // A JSON null leaf and an absent key both read as a C# null from the indexer.
            Assert.Null(json["channel"]["logo"]);
            Assert.Null(json["missing"]);
        }

        [Fact]
        public void ScalarRootIsALeaf()
        {
            var json = JObject.ParseJson("\"token\"");

            Assert.True(json.IsValueType);
            Assert.Equal("token", (string)json);
        }

        [Fact]
        public void ConversionsOfMissingValues()
        {
            var json = JObject.ParseJson("{\"a\":null}");

            Assert.Null((int?)json["a"]);
            // The string cast turns the null value into an empty string rather than null.
            Assert.Equal(string.Empty, (string)json["a"]);
            // Assert.Throws requires exactly System.Exception, so the non-nullable casts throw
            // that base type for a null or missing value.
            Assert.Throws<Exception>(() => (int)json["a"]);
            Assert.Throws<Exception>(() => (long)json["missing"]);
        }

        [Fact]
        public void WritesBackArraysAndObjects()
        {
            var json = JObject.ParseJson("{\"list\":[1,2],\"text\":\"x\"}");

            // The output is compact and keeps the input's key order, so it matches the input text
            // exactly.
            Assert.Equal("{\"list\":[1,2],\"text\":\"x\"}", json.ToString());
        }
    }
}
