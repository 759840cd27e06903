/*
 * Two plain data holders: TransactionRecordInfo pairs a Code string with a list of
 * TransactionRecordReq records, and each record keeps eight string values in private fields behind
 * pass-through properties that do no checking or conversion.
 */
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Fix.Message
{
    /// <summary>
    /// Not marked serializable, unlike TransactionRecordReq; nothing here initializes Datas, so it
    /// may be null.
    /// </summary>
    public class TransactionRecordInfo
    {
        public string Code;
        public List<TransactionRecordReq> Datas;
    }

    [Serializable]
    public class TransactionRecordReq
    {
        private String bond_id;
        private String bond_short_name;
        private String broker;
        private String create_time;
        private String deal_date;
        private String market;
        private String price;
        private String side;
        /// <summary>
        /// Each property returns and stores its private field as is; a null or empty value is
        /// accepted unchanged.
        /// </summary>
        public String Bond_id
        {
            get { return bond_id; }
            set { bond_id = value; }
        }

        public String Bond_short_name
        {
            get { return bond_short_name; }
            set { bond_short_name = value; }
        }

        public String Broker
        {
            get { return broker; }
            set { broker = value; }
        }

        public String Create_time
        {
            get { return create_time; }
            set { create_time = value; }
        }

        public String Deal_date
        {
            get { return deal_date; }
            set { deal_date = value; }
        }

        public String Market
        {
            get { return market; }
            set { market = value; }
        }

        public String Price
        {
            get { return price; }
            set { price = value; }
        }

        public String Side
        {
            get { return side; }
            set { side = value; }
        }
    }
}
