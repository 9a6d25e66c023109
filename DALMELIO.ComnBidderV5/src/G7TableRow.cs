using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	/// <summary>
	/// A row of an editable table on the module's pages: its number and whether it may be deleted.
	/// </summary>
	public class G7TableRow : NotifyDataRow
	{
	}
}
