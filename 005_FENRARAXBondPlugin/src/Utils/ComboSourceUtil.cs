/*
 * Turns coded field values into display labels (or icon paths) using named lookup lists of
 * code/label pairs. GetComboSource passes the list name to CreateBindSource, which returns a
 * cached list or asks InitByEnum to build one from a hard-coded switch and then stores it.
 * FindEnum sits on top of that path and scans the chosen list for a code. The cache is static, so
 * every instance shares it until ClearComboSource empties it and the next request rebuilds. Cache
 * keys keep the caller's casing while the switch lowercases, so "Side" and "side" become two
 * separate entries with equal contents.
 */
using FENRARA.XBond.Plugin;
using System;
using System.Collections.Generic;

namespace FENRARA.XBond.Plugin.Utils
{
		/// <summary>
		/// Provides lookup lists and code-to-label translation through IComboSourceUtil; all state
		/// lives in the static cache below.
		/// </summary>
		public class ComboSourceUtil: IComboSourceUtil
		{
				/// <summary>
				/// Keyed by the list name exactly as passed in. Callers get the cached List
				/// instance itself, so any change a caller makes to a returned list shows up in
				/// every later lookup until the cache is cleared.
				/// </summary>
				private static readonly Dictionary<string, List<KeyValuePair<string, string>>> BindSourceCache = new Dictionary<string, List<KeyValuePair<string, string>>>();
				/// <summary>
				/// The constructor is public, so other instances can exist, but they all read and
				/// write the same static cache.
				/// </summary>
				private static IComboSourceUtil instance = new ComboSourceUtil();
				public static IComboSourceUtil Instance => instance;
				/// <summary>
				/// After this call, the next GetComboSource for any name runs InitByEnum again and
				/// returns a new list instance.
				/// </summary>
				public void ClearComboSource()
				{
						BindSourceCache.Clear();
				}

				/// <summary>
				/// Picks the list named by param and returns the label of the first entry whose key
				/// matches key exactly (ordinal, case-sensitive). For example, FindEnum("2",
				/// "side") gives "Ofr" and FindEnum("9", "side") gives "9". When nothing matches,
				/// key comes back unchanged, null included, except in the settletype_broker case
				/// below.
				/// </summary>
				public string FindEnum(string key, string param)
				{
						// A null param makes the dictionary lookup in CreateBindSource throw
						// ArgumentNullException. An unknown or empty name returns null here and
						// falls through to the fallbacks.
						List<KeyValuePair<string, string>> source = GetComboSource(param);
						if (source != null && source.Count > 0)
						{
								foreach (KeyValuePair<string, string> k in source)
								{
										if (k.Key == key)
										{
												return k.Value;
										}
								}
						}

						// This exact, case-sensitive comparison differs from the lowercased list
						// selection. "settletype_broker" with unmatched key "9" returns the fixed
						// label, but "SettleType_Broker" gets the same list and still returns "9".
						if (!string.IsNullOrEmpty(key) && param == "settletype_broker")
						{
								return "远期";
						}

						return key;
				}

				/// <summary>
				/// Public entry point that callers use to bind lists. It returns null for names
				/// InitByEnum does not know, so callers must check for null before using the
				/// result.
				/// </summary>
				public List<KeyValuePair<string, string>> GetComboSource(string typeName)
				{
						return CreateBindSource(typeName);
				}

				/// <summary>
				/// The cache check comes first, so each name's list is built once per cache
				/// lifetime. A null result is never stored, so an unknown name goes through the
				/// switch again on every call and returns null each time.
				/// </summary>
				private List<KeyValuePair<string, string>> CreateBindSource(string typeName)
				{
						List<KeyValuePair<string, string>> keyValues;
						if (BindSourceCache.TryGetValue(typeName, out keyValues))
						{
								return keyValues;
						}

						keyValues = InitByEnum(typeName);
						if (keyValues == null)
						{
								return null;
						}

						BindSourceCache[typeName] = keyValues;
						return keyValues;
				}

