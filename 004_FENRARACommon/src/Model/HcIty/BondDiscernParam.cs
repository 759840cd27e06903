/*
 * Filter criteria for a bond search. The list-valued criteria start as empty lists, and RegionText
 * and Industry start as null strings. The nullable decimal properties start as null, so an unset
 * criterion can be told apart from an explicit zero.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.HcIty
{
    public class BondDiscernParam
    {
        public List<string> BondType { get; set; } = new List<string>();

        public List<string> LocalBond { get; set; } = new List<string>();

        public List<string> MaturityTerm { get; set; } = new List<string>();

        /// <summary>
        /// Created with two null slots; a reader must handle either slot still being null.
        /// </summary>
        public string[] RemainingTerm { get; set; } = new string[2];

        public string RegionText { get; set; }

        public List<string> Region { get; set; } = new List<string>();

        public List<string> Municipal { get; set; } = new List<string>();

        public List<string> Enterprise { get; set; } = new List<string>();

        public string Industry { get; set; }

        public List<string> Register { get; set; } = new List<string>();

        public List<string> MainRating { get; set; } = new List<string>();

        public List<string> ListRating { get; set; } = new List<string>();

        public decimal? Price { get; set; }

        public decimal? BidGreater { get; set; }

        public decimal? OfrLess { get; set; }

        public decimal? BidBp { get; set; }

        public decimal? BpOfr { get; set; }

        public decimal? Valuation1 { get; set; }

        public decimal? Valuation2 { get; set; }
    }
}
