using System;
using System.Collections.Generic;
using System.Linq;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// A logging operation for input of data
    /// </summary>
    public class DataLog
    {
        /// <summary>
        /// Construct from the basics
        /// </summary>
        /// <param name="sOccasionNew">Description of the log occassion</param>
        /// <param name="sDetailsNew">Extra details if any</param>
        /// <param name="MaxToShowNew">Maximum number to hold in the log</param>
        public DataLog(string sOccasionNew, string sDetailsNew, Int64 MaxToShowNew)
        {
            StartLog(sOccasionNew, sDetailsNew, MaxToShowNew);
        }
        /// <summary>
        /// New log with project for media handling
        /// </summary>
        /// <param name="sOccasionNew">Occasion</param>
        /// <param name="sDetailsNew">Details</param>
        /// <param name="MaxToShowNew">MaxToShow</param>
        /// <param name="strProjectFull">The full name of the data project</param>
        public DataLog(string sOccasionNew, string sDetailsNew, Int64 MaxToShowNew, string strProjectFull)
        {
            StartLog(sOccasionNew, sDetailsNew, MaxToShowNew);
            // StartLog never touches StrProjectFull, so this value survives later StartLog or
            // RestartDataLog calls.
            StrProjectFull = strProjectFull;
        }

        /// <summary>
        /// Start the log for a new session of logging
        /// </summary>
        /// <param name="sOccasionNew">Description of the log occassion</param>
        /// <param name="sDetailsNew">Extra details if any</param>
        /// <param name="MaxToShowNew">Maximum number to hold in the log</param>
        public void StartLog(string sOccasionNew, string sDetailsNew, Int64 MaxToShowNew)
        {
            // Dropping the collection makes HasContents false and TotalAdded and TotalToShow 0.
            // HasDuplicateSerials, FirstIsRowNum and StrProjectFull are kept.
            this.dlic = null;
            this.maxToShow = MaxToShowNew;
            this.dtStart = DateTime.UtcNow;
            this.sOccasion = sOccasionNew;
            this.sDetails = sDetailsNew;
            this.dll = DataLogLevels.None;
        }

        /// <summary>
        /// Restart the log - clearing existing log but keeping the occassion and details,
        /// and a new start time
        /// </summary>
        public void RestartDataLog()
        {
            // MaxToShow, Occasion and Details are kept; only the items, the level and the start
            // time are reset.
            this.dlic = null;
            this.dtStart = DateTime.UtcNow;
            this.dll = DataLogLevels.None;
        }

        // access functions
        /// <summary>
        /// Has duplicate serials set when duplicates are found
        /// </summary>
        public bool HasDuplicateSerials
        {
            get { return hasDuplicateSerials; }
            set { hasDuplicateSerials = value; }
        }

        /// <summary>
        /// Get or set the maximum to show limit
        /// </summary>
        public Int64 MaxToShow
        {
            get { return maxToShow; }
            // Takes effect only for a collection created after this. Once items exist, the
            // collection keeps the limit it was built with until StartLog or RestartDataLog drops
            // it.
            set { maxToShow = value; }
        }

        /// <summary>
        /// First is row num for row header used
        /// </summary>
        public bool FirstIsRowNum { get; set; }

        /// <summary>
        /// Has some logging been completed
        /// </summary>
        public bool HasContents { get { return dlic != null; } }

        /// <summary>
        /// List of log messages
        /// </summary>
        public DataLogItemCollection DataLogItems { get { return dlic; } }

        /// <summary>
        /// Item identfies what the logging is about
        /// </summary>
        public string Occasion { get { return sOccasion; } }

        /// <summary>
        /// Details for the occasion
        /// </summary>
        public string Details { get { return sDetails; } }

        /// <summary>
        /// Date and time of occasion
        /// </summary>
        public DateTime DateTime { get { return dtStart; } }

        /// <summary>
        /// Highest logged error level
        /// </summary>
        public DataLogLevels DataLogLevel { get { return dll; } }

        /// <summary>
        /// Get or set the project name for media file handling
        /// </summary>
        public string StrProjectFull { get; set; }

        /// <summary>
        /// Total added
        /// </summary>
        /// <returns></returns>
        public Int64 TotalAdded { get { if (dlic != null) { return dlic.TotalAdded; } return 0; } }

        /// <summary>
        /// Total added that's to be added
        /// </summary>
        /// <returns></returns>
        public Int64 TotalToShow { get { if (dlic != null) { return dlic.Count; } return 0; } }

        /// <summary>
        /// Add to the log
        /// </summary>
        /// <param name="dlit">Message identifying the issue - includes the error level</param>
        /// <param name="sExtra">Text with info about it</param>
        public void AddItem(DataLogItemTypes dlit, string sExtra = null)
        {
            // The level is raised before the room check, so DataLogLevel covers items that
            // AddIfRoom drops. Example: with MaxToShow 2, adding a warning, a warning and an error
            // keeps the two warnings, yet DataLogLevel is Error, TotalAdded 3 and TotalToShow 2.
            this.SetLevel(dlit);
            // Created on first use, so HasContents stays false until something is added.
            if (dlic == null)
                dlic = new DataLogItemCollection(this.maxToShow);
            DataLogItem dli = new DataLogItem(dlit, null, null, sExtra, null);
            dlic.AddIfRoom(dli);
        }

        /// <summary>
        /// Add to the log
        /// </summary>
        /// <param name="dlit">Message identifying the issue - includes the error level</param>
        /// <param name="rsdNew">Serial record</param>
        /// <param name="entryNew">Entry effected</param>
        public void AddItem(DataLogItemTypes dlit, RawSerialDetail rsdNew, Entry entryNew)
        {
            SetLevel(dlit);
            if (dlic == null)
                dlic = new DataLogItemCollection(maxToShow);
            DataLogItem dli = new DataLogItem(dlit, rsdNew, entryNew, null, null);
            dlic.AddIfRoom(dli);
        }
        /// <summary>
        /// Add to the log - note that the expected entry for this entry is required
        /// </summary>
        /// <param name="dlit">Message identifying the issue - includes the error level</param>
        /// <param name="rsdNew">Serial record</param>
        /// <param name="entryNew">The expected entry</param>
        /// <param name="sExtra">Text with info about it</param>
        public void AddItem(DataLogItemTypes dlit, RawSerialDetail rsdNew, Entry entryNew, string sExtra)
        {
            SetLevel(dlit);
            if (dlic == null)
                dlic = new DataLogItemCollection(maxToShow);
            DataLogItem dli = new DataLogItem(dlit, rsdNew, entryNew, sExtra, null);
            dlic.AddIfRoom(dli);
        }
        /// <summary>
        /// Add to the log - note that the expected entry for this entry is required
        /// </summary>
        /// <param name="dlit">Message identifying the issue - includes the error level</param>
        /// <param name="rsdNew">Serial record</param>
        /// <param name="entryNew">The expected entry</param>
        /// <param name="eNew">An exception - to handle</param>
        public void AddItem(DataLogItemTypes dlit, RawSerialDetail rsdNew, Entry entryNew, Exception eNew)
        {
            SetLevel(dlit);
            if (dlic == null)
                dlic = new DataLogItemCollection(maxToShow);
            DataLogItem dli = new DataLogItem(dlit, rsdNew, entryNew, null, eNew);
            dlic.AddIfRoom(dli);
        }
        /// <summary>
        /// Add to the log - note that the expected entry for this entry is required
        /// </summary>
        /// <param name="dlit">Message identifying the issue - includes the error level</param>
        /// <param name="rsdNew">Serial record</param>
        /// <param name="entryNew">The expected entry</param>
        /// <param name="eNew">An exception - to handle</param>
        public void AddItem(DataLogItemTypes dlit, RawSerialDetail rsdNew, Entry entryNew, string sExtra, Exception eNew)
        {
            SetLevel(dlit);
            if (dlic == null)
                dlic = new DataLogItemCollection(maxToShow);
            DataLogItem dli = new DataLogItem(dlit, rsdNew, entryNew, sExtra, eNew);
            dlic.AddIfRoom(dli);
        }

        /// <summary>
        /// Get the real error level from the message type
        /// </summary>
        /// <param name="dlit">The item</param>
        /// <returns>The error level</returns>
        public DataLogLevels GetLevel(DataLogItemTypes dlit)
        {
            // The level comes from the enum member's name prefix, so renaming a member changes its
            // level. AbortProjectChanged gives Abort, ErrorRawRead gives Error, and
            // InformationRowUnused and Debug both give Information.
            if (dlit.ToString().StartsWith("Abort"))
            {
                return DataLogLevels.Abort;
            }
            else if (dlit.ToString().StartsWith("Error"))
            {
                return DataLogLevels.Error;
            }
            else if (dlit.ToString().StartsWith("Warning"))
            {
                return DataLogLevels.Warning;
            }
            return DataLogLevels.Information;
        }

        /// <summary>
        /// Set the level counter for this log list
        /// </summary>
        /// <param name="dlit">A log item</param>
        private void SetLevel(DataLogItemTypes dlit)
        {
            DataLogLevels eLevel = GetLevel(dlit);
            // Compares underlying values, so DataLogLevels must be numbered in rising severity and
            // fit in a short. The level only rises until StartLog or RestartDataLog resets it to
            // None.
            if ((short)eLevel > (short)this.dll)
            {
                this.dll = eLevel;
            }
        }

        // data
        DataLogItemCollection dlic;
        DateTime dtStart;
        Int64 maxToShow;
        string sOccasion;       // Occassion for logging, e.g Tests of the data
        string sDetails;        // File name of the raw datafile, e.g.
        DataLogLevels dll;      // level of logging for the set, recorded as it go
        bool hasDuplicateSerials;   // duplicate serial numbers found

    }

    /// <summary>
    /// A class to store DataLogItem items
    /// </summary>
    public class DataLogItemCollection : List<DataLogItem>
    {
        /// <summary>
        /// Zero means no limit.
        /// </summary>
        public Int64 MaxToShow;
        public Int64 TotalAdded;

        /// <summary>
        /// Log with a limit set defined here
        /// </summary>
        /// <param name="MaxToShowNew">The limit</param>
        public DataLogItemCollection(Int64 MaxToShowNew)
        {
            MaxToShow = MaxToShowNew;
        }

        /// <summary>
        /// Add a message to the log - until the maximum is reached
        /// </summary>
        /// <param name="dliNew">The message</param>
        /// <returns>T/F for space, true if added</returns>
        public bool AddIfRoom(DataLogItem dliNew)
        {
            // Counted before the room check, so TotalAdded includes dropped items.
            TotalAdded++;
            // Example: MaxToShow 100 with 150 calls keeps the first 100, returns false for the
            // last 50, and leaves TotalAdded at 150.
            if (MaxToShow == 0 || this.Count < MaxToShow)
            {
                this.Add(dliNew);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Classs to hold a log entry
    /// </summary>
    public class DataLogItem
    {
        /// <summary>
        /// All fields are readonly, so an item never changes after construction. Any argument may
        /// be null; the AsString properties turn null into an empty string, and a Sequence of 0
        /// also shows as empty.
        /// </summary>
        public DataLogItem(DataLogItemTypes dlitNew, RawSerialDetail rsdNew, Entry entryNew, string sExtraNew, Exception eNew)
        {
            this.dlit = dlitNew;
            this.rsd = rsdNew;
            this.entry = entryNew;
            this.sExtra = sExtraNew;
            this.eError = eNew;
        }

        /// <summary>
        /// The message type
        /// </summary>
        public DataLogItemTypes DataLogItemType { get { return dlit; } }

        /// <summary>
        /// Raw serial detail object
        /// </summary>
        public RawSerialDetail RawSerialDetail { get { return rsd; } }

        /// <summary>
        /// Entry at issue
        /// </summary>
        public Entry EntryAtFault { get { return entry; } }

        /// <summary>
        /// Extra info for logging
        /// </summary>
        public string Extra { get { return sExtra; } }

        /// <summary>
        /// Exception class with details of the error
        /// </summary>
        /// <returns>Exception data</returns>
        public Exception Exception { get { return eError; } }

        /// <summary>
        /// Serial as string
        /// </summary>
        /// <returns></returns>
        public string SerialAsString { get { if (rsd != null){ return rsd.Serial.ToString(); }return ""; } }

        /// <summary>
        /// Sequence as string
        /// </summary>
        /// <returns></returns>
        public string SequenceAsString { get { if (rsd != null && rsd.Sequence != 0) { return rsd.Sequence.ToString(); }  return ""; } }

        /// <summary>
        /// Entry as string
        /// </summary>
        /// <returns></returns>
        public string EntryAsString { get { if (entry != null && entry.Name != null) { return entry.Name; } return ""; } }

        /// <summary>
        /// Extra as string
        /// </summary>
        /// <returns></returns>
        public string ExtraAsString { get { if (sExtra != null) { return sExtra; } return ""; } }

        /// <summary>
        /// Exception as string
        /// </summary>
        /// <returns></returns>
        public string ExceptionAsString { get { if (eError != null) { return eError.ToString(); } return ""; } }

        /// <summary>
        /// Error as string
        /// </summary>
        /// <returns></returns>
        public string ErrorAsString { get { return GetRealError(dlit); } }

        /// <summary>
        /// Convert the log item into an error message;
        /// BEWARE - This must always be in sync with the log types above
        /// </summary>
        /// <param name="dlit">the log item to convert</param>
        /// <returns>a message string</returns>
        public static string GetRealError(DataLogItemTypes dlit)
        {
            // Any type without a case falls back to ERR_Data_Unknown, so a new DataLogItemTypes
            // member needs its own case here. Debug returns fixed English text rather than an
            // AllTexts entry.
            switch (dlit)
            {
                // Information types also map to WAR_ texts here, while GetLevel still ranks them
                // as Information.
                case DataLogItemTypes.WarningFileIsUnicode:
                    return AllTexts.WAR_Data_FileIsUnicode;
                case DataLogItemTypes.WarningRecordLocked:
                    return AllTexts.WAR_Data_RawLocked;
                case DataLogItemTypes.InformationRowUnused:
                    return AllTexts.WAR_Row_Unused;
                case DataLogItemTypes.InformationRowUsedTwicePlus:
                    return AllTexts.WAR_Row_UsedTwice;

                case DataLogItemTypes.AbortProjectChanged:
                    return AllTexts.ERR_Data_Abort;
                case DataLogItemTypes.ErrorUserCancelled:
                    return AllTexts.ERR_Data_Stopped;

                case DataLogItemTypes.ErrorRawException:
                    return AllTexts.ERR_Data_RawException;
                case DataLogItemTypes.ErrorRawRead:
                    return AllTexts.ERR_Data_RawRead;
                case DataLogItemTypes.ErrorRawWrite:
                    return AllTexts.ERR_Data_RawWrite;

                case DataLogItemTypes.ErrorEntryNotFound:
                    return AllTexts.ERR_Data_EntryNotFound;
                case DataLogItemTypes.ErrorEntryNotValid:
                    return AllTexts.ERR_Data_EntryNotValid;
                case DataLogItemTypes.ErrorNotReferenced:
                    return AllTexts.ERR_Data_NotReferenced;

                case DataLogItemTypes.ErrorFaulty:
                    return AllTexts.ERR_Data_Faulty;
                case DataLogItemTypes.ErrorHold:
                    return AllTexts.ERR_Data_Hold;
                case DataLogItemTypes.ErrorEmpty:
                    return AllTexts.ERR_Data_Empty;
                case DataLogItemTypes.ErrorNotEmpty:
                    return AllTexts.ERR_Data_NotEmpty;
                case DataLogItemTypes.ErrorTooManyDigits:
                    return AllTexts.ERR_Data_TooManyDigits;
                case DataLogItemTypes.ErrorTooManyCharacters:
                    return AllTexts.ERR_Data_TooManyChars;
                case DataLogItemTypes.ErrorResponseOutOfRange:
                    return AllTexts.ERR_Data_RespRange;
                case DataLogItemTypes.ErrorResponseInvalid:
                    return AllTexts.ERR_Data_RespInvalid;
                case DataLogItemTypes.ErrorResponseFiltered:
                    return AllTexts.ERR_Data_RespFiltered;
                case DataLogItemTypes.ErrorResponseRefused:
                    return AllTexts.ERR_Data_RespRefused;
                case DataLogItemTypes.ErrorResponseUnallocated:
                    return AllTexts.ERR_Data_RespUnallocated;
                case DataLogItemTypes.ErrorResponseMulti:
                    return AllTexts.ERR_Data_RespMulti;
                case DataLogItemTypes.ErrorResponseSingleOnly:
                    return AllTexts.ERR_Data_RespSingle;
                case DataLogItemTypes.ErrorResponseTooMany:
                    return AllTexts.ERR_Data_RespTooMany;

                case DataLogItemTypes.ErrorValueOutOfRange:
                    return AllTexts.ERR_Data_ValueRange;

                case DataLogItemTypes.ErrorDuplicateSerial:
                    return AllTexts.ERR_Duplicate_Serial;
                case DataLogItemTypes.ErrorDuplicateMatch:
                    return AllTexts.ERR_Duplicate_Match;
                case DataLogItemTypes.Debug:
                    return "Debug, please report to supplier";
                default:
                    return AllTexts.ERR_Data_Unknown;
            }
        }

        // data
        readonly DataLogItemTypes dlit;
        readonly RawSerialDetail rsd;
        readonly Entry entry;
        readonly string sExtra;
        readonly Exception eError;
    }

    /// <summary>
    /// A class to extend List
    /// </summary>
    public class RawSerialDetailCollection : List<RawSerialDetail>
    {
        /// <summary>
        /// Highest serial number
        /// </summary>
        public Int64 HighestSerialNumber { get { return highestSerialNumber; } set { highestSerialNumber = value; } }

        /// <summary>
        /// Lowest serial number
        /// </summary>
        public Int64 LowestSerialNumber { get { return lowestSerialNumber; } set { lowestSerialNumber = value; } }

        /// <summary>
        /// Total found faulty serial numbers
        /// </summary>
        public int FaultySerialNumbers { get { return faultySerialNumbers; } set { faultySerialNumbers = value; } }

        /// <summary>
        /// Total of duplicated serial numbers
        /// </summary>
        public int DuplicatedSerialNumbers { get { return duplicatedSerialNumbers; } set { duplicatedSerialNumbers = value; } }

        /// <summary>
        /// Total of removed serial numbers
        /// </summary>
        public int RemovedSerialNumbers { get { return removedSerialNumbers; } set { removedSerialNumbers = value; } }

        /// <summary>
        /// Logged faulty cards
        /// </summary>
        public int FaultyCards { get { return faultyCards; } set { faultyCards = value; } }

        /// <summary>
        /// Logged missing cards
        /// </summary>
        public int MissingCards { get { return missingCards; } set { missingCards = value; } }

        /// <summary>
        /// Find the last index of this Serial
        /// </summary>
        /// <param name="serialToFind">The serial</param>
        /// <returns>The index, or -1 when it's not found</returns>
        public int LastIndexOf(Int64 serialToFind)
        {
            // Scans from the end, so with duplicate serials the last occurrence is returned.
            // Returns -1 when the serial is absent or the list is empty.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i].Serial == serialToFind)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// These counters are plain stored values. List operations such as Add and Remove never
        /// update them, so callers must keep them in step. All start at zero.
        /// </summary>
        Int64 highestSerialNumber;       // highest serial number
        Int64 lowestSerialNumber;        // lowest serial number
        int faultySerialNumbers;    // count of faulty numbers
        int duplicatedSerialNumbers; // count of duplicated numbers
        int removedSerialNumbers;   // count of removed numbers
        int faultyCards;            // count of faulty cards
        int missingCards;           // count of missing cards
    }  // end of RawSerialDetailCollection

}
