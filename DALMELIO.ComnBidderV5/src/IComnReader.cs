/*
 * Contract for a reader that takes a region mark from XML and imports a file.
 */
namespace DALMELIO.ComnBidderV5
{
    using System.Xml;

    public interface IComnReader
    {
        string ReadRegionMark(XmlDocument xml);
        void ImportToDB(string zbfile);
    }
}
