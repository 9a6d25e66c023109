// Stand-in for the host platform (DALMELIO.Framework): the contracts that the CA security plug-ins implement.
using System;

namespace DALMELIO.Framework
{
    /// <summary>A plug-in that the host places over its own window.</summary>
    public interface IRegionService
    {
        IntPtr ParentHandle { get; set; }
    }

    /// <summary>A CA security plug-in, as the host and the CA adapter call it.</summary>
    public interface ISecurity
    {
        string SignFile(string file);
        bool VerifySignFile(string file, string sign, string pkey);
        string GetPublicSignKey();
        string GetIssuer();
        string GetSignCertSN();
    }
}
