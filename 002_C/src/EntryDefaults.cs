/*
 * Defines the event-argument carriers the library raises, plus two value structs, MRdouble and
 * MRlong, that pair a number with a GeneralTypes state so that a value can be undefined ("U") or
 * carry an error. Any state other than ValidValue counts as non-valid. Arithmetic with a non-valid
 * operand yields ArithWithU, all non-valid values compare equal to each other, and every valid
 * value ranks above any non-valid one. Explicit conversions move values between the two structs
 * and from raw double and long, carrying the state across.
 */
using System;
using System.Windows;

namespace VeldaTro.Britenix.Portable.Library
{
    #region Event Arguments
    /// <summary>
    /// Carries the Entry affected by a change; the parameterless form sends a null entry, so
    /// handlers must allow for that.
    /// </summary>
    public class EventArgsEntryChanged : EventArgs
    {
        public Entry entry;

        public EventArgsEntryChanged(Entry entry)
        {
            this.entry = entry;
        }

        public EventArgsEntryChanged()
        {
            this.entry = null;
        }
    }

    public class EventArgsFilterUpdated : EventArgs
    {
        public FilterWhatChanged fcw;

        public EventArgsFilterUpdated(FilterWhatChanged fcwNew)
        {
            fcw = fcwNew;
        }
    }

    public class EventArgsHelpCall : EventArgs
    {
        public string    strTopic;

        public EventArgsHelpCall(string strTopicNew)
        {
            strTopic = strTopicNew;
        }
    }

    public class EventArgsComplete : EventArgs
    {
        public bool MoveOn { get; set; }
        public bool UsedEnter { get; set; }

        /// <summary>
        /// The constructor takes UsedEnter first and MoveOn second, the reverse of the property
        /// order, so positional calls must follow the parameter list.
        /// </summary>
        public EventArgsComplete(bool UsedEnterNew, bool MoveOnNew)
        {
            MoveOn    = MoveOnNew;
            UsedEnter = UsedEnterNew;
        }
    }

    public class EventArgsString : EventArgs
    {
        public string EventString { get; set; }

        public EventArgsString(string EventStringNew)
        {
            EventString = EventStringNew;
        }
    }

    public class EventArgsInt : EventArgs
    {
        public int EventInt { get; set; }

        public EventArgsInt(int EventIntNew)
        {
            EventInt = EventIntNew;
        }
    }
    #endregion Event Arguments

    #region Scalar Value structures
    //
    // "U" Capability & Variables
    //
    public struct MRdouble : IComparable
    {
        /// <summary>
        /// The numeric value, meaningful only while GeneralType is ValidValue; the state-only
        /// constructor leaves it at 0.0.
        /// </summary>
        public double DoubleValue;
        public GeneralTypes GeneralType;
        /// <summary>
        /// Cached classification of DoubleValue (Unknown, IsInt, IsLong or IsDouble). CheckSize
        /// fills it lazily the first time IsLong or IsInt is read, and each constructor here starts
        /// it at Unknown.
        /// </summary>
        public ValueSizes   ValueSize;

        /// <summary>
        /// Creates a value that carries only a state, typically a non-valid one, with DoubleValue
        /// 0.0.
        /// </summary>
        public MRdouble(GeneralTypes ValueTypeNew)
        {
            GeneralType = ValueTypeNew;
            DoubleValue = 0.0;
            ValueSize   = ValueSizes.Unknown;
        }

        public MRdouble(double ValueNew)
        {
            DoubleValue = ValueNew;
            GeneralType = GeneralTypes.ValidValue;
            ValueSize   = ValueSizes.Unknown;
        }

        public MRdouble(GeneralTypes ValueTypeNew, double ValueNew)
        {
            GeneralType = ValueTypeNew;
            DoubleValue = ValueNew;
            ValueSize   = ValueSizes.Unknown;
        }

