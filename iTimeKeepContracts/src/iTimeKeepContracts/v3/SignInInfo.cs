/*
 * Records which authority and which version a sign-in uses, both as plain strings. The nested
 * Authorities and Versions classes hold matching string constants, but no code here requires the
 * properties to use them.
 */
using System;

namespace iTimeKeepContracts.v3
{
    public class SignInInfo : iTimeKeepBase
    {
        public class Authorities
        {
            public const string Alvatia = "Alvatia";
            public const string AzureAD = "AzureAD";
            public const string Saml2 = "SAML2";
            public const string SytezaID = "Syteza Identity";
        }

        public string Authority { get; set; }

        public class Versions
        {
            public const string V0 = "V0";
            public const string V1 = "V1";
            public const string V2 = "V2";
        }

        public string Version { get; set; }
    }
}
