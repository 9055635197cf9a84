/*
 * Checks Get2SVCode.GetOtp against a TOTP code computed in the test, and the exceptions it throws
 * for missing or malformed secrets.
 */
using System;
using System.Security.Cryptography;
using Xunit;

namespace Tests
{
    public class Get2SVCodeTests
    {
        // RFC 6238 by hand: HMAC-SHA1 over the 30-second counter, dynamic truncation, 6 digits.
        static string Totp(byte[] key, DateTime utc)
        {
            // Seconds since the Unix epoch divided by 30, so 90 s gives counter 3.
            long counter = (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds / 30;
            var msg = BitConverter.GetBytes(counter);
            // HMAC is taken over the counter in big-endian order, while BitConverter gives the
            // machine's order, which is little-endian on common hardware.
            Array.Reverse(msg);
            var hash = new HMACSHA1(key).ComputeHash(msg);
            // The low 4 bits of the last byte give an offset from 0 to 15. Four bytes from that
            // offset, with the top bit cleared, are taken modulo 1000000.
            int o = hash[hash.Length - 1] & 0xf;
            int code = ((hash[o] & 0x7f) << 24 | hash[o + 1] << 16 | hash[o + 2] << 8 | hash[o + 3]) % 1000000;
            return code.ToString("D6");
        }

        [Fact]
        public void GetOtp_gives_the_current_rfc6238_code_and_ignores_spaces()
        {
            // "JBSWY3DPEHPK3PXP" is base32 for "Hello!\xDE\xAD\xBE\xEF".
            var key = new byte[] { 0x48, 0x65, 0x6c, 0x6c, 0x6f, 0x21, 0xde, 0xad, 0xbe, 0xef };
            // Codes computed before and after the call cover a 30-second boundary crossed during
            // it.
            var before = Totp(key, DateTime.UtcNow);
            // The same secret with spaces, which GetOtp is expected to ignore.
            var otp = Get2SVCode.Get2SVCode.GetOtp("JBSW Y3DP EHPK 3PXP");
            var after = Totp(key, DateTime.UtcNow);
            Assert.Matches("^[0-9]{6}$", otp);
            Assert.True(otp == before || otp == after, otp + " vs " + before + "/" + after);
        }

        [Fact]
        public void GetOtp_throws_on_a_missing_or_malformed_secret()
        {
            Assert.Throws<NullReferenceException>(() => Get2SVCode.Get2SVCode.GetOtp(null));
            Assert.Throws<ArgumentNullException>(() => Get2SVCode.Get2SVCode.GetOtp("  "));
            Assert.Throws<ArgumentException>(() => Get2SVCode.Get2SVCode.GetOtp("NOT!BASE32"));
        }
    }
}
