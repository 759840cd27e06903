/*
 * Holds plugin type-loading options: whether to copy to memory, whether to load abstract types,
 * and the file postfix to target.
 */
namespace FENRARA.Frame.Utils
{
    public class TypeLoadConfig
    {
        string _targetFilePostfix = ".dll";
        public TypeLoadConfig() { LoadAbstractType = false; }
        /// <summary>
        /// The default constructor leaves both flags false and the postfix ".dll"; this one sets
        /// all three, and the postfix is stored as given.
        /// </summary>
        public TypeLoadConfig(bool copyToMem, bool loadAbstract, string postfix)
        {
            CopyToMemory = copyToMem;
            LoadAbstractType = loadAbstract;
            _targetFilePostfix = postfix;
        }

        public bool CopyToMemory { get; set; }
        public bool LoadAbstractType { get; set; }
        public string TargetFilePostfix { get { return _targetFilePostfix; } set { _targetFilePostfix = value; } }
    }
}
