/*
 * Computes the current time-based one-time code from a Base32 secret using OtpNet.
 */
using System;
using OtpNet;

namespace Get2SVCode
{
    public class Get2SVCode
    {
        public static string GetOtp(string SecretKey)
        {
            // Spaces are stripped before Base32 decoding.
            var secretKeyBytes = Base32Encoding.ToBytes(SecretKey.Replace(" ", ""));
            var totp = new Totp(secretKeyBytes);
            return totp.ComputeTotp();
        }
    }
}
