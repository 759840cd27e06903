/*
 * Orders market-data entries by price for a sort, using either the net price or the entry price
 * according to the flag chosen at construction. The direction multiplier flips the price order,
 * and equal prices fall back to comparing the entries' Venues values.
 */
using FENRARA.Common.Model.Fix.Message;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Collections.Generic;

namespace FENRARA.XBond.Plugin.ViewModel.Comparer
{
    public class PriceSortComparer : IComparer<MarketDataSnapshotFullRefresh.GNoMDEntries>
    {
        private bool _IsShowNetPrice = false;
        /// <summary>
        /// A value of 1 keeps ascending price order, and -1 reverses it, because it multiplies the
        /// raw CompareTo result.
        /// </summary>
        private int _SortDirection = 1;

        public PriceSortComparer(int sortDirection, bool isShowNetPrice)
        {
            _SortDirection = sortDirection;
            _IsShowNetPrice = isShowNetPrice;
        }

        public int Compare(MarketDataSnapshotFullRefresh.GNoMDEntries a,MarketDataSnapshotFullRefresh.GNoMDEntries b)
        {
            int result = 0;

            if (_IsShowNetPrice)
            {
                decimal netPriceA = CommonUtils.ConvertToDecimal(a.NetPrice);
                decimal netPriceB = CommonUtils.ConvertToDecimal(b.NetPrice);
                result = netPriceA.CompareTo(netPriceB) * _SortDirection;
            }
            else
            {
                decimal priceA = CommonUtils.ConvertToDecimal(a.MDEntryPx);
                decimal priceB = CommonUtils.ConvertToDecimal(b.MDEntryPx);
                result = priceA.CompareTo(priceB) * _SortDirection;
            }

            // The venue tie-break is not multiplied by _SortDirection, so tied prices keep the
            // same venue order whichever way the prices are sorted.
            if (result == 0)
            {
                return a.Venues.CompareTo(b.Venues);
            }
            return result;
        }
    }
}
