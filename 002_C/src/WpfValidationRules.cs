using System;
using System.Globalization;
using System.Windows.Controls;

namespace VeldaTro.Britenix.Portable.Library {

    /// <summary>
    /// General validation rule for Integers, by validating a string against minimum and maximum value supplied.
    /// </summary>
    public class ValidateInteger : ValidationRule {

        /// <summary>
        /// Accessor for Min integer.
        /// </summary>
        public int Min {
            get;
            set;
        }

        /// <summary>
        /// Accessor for Max integer.
        /// </summary>
        public int Max {
            get;
            set;
        }

        /// <summary>
        /// Overides the virtual implementation of ValidationRule.Validate().
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {

            int valInt;

            try {

                // A non-string value makes the cast throw, so the catch returns the exception
                // message. A null string just fails to parse. Parsing uses the current culture,
                // not cultureInfo.
                if (!Int32.TryParse((String)value, out valInt)) {
                    return new ValidationResult(false, AllTexts.ERR_Integer_Range + " " + Min.ToString() + " - " + Max.ToString() + ".");
                }

            } catch (Exception ex) {
                return new ValidationResult(false, ex.Message);
            }

            // Both bounds are inclusive, so Min and Max themselves pass.
            if (valInt < Min || valInt > Max) {
                return new ValidationResult(false, AllTexts.ERR_Integer_Range + " " + Min.ToString() + " - " + Max.ToString() + ".");
            }

            return new ValidationResult(true, null);
        }
    }

    /// <summary>
    /// General validation rule for Integers, by validating a string against minimum and maximum value supplied.
    /// </summary>
    public class ValidateLong : ValidationRule {

        /// <summary>
        /// Accessor for Min long.
        /// </summary>
        public long Min {
            get;
            set;
        }

        /// <summary>
        /// Accessor for Max long.
        /// </summary>
        public long Max {
            get;
            set;
        }

        /// <summary>
        /// Overides the virtual implementation of ValidationRule.Validate().
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {

            long valLng;

            try {

                // Same rules as ValidateInteger, but over the long range.
                if (!long.TryParse((String)value, out valLng)) {
                    return new ValidationResult(false, AllTexts.ERR_Integer_Range + " " + Min.ToString() + " - " + Max.ToString() + ".");
                }

            } catch (Exception ex) {
                return new ValidationResult(false, ex.Message);
            }

            if (valLng < Min || valLng > Max) {
                return new ValidationResult(false, AllTexts.ERR_Integer_Range + " " + Min.ToString() + " - " + Max.ToString() + ".");
            }

            return new ValidationResult(true, null);
        }
    }

    /// <summary>
    /// General validation rule for Hexadecimal numbers, by validating a string against minimum and maximum value supplied.
    /// </summary>
    public class ValidateHex : ValidationRule {

        /// <summary>
        /// Accessor for Min integer.
        /// </summary>
        public int Min {
            get;
            set;
        }

        /// <summary>
        /// Accessor for Max integer.
        /// </summary>
        public int Max {
            get;
            set;
        }

        /// <summary>
        /// Overides the virtual implementation of ValidationRule.Validate().
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {

            int valInt;

            try {

                // HexNumber allows no sign and no "0x" prefix. Eight digits with the top bit set
                // parse as negative, so "FFFFFFFF" gives -1, and the range check below compares it
                // as -1.
                if (!Int32.TryParse((String)value, NumberStyles.HexNumber, cultureInfo, out valInt)) {
                    return new ValidationResult(false, AllTexts.ERR_Hex_Range + " " + Min.ToString("X") + " - " + Max.ToString("X") + ".");
                }

            } catch (Exception ex) {
                return new ValidationResult(false, ex.Message);
            }

            if (valInt < Min || valInt > Max) {
                // Bounds are printed in hex without a prefix, so Min 16 and Max 255 read "10 -
                // FF".
                return new ValidationResult(false, AllTexts.ERR_Hex_Range + " " + Min.ToString("X") + " - " + Max.ToString("X") + ".");
            }

            return new ValidationResult(true, null);
        }
    }

