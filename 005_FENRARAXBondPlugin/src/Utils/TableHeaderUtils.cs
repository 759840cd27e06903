/*
 * Builds a set of string lookup tables for the bond plugin. Most tables map a row field name to
 * the Chinese column header shown for it, one maps headers back to field names, and the rest map
 * field names or codes to short strings. The static instance is created on first use of the class,
 * and its constructor fills every table through init, so Instance never hands out empty
 * dictionaries. The dictionaries are public fields, so a change made through Instance is seen by
 * every other user of Instance.
 */
using System;
using System.Collections.Generic;

namespace FENRARA.XBond.Plugin.Utils
{
    public class TableHeaderUtils
    {
        /// <summary>
        /// Created by the static initializer. If init throws, for example on a duplicate key, the
        /// type fails to initialize and every later access to Instance throws
        /// TypeInitializationException.
        /// </summary>
        private static TableHeaderUtils utils = new TableHeaderUtils();

        /// <summary>
        /// Its key for the bond code is Key, while XBondTableHeader1 maps the same header back to
        /// SecurityID. SettlTypeText and CreateTime have no reverse entry, so the two tables are
        /// not exact inverses.
        /// </summary>
        public Dictionary<String, String> XBondTableHeader = new Dictionary<string, string>();
        /// <summary>
        /// Goes the other way, from header text to field name, and holds only two headers.
        /// </summary>
        public Dictionary<String, String> XBondTableHeader1 = new Dictionary<string, string>();
        public Dictionary<String, String> OrderTableHeader = new Dictionary<string, string>();
        public Dictionary<String, String> EMSOrderTableHeader = new Dictionary<string, string>();
        public Dictionary<String, String> DealsTableHeader = new Dictionary<string, string>();
        public Dictionary<String, String> RiskHistoryTableHeader = new Dictionary<string, string>();
        public Dictionary<String, String> HistoryMsgTableHeader = new Dictionary<string, string>();
        public Dictionary<String, String> HistoryAgencyTableHeader = new Dictionary<string, string>();
        public Dictionary<String, String> SettlTypeDic = new Dictionary<string, string>();
        public Dictionary<String, String> SettlDic = new Dictionary<string, string>();
        /// <summary>
        /// Keys are the text-valued fields from the header tables, each paired with a distinct
        /// number from 1 to 21 stored as a string. Nothing in this class reads these numbers.
        /// </summary>
        public Dictionary<String, String> ChineseDic = new Dictionary<string, string>();
        /// <summary>
        /// Keys are the quantity, price and STCCode fields of the order, deal and risk tables, each
        /// paired with a distinct number from 1 to 9 stored as a string.
        /// </summary>
        public Dictionary<String, String> SignDic = new Dictionary<string, string>();
        public static TableHeaderUtils Instance
        {
            get { return utils; }
        }

        /// <summary>
        /// Empty until a caller sets it through Path, and nothing in this class reads it.
        /// </summary>
        private string path = "";
        public string Path { get => path; set => path = value; }

        /// <summary>
        /// Public, so new TableHeaderUtils() builds a separate, freshly filled set of tables that
        /// is not shared with Instance.
        /// </summary>
        public TableHeaderUtils()
        {
            init();
        }

