/*
 * Cancel reply that adds nothing to BaseReplyPo, so success means Code "0000".
 */
namespace FENRARA.Common.Model.TBook
{
    public class TBookCancelReplyPo : BaseReplyPo
    {
    }
}
