/*
 * Settings for one free-text field: enabled, read-only and required flags, a label, default text,
 * an id and a maximum length. A new instance is disabled and optional, and its MaxLength is 0.
 */
namespace iTimeKeepContracts.v3
{
    public class FreeText : iTimeKeepBase
    {
        public bool Enabled { get; set; }

        public bool ReadOnly { get; set; }

        public string FreeTextLabel { get; set; }

        public bool Required { get; set; }

        public string DefaultFreeText { get; set; }

        public string FreeTextId { get; set; }
        public int MaxLength { get; set; }

        public FreeText()
        {
            Enabled = false;
            ReadOnly = false;
            FreeTextLabel = "";
            Required = false;
            DefaultFreeText = "";
            FreeTextId = "";
            MaxLength = 0;
        }
    }
}
