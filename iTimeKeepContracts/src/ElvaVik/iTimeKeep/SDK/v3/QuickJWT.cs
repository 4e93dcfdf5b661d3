using System;
using System.Collections.Generic;
using ElvaVik.iTimeKeep.WebServices;

namespace ElvaVik.iTimeKeep.SDK.v3
{
    public class QuickJWT
    {
        public QuickJWT(string token)
        {
            // With an empty token, Date_exp stays at MinValue, so it reads as expired, and
            // Date_nbf stays at MaxValue, so it reads as not yet valid.
            if (String.IsNullOrWhiteSpace(token))
                return; //just leave the date_exp as the default (MinValue) so that IsExpired() returns true

            var jwt_helper = JWTHelper.DecodeClaims(token);
            // exp and nbf are Unix seconds. For example, exp 1000000000 gives 2001-09-09 01:46:40
            // UTC. A missing or zero exp leaves the default date in place; a missing or zero nbf sets no start limit.
            var exp = jwt_helper.GetClaim<long>("exp", 0);
            if (exp > 0)
                Date_exp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds((double)exp);
            var nbf = jwt_helper.GetClaim<long>("nbf", 0);
            if (nbf > 0)
                Date_nbf = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds((double)nbf);
            else
                Date_nbf = DateTime.MinValue;

            Claims = jwt_helper.Claims;
            Token = token;
        }

        public string Token { get; private set; }
        public Dictionary<string, Object> Claims { get; set; }

        DateTime Date_exp { get; set; } = DateTime.MinValue;
        DateTime Date_nbf { get; set; } = DateTime.MaxValue;

        /// <summary>
        /// Treats the token as expired this many seconds early, so a token that is about to lapse
        /// is not sent. An expiry 60 seconds away counts as expired under the 120-second default.
        /// </summary>
        public bool IsExpiredOrWillExpireSoon(int howSoonInSeconds = 120)
        {
            if (DateTime.UtcNow.AddSeconds(howSoonInSeconds) > this.Date_exp)
                return true;

            return false;
        }

        public bool IsNotYetValid()
        {
            if (DateTime.UtcNow < this.Date_nbf)
                return true;

            return false;
        }

        /// <summary>
        /// The claim value is cast directly, so asking for a type other than the stored one throws
        /// rather than returning valueIfMissing.
        /// </summary>
        public T GetClaim<T>(string claimName, T valueIfMissing = default(T))
        {
            if (Claims != null && Claims.ContainsKey(claimName))
                return (T)Claims[claimName];
            return valueIfMissing;
        }
    }
}
