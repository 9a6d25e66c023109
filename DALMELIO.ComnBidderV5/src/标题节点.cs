/*
 * A heading node with no content, whose sign mark is just its node name and the caller's mark.
 */
using System.Xml.Serialization;
using DALMELIO.Framework;

namespace DALMELIO.ComnBidderV5
{
	public class 标题节点 : G7节点
	{
		public override bool IsContent
		{
			get
			{
				return false;
			}
		}
		public override string CalcSignMark(string mark)
		{
			return $"{节点名称}_{mark}";
		}

	}
}
