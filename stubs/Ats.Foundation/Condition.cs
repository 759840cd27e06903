// Stand-in for the maker's foundation library (Ats.Foundation), which cannot be had: the search
// condition that ClientApi's market-price and deal searches take and send as JSON.
namespace Ats.Foundation.Condition
{
	public class Condition
	{
	}
}
