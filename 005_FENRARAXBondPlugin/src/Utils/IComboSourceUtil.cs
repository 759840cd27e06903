using System.Collections.Generic;

namespace FENRARA.XBond.Plugin.Utils
{
    /// <summary>
    /// The code-to-label lists behind drop-downs and grids (ComboSourceUtil).
    /// </summary>
    public interface IComboSourceUtil
    {
        void ClearComboSource();

        string FindEnum(string key, string param);

        List<KeyValuePair<string, string>> GetComboSource(string typeName);
    }
}
