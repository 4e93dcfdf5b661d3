using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client
{
    /// <summary>
    /// Splits dictated text into hours and a description when the text begins with a number.
    /// </summary>
    public class DictationParser
    {
        public string WorkDescription { get; set; }

        public decimal WorkHours { get; set; }

        /// <summary>
        /// Never throws; a null or failing input returns zero hours with the input as the
        /// description, for example "1.5 call client" gives 1.5 hours and "call client".
        /// </summary>
        public static DictationParser Parse(string inputString)
        {
            DictationParser d = new DictationParser() { WorkHours = 0, WorkDescription = inputString };

            try
            {
                // Splitting into at most two parts keeps the whole rest of the text as one part
                // after the first word.
                string[] arr = inputString.Split(" ".ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);

                //if there's more than one array - 1 its the entire original text and a the second could be time value
                if (arr.Count() > 1)
                {
                    //get first value and see if its a numeric value - the hours
                    string firstValue = arr[0];   //should be hours
                    // TryParse uses the current culture, so a decimal comma or point is read
                    // according to device settings.
                    decimal result;
                    if (decimal.TryParse(firstValue, out result))
                    {
                        //digging into value -24/24 since can't be more than that value.  
                        if (result >= -24 && result <= 24)
                        {
                            // Only values from -24 to 24 inclusive are taken; "30 calls" keeps
                            // zero hours and the full text.
                            d.WorkHours = result;
                            // remove the value from description
                            d.WorkDescription = d.WorkDescription.Remove(0, firstValue.Length).Trim();
                        }
                    }
                }
            }
            catch
            {
                //do nothing, we will return the input value as description and no value on time
            }

            return d;
        }


    }
}
