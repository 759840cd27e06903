/*
 * Binds one SendPriceItem to live composite price data from MDHandler and supplies helpers the
 * quoting view uses. Init stores the item, reads the cached snapshot for its security and
 * subscribes OnCtPrice. Every snapshot, cached or pushed, goes through ParseCtPrice, which writes
 * the best bid and offer into the item for display. SetFilterParam chooses firm mode and a settle
 * type; before Init it only stores them for Init's first parse, after Init it re-parses the cache
 * at once. The other members turn venue records into sorted list rows, join selected rows into
 * venue strings and classify settlement dates.
 */
using FENRARA.Common;
using FENRARA.Common.Handler.Price;
using FENRARA.Common.Handler.SystemParam;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using FENRARA.XBond.Plugin.Utils;
using FENRARA.XBond.Plugin.ViewModel.Data;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace FENRARA.XBond.Plugin.ViewModel.Adapter
{
    public class SendPriceModelAdapter
    {
        /// <summary>
        /// The row being updated; Init must set it before any price is read, since GetCtPrice and
        /// ParseCtPrice dereference it.
        /// </summary>
        private SendPriceItem _sendPriceItem;

        /// <summary>
        /// True until Init has run; it stops SetFilterParam from reading prices before an item
        /// exists.
        /// </summary>
        private bool _isInit = true;

        /// <summary>
        /// When true, only price entries whose SettlType equals _settl take part in the best-price
        /// search.
        /// </summary>
        private bool _isFirm = false;
        private string _settl = string.Empty;
        /// <summary>
        /// Records that OnCtPrice has been registered, so SetFilterParam subscribes only when Init
        /// did not, as for an item whose security was empty at that time.
        /// </summary>
        private bool _isSubcribe = false;

        /// <summary>
        /// Serializes parsing, so a pushed snapshot and a cache re-read cannot interleave their
        /// writes to the item.
        /// </summary>
        private object _lock = new object();


        public void SetFilterParam(bool isFirm, string settle)
        {
            _isFirm = isFirm;
            this._settl = settle;
            //非首次不再设置再同步一次价格
            if (!_isInit && this._sendPriceItem != null)
            {
                // The new filter takes effect straight away by re-parsing the cached snapshot
                // rather than waiting for the next push.
                GetCtPrice();

                // Subscribes late if Init saw an empty security that has since been filled in.
                if (!_isSubcribe && !string.IsNullOrEmpty(_sendPriceItem.Security))
                {
                    MDHandler.Instance.Init(_sendPriceItem.Security, OnCtPrice, null);
                    _isSubcribe = true;
                }
            }
        }

        /// <summary>
        /// 设置项
        /// </summary>
        /// <param name="sendPriceItem"></param>
        public void Init(SendPriceItem sendPriceItem)
        {
            this._sendPriceItem = sendPriceItem;

            // The cached snapshot is parsed first so the row shows a price before any push
            // arrives.
            GetCtPrice();

            if (!string.IsNullOrEmpty(sendPriceItem.Security))
            {
                MDHandler.Instance.Init(sendPriceItem.Security, OnCtPrice,null);
                _isSubcribe = true;
            }
            // From here on SetFilterParam re-reads prices itself.
            _isInit = false;
        }

        public void Clear()
        {
            // The same OnCtPrice handler passed to Init is handed back so MDHandler can drop it.
            MDHandler.Instance.UnSubscribe(OnCtPrice, null);
        }

        private void GetCtPrice()
        {
            // The snapshot comes from MDHandler's cache under the security's topic; a missing one
            // is handled by ParseCtPrice returning early.
            string topic = MDHandler.Instance.GetCtTopic(_sendPriceItem.Security);
            MarketDataSnapshotFullRefresh ctPrice = MDHandler.Instance.GetCachePriceByTopic(topic);
            ParseCtPrice(ctPrice);
        }

        private void OnCtPrice(MarketDataSnapshotFullRefresh bestPrice)
        {
            ParseCtPrice(bestPrice);
        }

        private void ParseCtPrice(MarketDataSnapshotFullRefresh ctPrice)
        {
            // Missing snapshots, snapshots without entries and snapshots for another security are
            // ignored, leaving the row's current prices in place.
            if (ctPrice == null || ctPrice.NoMDEntries == null || !ctPrice.SecurityID.Equals(this._sendPriceItem.Security))
            {
                return;
            }
            lock (_lock)
            {
                decimal? bestBid = null;
                decimal? bestOfr = null;
                decimal value;
                foreach (var x in ctPrice.NoMDEntries)
                {
                    // The price is turned into text with four decimals and parsed back; entries
                    // with no readable price are skipped. For example a price of 101.5 becomes
                    // "101.5000" and value 101.5000.
                    if (decimal.TryParse(x.MDEntryPx.ConvertToDecimalOrNull() == null ? string.Empty : x.MDEntryPx.ConvertToDecimalOrNull().HasValue ? x.MDEntryPx.ConvertToDecimalOrNull().Value.ToString("F4") : string.Empty, out value))
                    {
                        // Entry type "0" feeds the bid side and "1" the offer side; other types
                        // are ignored.
                        if ((x.MDEntryType).Equals("0"))
                        {
                            // In firm mode only entries with the selected settle type count; the
                            // first one seeds the side and later ones are compared with it.
                            if (_isFirm)
                            {
                                if (!bestBid.HasValue && x.SettlType.Equals(_settl))
                                {
                                    bestBid = value;
                                }
                                if (x.SettlType.Equals(_settl))
                                {
                                    if (bestBid.HasValue)
                                    {
                                        if (bestBid.Value.CompareTo(value) > 0)
                                        {
                                            bestBid = value;
                                        }
                                    }
                                }
                            }
                            else if (!bestBid.HasValue || bestBid.Value.CompareTo(value) > 0)
                            {
                                // Outside firm mode every entry of the side competes, whatever its
                                // settle type.
                                bestBid = value;
                            }
                        }
                        else if ((x.MDEntryType).Equals("1"))
                        {
                            if (_isFirm)
                            {
                                if (!bestOfr.HasValue && x.SettlType.Equals(_settl))
                                {
                                    bestOfr = value;
                                }
                                if (x.SettlType.Equals(_settl))
                                {
                                    if (bestOfr.HasValue)
                                    {
                                        if (bestOfr.Value.CompareTo(value) < 0)
                                        {
                                            bestOfr = value;
                                        }
                                    }
                                }
                            }
                            else if (!bestOfr.HasValue || bestOfr.Value.CompareTo(value) < 0)
                            {
                                bestOfr = value;
                            }
                        }
                    }
                }
                // A side with no usable entry becomes empty text, which clears that side of the
                // row below.
                string ctPriceBid = bestBid.HasValue ? bestBid.Value.ToString() : string.Empty;
                string ctPriceOfr = bestOfr.HasValue ? bestOfr.Value.ToString() : string.Empty;
                // 处理Bid 价格显示
                if (!string.IsNullOrEmpty(ctPriceBid))
                {
                    // The text is split at the point for display: "101.5000" gives BestBidInt
                    // "101." and BestBidFloat "5000". If there is no part after a point, the three
                    // fields keep their old values.
                    string[] temps = ctPriceBid.Split('.');
                    if (temps != null && temps.Length > 1)
                    {
                        _sendPriceItem.BestBid = (ctPriceBid.ConvertToDecimal());
                        _sendPriceItem.BestBidInt = string.Format("{0}.", temps[0]);
                        _sendPriceItem.BestBidFloat = temps[1];
                    }
                }
                else
                {
                    // No bid found: the row's bid fields are cleared so an earlier price is not
                    // left showing.
                    _sendPriceItem.BestBid = null;
                    _sendPriceItem.BestBidInt = string.Empty;
                    _sendPriceItem.BestBidFloat = string.Empty;
                }
                // 处理Ofr 价格显示
                if (!string.IsNullOrEmpty(ctPriceOfr))
                {
                    // Same split as the bid side, written to the offer fields.
                    string[] temps = ctPriceOfr.Split('.');
                    if (temps != null && temps.Length > 1)
                    {
                        _sendPriceItem.BestOfr = (ctPriceOfr.ConvertToDecimal());
                        _sendPriceItem.BestOfrInt = string.Format("{0}.", temps[0]);
                        _sendPriceItem.BestOfrFloat = temps[1];
                    }
                }
                else
                {
                    _sendPriceItem.BestOfr = null;
                    _sendPriceItem.BestOfrInt = string.Empty;
                    _sendPriceItem.BestOfrFloat = string.Empty;
                }
            }
        }

        /// <summary>
        /// Rejoins the display parts, e.g. "101." and "5000" give "101.5000"; if neither part was
        /// ever set the result is an empty string.
        /// </summary>
        public string GetInitBestPrice(bool isBid)
        {
            if (isBid)
            {
                return this._sendPriceItem.BestBidInt + this._sendPriceItem.BestBidFloat;
            }
            else
            {
                return this._sendPriceItem.BestOfrInt + this._sendPriceItem.BestOfrFloat;
            }
        }

        public List<ListBoxItemData> VenueToListBoxItemData(List<Venue> venues)
        {
            // Stays null, not empty, when there are no venues, so callers must check for null.
            List<ListBoxItemData> listBoxItemDatas = null;
            if (venues != null && venues.Count > 0)
            {
                listBoxItemDatas = new List<ListBoxItemData>();
                foreach (Venue venue in venues)
                {
                    ListBoxItemData temp = new ListBoxItemData();
                    temp.Code = venue.venue;
                    temp.Name = venue.name;
                    temp.Seq = venue.sn;
                    temp.Level = venue.level;
                    temp.Venuetypegw = venue.venuetypegw;
                    listBoxItemDatas.Add(temp);
                }
                listBoxItemDatas.Sort(new ListBoxItemSort());
            }
            return listBoxItemDatas;
        }

        public List<ListBoxItemData> UserVenueToListBoxItemData(List<UserVenue> userVenues, string level)
        {
            // As with VenueToListBoxItemData, null or empty input returns null.
            List<ListBoxItemData> listBoxItemDatas = null;
            if (userVenues != null && userVenues.Count > 0)
            {
                listBoxItemDatas = new List<ListBoxItemData>();
                foreach (UserVenue userVenue in userVenues)
                {

                    // Each user group lists its chosen venue codes comma-separated; empty pieces
                    // are dropped, so "A,,B" gives "A" and "B".
                    string[] venueForUserGroup = userVenue.selfselectvenues.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string select in venueForUserGroup)
                    {
                        ListBoxItemData temp = new ListBoxItemData();
                        temp.Code = select;

                        // Codes with no matching venue for the group's type are left out entirely.
                        Venue venueParam = Common.Handler.SystemParam.SystemParamHandler.Instance.GetVenueByCondition(userVenue.type, select);
                        if (venueParam != null)
                        {
                            temp.Name = venueParam.name;
                            temp.Seq = venueParam.sn;
                            temp.Level = venueParam.level;
                            temp.Venuetypegw = venueParam.venuetypegw;
                            // With a level given, only venues whose Level text equals it are kept;
                            // an empty level keeps all.
                            if (!string.IsNullOrEmpty(level))
                            {
                                if (!string.IsNullOrEmpty(level))
                                {
                                    if (temp.Level.ToString().Equals(level))
                                    {
                                        listBoxItemDatas.Add(temp);
                                    }
                                }
                            }
                            else
                            {
                                listBoxItemDatas.Add(temp);
                            }
                        }
                    }

                }
                listBoxItemDatas.Sort(new ListBoxItemSort());
            }
            return listBoxItemDatas;
        }

        /// <summary>
        /// 是否为即期结算
        /// </summary>
        /// <param name="selectDate"></param>
        /// <param name="selectSettle"></param>
        /// <returns></returns>
        public bool IsSpotSettle(DateTime? selectDate, int selectSettle)
        {
            // Same rule as SettleParseHelper.IsSpotSettle: today with code 0 or 1, or tomorrow
            // with code 0.
            bool isSpot = false;
            if (selectDate.HasValue)
            {
                string fomateCurrentDate = DateTime.Now.ToString("yyyyMMdd");
                string formateSelectDate = selectDate.Value.ToString("yyyyMMdd");
                DateTime currentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                DateTime selectDateForYearMonthDay = new DateTime(selectDate.Value.Year, selectDate.Value.Month, selectDate.Value.Day);
                int days = (selectDateForYearMonthDay - currentDate).Days;
                if ((days == 0 && (selectSettle == 0 || selectSettle == 1)) || (days == 1 && (selectSettle == 0)))
                {
                    isSpot = true;
                }
            }
            return isSpot;
        }

        /// <summary>
        /// 是否为次日报文
        /// 即期T+1 或者远期s2 s3 s4
        /// </summary>
        /// <param name="selectDate"></param>
        /// <param name="selectSettle"></param>
        /// <returns></returns>
        public bool IsTomorrow(DateTime? selectDate, int selectSettle)
        {
            // Same rule as SettleParseHelper.IsTomorrow: tomorrow with code 0 or today with code
            // 1, by calendar day.
            bool isTomorrow = false;
            if (selectDate.HasValue)
            {
                string fomateCurrentDate = DateTime.Now.AddDays(1).ToString("yyyyMMdd");
                string formateSelectDate= selectDate.Value.ToString("yyyyMMdd");
                string currentDate = DateTime.Now.ToString("yyyyMMdd");
                //次日
                if ((fomateCurrentDate.CompareTo(formateSelectDate) == 0 && selectSettle == 0) ||
                    (currentDate.CompareTo(formateSelectDate)==0&&selectSettle==1))
                {
                    isTomorrow = true;
                }

            }
            return isTomorrow;
        }

        /// <summary>
        /// 是否远期结算
        /// </summary>
        /// <param name="selectDate"></param>
        /// <param name="selectSettle">S2,S3,S4</param>
        /// <returns></returns>
        public bool IsFwdSettle(DateTime? selectDate, int selectSettle)
        {
            // Same rule as SettleParseHelper.IsFwdSettle, measured from the current moment, so
            // time of day matters.
            bool isFwd = false;
            if (selectDate.HasValue)
            {
                TimeSpan span = selectDate.Value - DateTime.Now;
                int days = span.Days;
                if ((days == 1 || span.TotalMinutes > 0) && selectSettle == 1)
                {
                    isFwd = true;
                    return isFwd;
                }

                if (days > 1 || (days == 1 && span.TotalMinutes > 0))
                {
                    isFwd = true;
                }
            }
            return isFwd;
        }

        public string GetSelectItem(ListBox listBox)
        {
            // Builds "Venuetypegw-Code" for each selected row joined by commas, then trims the
            // final comma; rows 1/X and 2/Y give "1-X,2-Y", and no selection gives an empty
            // string.
            string venue = string.Empty;
            foreach (ListBoxItemData temp in listBox.SelectedItems)
            {
                if (temp != null)
                {
                    venue += string.Format("{0}-{1},", temp.Venuetypegw, temp.Code);
                }
            }
            if (!string.IsNullOrEmpty(venue))
            {
                return venue.Substring(0, venue.Length - 1);
            }
            return venue;
        }

        public string GetXBondVenue(ListBox listBox, string xbond)
        {
            // Like GetSelectItem, but only rows whose Name equals xbond, ignoring case through
            // ToUpper, are included.
            string venue = string.Empty;
            foreach (ListBoxItemData temp in listBox.SelectedItems)
            {
                if (temp != null && temp.Name.ToUpper().Equals(xbond.ToUpper()))
                {
                    venue += string.Format("{0}-{1},", temp.Venuetypegw, temp.Code);
                }
            }
            if (!string.IsNullOrEmpty(venue))
            {
                return venue.Substring(0, venue.Length - 1);
            }
            return venue;
        }
    }
}
