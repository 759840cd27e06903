/*
 * Trailer component with no typed fields; Clone returns a fresh trailer, copying no stored values.
 */
namespace FENRARA.Common.Model.Fix.Component
{
    public class StandardTrailer : BaseMessage
    {
        public StandardTrailer Clone()
        {
            StandardTrailer stdTrailer = new StandardTrailer()
            {
            };
            return stdTrailer;
        }
    }
}
