using System.Linq;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model.Admin;
using FENRARA.XBond.Plugin.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>
	/// Home page favourites (HomePagePlugin): HomePageDataHandler's group and bond updates and the group
	/// list it holds. AddGroup itself reads LocalEnv (WPF-typed fields), so the add goes through the
	/// update call it makes.
	/// </summary>
	public class XBondHomeTests : ServerTests
	{
		private const string Groups = "{\"Code\":\"0000\",\"Datas\":{"
			+ "\"g2\":{\"id\":\"g2\",\"groupname\":\"利率\",\"ordersn\":2,\"securityids\":[{\"id\":\"s1\",\"securityid\":\"200001\"}]},"
			+ "\"g1\":{\"id\":\"g1\",\"groupname\":\"信用\",\"ordersn\":1,\"securityids\":[]}}}";

		[Fact]
		public void AddingAGroupAndABondSendsTheUpdatesAndTheGroupListFollows()
		{
			Reply("homeGroupUpdate", "{\"Code\":\"0000\"}");
			Reply("homeSecurityidsUpdate", "{\"Code\":\"0000\"}");
			Reply("homeGroupSecurityidsQuery", "{\"Code\":\"0000\",\"Datas\":{}}");
			// The login fills the cache that the first load reads.
			AdminHandler.Instance.homeGroupSecurityidsQuery();
			Assert.Empty(HomePageDataHandler.RequestGroups(true));

			var add = new HomeGroupUpdateReq { groupname = "利率", action = "1", ordersn = "2" };
			Assert.Equal("0000", HomePageDataHandler.UpdateGroups(add).Code);
			JObject sentGroup = Sent("homeGroupUpdate");
			Assert.Equal("利率", (string)sentGroup["groupname"]);
			Assert.Equal("1", (string)sentGroup["action"]);

			var bond = new HomeGroupSecurityidsUpdateReq { groupid = "g2", securityid = "200001", symbol = "20国债01", action = "1" };
			Assert.Equal("0000", HomePageDataHandler.AsyncUpdateSecurityids(bond).Result.Code);
			Assert.Equal("200001", (string)Sent("homeSecurityidsUpdate")["securityid"]);

			Reply("homeGroupSecurityidsQuery", Groups);
			var groups = HomePageDataHandler.RequestGroups(true);
			// Held in ordersn order; names and membership are read from that list.
			Assert.Equal(new[] { "g1", "g2" }, groups.Select(g => g.Key));
			Assert.Equal("g2", HomePageDataHandler.GetGroupIdByGroupName("利率"));
			Assert.True(HomePageDataHandler.IsGroupNameExist("信用"));
			Assert.Equal("1", HomePageDataHandler.IsFavorite("200001"));
			Assert.Equal("0", HomePageDataHandler.IsFavorite("200002"));
		}

		[Fact]
		public void AFailedReloadKeepsTheGroupsItHad()
		{
			Reply("homeGroupSecurityidsQuery", Groups);
			AdminHandler.Instance.homeGroupSecurityidsQuery();
			HomePageDataHandler.RequestGroups(true);

			Reply("homeGroupSecurityidsQuery", "{\"Code\":\"0009\"}");
			var groups = HomePageDataHandler.RequestGroups(true);

			Assert.Equal(2, groups.Count());
			Assert.Equal("利率", HomePageDataHandler.GetGroupNameByGroupID("g2"));
		}
	}
}
