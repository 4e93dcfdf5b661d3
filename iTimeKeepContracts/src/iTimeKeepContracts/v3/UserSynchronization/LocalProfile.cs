using System;

namespace iTimeKeepContracts.v3.UserSynchronization
{
    public class LocalProfile : iTimeKeepBase
    {
        /// <summary>
        /// Every field starts as an empty string rather than null.
        /// </summary>
        public LocalProfile()
        {
            Email = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            Title = string.Empty;
            PracticeArea = string.Empty;
            LocationName = string.Empty;
            TimeZone = string.Empty;
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Title { get; set; } 

        public string PracticeArea { get; set; }

        public string LocationName { get; set; }

        /// <summary>
        /// TimeZone is free text, and nothing in this type checks it.
        /// </summary>
        public string TimeZone { get; set; }

        // this will be optional on the create.  If it's not specified then
        //  silient login will be the only method for login (by default, use of webformsauth requires a password to have been set).
        public string Email { get; set; }
    }
}
