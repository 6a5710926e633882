/*
 * Models format options in two layers. FormatSetting and its Boolean, Numeric and Character
 * subclasses hold one option's chosen value and render it as text. FormatInfo and its matching
 * subclasses describe an option's name, description, usability and default, and NewValue returns
 * an updated copy. Both hierarchies are data contracts, so only members marked DataMember survive
 * serialization. FormatsSigDetails holds significance-test settings and exposes text properties
 * that parse user input into numeric fields and raise PropertyChanged for binding.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;

namespace VeldaTro.Britenix.Portable.Library
{
    #region FormatSetting
    /// <summary>
    /// Base for one format option value. Only StrFormat is a DataMember here, so WhichFormat,
    /// StrDescription and IsSetHere return to their defaults (0, null, false) after
    /// deserialization.
    /// </summary>
    [DataContract(Name = "F_FS")]
    public class FormatSetting : IComparable
    {
        [DataMember]
        public string StrFormat { get; set; }

        public int WhichFormat { get; set; }

        public string StrDescription { get; set; }
        public bool IsSetHere { get; set; }

        public FormatSetting()
        {
            return;
        }

        /// <summary>
        /// Dispatches on the runtime type. Each cast variable has the subclass static type, so the
        /// call binds to that subclass's Clone, which hides this one with new and returns a shallow
        /// MemberwiseClone. A plain FormatSetting matches none of the three casts and throws
        /// ArgumentException.
        /// </summary>
        public FormatSetting Clone()
        {
            FormatSettingBoolean fsBool = this as FormatSettingBoolean;
            if (fsBool != null)
            {
                return fsBool.Clone();
            }

            FormatSettingNumeric fsNum = this as FormatSettingNumeric;
            if (fsNum != null)
            {
                return fsNum.Clone();
            }

            FormatSettingCharacter fsChar = this as FormatSettingCharacter;
            if (fsChar != null)
            {
                return fsChar.Clone();
            }

            throw new ArgumentException(AllTexts.ERR_Program_Arg + " - FormatSetting Clone");
        }
        public string ShowValue { get { return ToString(); } }

        /// <summary>
        /// True only for a Boolean setting that is set here with ValueBool false; unset settings
        /// and other kinds give false.
        /// </summary>
        public bool IsLogicalFalse
        {
            get
            {
                if (IsSetHere == false)
                {
                    return false;
                }

                FormatSettingBoolean fsBool = this as FormatSettingBoolean;
                if ((fsBool == null) || (fsBool.ValueBool == true))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Mirrors IsLogicalFalse: the setting must be set here, Boolean, and have ValueBool true.
        /// </summary>
        public bool IsLogicalTrue
        {
            get
            {
                if (IsSetHere == false)
                {
                    return false;
                }

                FormatSettingBoolean fsBool = this as FormatSettingBoolean;
                if ((fsBool == null) || (fsBool.ValueBool == false))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// True for any set-here setting that is not Boolean, whether numeric or character.
        /// </summary>
        public bool IsOther
        {
            get
            {
                if ((IsSetHere == false) || (this is FormatSettingBoolean))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Subclasses override ToString, so virtual dispatch reaches their versions directly; for a
        /// plain FormatSetting none of the casts match and the result is "???".
        /// </summary>
        public override string ToString()
        {
            FormatSettingBoolean fsBool = this as FormatSettingBoolean;
            if (fsBool != null)
            {
                return fsBool.ToString();
            }

            FormatSettingNumeric fsNum = this as FormatSettingNumeric;
            if (fsNum != null)
            {
                return fsNum.ToString();
            }

            FormatSettingCharacter fsChar = this as FormatSettingCharacter;
            if (fsChar != null)
            {
                return fsChar.ToString();
            }

            return "???";
        }

        public int CompareTo(object obj)
        {
            FormatSetting fsOtherSetting = (FormatSetting)obj;
            return FormatSetting.DoCompare(this, fsOtherSetting);
        }

        /// <summary>
        /// Orders by StrFormat using string.CompareTo, which is culture-sensitive. fsThis.StrFormat
        /// must be non-null, while a null fsThat.StrFormat sorts first.
        /// </summary>
        public static int DoCompare(FormatSetting fsThis, FormatSetting fsThat)
        {
            return fsThis.StrFormat.CompareTo(fsThat.StrFormat);
        }
    }
    #endregion FormatSetting

    #region FormatSettingBoolean
    [DataContract(Name = "F_FSB")]
    public class FormatSettingBoolean : FormatSetting
    {
        [DataMember]
        public bool ValueBool { get; set; }
        
        public FormatSettingBoolean()
        {
        }

        /// <summary>
        /// Stores the format name upper-cased so DoCompare sees a single case; strFormatNew must
        /// not be null.
        /// </summary>
        public FormatSettingBoolean(int WhichNew, string strFormatNew, bool ValueNew)
        {
            WhichFormat = WhichNew;
            StrFormat = strFormatNew.ToUpper();
            ValueBool = ValueNew;
            return;
        }

        public new FormatSettingBoolean Clone()
        {
            return (FormatSettingBoolean)this.MemberwiseClone();
        }

        /// <summary>
        /// True prints the bare name and false prefixes N, so a setting named ABC prints "ABC" or
        /// "NABC".
        /// </summary>
        public override string ToString()
        {
            if (ValueBool == true)
            {
                return StrFormat;
            }

            return "N" + StrFormat;
        }
    }
    #endregion FormatSettingBoolean

    #region FormatSettingNumeric
    [DataContract(Name = "F_FSN")]
    public class FormatSettingNumeric : FormatSetting
    {
        [DataMember]
        public long ValueLong { get; set; }

        public FormatSettingNumeric()
        {
        }

        public FormatSettingNumeric(int WhichNew, string strFormatNew, long ValueNew)
        {
            WhichFormat = WhichNew;
            StrFormat = strFormatNew.ToUpper();
            ValueLong = ValueNew;
            return;
        }

        public new FormatSettingNumeric Clone()
        {
            return (FormatSettingNumeric)this.MemberwiseClone();
        }

        public override string ToString()
        {
            // Int64.MinValue is printed as U, so W with that value prints "WU", while W with 12
            // prints "W12".
            if (ValueLong == Int64.MinValue)
            {
                return StrFormat + "U";
            }

            return StrFormat + ValueLong.ToString();
        }
    }
    #endregion FormatSettingNumeric

    #region FormatSettingCharacter
    [DataContract(Name = "F_FSC")]
    public class FormatSettingCharacter : FormatSetting
    {
        [DataMember]
        public char ValueChar { get; set; }

        public FormatSettingCharacter()
        {
        }

        public FormatSettingCharacter(int WhichNew, string strFormatNew, char charValueNew)
        {
            WhichFormat = WhichNew;
            StrFormat = strFormatNew.ToUpper();
            ValueChar = charValueNew;
            return;
        }

        public new FormatSettingCharacter Clone()
        {
            return (FormatSettingCharacter)this.MemberwiseClone();
        }

        public override string ToString()
        {
            // Prints the name followed by the character in single quotes, so C with '-' gives
            // "C'-'".
            return StrFormat + "'" + ValueChar.ToString() + "'";
        }
    }
    #endregion FormatSettingCharacter

    #region FormatInfo
    /// <summary>
    /// Base description of a format option. Only Ft, StrName and StrDescription are DataMembers, so
    /// Usable and the three flags are not carried through serialization.
    /// </summary>
    [DataContract(Name = "F_FI")]
    public class FormatInfo
    {
        [DataMember]
        public FormatType Ft { get; set; }

        [DataMember]
        public string StrName { get; set; }

        [DataMember]
        public string StrDescription { get; set; }

        public FormatInfo()
        {
            return;
        }

        /// <summary>
        /// Returns a shallow copy of the runtime subtype. A plain FormatInfo matches none of the
        /// casts and yields null, whereas FormatSetting.Clone throws in that case.
        /// </summary>
        public FormatInfo Clone()
        {
            FormatInfoBoolean fsLBool = this as FormatInfoBoolean;
            if (fsLBool != null)
            {
                return (FormatInfoBoolean)fsLBool.MemberwiseClone();
            }

            FormatInfoNumeric fsLLong = this as FormatInfoNumeric;
            if (fsLLong != null)
            {
                return (FormatInfoNumeric)fsLLong.MemberwiseClone();
            }

            FormatInfoCharacter fsLChar = this as FormatInfoCharacter;
            if (fsLChar != null)
            {
                return (FormatInfoCharacter)fsLChar.MemberwiseClone();
            }

            return null;
        }

        public FormatUsable Usable { get; set; }
        public bool AllowedOnOverlay { get; set; }
        public bool NotAllowedInGlobal { get; set; }
        public bool AskForSTP {get; set;}

        /// <summary>
        /// True when the option's usability is Unknown or Obsolete.
        /// </summary>
        public bool NotValidFormat
        {
            get
            {
                if ((Usable == FormatUsable.Unknown) || (Usable == FormatUsable.Obsolete))
                {
                    return true;
                }

                // No other option
                return false;
            }
        }
     
        /// <summary>
        /// True when Usable is one of the three CL values.
        /// </summary>
        public bool CLOnlyFormat
        {
            get
            {
                if ((Usable == FormatUsable.CLCompile) || (Usable == FormatUsable.CLExecute) || (Usable == FormatUsable.CLPrint))
                {
                    return true;
                }

                // No other option
                return false;
            }
        }

    }
    #endregion FormatInfo

    #region FormatInfoBoolean
    [DataContract(Name = "F_FIL")]
    public class FormatInfoBoolean : FormatInfo
    {
        [DataMember]
        public bool ValueBool { get; set; }

        public FormatInfoBoolean()
        {
            // Sets Ft to Logical; the full constructor chains here through this(), so each
            // instance gets it before its other fields are set.
            Ft = FormatType.Logical;
        }

        public FormatInfoBoolean(string StrNameNew, string StrDescriptionNew, FormatUsable UsableNew, bool DefaultNew) : this()
        {
            StrName        = StrNameNew;
            StrDescription = StrDescriptionNew;
            Usable         = UsableNew;
            ValueBool      = DefaultNew;
        }

        public FormatInfoBoolean NewValue(bool valueNew)
        {
            // Returns a shallow copy carrying the new value, leaving this instance and its default
            // untouched.
            FormatInfoBoolean fBool = (FormatInfoBoolean)this.MemberwiseClone();
            fBool.ValueBool = valueNew;

            return fBool;
        }
    }
    #endregion FormatInfoBoolean

    #region FormatInfoNumeric
    [DataContract(Name = "F_FIN")]
    public class FormatInfoNumeric : FormatInfo
    {
        [DataMember]
        public long ValueLong { get; set; }

        [DataMember]
        public long Min { get; set; }

        /// <summary>
        /// Min and Max are stored as given; NewValue copies a value without comparing it to them.
        /// </summary>
        [DataMember]
        public long Max { get; set; }
        public FormatInfoNumeric()
        {
            // Sets Ft to Long, including for instances made by the full constructor via this().
            Ft = FormatType.Long;
        }

        public FormatInfoNumeric(string StrNameNew, string StrDescriptionNew, FormatUsable UsableNew, long DefaultNew, long MinNew, long MaxNew) : this()
        {
            StrName        = StrNameNew;
            StrDescription = StrDescriptionNew;
            Usable         = UsableNew;
            ValueLong      = DefaultNew;
            Min            = MinNew;
            Max            = MaxNew;
        }

        public FormatInfoNumeric NewValue(long valueNew)
        {
            FormatInfoNumeric fNum = (FormatInfoNumeric)this.MemberwiseClone();
            fNum.ValueLong = valueNew;

            return fNum;
        }
    }
    #endregion FormatInfoNumeric

    #region FormatInfoCharacter
    [DataContract(Name = "F_FIC")]
    public class FormatInfoCharacter : FormatInfo
    {
        [DataMember]
        public char ValueChar { get; set; }

        public FormatInfoCharacter()
        {
            // Sets Ft to Character, including for instances made by the full constructor via
            // this().
            Ft = FormatType.Character;
        }

        public FormatInfoCharacter(string StrNameNew, string StrDescriptionNew, FormatUsable UsableNew, char DefaultNew) : this()
        {
            StrName        = StrNameNew;
            StrDescription = StrDescriptionNew;
            Usable         = UsableNew;
            ValueChar      = DefaultNew;
        }

        public FormatInfoCharacter NewValue(char valueNew)
        {
            FormatInfoCharacter fSetC = (FormatInfoCharacter)this.MemberwiseClone();
            fSetC.ValueChar = valueNew;

            return fSetC;
        }
    }

    #endregion FormatInfoCharacter

    /// <summary>
    /// Holds significance settings edited through text. The Str properties parse input into the
    /// double and char properties and raise PropertyChanged under the Str name. Assigning the
    /// numeric properties directly raises nothing.
    /// </summary>
    public class FormatsSigDetails : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public double SigLevelA{ get; set; }
        public double SigLevelB { get; set; }
        public double SigLevelC { get; set; }
        public double SigMinPropBase { get; set; }
        public double SigMinMeanBase { get; set; }
        public char SigTotalMarkerA { get; set; }
        public char SigTotalMarkerB { get; set; }
        
        /// <summary>
        /// Raw text last typed for each level, read back by the getters to tell "99", "99." and
        /// "99.9" apart while the user types.
        /// </summary>
        private string StrSigLevelKeepA{ get; set; }
        private string StrSigLevelKeepB { get; set; }
        private string StrSigLevelKeepC { get; set; }

        /// <summary>
        /// SigMinMeanBase is not set here and starts at 0, so StrSigMinMeanBase shows "2" until a
        /// value in its range is stored. Level C starts at 0, which its getter shows as blank.
        /// </summary>
        public FormatsSigDetails()
        {
            SigLevelA = 95;
            SigLevelB = 99;
            SigLevelC = 0;

            StrSigLevelKeepA = "95";
            StrSigLevelKeepB = "99";
            StrSigLevelKeepC = "";

            SigMinPropBase   = 30;
            SigTotalMarkerA  = '+';
            SigTotalMarkerB  = '+';
        }

        protected   void OnPropertyChanged(string name)
        {
            // Raises PropertyChanged only when a handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public string StrSigLevelA
        {
            get
            {
                // Values outside (0, 99.9] show blank, and values under 99 show as whole numbers,
                // so 95 gives "95". At 99 and above, the kept text decides. Typed "99" shows "99",
                // and typed "99." shows "99." so the dot survives while typing. Exactly 99.9 shows
                // "99.9". Any other value of 99 or more, such as 99.5 from "99.5", shows "99.".
                if ((SigLevelA <= 0) || (SigLevelA > 99.9))
                {
                    return "";
                }

                if(SigLevelA < 99)
                {
                    return SigLevelA.ToString("0");
                }
                else if(StrSigLevelKeepA == "99")
                {
                    return "99";
                }
                else if ((StrSigLevelKeepA == "99.") || (SigLevelA != 99.9))
                {
                    return "99.";
                }
                else
                {
                    return SigLevelA.ToString("0.0");
                }
            }
            set
            {
                // The raw text is kept before validation, so even unparsable input updates what
                // the getter compares against, though no notification is raised for it.
                StrSigLevelKeepA = value;

                // Blank or whitespace-only input clears the level to 0, which the getter shows as
                // blank.
                if (string.IsNullOrEmpty((value).Trim()) == true)
                {
                    SigLevelA = 0;
                    this.OnPropertyChanged("StrSigLevelA");
                    return;
                }

                double dVal;
                bool boolDouble = Double.TryParse(value, out dVal);

                if (boolDouble == false)
                {
                    return;
                }

                // Rounds to one decimal by formatting and re-parsing in the current culture: 97.46
                // becomes "97.5" and then 97.5.
                string strDouble = dVal.ToString("0.0");
                SigLevelA = Double.Parse(strDouble);
                this.OnPropertyChanged("StrSigLevelA");
           }
        }

        public string StrSigLevelB
        {
            get
            {
                // Applies the same display rules as StrSigLevelA, to level B and its kept text.
                if ((SigLevelB <= 0) || (SigLevelB > 99.9))
                {
                    return "";
                }

                if (SigLevelB < 99)
                {
                    return SigLevelB.ToString("0");
                }
                else if (StrSigLevelKeepB == "99")
                {
                    return "99";
                }
                else if ((StrSigLevelKeepB == "99.") || (SigLevelB != 99.9))
                {
                    return "99.";
                }
                else
                {
                    return SigLevelB.ToString("0.0");
                }
            }
            set
            {
                StrSigLevelKeepB = value;
                
                if (string.IsNullOrEmpty((value).Trim()) == true)
                {
                    SigLevelB = 0;
                    this.OnPropertyChanged("StrSigLevelB");
                    return;
                }

                double dVal;
                bool boolDouble = Double.TryParse(value, out dVal);
      
                if (boolDouble == false)
                {
                    return;
                }

                string strDouble = dVal.ToString("0.0");
                SigLevelB = Double.Parse(strDouble);
                this.OnPropertyChanged("StrSigLevelB");
            }
        }

        public string StrSigLevelC
        {
            get
            {
                // Applies the same display rules as StrSigLevelA, to level C and its kept text.
                if ((SigLevelC <= 0) || (SigLevelC > 99.9))
                {
                    return "";
                }

                if (SigLevelC < 99)
                {
                    return SigLevelC.ToString("0");
                }
                else if (StrSigLevelKeepC == "99")
                {
                    return "99";
                }
                else if ((StrSigLevelKeepC == "99.") || (SigLevelC != 99.9))
                {
                    return "99.";
                }
                else
                {
                    return SigLevelC.ToString("0.0");
                }
            }
            set
            {
                StrSigLevelKeepC = value;

                if (string.IsNullOrEmpty((value).Trim()) == true)
                {
                    SigLevelC = 0;
                    this.OnPropertyChanged("StrSigLevelC");
                    return;
                }

                double dVal;
                bool boolDouble = Double.TryParse(value, out dVal);

                if (boolDouble == false)
                {
                    return;
                }

                string strDouble = dVal.ToString("0.0");
                SigLevelC = Double.Parse(strDouble);
                this.OnPropertyChanged("StrSigLevelC");
            }
        }

        public string StrSigMinPropBase
        {
            get
            {
                // Shows "30" for any stored value outside 5 to 100, so storing 3 keeps 3 but
                // displays 30.
                if ((SigMinPropBase < 5) || (SigMinPropBase > 100))
                {
                    return "30";
                }

                return SigMinPropBase.ToString("0");
            }
            set
            {
                if (string.IsNullOrEmpty((value).Trim()) == true)
                {
                    SigMinPropBase = 30;
                    this.OnPropertyChanged("StrSigMinPropBase");
                    return;
                }

                double dVal;
                bool boolDouble = Double.TryParse(value, out dVal);
                if (boolDouble == false)
                {
                    return;
                }

                // Rounds to a whole number by format and re-parse, so 12.6 becomes 13.
                string strDouble = dVal.ToString("0");
                SigMinPropBase = Double.Parse(strDouble);
                this.OnPropertyChanged("StrSigMinPropBase");
            }
        }

        public string StrSigMinMeanBase
        {
            get
            {
                // Shows "2" for any stored value outside 1 to 100; blank input stores 2.
                if ((SigMinMeanBase < 1) || (SigMinMeanBase > 100))
                {
                    return "2";
                }

                return SigMinMeanBase.ToString("0");
            }
            set
            {
                if (string.IsNullOrEmpty((value).Trim()) == true)
                {
                    SigMinMeanBase = 2;
                    this.OnPropertyChanged("StrSigMinMeanBase");
                    return;
                }

                double dVal;
                bool boolDouble = Double.TryParse(value, out dVal);
                if (boolDouble == false)
                {
                    return;
                }

                string strDouble = dVal.ToString("0");
                SigMinMeanBase = Double.Parse(strDouble);
                this.OnPropertyChanged("StrSigMinMeanBase");
            }
        }

        public string StrSigTotalMarkerA
        {
            get
            {
                return SigTotalMarkerA.ToString();
            }
            set
            {
                // Blank or whitespace-only input stores a space. Otherwise the first character of
                // the untrimmed text is kept, so " x" stores a space.
                if (string.IsNullOrEmpty((value).Trim()) == true)
                {
                    SigTotalMarkerA = (char)32;
                    this.OnPropertyChanged("StrSigTotalMarkerA");
                    return;
                }

                SigTotalMarkerA = value[0];
                this.OnPropertyChanged("StrSigTotalMarkerA");
            }
        }

        public string StrSigTotalMarkerB
        {
            get
            {
                return SigTotalMarkerB.ToString();
            }
            set
            {
                // Follows the same rules as StrSigTotalMarkerA, for marker B.
                if (string.IsNullOrEmpty((value).Trim()) == true)
                {
                    SigTotalMarkerB = (char)32;
                    this.OnPropertyChanged("StrSigTotalMarkerB");
                    return;
                }

                SigTotalMarkerB = value[0];
                this.OnPropertyChanged("StrSigTotalMarkerB");
            }
        }

    }
}
