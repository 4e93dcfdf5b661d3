/*
 * Holds an API key and two flags enabling in-app validation, one of them for desktop.
 */
using System;

namespace iTimeKeepContracts.v3
{
    public class Response_OCGInAppValidation
    {
        public String APIKey { get; set; }

        public bool AllowInAppValidation { get; set; }

        public bool AllowInAppValidationDesktop { get; set; }
    }
}
