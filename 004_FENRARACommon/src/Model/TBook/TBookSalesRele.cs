/*
 * Pairs sales-relation records with folder records. Both lists start empty rather than null.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.TBook
{
    public class TBookSalesRele
    {
        public List<StcTbookSalesrele> sales = new List<StcTbookSalesrele>();
        public List<StcTbookFolder> folder = new List<StcTbookFolder>();
    }
}
