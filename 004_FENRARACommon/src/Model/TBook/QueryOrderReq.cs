/*
 * Order query filter with integer paging fields and string filters for IDs, counterparty,
 * security, time range, status, venue, order type, side and settlement type. Fields that differ
 * only in case, such as venues and Venues or venuetypegw and VenueTypeGW, are separate members
 * holding separate values.
 */
namespace FENRARA.Common.Model.TBook
{
    public class QueryOrderReq
    {
        public string orderid;
        public string strategyorderid;
        public string PartyName;
        public string securityid;
        public string dealTimeBegin;
        public string dealTimeEnd;
        public string orderStatus;
        public int pageSize;
        public int pageNum;
        public string venues;
        public string venuetypegw;
        public string userName;
        public string firmflag;
        public string ordType;
        public string timeinforce;
        public string counterpartyname;
        public string synchflag;
        public string execid;
        public string symbol;
        public string strategyordervenues;
        public string startDate;
        public string endDate;
        public string VenueTypeGW;
        public string Venues;
        public string MarketIndicator;
        public string ClOrdID;
        public string QuantID;

        public string Side;
        public string SettlType;
    }
}
