// Stand-in for the Sansec crypto libraries (SansecUtils, SansecKeyOperateUtil; not served): the SM2 and SM3 calls
// 016 makes, handed to BouncyCastle. Public keys are uncompressed points (04||X||Y, or X||Y), signatures DER
// (r, s), ciphertexts C1||C3||C2.
using System;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.GM;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;

namespace SansecUtils
{
    public interface IAsymKeyOperateUtil
    {
        byte[] publicKeyEncrypt(byte[] publicKey, byte[] data);
        bool publicKeyVerifySignature(byte[] publicKey, byte[] data, byte[] signature);
    }

    public class SM2Impl : IAsymKeyOperateUtil
    {
        internal static readonly X9ECParameters Curve = GMNamedCurves.GetByName("sm2p256v1");
        internal static readonly ECDomainParameters Domain = new ECDomainParameters(Curve);

        internal static ECPoint Point(byte[] publicKey)
        {
            if (publicKey.Length == 64)
            {
                var full = new byte[65];
                full[0] = 4;
                publicKey.CopyTo(full, 1);
                publicKey = full;
            }
            return Curve.Curve.DecodePoint(publicKey);
        }

        public byte[] publicKeyEncrypt(byte[] publicKey, byte[] data)
        {
            var engine = new SM2Engine(SM2Engine.Mode.C1C3C2);
            engine.Init(true, new ParametersWithRandom(new ECPublicKeyParameters(Point(publicKey), Domain), new SecureRandom()));
            return engine.ProcessBlock(data, 0, data.Length);
        }

        /// <summary>Verifies an SM2 signature over data that is already the SM3 pre-processed digest e.</summary>
        public bool publicKeyVerifySignature(byte[] publicKey, byte[] data, byte[] signature)
        {
            var seq = Asn1Sequence.GetInstance(signature);
            BigInteger r = DerInteger.GetInstance(seq[0]).Value, s = DerInteger.GetInstance(seq[1]).Value, n = Domain.N;
            if (r.SignValue <= 0 || r.CompareTo(n) >= 0 || s.SignValue <= 0 || s.CompareTo(n) >= 0) return false;
            BigInteger t = r.Add(s).Mod(n);
            if (t.SignValue == 0) return false;
            ECPoint x1y1 = ECAlgorithms.SumOfTwoMultiplies(Domain.G, s, Point(publicKey), t).Normalize();
            return new BigInteger(1, data).Add(x1y1.AffineXCoord.ToBigInteger()).Mod(n).Equals(r);
        }
    }

    public static class HashUtil
    {
        static readonly byte[] DefaultId = System.Text.Encoding.ASCII.GetBytes("1234567812345678");

        /// <summary>SM3(Z || data), Z being SM2's hash of the default user id, the curve and the public key.</summary>
        public static byte[] dataPreProcessSM3(byte[] publicKey, byte[] data)
        {
            var p = SM2Impl.Point(publicKey).Normalize();
            var z = new SM3Digest();
            int bits = DefaultId.Length * 8;
            z.Update((byte)(bits >> 8));
            z.Update((byte)bits);
            z.BlockUpdate(DefaultId, 0, DefaultId.Length);
            foreach (var v in new[] { SM2Impl.Curve.Curve.A.GetEncoded(), SM2Impl.Curve.Curve.B.GetEncoded(),
                SM2Impl.Domain.G.AffineXCoord.GetEncoded(), SM2Impl.Domain.G.AffineYCoord.GetEncoded(),
                p.AffineXCoord.GetEncoded(), p.AffineYCoord.GetEncoded() })
                z.BlockUpdate(v, 0, v.Length);
            var zv = new byte[32];
            z.DoFinal(zv, 0);
            var e = new SM3Digest();
            e.BlockUpdate(zv, 0, zv.Length);
            e.BlockUpdate(data, 0, data.Length);
            var result = new byte[32];
            e.DoFinal(result, 0);
            return result;
        }
    }
}

// SansecKeyOperateUtil is imported by 016 for nothing it calls.
namespace SansecKeyOperateUtil { internal static class NamespaceMarker { } }
