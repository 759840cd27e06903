/*
 * Body for DistributionHandler.note: a user id, a bond id and a noteStatus string.
 */
namespace FENRARA.Common.Handler.Distribution.Model
{
    public class NoteRequest
    {
        public string userId { get; set; }


        public int bondId { get; set; }


        public string noteStatus { get; set; }
    }
}
