// Stand-in for the servers and devices the CA plug-ins talk to (also linked into stubs/RS_CertSafeLib): the key pairs and certificates they hold, kept in a folder
// beside the program so that what one run encrypts, a later run decrypts.
using System;
using System.Collections.Generic;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace LoopbackServices
{
    /// <summary>An RSA key pair with its self-signed certificate.</summary>
    class Identity
    {
        public AsymmetricCipherKeyPair Keys;
        public X509Certificate Certificate;

        public string CertificateBase64 => Convert.ToBase64String(Certificate.GetEncoded());
        public string PublicKeyBase64 => Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(Keys.Public).GetEncoded());
        public string Serial => Certificate.SerialNumber.ToString(16).ToUpper();
        public string CommonName => Certificate.SubjectDN.GetValueList(X509Name.CN)[0];

        /// <summary>Loads the identity kept under name in dir, or makes and keeps a new one.</summary>
        public static Identity Load(string dir, string name, string subject, params string[] dnsNames)
        {
            string file = Path.Combine(dir, name + ".pem");
            var id = new Identity();
            if (File.Exists(file))
            {
                using (var reader = new StreamReader(file))
                {
                    var pem = new PemReader(reader);
                    id.Keys = (AsymmetricCipherKeyPair)pem.ReadObject();
                    id.Certificate = (X509Certificate)pem.ReadObject();
                }
                return id;
            }
            var gen = new RsaKeyPairGenerator();
            gen.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            id.Keys = gen.GenerateKeyPair();
            var cg = new X509V3CertificateGenerator();
            cg.SetSerialNumber(new BigInteger(64, new SecureRandom()).Add(BigInteger.One));
            var dn = new X509Name(new List<DerObjectIdentifier> { X509Name.CN }, new List<string> { subject });
            cg.SetIssuerDN(dn);
            cg.SetSubjectDN(dn);
            cg.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            cg.SetNotAfter(DateTime.UtcNow.AddYears(10));
            cg.SetPublicKey(id.Keys.Public);
            if (dnsNames.Length > 0)
            {
                var names = Array.ConvertAll(dnsNames, n => new GeneralName(GeneralName.DnsName, n));
                cg.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(names));
            }
            id.Certificate = cg.Generate(new Asn1SignatureFactory("SHA256WITHRSA", id.Keys.Private));
            Directory.CreateDirectory(dir);
            using (var writer = new StreamWriter(file))
            {
                var pem = new PemWriter(writer);
                pem.WriteObject(id.Keys);
                pem.WriteObject(id.Certificate);
            }
            return id;
        }

        /// <summary>The certificate with its private key, for a TLS server.</summary>
        public System.Security.Cryptography.X509Certificates.X509Certificate2 ForTls()
        {
            var store = new Pkcs12StoreBuilder()
                .SetKeyAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .SetCertAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc).Build();
            store.SetKeyEntry("tls", new AsymmetricKeyEntry(Keys.Private), new[] { new X509CertificateEntry(Certificate) });
            using (var ms = new MemoryStream())
            {
                store.Save(ms, "x".ToCharArray(), new SecureRandom());
                return new System.Security.Cryptography.X509Certificates.X509Certificate2(ms.ToArray(), "x");
            }
        }

        /// <summary>RSA-OAEP encryption to a public key given as a certificate or a SubjectPublicKeyInfo (DER, Base64).</summary>
        public static byte[] Encrypt(string certOrPublicKeyBase64, byte[] data)
        {
            byte[] der = Convert.FromBase64String(certOrPublicKeyBase64);
            AsymmetricKeyParameter key;
            try { key = new X509CertificateParser().ReadCertificate(der).GetPublicKey(); }
            catch { key = PublicKeyFactory.CreateKey(der); }
            var oaep = new OaepEncoding(new RsaEngine());
            oaep.Init(true, key);
            return oaep.ProcessBlock(data, 0, data.Length);
        }

        /// <summary>SHA256withRSA signature with this identity's private key.</summary>
        public byte[] Sign(byte[] data)
        {
            var signer = SignerUtilities.GetSigner("SHA256WITHRSA");
            signer.Init(true, Keys.Private);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }

        public static bool Verify(string certificateBase64, byte[] data, byte[] signature)
        {
            var signer = SignerUtilities.GetSigner("SHA256WITHRSA");
            signer.Init(false, new X509CertificateParser().ReadCertificate(Convert.FromBase64String(certificateBase64)).GetPublicKey());
            signer.BlockUpdate(data, 0, data.Length);
            return signer.VerifySignature(signature);
        }

        /// <summary>Undoes Encrypt with this identity's private key; throws when the data was made for another key.</summary>
        public byte[] Decrypt(byte[] data)
        {
            var oaep = new OaepEncoding(new RsaEngine());
            oaep.Init(false, Keys.Private);
            return oaep.ProcessBlock(data, 0, data.Length);
        }
    }
}
