/*
 * Holds two mutable static flags: LoadBond starts true, LoadBondDB false.
 */
namespace FENRARA.Common.Utils
{
    public class LoadConfig
    {
        public static bool LoadBond = true;
        public static bool LoadBondDB = false;
    }
}