        /// <summary>
        /// Each Add throws ArgumentException if its key is already in that dictionary, so repeating
        /// a field name within one table breaks construction.
        /// </summary>
        private void init()
        {
            XBondTableHeader.Add("Key", "债券代码");
            XBondTableHeader.Add("SettlType", "清算速度");
            XBondTableHeader.Add("SettlTypeText", "清算速度对应值");
            XBondTableHeader.Add("CreateTime", "更新时间");

            XBondTableHeader1.Add("债券代码", "SecurityID");
            XBondTableHeader1.Add("清算速度", "SettlType");

            // Veneues is spelled this way in every table and in ChineseDic, so row fields must use
            // the same spelling to find their header.
            OrderTableHeader.Add("Side", "方向");
            OrderTableHeader.Add("SecurityID", "代码");
            OrderTableHeader.Add("Symbol", "简称");            
            OrderTableHeader.Add("SettlType", "清算速度");
            OrderTableHeader.Add("STCCode", "MTP单号");
            OrderTableHeader.Add("FirmFlag", "意向");
            OrderTableHeader.Add("TimeInForce", "类型");
            OrderTableHeader.Add("OrderStatus", "状态");
            OrderTableHeader.Add("SalesID", "业务员");
            OrderTableHeader.Add("FolderName", "投组");            
            OrderTableHeader.Add("Price", "报价(%)");
            OrderTableHeader.Add("NetPrice", "净价(元)");
            OrderTableHeader.Add("Qty", "报量(万元)");
            OrderTableHeader.Add("ExecQty", "已成交(万元)");
            OrderTableHeader.Add("MyDealer", "本方交易员");
            OrderTableHeader.Add("Veneues", "报价方式");
            OrderTableHeader.Add("CrossVenues", "撮合范围");
            OrderTableHeader.Add("VenuesSelectDisplay", "渠道");
            OrderTableHeader.Add("UpdateDate", "最后更新日期");
            OrderTableHeader.Add("UpdateTime", "最后更新时间");

            // Differs from OrderTableHeader in three ways: StrategyOrderId takes the label that
            // OrderTableHeader gives STCCode, STCCode gets a different label, and CrossVenues is
            // absent.
            EMSOrderTableHeader.Add("Side", "方向");
            EMSOrderTableHeader.Add("SecurityID", "代码");
            EMSOrderTableHeader.Add("Symbol", "简称");
            EMSOrderTableHeader.Add("SettlType", "清算速度");
            EMSOrderTableHeader.Add("FirmFlag", "意向");
            EMSOrderTableHeader.Add("StrategyOrderId", "MTP单号");
            EMSOrderTableHeader.Add("STCCode", "外部订单");
            EMSOrderTableHeader.Add("TimeInForce", "类型");
            EMSOrderTableHeader.Add("OrderStatus", "状态");
            EMSOrderTableHeader.Add("SalesID", "业务员");
            EMSOrderTableHeader.Add("FolderName", "投组");
            EMSOrderTableHeader.Add("Price", "报价(%)");
            EMSOrderTableHeader.Add("NetPrice", "净价(元)");
            EMSOrderTableHeader.Add("Qty", "报量(万元)");
            EMSOrderTableHeader.Add("ExecQty", "已成交(万元)");
            EMSOrderTableHeader.Add("VenuesSelectDisplay", "渠道");
            EMSOrderTableHeader.Add("MyDealer", "本方交易员");
            EMSOrderTableHeader.Add("Veneues", "报价方式");
            EMSOrderTableHeader.Add("UpdateDate", "最后更新日期");
            EMSOrderTableHeader.Add("UpdateTime", "最后更新时间");

            // Uses LastPx and LastQty where the order tables use Price and Qty. It also labels
            // SecurityID and Symbol differently from the order tables.
            DealsTableHeader.Add("ExecID", "MTP成交单号");
            DealsTableHeader.Add("VenuesSelectDisplay", "渠道");
            DealsTableHeader.Add("ClOrdID", "外部成交单号");
            DealsTableHeader.Add("Side", "方向");
            DealsTableHeader.Add("SecurityID", "债券代码");
            DealsTableHeader.Add("Symbol", "债券简称");
            DealsTableHeader.Add("SalesID", "业务员");
            DealsTableHeader.Add("FolderName", "投组");
            DealsTableHeader.Add("LastPx", "成交价(%)");
            DealsTableHeader.Add("NetPrice", "净价(元)");
            DealsTableHeader.Add("LastQty", "成交量(万元)");
            DealsTableHeader.Add("Spread", "点差");
            DealsTableHeader.Add("ExecutionDate", "交易日期");
            DealsTableHeader.Add("SettlType", "清算速度");
            DealsTableHeader.Add("CounterPartyName", "对手方");
            DealsTableHeader.Add("CounterPartySubName", "对手交易员");
            DealsTableHeader.Add("ExecutionTime", "成交时间");
            DealsTableHeader.Add("SyncStatus", "同步状态");
            DealsTableHeader.Add("StrategyOrderId", "MTP订单号");
            DealsTableHeader.Add("RefOrderID", "对手订单号");
            DealsTableHeader.Add("Remark", "备注");

            // Orderid, Tradedate, Createtime and the Indicator keys are cased differently from
            // UpdateTime in the same table. With the default case-sensitive comparer, a lookup for
            // OrderId or CreateTime would miss.
            RiskHistoryTableHeader.Add("Orderid", "MTP订单号");
            RiskHistoryTableHeader.Add("SecurityID", "债券代码");
            RiskHistoryTableHeader.Add("Side", "方向");
            RiskHistoryTableHeader.Add("FirmFlag", "意向");
            RiskHistoryTableHeader.Add("Price", "报价(%)");
            RiskHistoryTableHeader.Add("Qty", "数量(万元)");
            RiskHistoryTableHeader.Add("Tradedate", "交易日期");
            RiskHistoryTableHeader.Add("SettlType", "清算速度");
            RiskHistoryTableHeader.Add("Veneues", "方式");
            RiskHistoryTableHeader.Add("CrossVenues", "撮合范围");
            RiskHistoryTableHeader.Add("VenuesSelectDisplay", "渠道");
            RiskHistoryTableHeader.Add("Createtime", "触发时间");
            RiskHistoryTableHeader.Add("Type", "风控类型");
            RiskHistoryTableHeader.Add("Indicator", "指标");
            RiskHistoryTableHeader.Add("Indicatorvalue", "指标值");
            RiskHistoryTableHeader.Add("Indicatorlimitvalue", "指标限额");
            RiskHistoryTableHeader.Add("Indicatorsource", "指标来源");
            RiskHistoryTableHeader.Add("Result", "操作结果");
            RiskHistoryTableHeader.Add("UpdateTime", "操作时间");

            HistoryMsgTableHeader.Add("UpdateDate", "日期");
            HistoryMsgTableHeader.Add("UpdateTime", "更新时间");
            HistoryMsgTableHeader.Add("ContentType", "消息类型");
            HistoryMsgTableHeader.Add("Level", "程度");
            HistoryMsgTableHeader.Add("SecurityID", "债券代码");
            HistoryMsgTableHeader.Add("HeaderTitle", "消息标题");
            HistoryMsgTableHeader.Add("Content", "消息内容");
            HistoryMsgTableHeader.Add("Source", "来源");
            HistoryMsgTableHeader.Add("StrategyOrderId", "MTP订单号");

            // Holds the same entries as HistoryMsgTableHeader, with the same labels, plus Ptime
            // and Presult.
            HistoryAgencyTableHeader.Add("UpdateDate", "日期");
            HistoryAgencyTableHeader.Add("UpdateTime", "更新时间");
            HistoryAgencyTableHeader.Add("Ptime", "处理时间");
            HistoryAgencyTableHeader.Add("ContentType", "消息类型");
            HistoryAgencyTableHeader.Add("Level", "程度");
            HistoryAgencyTableHeader.Add("SecurityID", "债券代码");
            HistoryAgencyTableHeader.Add("HeaderTitle", "消息标题");
            HistoryAgencyTableHeader.Add("Content", "消息内容");
            HistoryAgencyTableHeader.Add("Presult", "处理结果");
            HistoryAgencyTableHeader.Add("Source", "来源");
            HistoryAgencyTableHeader.Add("StrategyOrderId", "MTP订单号");

            // Only keys "1" and "2" exist here and in SettlDic, so any other code makes the
            // indexer throw KeyNotFoundException. Use TryGetValue when the code can vary.
            SettlTypeDic.Add("1", "2");
            SettlTypeDic.Add("2", "");

            // Turns a settlement code into readable text, for example "2" gives "T+0,T+1".
            SettlDic.Add("1", "T+1");
            SettlDic.Add("2", "T+0,T+1");

            ChineseDic.Add("Symbol", "1");
            ChineseDic.Add("TimeInForce", "2");
            ChineseDic.Add("OrderStatus", "3");
            ChineseDic.Add("MyDealer", "4");
            ChineseDic.Add("Veneues", "5");
            ChineseDic.Add("CrossVenues", "6");
            ChineseDic.Add("VenuesSelectDisplay", "7");
            ChineseDic.Add("CounterPartyName", "8");
            ChineseDic.Add("CounterPartySubName", "9");
            ChineseDic.Add("SyncStatus", "10");
            ChineseDic.Add("Remark", "11");
            ChineseDic.Add("Type", "12");
            ChineseDic.Add("Indicator", "13");
            ChineseDic.Add("Indicatorsource", "14");
            ChineseDic.Add("Result", "15");
            ChineseDic.Add("ContentType", "16");
            ChineseDic.Add("Level", "17");
            ChineseDic.Add("HeaderTitle", "18");
            ChineseDic.Add("Content", "19");
            ChineseDic.Add("Source", "20");
            ChineseDic.Add("Presult", "21");

            SignDic.Add("Qty", "1");
            SignDic.Add("ExecQty", "2");
            SignDic.Add("LastQty", "3");
            SignDic.Add("Indicatorvalue", "4");
            SignDic.Add("Indicatorlimitvalue", "5");
            SignDic.Add("STCCode", "6");
            SignDic.Add("Price", "7");
            SignDic.Add("NetPrice", "8");
            SignDic.Add("LastPx", "9");


        }

    }
}
