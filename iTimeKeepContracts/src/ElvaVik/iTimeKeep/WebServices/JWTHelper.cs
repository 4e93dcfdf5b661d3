using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;

namespace ElvaVik.iTimeKeep.WebServices
{
    public class JWTHelper
    {
        public Dictionary<string, object> Claims { get; set; } = null;

        /// <summary>
        /// Only decodes the payload; the signature is not checked. A token without exactly three
        /// dot-separated parts yields an empty claim set.
        /// </summary>
        public static JWTHelper DecodeClaims (string token)
        {
            JWTHelper helper = new JWTHelper ();
            helper.Decode (token);

            return helper;

        }
        public  T GetClaim<T>(string claimName, T valueIfMissing = default(T)) 
        {

            // Throws if Claims is null, which happens when the payload JSON is the literal null.
            // The cast throws if the stored type differs from T.
            if(Claims.ContainsKey(claimName))
            {
                return ((T)Claims[claimName]);
			}


            return valueIfMissing;
        }

        private void Decode (string token)
        {

            //Decoding
            this.Claims = new Dictionary<string, object>();

            // This is not checing the signature. it is simply decoding the token.
            string[] parts = token.Split ('.');

            if (parts.Length != 3)
                return;

            string payload = JWTHelper.GetString (Base64UrlDecode (parts [1]));

            // Claims are replaced wholesale by the payload, so a token decoded twice keeps no old
            // claims.
            this.Claims = JsonConvert.DeserializeObject<Dictionary<string, object>> (payload);

            return;
        }

        public bool IsExpiredOrWillExpireSoon (int howSoonInSeconds = 120)
        {
            // Json.NET stores integer claims as long, so the value fallback must be long too or
            // the cast fails.
            long exp = this.GetClaim ("exp", (long)0);

            // No expiry
            if (exp <= 0)
                return true;

            // Seconds since the Unix epoch, rounded to match the whole-second exp claim.
            double nowTimeStamp = Math.Round ((DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);

            // the value is in seconds. So add however sneeded - 2 mins is default. Ensure to request token a little before the loaded bearer will expire.
            if (nowTimeStamp + howSoonInSeconds >= exp)
                return true;

            // certainly not expired.
            return false;
        }

        public bool IsNotYetValid()
        {
            long nbf = this.GetClaim ("nbf", (long)0);

            // No notbefore set.
            if (nbf <= 0)
                return false;

            double nowTimeStamp = Math.Round ((DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);

            if (nowTimeStamp < nbf)
                return true;

            return false;
        }


        static byte[] Base64UrlDecode(string input)
        {
            var output = input;
            output = output.Replace('-', '+'); // 62nd char of encoding
            output = output.Replace('_', '/'); // 63rd char of encoding
            // Base64url drops padding; a length that leaves remainder 1 can never be valid base64.
            switch (output.Length % 4) // Pad with trailing '='s
            {
            case 0: break; // No pad chars in this case
            case 2: output += "=="; break; // Two pad chars
            case 3: output += "="; break; // One pad char
            default: throw new System.Exception("Illegal base64url string!");
            }
            var converted = Convert.FromBase64String(output); // Standard base64 decoder
            return converted;
        }

        private static string GetString (byte[] bytes)
        {
            if (bytes == null)
                return "";

            return Encoding.UTF8.GetString (bytes, 0, bytes.Length);
        }

    }
}
