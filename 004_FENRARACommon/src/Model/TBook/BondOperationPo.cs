
/*
 * String-only record of a bond's security ID, symbol, settlement type and enable flag.
 */
namespace FENRARA.Common.Model.TBook
{
    public class BondOperationPo
    {
        public string SecurityID;
        public string Symbol;
        public string SettlType;
        public string Enable;
    }
}
