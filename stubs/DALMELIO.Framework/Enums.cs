// Stand-in for the host platform (DALMELIO.Framework): the host's enumerations.
using System;

namespace DALMELIO.Framework
{
    /// <summary>Kinds of bid files (the 文件标识 of a file's comment).</summary>
    public enum BidSort
    {
        ZB,
        [Obsolete("调试模式下的旧代码使用")]
        TB,
        KB_TB,
        二信封未加密投标文件,
        二信封加密投标文件
    }

    /// <summary>Kinds of logged user actions.</summary>
    public enum FnSort
    {
        展开文件,
        关闭文件,
        合并文件
    }

    /// <summary>How a copied file is shared while it is read.</summary>
    public enum ShareType
    {
        ReadWrite,
        Read,
        None
    }
}
