namespace iTimeKeepContracts.v3
{
    // Defines a possible combination of info for a person's title; used when registering and validating titles, practices areas and locations.
    public class TitlePracticeLocation
    {
        /// <summary>
        /// Title, Practice and Location together form one allowed combination, so validate the
        /// three as a set.
        /// </summary>
        public string Title { get; set; }
        public string Practice { get; set; }
        public LocationInfo Location { get; set; }
    }
}
