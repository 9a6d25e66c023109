/*
 * Defines a tree node whose sign mark is its name joined to the mark, and which starts with the
 * Insert, InsertChild, ReName, Delete and Move flags cleared.
 */
using DALMELIO.Framework;
using DALMELIO.Framework.Message;
using System.Xml.Serialization;

namespace DALMELIO.ComnBidderV5
{
    public class 文件组 : G7节点
    {
        public override string CalcSignMark(string mark)
        {
            return $"{节点名称}_{mark}";
        }

        public override bool IsContent => false;

        public 文件组()
        {
            this.Insert = false;
            this.InsertChild = false;
            this.ReName = false;
            this.Delete = false;
            this.Move = false;
        }
    }
}
