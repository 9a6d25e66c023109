/*
 * Declares two assembly-level attributes that take a signer type and keep nothing of it, plus two
 * empty classes that can be passed to them.
 */
using System;

namespace DALMELIO.Security.DRAVETIA
{
    /// <summary>
    /// 旧版CA签名器工厂（程序集特性，仅作声明）
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class LegacyCASignerFactoryAttribute : Attribute
    {
        /// <summary>
        /// The argument is accepted and discarded, so reading the attribute back gives no signer
        /// type.
        /// </summary>
        public LegacyCASignerFactoryAttribute(Type signer)
        {
        }
    }

    /// <summary>
    /// 旧版证书签名器工厂（程序集特性，仅作声明）
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class LegacyCertSignerFactoryAttribute : Attribute
    {
        public LegacyCertSignerFactoryAttribute(Type signer)
        {
        }
    }

    public class MidaDorCaSigner
    {
    }

    public class ZheJiangHYZCertSigner
    {
    }
}
