/*
 * Single-id body that DistributionHandler uses for both Delete and SearchById.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class DeleteRequest
    {
        public int id { get; set; }
    }
}
