/*
 * Reads typed values by name from a service response whose payload is a list of name/value
 * property entries. A null list or a missing name yields a null value, which then falls to the
 * given default. SingleOrDefault throws InvalidOperationException if two entries share the name.
 * Boolean, integer and decimal text is turned into values by iTimeKeepUtils' global-string
 * converters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTimeKeepContracts.v3;
// ReSharper disable StyleCop.SA1027

namespace iTimeKeep.Client.ViewModels
{
    public static class ServiceResponseExtensions
    {
        public static bool ReadBoolFromProperties(this ServiceResponse<List<PropertyInfo>> response, string propertyName, bool defaultValue = false)
        {
            // Null-conditionals turn a null Response list, or no match, into a null value instead
            // of an exception.
            string value = response.Response?.SingleOrDefault(p => p.PropertyName == propertyName)?.PropertyValue;

            // Blank text returns the default without calling the boolean parser. Non-blank text
            // that the parser cannot read still gets defaultValue passed along.
            if (!String.IsNullOrWhiteSpace(value))
            {
                return iTimeKeepUtils.BooleanFromGlobalString(value, defaultValue);
            }

            return defaultValue;
        }

        public static string ReadStringFromProperties(this ServiceResponse<List<PropertyInfo>> response, string propertyName, string valueIfEmpty = "")
        {
            string value = response.Response?.SingleOrDefault(p => p.PropertyName == propertyName)?.PropertyValue;

            // Whitespace-only text counts as empty, so "  " returns valueIfEmpty.
            if (!String.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            return valueIfEmpty;
        }

        public static int ReadIntegerFromProperties(this ServiceResponse<List<PropertyInfo>> response, string propertyName, int defaultValue)
        {
            string value = response.Response?.SingleOrDefault(p => p.PropertyName == propertyName)?.PropertyValue;
            // Unlike the bool and string readers, there is no blank check here. Null or blank text
            // goes straight to the parser together with the default.
            return iTimeKeepUtils.IntegerFromGlobalString(value, defaultValue, false);
        }

        public static decimal ReadDecimalFromProperties(this ServiceResponse<List<PropertyInfo>> response, string propertyName, decimal defaultValue)
        {
            string value = response.Response?.SingleOrDefault(p => p.PropertyName == propertyName)?.PropertyValue;
            // Same pattern as the integer reader, passing the value as is to
            // DecimalFromGlobalString.
            return iTimeKeepUtils.DecimalFromGlobalString(value, defaultValue);
        }
    }
}
