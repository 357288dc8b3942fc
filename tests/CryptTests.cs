/*
 * Checks Crypt round trips for text and bytes, and its password-based file encryption. FileEncrypt
 * removes the plain file and leaves text without the original words. A wrong password fails with a
 * fixed message, and the right one restores the text and removes the encrypted file.
 */
using System.IO;
using Xunit;

namespace Real.Tests
{
    public class CryptTests
    {
        [Fact]
        public void TextBytesAndFilesRoundTripAndAWrongPasswordIsRefused()
        {
            string secret = Crypt.Encrypt("秘密のテキスト");
            Assert.NotEqual("秘密のテキスト", secret);
            Assert.Equal("秘密のテキスト", Crypt.Decrypt(secret));
            byte[] bytes = { 0, 1, 2, 250 };
            Assert.Equal(bytes, Crypt.Decrypt(Crypt.Encrypt(bytes)));

            string dir = Helper.NewDir();
            string plain = Path.Combine(dir, "plain.txt"), locked = Path.Combine(dir, "locked.txt"), back = Path.Combine(dir, "back.txt");
            File.WriteAllText(plain, "本文");
            Assert.True(Crypt.FileEncrypt(plain, locked, "pass", out _, CharCodeKind.Utf8_CrLf));
            Assert.False(File.Exists(plain));
            Assert.DoesNotContain("本文", File.ReadAllText(locked));

            // locked must still exist after the wrong password, or the correct decryption that
            // follows would have nothing to read.
            Assert.False(Crypt.FileDecrypt(locked, back, "wrong", out var ex, CharCodeKind.Utf8_CrLf));
            Assert.Equal("パスワードが一致しません。", ex.Message);
            Assert.True(File.Exists(locked));
            Assert.True(Crypt.FileDecrypt(locked, back, "pass", out _, CharCodeKind.Utf8_CrLf));
            Assert.Equal("本文", File.ReadAllText(back));
            Assert.False(File.Exists(locked));
        }
    }
}
