/*
 * Describes one data location: either a special field (job, serial or card number) or an entry,
 * optionally narrowed to one response with a data code from 1 to 12 and a display character. The
 * constructor used decides the kind, and each constructor checks its own rules. The read-only
 * fields cannot change afterwards, while the special kind and the duplicate and faulty flags can
 * be set later. Instances sort by location and then by data code, and the display properties build
 * labels from the entry name, response number and code character.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    public class DataLocInfo : IComparable
    {
        #region Variables & Properties
        private readonly Entry entry;                                   // null if not an entry
        private readonly AnswerType typeOfAnswer;                       // unknown if not an entry
        private readonly int dataLocation;

        public DataLocInfoSpecials Dlis { get; set; }
        private readonly int responseBase1;                            // 0 if not an entry
        private readonly int dataCodeAsIntBase1;                        // 0 if not an entry
        /// <summary>
        /// Holds a space unless the response constructor set it, and that constructor rejects a
        /// space.
        /// </summary>
        private readonly char dataCodeAsChar;

        /// <summary>
        /// The duplicate and faulty flags start false in every constructor and change only through
        /// the Duplicate and Faulty properties.
        /// </summary>
        private bool duplicateLoc { get; set; }
        private bool faultyLoc { get; set; }
        #endregion

        #region Construction
        public DataLocInfo() { }
        /// <summary>
        /// Accepts only the job, serial or card kinds and throws for any other; no entry is
        /// attached.
        /// </summary>
        public DataLocInfo(DataLocInfoSpecials dlisNew, int dlNew)
        {
            Dlis = dlisNew;
            typeOfAnswer = AnswerType.Unknown;
            responseBase1 = 0;
            duplicateLoc = false;
            faultyLoc = false;
            entry = null;
            dataCodeAsIntBase1 = 0;
            dataCodeAsChar = ' ';
            if (dlisNew == DataLocInfoSpecials.JobNumber || dlisNew == DataLocInfoSpecials.SerialNumber || dlisNew == DataLocInfoSpecials.CardNumber)
                dataLocation = dlNew;
            else
                throw new ArgumentException(AllTexts.ERR_Program_Arg + " - DataLocInfo 1");
            return;
        }

        /// <summary>
        /// Covers a whole entry at one location, with no response or data code.
        /// </summary>
        public DataLocInfo(Entry entryIn, AnswerType responseTypeIn, int dlNew)
        {
            Dlis = DataLocInfoSpecials.Entry;
            responseBase1 = 0;
            duplicateLoc = false;
            faultyLoc = false;
            dataCodeAsIntBase1 = 0;
            dataCodeAsChar = ' ';

            entry = entryIn;
            typeOfAnswer = responseTypeIn;
            dataLocation = dlNew;
            return;
        }

        /// <summary>
        /// Ties an entry response to a location and data code. The fields are assigned first, then
        /// a response below 1, a space character or a code outside 1 to 12 throws.
        /// </summary>
        public DataLocInfo(Entry entryIn, AnswerType responseTypeIn, int rInBase1, int dlNew, int dcNew, char dcacNew)
        {
            Dlis = DataLocInfoSpecials.Entry;
            duplicateLoc = false;
            faultyLoc = false;

            entry = entryIn;
            typeOfAnswer = responseTypeIn;
            dataLocation = dlNew;

            responseBase1 = rInBase1;
            dataCodeAsIntBase1 = dcNew;
            dataCodeAsChar = dcacNew;
            if (responseBase1 <= 0 || dataCodeAsChar == ' ' || dataCodeAsIntBase1 <= 0 || dataCodeAsIntBase1 > 12)
                throw new ArgumentException(AllTexts.ERR_Program_Arg + " - DataLocInfo 3");
            return;
        }
        #endregion

        #region Clone
        /// <summary>
        /// Copies shallowly, so the copy shares the same Entry object as the original.
        /// </summary>
        public DataLocInfo Clone()
        {
            return (DataLocInfo)this.MemberwiseClone();
        }
        #endregion

        #region Interface IComparable
        /// <summary>
        /// Orders by location, then by data code. Location 4 with code 2 sorts after location 4
        /// with code 1 and before location 5 with code 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            DataLocInfo dli = (DataLocInfo)obj;

            if (dataLocation > dli.dataLocation)
                return 1;
            if (dataLocation < dli.dataLocation)
                return -1;
            if (dataCodeAsIntBase1 > dli.dataCodeAsIntBase1)
                return 1;
            if (dataCodeAsIntBase1 < dli.dataCodeAsIntBase1)
                return -1;
            return 0;
        }
        #endregion

        #region Public To String for display
        public DataLocInfoSpecials DataLocInfoSpecial
        {
            get { return Dlis; }
        }
        /// <summary>
        /// An entry with response 3 shows as "Name /3"; in every other case this falls back to
        /// EntryName.
        /// </summary>
        public string EntryNameDisplay
        {
            get
            {
                if (Dlis == DataLocInfoSpecials.Entry && responseBase1 != 0)
                    return entry.Name + " /" + responseBase1.ToString();
                return EntryName;
            }
        }
        /// <summary>
        /// Location 12 with code character x shows as "12 /x" when a response is set, otherwise as
        /// "12".
        /// </summary>
        public string DataLocationDisplay
        {
            get
            {
                if (responseBase1 == 0)
                    return dataLocation.ToString();
                return dataLocation.ToString() + " /" + dataCodeAsChar.ToString();
            }
        }
        public Entry Entry
        {
            get { return entry; }
        }
        /// <summary>
        /// Special kinds map to fixed label texts, and an unrecognised kind gives "?".
        /// </summary>
        public string EntryName
        {
            get
            {
                if (Dlis == DataLocInfoSpecials.Entry)
                    return entry.Name;
                if (Dlis == DataLocInfoSpecials.JobNumber)
                    return AllTexts.INF_Global_Job;
                if (Dlis == DataLocInfoSpecials.SerialNumber)
                    return AllTexts.INF_Global_Serial;
                if (Dlis == DataLocInfoSpecials.CardNumber)
                    return AllTexts.INF_Global_Card;
                return "?";
            }
        }
        public AnswerType AnswerType
        {
            get { return typeOfAnswer; }
        }
        public int ResponseBase1
        {
            get { return responseBase1; }
        }
        public int DataLocation
        {
            get { return dataLocation; }
        }
        public char DataCodeAsCharUser
        {
            get { return dataCodeAsChar; }
        }

        public int DataCodeAsIntBase1
        {
            get { return dataCodeAsIntBase1; }
        }

        public bool Duplicate
        {
            get { return duplicateLoc; }
            set { duplicateLoc = value; }
        }
        public bool Faulty
        {
            get { return faultyLoc; }
            set { faultyLoc = value; }
        }
        #endregion
    }
}
