using System.IO;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model.Export;
using FENRARA.Common.Model.TBook;
using FENRARA.XBond.Plugin.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FENRARA.Tests
{
	/// <summary>
	/// History queries (HistoryPlugin). The view models bind WPF collections in their constructors, so
	/// the query is the request HistoryOrderViewModel builds (filter from ProcessOrdersFilterCondition,
	/// page from the pager) sent through its handler call; the export is ExcelHelper with ExportPo rows.
	/// </summary>
	public class XBondHistoryTests : ServerTests
	{
		[Fact]
		public void OrderHistoryPageGoesOutWithItsFilterAndItsRowsComeBack()
		{
			Reply("sor.hisorder.search", "{\"totalSize\":1500,\"datas\":[{\"orderid\":\"O1\",\"orderstatus\":\"2\",\"securityid\":\"200001\"}]}");
			// Firm only, finished orders, second page of 1000 (the pager's page 2 is Index 1).
			var request = new QueryHisOrderReq { startDate = "2026-12-01", endDate = "2026-12-14", firmflag = "1", orderstatus = "4,8,2", userName = "trader,", pageSize = 1000, pageNum = 1 };

			TBookHisOrder reply = TBookHandler.Instance.QueryHisOrderForTBook(request);

			JObject sent = Sent("sor.hisorder.search");
			// The client sends the dates as yyyyMMdd.
			Assert.Equal("20261201", (string)sent["startDate"]);
			Assert.Equal("1", (string)sent["firmflag"]);
			Assert.Equal("4,8,2", (string)sent["orderstatus"]);
			Assert.Equal(1, (int)sent["pageNum"]);
			Assert.Equal(1000, (int)sent["pageSize"]);
			Assert.Equal(1500, reply.totalSize);
			Assert.Equal("200001", reply.datas[0].securityid);
		}

		[Fact]
		public void ExportWritesAHeaderAndEachRowItIsGiven()
		{
			string file = Path.Combine(dataDir, "his.csv");
			using (StreamWriter sw = ExcelHelper.Instance.createStream(file))
			{
				ExcelHelper.Instance.SaveDataToCSVFile(new ExportPo { SecurityID = "200001", Content = "买入, firm" }, file, sw, 0, "HisMsgs");
				ExcelHelper.Instance.SaveDataToCSVFile(new ExportPo { SecurityID = "200002", Content = "卖出" }, file, sw, 1, "HisMsgs");
			}

			string[] lines = File.ReadAllLines(file);
			Assert.Equal(3, lines.Length);
			Assert.Contains("SecurityID", lines[0]);
			Assert.Contains("\"买入, firm\"", lines[1]);
			Assert.Contains("200002", lines[2]);
		}
	}
}
