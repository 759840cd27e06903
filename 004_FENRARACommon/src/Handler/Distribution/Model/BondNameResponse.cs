/*
 * Reply shape holding a code string and a string array in data, both as public fields.
 */
using System.Windows;

namespace FENRARA.Common.Handler.Distribution.Model
{
    public class BondNameResponse
    {
        public string code;
        public string[] data;
    }
}
