/*
 * Reads colors from the application resources and switches themes by copying theme-prefixed color
 * entries over the plain keys. LoadTheme copies "<Theme>PrimaryAccentColor",
 * "<Theme>PrimaryAccentColorClear" and "<Theme>SecondaryAccentColor" onto their unprefixed keys
 * and remembers the prefix. The accent getters read the prefixed keys; the other colors read fixed
 * keys, and all return hex strings.
 */
using System.Collections.Generic;
using DrawingColor = System.Drawing.Color;
using Xamarin.Forms;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels.Extensions;

namespace iTimeKeep
{
    public class DesignService : IDesignService
    {
        private readonly ISecureStorage _secureStorage;
        /// <summary>
        /// While null, concatenation yields just the suffix, so before LoadTheme the accent getters
        /// read "PrimaryAccentColor" and "SecondaryAccentColor" themselves.
        /// </summary>
        private string _currentTheme;

        public DesignService(ISecureStorage secureStorage = null)
        {
            _secureStorage = secureStorage ?? Factory.Resolve<ISecureStorage>();
        }

        private Color GetFormsColor(string colorKey)
        {
            return Application.Current.Resources.Get<Color>(colorKey);
        }

        public DrawingColor GetResourceColor(string colorKey)
        {
            // Same lookup as GetFormsColor, converted with ToSystemColor for callers that use
            // System.Drawing colors.
            return Application.Current.Resources.Get<Color>(colorKey).ToSystemColor();
        }

        public string PrimaryAccentColor
        {
            get { return GetFormsColor(_currentTheme + "PrimaryAccentColor").ToHex(); }
        }

        public string SecondaryAccentColor
        {
            get { return GetFormsColor(_currentTheme + "SecondaryAccentColor").ToHex(); }
        }

        public string NonBillableColor
        {
            get { return GetFormsColor("NonBillableColor").ToHex(); }
        }

        public string PrimaryWarningColor
        {
            get { return GetFormsColor("PrimaryWarningColor").ToHex(); }
        }

        public string MonthToDateColor
        {
            get { return GetFormsColor("MonthToDateColor").ToHex(); }
        }

        public string MediumGray
        {
            get { return GetFormsColor("MediumGray").ToHex(); }
        }

        public string Draft
        {
            get { return GetFormsColor("Draft").ToHex(); }
        }

        public void LoadTheme(string theme = "Syteza")
        {
            // Resources is a ResourceDictionary, so overload resolution picks the
            // single-dictionary ReplaceTheme, not the collection overload.
            ReplaceTheme(theme.CapitalizeFirstLetter(), Application.Current.Resources);
        }

        private void ReplaceTheme(string theme, ICollection<ResourceDictionary> mergedDictionaries)
        {
            mergedDictionaries.Foreach(d => ReplaceTheme(theme, d));
        }

        private void ReplaceTheme(string theme, ResourceDictionary dictionary)
        {
            // The prefix is stored even when no prefixed keys exist, so later accent lookups may
            // then target absent keys.
            this._currentTheme = theme;
            ReplaceThemeColor(theme, "PrimaryAccentColor", dictionary);
            ReplaceThemeColor(theme, "PrimaryAccentColorClear", dictionary);
            ReplaceThemeColor(theme, "SecondaryAccentColor", dictionary);
        }

        private void ReplaceThemeColor(string theme, string colorKey, ResourceDictionary dictionary)
        {
            object themeColorObject;
            // A missing prefixed key leaves the plain key's current value untouched.
            if (dictionary.TryGetValue(theme + colorKey, out themeColorObject))
            {
                dictionary[colorKey] = themeColorObject;
            }
        }
    }
}