        /// <summary>
        /// Produces syntax text. Any non-valid state gives lower-case "u". A whole number within
        /// long range gives digits without a decimal point, so 42.0 gives "42". Anything else uses
        /// StrDoubleFormat with invariant culture, so the separator is always a dot.
        /// </summary>
        public string ToSyntax()
        {
            if (GeneralType != GeneralTypes.ValidValue)
            {
                return "u";
            }

            if (IsLong == true)
            {
                return ((long)DoubleValue).ToString();
            }

            return DoubleValue.ToString(EntryConstants.StrDoubleFormat, System.Globalization.NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Display form: the same number text as ToSyntax, but an upper-case "U" for non-valid
        /// values.
        /// </summary>
        public override string ToString()
        {
            if (GeneralType == GeneralTypes.ValidValue)
            {
                if (IsLong == true)
                {
                    return ((long)DoubleValue).ToString();
                }

                return DoubleValue.ToString(EntryConstants.StrDoubleFormat, System.Globalization.NumberFormatInfo.InvariantInfo);
            }

            return "U";
        }

        public bool IsValid
        {
            get
            {
                if (GeneralType != GeneralTypes.ValidValue)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// True for whole numbers that fit in long, including those that fit in int. It runs
        /// CheckSize first if the size is still Unknown, and is false for any non-valid state.
        /// </summary>
        public bool IsLong
        {
            get
            {
                if (GeneralType != GeneralTypes.ValidValue)
                {
                    return false;
                }

                if (ValueSize == ValueSizes.Unknown)
                {
                    CheckSize();
                }

                if ((ValueSize == ValueSizes.IsLong) || (ValueSize == ValueSizes.IsInt))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True only when CheckSize classified the value as IsInt, so a whole number such as 3e10
        /// gives IsLong true but IsInt false.
        /// </summary>
        public bool IsInt
        {
            get
            {
                if (GeneralType != GeneralTypes.ValidValue)
                {
                    return false;
                }

                if (ValueSize == ValueSizes.Unknown)
                {
                    CheckSize();
                }

                if ((ValueSize == ValueSizes.IsInt))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Classifies DoubleValue and stores the result in ValueSize, so the result reflects the
        /// value at the time of the first check. A value is whole when rounding leaves it
        /// unchanged: 3.0 becomes IsInt, 3e10 becomes IsLong, and 2.5 rounds to 2 and stays
        /// IsDouble. The bounds are strict, so exactly Int32.MaxValue falls through to IsLong. NaN
        /// never equals its rounded value and infinities fail both range tests, so both stay
        /// IsDouble.
        /// </summary>
        private void CheckSize()
        {
            double dRound = Math.Round(this.DoubleValue);
            ValueSize = ValueSizes.IsDouble;

            if (dRound == this.DoubleValue)
            {
                if ((dRound > Int32.MinValue) && (dRound < Int32.MaxValue))
                {
                    ValueSize = ValueSizes.IsInt;
                }

                // Reached as a long candidate only when the int test failed; the ValueSize check
                // keeps an IsInt result from being overwritten.
                if ((ValueSize != ValueSizes.IsInt) && (dRound > Int64.MinValue) && (dRound < Int64.MaxValue))
                {
                    ValueSize = ValueSizes.IsLong;
                }
            }
        }

        /// <summary>
        /// Counts digits after the decimal point by formatting with up to twenty optional decimals
        /// in invariant culture. For 2.125 the text is "2.125" with the dot at index 1, so 5 - 1 -
        /// 1 = 3. Whole numbers print with no dot and return 0, as do non-valid values.
        /// </summary>
        public int HowManyDecimalPlaces()
        {
            if (GeneralType != GeneralTypes.ValidValue)
            {
                return 0;
            }

            int iHowMany = 0;
            string str = DoubleValue.ToString("0.####################", System.Globalization.NumberFormatInfo.InvariantInfo);
            int iDot = str.IndexOf('.');
            // The "0." format always puts at least one digit before the dot, so a found dot is at
            // index 1 or later.
            if (iDot > 0)
            {
                int iEndLength = str.Length - iDot - 1;
                if (iEndLength > iHowMany)
                {
                    iHowMany = iEndLength;
                }
            }

            return iHowMany;
        } /** HowManyDecimalPlaces **/

        // 
        // Overrides using double values
        //
        public override int GetHashCode()
        {
            // All non-valid values share hash 0, which keeps the hash consistent with them all
            // counting as equal to each other.
            if (GeneralType != GeneralTypes.ValidValue)
            {
                return 0;
            }

            return DoubleValue.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Two non-valid values are equal whatever their specific states; otherwise the raw
            // DoubleValue fields are compared. obj must be an MRdouble, because the cast is
            // unconditional.
            if ((this.GeneralType != GeneralTypes.ValidValue) && (((MRdouble)obj).GeneralType != GeneralTypes.ValidValue))
             {
                return true;
            }

            return (this.DoubleValue == ((MRdouble)obj).DoubleValue);
        }

        /// <summary>
        /// Orders non-valid before valid. Both non-valid gives 0, only obj non-valid gives 1, only
        /// this non-valid gives -1, and two valid values compare by DoubleValue.
        /// </summary>
        public int CompareTo(object obj)
        {
            if ((GeneralType != GeneralTypes.ValidValue) && (((MRdouble)obj).GeneralType != GeneralTypes.ValidValue))
            {
                return 0;
            }

            if (((MRdouble)obj).GeneralType != GeneralTypes.ValidValue)
            {
                return 1;
            }

            if (GeneralType != GeneralTypes.ValidValue)
            {
                return -1;
            }

            return this.DoubleValue.CompareTo(((MRdouble)obj).DoubleValue);
        }

        // Arithmetic
        public static MRdouble operator +(MRdouble ValA, MRdouble ValB)
        {
            // Any non-valid operand, whatever its state, makes the result ArithWithU rather than
            // passing the original state through. The same rule opens each arithmetic operator of
            // both structs.
            if (!ValA.IsValid || !ValB.IsValid)
            {
                return new MRdouble(GeneralTypes.ArithWithU);
            }

            // Any exception raised while computing the result becomes a TooBig value; the other
            // operators follow the same pattern.
            try
            {
                return new MRdouble(ValA.DoubleValue + ValB.DoubleValue);
            }
            catch
            {
                return new MRdouble(GeneralTypes.TooBig);
            }
        }

        public static MRdouble operator -(MRdouble ValA, MRdouble ValB)
        {
            if (!ValA.IsValid || !ValB.IsValid)
            {
                return new MRdouble(GeneralTypes.ArithWithU);
            }

            try
            {
                return new MRdouble(ValA.DoubleValue - ValB.DoubleValue);
            }
            catch
            {
                return new MRdouble(GeneralTypes.TooBig);
            }
        }

        public static MRdouble operator *(MRdouble ValA, MRdouble ValB)
        {
            if (!ValA.IsValid || !ValB.IsValid)
            {
                return new MRdouble(GeneralTypes.ArithWithU);
            }

            try
            {
                return new MRdouble(ValA.DoubleValue * ValB.DoubleValue);
            }
            catch
            {
                return new MRdouble(GeneralTypes.TooBig);
            }
        }

        public static MRdouble operator /(MRdouble ValA, MRdouble ValB)
        {
            if (!ValA.IsValid || !ValB.IsValid)
            {
                return new MRdouble(GeneralTypes.ArithWithU);
            }

            // Dividing zero by zero = zero!
            if ((ValA.DoubleValue == 0.0) && (ValB.DoubleValue == 0.0))
            {
                return new MRdouble(0.0);
            }

            // Any other zero divisor gives the DivideByZero state instead of an infinity. The
            // zero-over-zero test must stay first, or 0/0 would land here.
            if (ValB.DoubleValue == 0.0)
            {
                return new MRdouble(GeneralTypes.DivideByZero);
            }

            try
            {
                return new MRdouble(ValA.DoubleValue / ValB.DoubleValue);
            }
            catch
            {
                return new MRdouble(GeneralTypes.TooBig);
            }
        }

        // Comparison rules:
        //  undefined equals undefined
        //  a valid value is greater than undefined
        public static bool operator ==(MRdouble ValA, MRdouble ValB)
        {
            // Two valid values compare as numbers. Two non-valid values are equal even across
            // different states such as Unset and TooBig. One of each is unequal.
            if (ValA.IsValid && ValB.IsValid)
            {
                return (ValA.DoubleValue == ValB.DoubleValue);
            }

            if ((!ValA.IsValid) && (!ValB.IsValid))
            {
                return true;
            }

            return false;
        }

        public static bool operator !=(MRdouble ValA, MRdouble ValB)
        {
            if (ValA.IsValid && ValB.IsValid)
            {
                return (!(ValA.DoubleValue == ValB.DoubleValue));
            }

            if ((!ValA.IsValid) && (!ValB.IsValid))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A valid value beats a non-valid one: a valid 5 &gt; a non-valid value is true, the
        /// reverse is false, and two non-valid values are never greater than each other.
        /// </summary>
        public static bool operator >(MRdouble ValA, MRdouble ValB)
        {
            if (ValA.IsValid && ValB.IsValid)
            {
                return (ValA.DoubleValue > ValB.DoubleValue);
            }

            if (!ValA.IsValid && !ValB.IsValid)
            {
                return false;
            }

            if (ValA.IsValid == true)
            {
                return true;
            }
            return false;
        }

        public static bool operator <(MRdouble ValA, MRdouble ValB)
        {
            if (ValA.IsValid && ValB.IsValid)
            {
                return (ValA.DoubleValue < ValB.DoubleValue);
            }

            if (!ValA.IsValid && !ValB.IsValid)
            {
                return false;
            }

            if (ValA.IsValid == true)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two non-valid values count as equal, so &gt;= and &lt;= are both true for them, unlike
        /// &gt; and &lt;.
        /// </summary>
        public static bool operator >=(MRdouble ValA, MRdouble ValB)
        {
              if(ValA.IsValid && ValB.IsValid)
            {
                 return (ValA.DoubleValue >= ValB.DoubleValue);
            }

              if (!ValA.IsValid && !ValB.IsValid)
              {
                  return true;
              }

              if (ValA.IsValid == true)
              {
                  return true;
              }

              return false;
        }

        public static bool operator <=(MRdouble ValA, MRdouble ValB)
        {
            if (ValA.IsValid && ValB.IsValid)
            {
                return (ValA.DoubleValue <= ValB.DoubleValue);
            }
            
            if (!ValA.IsValid && !ValB.IsValid)
            {
                return true;
            }

            if (ValA.IsValid == true)
            {
                return false;
            }

            return true;
        }

        // Conversions
        // Mixed type numeric comparisons => if necessary convert longs to floats then test
        public static explicit operator MRdouble(MRlong valueToFloat)
        {
            // Keeps the MRlong state, so a non-valid long stays non-valid; the long-to-double cast
            // can lose precision above 2^53.
            return new MRdouble(valueToFloat.GeneralType, (double)valueToFloat.LongValue);
        }

        // Mixed type numeric comparisons => if necessary convert double to MRdouble then do comparison
        public static explicit operator MRdouble(double valueToUse)
        {
            // NaN becomes Unset; every other double, including infinities, becomes a valid value.
            if (Double.IsNaN(valueToUse) == true)
            {
                return new MRdouble(GeneralTypes.Unset);
            }

            return new MRdouble(GeneralTypes.ValidValue, valueToUse);
        }

        public static explicit operator MRdouble(long valueToUse)
        {
            // Wraps a plain long as a valid value; as with the MRlong conversion, large magnitudes
            // may lose precision.
            return new MRdouble(GeneralTypes.ValidValue, (double)valueToUse);
        }
    }
    
    //
    // "U" Capability & Variables
    //
    public struct MRlong : IComparable
    {
        /// <summary>
        /// Uses the same state model as MRdouble, but over a 64-bit integer.
        /// </summary>
        public long LongValue;
        public GeneralTypes GeneralType;
        public ValueSizes   ValueSize;

        /// <summary>
        /// State-only value with LongValue 0.
        /// </summary>
        public MRlong(GeneralTypes ValueTypeNew)
        {
            LongValue = 0;
            GeneralType = ValueTypeNew;
            ValueSize   = ValueSizes.Unknown;
        }

        public MRlong(long ValueNew)
        {
            LongValue = ValueNew;
            GeneralType = GeneralTypes.ValidValue;
            ValueSize   = ValueSizes.Unknown;
        }

        public MRlong(GeneralTypes ValueTypeNew, long ValueNew)
        {
            LongValue = ValueNew;
            GeneralType = ValueTypeNew;
            ValueSize   = ValueSizes.Unknown;
        }

        /// <summary>
        /// Gives lower-case "u" for non-valid values and the plain integer digits otherwise;
        /// ToString differs only in using upper-case "U".
        /// </summary>
        public string ToSyntax()
        {
            if (GeneralType != GeneralTypes.ValidValue)
            {
                return "u";
            }

            return LongValue.ToString();
        }

        public override string ToString()
        {
            if (GeneralType == GeneralTypes.ValidValue)
            {
                return LongValue.ToString();
            }

            return "U";
        }

        public bool IsValid
        {
            get
            {
                if (GeneralType != GeneralTypes.ValidValue)
                {
                    return false;
                }

                return true;
            }
        }


        //
        // Overrides using long values
        //
        public override int GetHashCode()
        {
            if (GeneralType != GeneralTypes.ValidValue)
            {
                return 0;
            }

            return LongValue.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // As in MRdouble, two non-valid values are equal regardless of state; otherwise the
            // LongValue fields are compared, and obj must be an MRlong.
            if ((this.GeneralType != GeneralTypes.ValidValue) && (((MRlong)obj).GeneralType != GeneralTypes.ValidValue))
            {
                return true;
            }

            return (this.LongValue == ((MRlong)obj).LongValue);
        }

        public int CompareTo(object obj)
        {
            // Non-valid sorts before valid, two non-valid values tie, and two valid values compare
            // by LongValue.
            if ((GeneralType != GeneralTypes.ValidValue) && (((MRlong)obj).GeneralType != GeneralTypes.ValidValue))
            {
                return 0;
            }

            if (((MRlong)obj).GeneralType != GeneralTypes.ValidValue)
            {
                return 1;
            }

            if (GeneralType != GeneralTypes.ValidValue)
            {
                return -1;
            }

            return this.LongValue.CompareTo(((MRlong)obj).LongValue);
        }

        // Arithmetic
        public static MRlong operator +(MRlong ValA, MRlong ValB)
        {
            // A non-valid operand yields ArithWithU, and any exception from the integer operation
            // becomes TooBig.
            if (!ValA.IsValid || !ValB.IsValid)
            {
                return new MRlong(GeneralTypes.ArithWithU);
            }

            try
            {
                return new MRlong(ValA.LongValue + ValB.LongValue);
            }
            catch
            {
                return new MRlong(GeneralTypes.TooBig);
            }
        }

        public static MRlong operator -(MRlong ValA, MRlong ValB)
        {
            if (!ValA.IsValid || !ValB.IsValid)
            {
                return new MRlong(GeneralTypes.ArithWithU);
            }

            try
            {
                return new MRlong(ValA.LongValue - ValB.LongValue);
            }
            catch
            {
                return new MRlong(GeneralTypes.TooBig);
            }
        }

        public static MRlong operator *(MRlong ValA, MRlong ValB)
        {
            if (!ValA.IsValid || !ValB.IsValid)
            {
                return new MRlong(GeneralTypes.ArithWithU);
            }

            try
            {
                return new MRlong(ValA.LongValue * ValB.LongValue);
            }
            catch
            {
                return new MRlong(GeneralTypes.TooBig);
            }
        }

        public static MRlong operator /(MRlong ValA, MRlong ValB)
        {
            if (!ValA.IsValid || !ValB.IsValid)
            {
                return new MRlong(GeneralTypes.ArithWithU);
            }

            // Dividing zero by zero = zero!
            if ((ValA.LongValue == 0) && (ValB.LongValue == 0))
            {
                return new MRlong(0L);
            }

            // A zero divisor with a non-zero dividend gives DivideByZero; without this test the
            // integer division would throw.
            if (ValB.LongValue == 0)
            {
                return new MRlong(GeneralTypes.DivideByZero);
            }

            // long.MinValue / -1 throws in .NET because the quotient does not fit, and the catch
            // turns that into TooBig. Integer division truncates toward zero, so 7 / 2 gives 3.
            try
            {
                return new MRlong(ValA.LongValue / ValB.LongValue);
            }
            catch
            {
                return new MRlong(GeneralTypes.TooBig);
            }
        }

        // Comparison rules:
        //  undefined equals undefined
        //  a valid value is greater than undefined
        public static bool operator ==(MRlong ValA, MRlong ValB)
        {
            // Applies the same comparison rules as MRdouble, using LongValue.
            if (ValA.IsValid && ValB.IsValid)
            {
                return (ValA.LongValue == ValB.LongValue);
            }

            if ((!ValA.IsValid) && (!ValB.IsValid))
            {
                return true;
            }

            return false;
        }

        public static bool operator !=(MRlong ValA, MRlong ValB)
        {
            if (ValA.IsValid && ValB.IsValid)
            {
                return (!(ValA.LongValue == ValB.LongValue));
            }

            if ((!ValA.IsValid) && (!ValB.IsValid))
            {
                return false;
            }

            return true;
        }

        public static bool operator >(MRlong ValA, MRlong ValB)
        {
            if (ValA.IsValid && ValB.IsValid)
            {
                return (ValA.LongValue > ValB.LongValue);
            }

            if (!ValA.IsValid && !ValB.IsValid)
            {
                return false;
            }

            if (ValA.IsValid == true)
            {
                return true;
            }
            return false;
        }

        public static bool operator <(MRlong ValA, MRlong ValB)
        {
            if (ValA.IsValid && ValB.IsValid)
            {
                return (ValA.LongValue < ValB.LongValue);
            }

            if (!ValA.IsValid && !ValB.IsValid)
            {
                return false;
            }

            if (ValA.IsValid == true)
            {
                return false;
            }
            return true;
        }

        public static bool operator >=(MRlong ValA, MRlong ValB)
        {
              // Like <=, this treats two non-valid values as equal and returns true for them.
              if(ValA.IsValid && ValB.IsValid)
            {
                 return (ValA.LongValue >= ValB.LongValue);
            }

              if (!ValA.IsValid && !ValB.IsValid)
              {
                  return true;
              }

              if (ValA.IsValid == true)
              {
                  return true;
              }

              return false;
        }

        public static bool operator <=(MRlong ValA, MRlong ValB)
        {
            if (ValA.IsValid && ValB.IsValid)
            {
                return (ValA.LongValue <= ValB.LongValue);
            }

            
            if (!ValA.IsValid && !ValB.IsValid)
            {
                return true;
            }

            if (ValA.IsValid == true)
            {
                return false;
            }

            return true;
        }

        // Conversions
        // Mixed type numeric comparisons => if necessary convert floats to longs then test
        // The value is rounded to the nearest whole number.

        public static explicit operator MRlong (MRdouble valueToFix)
        {
            // Math.Round rounds halves to the nearest even number by default, so 2.5 gives 2 and
            // 3.5 gives 4.
            double dVal = Math.Round(valueToFix.DoubleValue);

            // The strict bounds keep the cast to long in range. A non-valid input made by the
            // state-only constructor has DoubleValue 0.0, so it passes here and keeps its state
            // with value 0.
            if ((dVal < Int64.MaxValue) && (dVal > Int64.MinValue))
            {
                return new MRlong(valueToFix.GeneralType, (long)dVal);
            }

            // Out of range: a valid input such as 1e19 becomes TooBig. A valid NaN also lands
            // here, since every comparison with NaN is false.
            if (valueToFix.IsValid == true)
            {
                return new MRlong(GeneralTypes.TooBig, 0);
            }

            // A non-valid input whose DoubleValue was out of range keeps its state with value 0.
            return new MRlong(valueToFix.GeneralType, 0);
        }

        // Mixed type numeric comparisons => if necessary convert long to MRlong then test
        public static explicit operator MRlong(long valueToUse)
        {
            return new MRlong(GeneralTypes.ValidValue, valueToUse);
        }

        public static explicit operator long (MRlong valueToUse)
        {
            // Returns LongValue whatever the state, so a non-valid value made by the state-only
            // constructor yields 0.
            return valueToUse.LongValue;
        }
    }

    #endregion Scalar Value structures
}