				/// <summary>
				/// Builds a new list for a known name, with entries in display order rather than
				/// key order. The name is lowercased with the current culture before matching, so
				/// any casing of a known name reaches the same case.
				/// </summary>
				private static List<KeyValuePair<string, string>> InitByEnum(string typeName)
				{
						List<KeyValuePair<string, string>> tmpsource = new List<KeyValuePair<string, string>>();
						if (!string.IsNullOrEmpty(typeName))
						{
								switch (typeName.ToLower())
								{
										case "side":
												tmpsource.Add(new KeyValuePair<string, string>("1", "Bid"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "Ofr"));
												tmpsource.Add(new KeyValuePair<string, string>("X", "TKN"));
												tmpsource.Add(new KeyValuePair<string, string>("Y", "GVN"));
												tmpsource.Add(new KeyValuePair<string, string>("Z", "TRD"));
												return tmpsource;
										// The three settletype variants hold identical entries but
										// are built as separate lists and cached under separate
										// keys.
										case "settletype":
												tmpsource.Add(new KeyValuePair<string, string>("1", "T+0"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "T+1"));
												tmpsource.Add(new KeyValuePair<string, string>("3", "明天+0"));
												tmpsource.Add(new KeyValuePair<string, string>("4", "明天+1"));
												return tmpsource;
										case "settletype_tooltip":
												tmpsource.Add(new KeyValuePair<string, string>("1", "T+0"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "T+1"));
												tmpsource.Add(new KeyValuePair<string, string>("3", "明天+0"));
												tmpsource.Add(new KeyValuePair<string, string>("4", "明天+1"));
												return tmpsource;
										case "settletype_broker":
												tmpsource.Add(new KeyValuePair<string, string>("1", "T+0"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "T+1"));
												tmpsource.Add(new KeyValuePair<string, string>("3", "明天+0"));
												tmpsource.Add(new KeyValuePair<string, string>("4", "明天+1"));
												return tmpsource;
										// Two codes below (QDM and HTQDM) share one label, so the
										// label alone cannot identify the code.
										case "venues":
												tmpsource.Add(new KeyValuePair<string, string>("TPSC", "国利"));
												tmpsource.Add(new KeyValuePair<string, string>("CTTJ", "信唐"));
												tmpsource.Add(new KeyValuePair<string, string>("CNEX", "国际"));
												tmpsource.Add(new KeyValuePair<string, string>("CCTB", "中诚"));
												tmpsource.Add(new KeyValuePair<string, string>("PTCN", "平安"));
												tmpsource.Add(new KeyValuePair<string, string>("ODM", "X-Bond"));
												tmpsource.Add(new KeyValuePair<string, string>("IDB", "销售工作台"));
												tmpsource.Add(new KeyValuePair<string, string>("QDM", "RFQ"));
												tmpsource.Add(new KeyValuePair<string, string>("HTQDM", "RFQ"));
												tmpsource.Add(new KeyValuePair<string, string>("INNER", "内部"));
												tmpsource.Add(new KeyValuePair<string, string>("QDMESP", "双边做市"));
												tmpsource.Add(new KeyValuePair<string, string>("MANUAL", "人工"));
												tmpsource.Add(new KeyValuePair<string, string>("QUANT", "量化"));
												return tmpsource;
										// Same codes as venues, but IDB, MANUAL and QUANT all map
										// to one label here. FindEnum therefore gives those three
										// codes the same text.
										case "venues_exe":
												tmpsource.Add(new KeyValuePair<string, string>("TPSC", "国利"));
												tmpsource.Add(new KeyValuePair<string, string>("CTTJ", "信唐"));
												tmpsource.Add(new KeyValuePair<string, string>("CNEX", "国际"));
												tmpsource.Add(new KeyValuePair<string, string>("CCTB", "中诚"));
												tmpsource.Add(new KeyValuePair<string, string>("PTCN", "平安"));
												tmpsource.Add(new KeyValuePair<string, string>("ODM", "X-Bond"));
												tmpsource.Add(new KeyValuePair<string, string>("IDB", "TradeBook"));
												tmpsource.Add(new KeyValuePair<string, string>("QDM", "RFQ"));
												tmpsource.Add(new KeyValuePair<string, string>("HTQDM", "RFQ"));
												tmpsource.Add(new KeyValuePair<string, string>("INNER", "内部"));
												tmpsource.Add(new KeyValuePair<string, string>("QDMESP", "双边做市"));
												tmpsource.Add(new KeyValuePair<string, string>("MANUAL", "TradeBook"));
												tmpsource.Add(new KeyValuePair<string, string>("QUANT", "TradeBook"));
												return tmpsource;
										// Keys mix letters and digits and are matched as strings.
										// A numeric status must arrive as its text form, such as
										// "4", to be found.
										case "ordstatus":
												tmpsource.Add(new KeyValuePair<string, string>("N", "新增"));
												tmpsource.Add(new KeyValuePair<string, string>("0", "正常"));
												tmpsource.Add(new KeyValuePair<string, string>("4", "已撤销"));
												tmpsource.Add(new KeyValuePair<string, string>("8", "已拒绝"));
												tmpsource.Add(new KeyValuePair<string, string>("1", "部分成交"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "完全成交"));
												tmpsource.Add(new KeyValuePair<string, string>("S", "报价中"));
												tmpsource.Add(new KeyValuePair<string, string>("6", "撤销中"));
												tmpsource.Add(new KeyValuePair<string, string>("C", "异常"));
												return tmpsource;
										case "firmflag":
												tmpsource.Add(new KeyValuePair<string, string>("0", "nonfirm"));
												tmpsource.Add(new KeyValuePair<string, string>("1", "firm"));
												return tmpsource;
										case "bondtype":
												tmpsource.Add(new KeyValuePair<string, string>("100001", "国债"));
												tmpsource.Add(new KeyValuePair<string, string>("100003", "政策性金融债"));
												tmpsource.Add(new KeyValuePair<string, string>("100050", "定向工具"));
												tmpsource.Add(new KeyValuePair<string, string>("100002", "央行票据"));
												tmpsource.Add(new KeyValuePair<string, string>("100004", "企业债"));
												tmpsource.Add(new KeyValuePair<string, string>("100005", "次级债"));
												tmpsource.Add(new KeyValuePair<string, string>("100009", "混合资本债"));
												tmpsource.Add(new KeyValuePair<string, string>("100023", "证券公司债"));
												tmpsource.Add(new KeyValuePair<string, string>("100027", "政府支持机构债券"));
												tmpsource.Add(new KeyValuePair<string, string>("100008", "国际开发机构债"));
												tmpsource.Add(new KeyValuePair<string, string>("100006", "短期融资券"));
												tmpsource.Add(new KeyValuePair<string, string>("100011", "地方政府债"));
												tmpsource.Add(new KeyValuePair<string, string>("100054", "非新发关键期限国债"));
												tmpsource.Add(new KeyValuePair<string, string>("100010", "中期票据"));
												tmpsource.Add(new KeyValuePair<string, string>("100052", "政府支持债券"));
												tmpsource.Add(new KeyValuePair<string, string>("100007", "商业银行普通金融债"));
												tmpsource.Add(new KeyValuePair<string, string>("100022", "财务公司债2"));
												tmpsource.Add(new KeyValuePair<string, string>("100028", "汽车金融公司金融债"));
												tmpsource.Add(new KeyValuePair<string, string>("100026", "金融租赁公司金融债"));
												tmpsource.Add(new KeyValuePair<string, string>("100056", "非政府信用债券"));
												tmpsource.Add(new KeyValuePair<string, string>("100057", "SCP债券"));
												tmpsource.Add(new KeyValuePair<string, string>("100082", "项目收益票据"));
												tmpsource.Add(new KeyValuePair<string, string>("100029", "超短期融资券"));
												tmpsource.Add(new KeyValuePair<string, string>("100024", "证券公司短期融资券"));
												tmpsource.Add(new KeyValuePair<string, string>("100053", "新发关键期限国债"));
												tmpsource.Add(new KeyValuePair<string, string>("100061", "外国主权政府人民币债券"));
												tmpsource.Add(new KeyValuePair<string, string>("100062", "外国地方政府人民币债券"));
												tmpsource.Add(new KeyValuePair<string, string>("100041", "同业存单"));
												tmpsource.Add(new KeyValuePair<string, string>("100055", "政府类开发金融机构债券"));
												tmpsource.Add(new KeyValuePair<string, string>("100073", "绿色债务融资工具"));
												return tmpsource;
										case "crossvenues":
												tmpsource.Add(new KeyValuePair<string, string>("1", "所有"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "内部"));
												tmpsource.Add(new KeyValuePair<string, string>("3", "内部+XBOND"));
												return tmpsource;
										case "wholeflag":
												tmpsource.Add(new KeyValuePair<string, string>("1", "整量"));
												// Code "0" maps to an empty label, so FindEnum
												// returns string.Empty for it instead of falling
												// back to the key.
												tmpsource.Add(new KeyValuePair<string, string>("0", string.Empty));
												return tmpsource;
										case "synchflag":
												tmpsource.Add(new KeyValuePair<string, string>("Y", "已发送"));
												tmpsource.Add(new KeyValuePair<string, string>("S", "待处理"));
												tmpsource.Add(new KeyValuePair<string, string>("C", "待对方处理"));
												return tmpsource;
										case "level":
												tmpsource.Add(new KeyValuePair<string, string>("C", "紧急"));
												tmpsource.Add(new KeyValuePair<string, string>("A", "重要"));
												tmpsource.Add(new KeyValuePair<string, string>("N", "一般"));
												return tmpsource;
										case "risktype":
												tmpsource.Add(new KeyValuePair<string, string>("1", "警示"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "禁止"));
												tmpsource.Add(new KeyValuePair<string, string>("3", "2次警示"));
												return tmpsource;
										case "contenttype":
												tmpsource.Add(new KeyValuePair<string, string>("ER", "成交回报"));
												tmpsource.Add(new KeyValuePair<string, string>("PM", "价格匹配"));
												tmpsource.Add(new KeyValuePair<string, string>("ST", "系统消息"));
												tmpsource.Add(new KeyValuePair<string, string>("OD", "订单"));
												tmpsource.Add(new KeyValuePair<string, string>("IT", "点价待确认"));
												tmpsource.Add(new KeyValuePair<string, string>("PL", "亏损提醒"));
												return tmpsource;
										case "timeinforce":
												tmpsource.Add(new KeyValuePair<string, string>("0", "限价单"));
												tmpsource.Add(new KeyValuePair<string, string>("3", "点价单"));
												return tmpsource;
										// The values are pack-style resource paths for images,
										// chosen by a "0"/"1" code, not text labels.
										case "favoriteicon":
												tmpsource.Add(new KeyValuePair<string, string>("0", "/FENRARA.XBond.Plugin;component/Images/stc_icon_favorite_normal.png"));
												tmpsource.Add(new KeyValuePair<string, string>("1", "/FENRARA.XBond.Plugin;component/Images/stc_icon_favorite_seleted.png"));
												return tmpsource;
										case "syncflag":
												tmpsource.Add(new KeyValuePair<string, string>("20", "发送中"));
												tmpsource.Add(new KeyValuePair<string, string>("21", "待发送"));
												tmpsource.Add(new KeyValuePair<string, string>("22", "已发送"));
												tmpsource.Add(new KeyValuePair<string, string>("23", "发送失败"));
												return tmpsource;
										// Codes "21" and "25" share a label, so this list cannot
										// be reversed by label without losing one of them.
										case "exectype":
												tmpsource.Add(new KeyValuePair<string, string>("21", "更新中"));
												tmpsource.Add(new KeyValuePair<string, string>("22", "已完成"));
												tmpsource.Add(new KeyValuePair<string, string>("23", "异常"));
												tmpsource.Add(new KeyValuePair<string, string>("24", "已删除"));
												tmpsource.Add(new KeyValuePair<string, string>("25", "更新中"));
												return tmpsource;
										case "terminal":
												tmpsource.Add(new KeyValuePair<string, string>("0", "线上执行"));
												tmpsource.Add(new KeyValuePair<string, string>("1", "渠道执行"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "线下补录"));
												return tmpsource;
										case "dealtype":
												tmpsource.Add(new KeyValuePair<string, string>("1", "内部划转"));
												tmpsource.Add(new KeyValuePair<string, string>("2", "成交"));
												return tmpsource;
										case "trademethod":
												tmpsource.Add(new KeyValuePair<string, string>("1", "发对话"));
												tmpsource.Add(new KeyValuePair<string, string>("4", "发请求"));
												tmpsource.Add(new KeyValuePair<string, string>("30", "收对话"));
												tmpsource.Add(new KeyValuePair<string, string>("50", "收请求"));
												tmpsource.Add(new KeyValuePair<string, string>("60", "待定"));
												return tmpsource;
										// The inverse of trademethod, with labels as keys and
										// codes as values. FindEnum with a trademethod label and
										// "trademethod1" returns that label's code, for example
										// "4".
										case "trademethod1":
												tmpsource.Add(new KeyValuePair<string, string>("发对话", "1"));
												tmpsource.Add(new KeyValuePair<string, string>("发请求", "4"));
												tmpsource.Add(new KeyValuePair<string, string>("收对话", "30"));
												tmpsource.Add(new KeyValuePair<string, string>("收请求", "50"));
												tmpsource.Add(new KeyValuePair<string, string>("待定", "60"));
												return tmpsource;
										// Unknown names return null instead of an empty list,
										// which keeps CreateBindSource from caching them.
										default:
												return null;
								}
						}

						// Reached only for a null or empty typeName.
						return null;
				}
		}
}
