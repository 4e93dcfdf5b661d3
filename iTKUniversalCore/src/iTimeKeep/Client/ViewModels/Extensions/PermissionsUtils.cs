/*
 * Decides access from permission strings: "Timekeeper" or "Delegate" grants it, unless the holder
 * is a super assistant, meaning "Floater" plus "Delegate" without "Timekeeper".
 */
using System.Collections.Generic;

namespace iTimeKeep.Client.ViewModels.Extensions
{
    public static class PermissionsUtils
    {
        /// <summary>
        /// Example: {"Floater","Delegate"} gives false, {"Delegate"} gives true, and adding
        /// "Timekeeper" to the first set gives true.
        /// </summary>
        public static bool CanAllowAccessWithMyPermissions(List<string> permissions) =>
            !IsSuperAssistant(permissions) && (IsITimeKeeper(permissions) || IsAssistant(permissions));

        public static bool IsSuperAssistant(List<string> permissions) =>
            permissions.Contains("Floater") && IsAssistant(permissions) && !IsITimeKeeper(permissions);

        public static bool IsITimeKeeper(List<string> permissions) =>
            permissions.Contains("Timekeeper");

        private static bool IsAssistant(List<string> permissions) =>
            permissions.Contains("Delegate");
    }
}
