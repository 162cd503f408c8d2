using Newtonsoft.Json.Linq;
using System;
using System.Text;

namespace MitaDex.Helpers
{
    public static class TokenExtensions
    {
        /// <summary>
        /// Reads the exp claim (Unix seconds) of a JWT; a token that cannot be read counts as expired.
        /// </summary>
        public static bool IsTokenExpired(this string token)
        {
            try
            {
                var payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var exp = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))["exp"].Value<long>();
                return DateTimeOffset.FromUnixTimeSeconds(exp) <= DateTimeOffset.UtcNow;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