    /// <summary>
    /// General validation rule for Floating point or double values, by validating a string against minimum and maximum value supplied.
    /// </summary>
    public class ValidateDouble : ValidationRule {

        /// <summary>
        /// Accessor for Min double.
        /// </summary>
        public double Min {
            get;
            set;
        }

        /// <summary>
        /// Accessor for Max double.
        /// </summary>
        public double Max {
            get;
            set;
        }

        /// <summary>
        /// Accessor for the flag allowing a blank value.
        /// </summary>
        public bool AllowBlank {
            get;
            set;
        }

        /// <summary>
        /// Overides the virtual implementation of ValidationRule.Validate().
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {

            double valLng;

            try {

                string strValue = (String) value;

                // This is checked before parsing because a blank string never parses as a double
                // and would otherwise be rejected.
                if (AllowBlank && string.IsNullOrWhiteSpace(strValue)) {
                    return new ValidationResult(true, null);
                }

                // Parsing uses the current culture, so the decimal separator follows the user's
                // settings rather than cultureInfo.
                if (!double.TryParse(strValue, out valLng)) {
                    return new ValidationResult(false, AllTexts.ERR_Double_Range + " " + Min.ToString() + " - " + Max.ToString() + ".");
                }

            } catch (Exception ex) {
                return new ValidationResult(false, ex.Message);
            }


            if (valLng < Min || valLng > Max) {
                return new ValidationResult(false, AllTexts.ERR_Double_Range + " " + Min.ToString() + " - " + Max.ToString() + ".");
            }

            return ValidationResult.ValidResult;
        }
    }

    /// <summary>
    /// General validation rule for a char, by not allowing a string longer than 1 character.
    /// </summary>
    public class ValidateChar : ValidationRule {

        /// <summary>
        /// Accessor for the flag allowing a blank value.
        /// </summary>
        public bool AllowBlank {
            get;
            set;
        }

        /// <summary>
        /// Overides the virtual implementation of ValidationRule.Validate().
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {

            try {

                string strValue = (string)value;

                if (AllowBlank && string.IsNullOrWhiteSpace(strValue)) {
                    return new ValidationResult(true, null);
                }

                // Without AllowBlank, a null value throws here and the catch returns its message.
                // A single space has length 1 and passes.
                if (strValue.Length != 1) {
                    return new ValidationResult(false, AllTexts.ERR_Char_NotSingle);
                }

            } catch (Exception ex) {
                return new ValidationResult(false, ex.Message);
            }

            return new ValidationResult(true, null);
        }
    }

    /// <summary>
    /// Validation rule for significance levels, by validating a string against 50 to 99.9 or blank with a loose range 
    /// which should be fixed with a converter, which is not available in this rule's scope.
    /// </summary>
    public class ValidateSigLevel : ValidationRule {

        /// <summary>
        /// Overides the virtual implementation of ValidationRule.Validate().
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {

            try {

                string strValue = (string)value;

                // Blank is always accepted here, with no AllowBlank flag as in the other rules.
                if (string.IsNullOrWhiteSpace(strValue)) {
                    return new ValidationResult(true, null);
                }

                double valLng;
                if (!double.TryParse(strValue, out valLng)) {
                    return new ValidationResult(false, AllTexts.ERR_Double_Level);
                }

                // The range is inclusive, so 50 and 99.9 pass while 49 and 100 fail.
                if (valLng < 50 || valLng > 99.9) {
                    return new ValidationResult(false, AllTexts.ERR_Double_Level);
                }

                int valInt = (int) valLng;
                // Only whole numbers or exactly 99.9 pass. The int cast truncates, so 95 stays 95
                // and passes, while 95.5 becomes 95, no longer equals itself and fails. 99.9 is
                // exempt because "99.9" parses to the same double as the literal.
                if (valLng != 99.9 && valInt != valLng) {
                    return new ValidationResult(false, AllTexts.ERR_Double_Level);
                }

            } catch (Exception ex) {
                return new ValidationResult(false, ex.Message);
            }

            return new ValidationResult(true, null);
        }
    }
}
