namespace iTimeKeep.Client
{
    /// <summary>
    /// Icon font glyphs.
    /// </summary>
    public static class SytezaIcons
    {
        /// <summary>
        /// The brand logo.
        /// </summary>
        public const string SytezaLogo = "\ue900";
        /// <summary>
        /// The metro cross.
        /// </summary>
        public const string MetroCross = "\ue901"; // close-circled
        /// <summary>
        /// The activity.
        /// </summary>
        public const string Activity = "\ue902"; // flash
        /// <summary>
        /// The add.
        /// </summary>
        public const string Add = "\ue903"; // plus-circled
        /// <summary>
        /// The alerts.
        /// </summary>
        public const string Alerts = "\ue904"; // bell
        /// <summary>
        /// The arrow down.
        /// </summary>
        public const string ArrowDown = "\ue905"; // arrows-circle-right
        /// <summary>
        /// The arrow small up.
        /// </summary>
        public const string ArrowSmallUp = "\ue906"; // arrowleft_circled_1
        /// <summary>
        /// The selected timers.
        /// </summary>
        public const string SelectedTimers = "\ue907"; // reading
        /// <summary>
        /// The calendar.
        /// </summary>
        public const string Calendar = "\ue908"; // calendar_1
        /// <summary>
        /// The check off.
        /// </summary>
        public const string CheckOff = "\ue909"; // check_unchecked
        /// <summary>
        /// The check on.
        /// </summary>
        public const string CheckOn = "\ue90a"; // ok-circled-2
        /// <summary>
        /// The close.
        /// </summary>
        public const string Close = "\ue90b"; // cancel_2
        /// <summary>
        /// The contact.
        /// </summary>
        public const string Contact = "\ue90c"; // contacts-connected
        /// <summary>
        /// The dashboard.
        /// </summary>
        public const string Dashboard = "\ue90d"; // colour_monitor
        /// <summary>
        /// The delete.
        /// </summary>
        public const string Delete = "\ue90e"; // cancel_circled_3
        /// <summary>
        /// The did you know.
        /// </summary>
        public const string DidYouKnow = "\ue90f"; // info-circled_2
        /// <summary>
        /// The edit.
        /// </summary>
        public const string Edit = "\ue910"; // resize
        /// <summary>
        /// The export xls.
        /// </summary>
        public const string ExportXls = "\ue911"; // xls
        /// <summary>
        /// The filter.
        /// </summary>
        public const string Filter = "\ue912"; // filter
        /// <summary>
        /// The fullscreen.
        /// </summary>
        public const string Fullscreen = "\ue913"; // archive__2
        /// <summary>
        /// The help.
        /// </summary>
        public const string Help = "\ue914"; // info-circled_3
        /// <summary>
        /// The home.
        /// </summary>
        public const string Home = "\ue929";
        /// <summary>
        /// The log off.
        /// </summary>
        public const string LogOff = "\ue92a"; // off-switch
        /// <summary>
        /// The magnifier.
        /// </summary>
        public const string Magnifier = "\ue92b"; // magnifier
        /// <summary>
        /// The menu.
        /// </summary>
        public const string Menu = "\ue92c"; // menu
        /// <summary>
        /// The missing time.
        /// </summary>
        public const string MissingTime = "\ue915"; // clock
        /// <summary>
        /// The my assistants.
        /// </summary>
        public const string MyAssistants = "\ue916"; // user
        /// <summary>
        /// The my short cuts.
        /// </summary>
        public const string MyShortCuts = "\ue917"; // book_3
        /// <summary>
        /// The nudge.
        /// </summary>
        public const string Nudge = "\ue918"; // arrow_right_circled
        /// <summary>
        /// The pause.
        /// </summary>
        public const string Pause = "\ue919"; // pause
        /// <summary>
        /// The play.
        /// </summary>
        public const string Play = "\ue91a"; // play
        /// <summary>
        /// The profile.
        /// </summary>
        public const string Profile = "\ue91b"; // user-profile
        /// <summary>
        /// The quick time.
        /// </summary>
        public const string QuickTime = "\ue91c"; // lightning
        /// <summary>
        /// The radio off.
        /// </summary>
        public const string RadioOff = "\ue91d"; // radio_unchecked
        /// <summary>
        /// The radio on.
        /// </summary>
        public const string RadioOn = "\ue91e"; // radio_checked
        /// <summary>
        /// The release time.
        /// </summary>
        public const string ReleaseTime = "\ue91f"; // off-external
        /// <summary>
        /// The select off.
        /// </summary>
        public const string SelectOff = "\ue920"; // checkbox_unchecked
        /// <summary>
        /// The select on.
        /// </summary>
        public const string SelectOn = "\ue921"; // checkbox_checked
        /// <summary>
        /// The settings.
        /// </summary>
        public const string Settings = "\ue922"; // settings
        /// <summary>
        /// The stop.
        /// </summary>
        public const string Stop = "\ue923"; // stop
        /// <summary>
        /// The submit drafts.
        /// </summary>
        public const string SubmitDrafts = "\ue924"; // submit
        /// <summary>
        /// The swap account.
        /// </summary>
        public const string SwapAccount = "\ue925"; // share
        /// <summary>
        /// The tap.
        /// </summary>
        public const string Tap = "\ue926"; // tap
        /// <summary>
        /// The temporary matters.
        /// </summary>
        public const string TemporaryMatters = "\ue927"; // user_2
        /// <summary>
        /// The logo.
        /// </summary>
        public const string Logo = "\ue928";
        /// <summary>
        /// The pause timer.
        /// </summary>
        public const string PauseTimer = "\ue92d"; // Pause-Timer
        /// <summary>
        /// The play timer.
        /// </summary>
        public const string PlayTimer= "\ue92e"; // play-timer
        /// <summary>
        /// The stop timer.
        /// </summary>
        public const string StopTimer = "\ue92f"; // stop-timer
        /// <summary>
        /// The add timer.
        /// </summary>
        public const string AddTimer = "\ue930"; // new-timer
        /// <summary>
        /// The kebab.
        /// </summary>
        public const string Kebab = "\ue931"; // kebab
        /// <summary>
        /// The past due.
        /// </summary>
        public const string PastDue = "\ue932"; // past-due
    }
}
