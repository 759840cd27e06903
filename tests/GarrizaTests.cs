/*
 * Checks JsonHelperTools: a round trip of the web parameters through ObjectToJson and
 * JsonToObject, the four-space indenting that ConvertJsonString produces, and its null result for
 * cut-off JSON.
 */
using System;
using FENRARA.Common.Model.Garriza;
using FENRARA.Garriza.Plugin.Framework;
using Xunit;

namespace FENRARA.Tests
{
	public class GarrizaJsonHelperToolsTests
	{
		[Fact]
		public void ObjectToJsonAndJsonToObjectRoundTripTheWebParameters()
		{
			var p = new WebParamter { username = "u1", sid = "s1", ws = "127.0.0.1:1", web = "w", takerId = "T" };
			string json = JsonHelperTools.ObjectToJson(p);
			Assert.Contains("\"username\":\"u1\"", json);
			WebParamter back = JsonHelperTools.JsonToObject<WebParamter>(json);
			Assert.Equal("s1", back.sid);
			Assert.Equal("T", back.takerId);
		}

		[Fact]
		public void ConvertJsonStringIndentsByFourSpaces()
		{
			string nl = Environment.NewLine;
			// Environment.NewLine makes the expected text match the line ends of the platform the
			// test runs on.
			Assert.Equal("{" + nl + "    \"a\": [" + nl + "        1" + nl + "    ]" + nl + "}", JsonHelperTools.ConvertJsonString("{\"a\":[1]}"));
		}

		[Fact]
		public void ConvertJsonStringGivesNullForBrokenJson()
		{
			Assert.Null(JsonHelperTools.ConvertJsonString("{\"a\":"));
		}
	}
}
