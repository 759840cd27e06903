/*
 * Declares no members of its own beyond what BaseReplyPo provides.
 */
namespace FENRARA.Common.Model.TBook
{
    public class XBondReplyPo : BaseReplyPo
    {
    }
}
