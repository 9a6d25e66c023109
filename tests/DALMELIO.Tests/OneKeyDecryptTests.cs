/*
 * Checks one-key encryption against the tender CaInfo that TestFiles writes beside the bid folder.
 * EncryptFile returns the key, sets SymmetricKey and EncodePassword, and a new instance decrypts
 * with that key alone. Without the CaInfo, encryption is refused.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using OneKey = DALMELIO.Security.OneKeyDecrypt;

namespace DALMELIO.Tests
{
    public class OneKeyDecryptTests
    {
        [Fact]
        public void EncryptFile_then_DecryptFile_with_the_returned_key_gives_back_the_bytes()
        {
            var work = TestFiles.NewDir();
            string encoded = TestFiles.WriteTenderCaInfo(work, "代理密码123");
            string source = TestFiles.WriteBytes(Path.Combine(work, "投标书", "bid.zip"), 3 * 1024 * 1024 + 7);

            var service = new OneKey.SecurityService();
            string enc = Path.Combine(work, "投标书", "bid.enc");
            string key = service.EncryptFile(source, enc);

            // The key is 64 characters followed by the password. "代理密码123" has 7 characters, so
            // the key has 71.
            Assert.Equal(64 + "代理密码123".Length, key.Length);
            Assert.EndsWith("代理密码123", key);
            Assert.Equal(key, service.SymmetricKey);
            // EncodePassword must equal the string that WriteTenderCaInfo returned.
            Assert.Equal(encoded, service.EncodePassword);
            Assert.NotEqual(File.ReadAllBytes(source), File.ReadAllBytes(enc));

            string back = Path.Combine(work, "back.zip");
            new OneKey.SecurityService().DecryptFile(enc, back, key);
            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(back));
        }

        [Fact]
        public void EncryptFile_without_the_tender_CaInfo_refuses()
        {
            var work = TestFiles.NewDir();
            string source = TestFiles.WriteBytes(Path.Combine(work, "投标书", "bid.zip"), 100);
            var ex = Assert.Throws<Exception>(() => new OneKey.SecurityService().EncryptFile(source, source + ".enc"));
            // Only part of the message is matched, so any text may surround 读取CaInfo失败.
            Assert.Contains("读取CaInfo失败", ex.Message);
        }
    }
}
