/*
 * Converts between strings and nullable doubles for property editing, treating a null or empty
 * string as no value. ConvertFrom and ConvertTo pick out strings, null and doubles and pass them
 * to the internal FromString and ToString helpers with the culture's number format; all other
 * input falls through to DoubleConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace VelroRio.TypeEditors
{
    public class NullableDoubleConverter : DoubleConverter
    {
        internal string ToString(object value, NumberFormatInfo formatInfo)
        {
            // A boxed double unboxes to a nullable double that has a value, and null to one
            // without, which returns null instead of a string.
            var d = (Nullable<double>)value;

            if (d.HasValue)
            {
                // The "R" round-trip format writes enough digits for the text to parse back to the
                // same double, e.g. 0.1 gives "0.1".
                return d.Value.ToString("R", formatInfo);
            }

            return null;
        }

        internal object FromString(string value, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The culture overload of double.Parse uses the default number styles, which also
                // accept group separators, unlike the NumberFormatInfo overload below.
                return new Nullable<double>(double.Parse(value, culture));
            }
            else
            {
                return null;
            }
        }

        internal object FromString(string value, NumberFormatInfo formatInfo)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // NumberStyles.Float allows surrounding white space, a leading sign, a decimal
                // point and an exponent but no group separators, so with the invariant format
                // "1.5e3" gives 1500 while "1,500" throws a FormatException.
                return new Nullable<double>(double.Parse(value, NumberStyles.Float, formatInfo));
            }
            else
            {
                return null;
            }
        }

        internal object FromString(string value, int radix)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The radix argument does not affect the result; the text is read with the current
                // culture.
                return new Nullable<double>(Convert.ToDouble(value, CultureInfo.CurrentCulture));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Strings, "" and null among them, go through FromString, as the framework's number
        /// converters parse with the culture's number format.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null || value is string)
                return FromString((string)value, NumberFormatInfo.GetInstance(culture ?? CultureInfo.CurrentCulture));

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && (value == null || value is double))
                return ToString(value, NumberFormatInfo.GetInstance(culture ?? CultureInfo.CurrentCulture));

            return base.ConvertTo(context, culture, value, destinationType);
        }

        internal Type TargetType
        {
            get
            {
                return typeof(Nullable<double>);
            }
        }
    }
}
