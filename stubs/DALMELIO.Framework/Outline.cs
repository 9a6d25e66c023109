// Stand-in for the host platform (DALMELIO.Framework): a bookmark of a merged PDF, with the file it points at.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALMELIO.Framework
{
    public class Outline
    {
        public string title { get; set; }
        public Outline Parent { get; set; }
        /// <summary>The PDF merged under this bookmark ("" for none).</summary>
        public string target { get; set; }
        public List<Outline> items { get; set; } = new List<Outline>();
        public int page { get; set; }

        /// <summary>How many bookmarks of this subtree point at an existing file.</summary>
        public int FilesCount() => (!string.IsNullOrEmpty(target) && File.Exists(target) ? 1 : 0) + items.Sum(i => i.FilesCount());
    }
}
