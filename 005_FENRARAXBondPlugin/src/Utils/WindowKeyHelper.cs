/*
 * Builds string keys naming plugin windows by joining a fixed prefix and one or more ids with
 * hyphens, so the same inputs always yield the same key.
 */
namespace FENRARA.XBond.Plugin.Utils
{
    public class WindowKeyHelper
    {
        public static readonly string SENDPRICE = "SendPrice";
        public static readonly string OFR = "Ofr";
        public static readonly string BID = "Bid";
        public static readonly string EXECBACK = "ProcessIDBData";
        public static readonly string PRICEMATCH = "PriceMatch";
        /// <summary>
        /// These prefixes contain a hyphen, so a key such as PriceMatch-SendPrice-7 also starts
        /// with PriceMatch-. Splitting keys on hyphens is therefore ambiguous.
        /// </summary>
        public static readonly string PRICEMATCH_SENDPRICE = "PriceMatch-SendPrice";
        public static readonly string PRICEMATCH_POINTPRICE = "PriceMatch-PointPrice";
        public static readonly string POINTPRICE = "PointPrice";
        public static readonly string BOOK = "Book";

        public static string GetPointWinKey(string id)
        {
            return string.Format("{0}-{1}", POINTPRICE, id);
        }
        public static string GetBookWinKey(string id)
        {
            return string.Format("{0}-{1}", BOOK, id);
        }
        public static string GetPointPriceWinKey(string id)
        {
            return string.Format("{0}-{1}", PRICEMATCH_POINTPRICE, id);
        }
        /// <summary>
        /// Security comes before side even though side is the first parameter: ("Bid", "A1") gives
        /// SendPrice-A1-Bid.
        /// </summary>
        public static string GetSendPriceWinKey(string side, string security)
        {
            return string.Format("{0}-{1}-{2}", SENDPRICE, security, side);
        }
        public static string GetExecBackWinKey(string msgId)
        {
            return string.Format("{0}-{1}", EXECBACK, msgId);
        }
        public static string GetPriceMatchWinKey(string msgId)
        {
            return string.Format("{0}-{1}", PRICEMATCH, msgId);
        }
        public static string GetPriceMatchSendPriceWinKey(string msgId)
        {
            return string.Format("{0}-{1}", PRICEMATCH_SENDPRICE, msgId);
        }
    }
}
