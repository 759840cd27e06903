/*
 * Declares the SafeInvokeHelper class, which has no members.
 */
using System.Windows.Controls;
using System.Windows.Threading;

namespace FENRARA.Frame.Utils
{
    public class SafeInvokeHelper
    {

    }
}
