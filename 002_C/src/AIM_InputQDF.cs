/*
 * Holds the settings for one data input session (file formats, storage location, serial ranges,
 * the actions and display options a user may change), finds where special ZZZ entries sit in a
 * project's entry list, and packs single data records into byte blocks that begin with a 12-byte
 * header. The DataInputType constructor of InputFileOptions fills in working defaults, and
 * SetAllows switches its display-change permissions together. EntryPositionsZZZ scans Pdp.Entries
 * once and stores 1-based positions, with 0 meaning not found. MRDATA.RawDataOut writes the header
 * followed by Int16 values or UTF-16 characters. To read a record, InterpretIntro reads the header
 * to get the payload size and kind, and then RawDataBinaryIn or RawDataUnicodeIn is given only the
 * payload bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ServiceModel;
using MsdReaderWriter;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Instructions for inputing files to QDF - excel and/or paper
    /// DataContract - for use in Silverlight
    /// </summary>
    [DataContract]

    public class InputFileOptions
    {
        /// <summary>
        /// Name of questionnaire to be input - this must match QName!! - does not include extension
        /// </summary>
        public string StrInputFileName { get; set; }

        /// <summary>
        /// shorthand for test
        /// </summary>
        [DataMember]
        public bool IsTestMode { get; set; }
        [DataMember]
        public bool OneQuestionOnScreen { get; set; }
        [DataMember]
        public bool UseEnterKey { get; set; }
        /// <summary>
        /// use this for checking serial number - scanning or using bar code wand - after the serial field lose focus and back again
        /// </summary>
        [DataMember]
        public bool SerialHasFocus { get; set; }
        [DataMember]
        public bool ShowResponseText { get; set; }

        /// <summary>
        /// type of data file to use - text or binary
        /// </summary>
        [DataMember]
        public InputDataFileType Idft { get; set; }

        /// <summary>
        /// encoding of in data files
        /// </summary>
        [DataMember]
        public InputDataFileEncoding Idfe { get; set; }
        /// <summary>
        /// These are the output counterparts of Idft and Idfe; neither constructor sets them, so
        /// they stay at the enum's zero value unless assigned.
        /// </summary>
        [DataMember]
        public InputDataFileType IdftOut { get; set; }
        [DataMember]
        public InputDataFileEncoding IdfeOut { get; set; }

        /// <summary>
        /// where to save/load data - hard or database
        /// </summary>
        [DataMember]
        public DataInputWhereTo Diwt { get; set; }

        /// <summary>
        /// allow option to change storage location
        /// </summary>
        [DataMember]
        public bool AllowChangeLocation { get; set; }

        /// <summary>
        /// name of in file - which does not include directory because that is taken from mrData
        /// </summary>
        [DataMember]
        public string StrDataFileName { get; set; }

        /// <summary>
        /// name of out file - which does not include directory because that is taken from mrData
        /// </summary>
        [DataMember]
        public string StrDataFileOut { get; set; }
        /// <summary>
        /// Neither constructor sets any of the four serial bounds, so they all start at 0.
        /// </summary>
        [DataMember]
        public long SerialLow { get; set; }
        [DataMember]
        public long SerialHigh { get; set; }
        [DataMember]
        public long SerialLowExtra { get; set; }
        [DataMember]
        public long SerialHighExtra { get; set; }

        /// <summary>
        /// Data entry mode or paper entry mode
        /// </summary>
        [DataMember]
        public DataInputType Dit { get; set; }
        [DataMember]
        public bool AllowChangeType { get; set; }
        [DataMember]
        public bool AllowActionTest { get; set; }
        [DataMember]
        public bool AllowActionInput { get; set; }
        [DataMember]
        public bool AllowActionUpdate { get; set; }
        [DataMember]
        public bool AllowActionVerify { get; set; }
        [DataMember]
        public bool AllowActionChangeSerial { get; set; }
        [DataMember]
        public bool AllowActionDelete { get; set; }

        [DataMember]
        public bool ShowResponseKeys { get; set; }
        [DataMember]
        public bool ShowEntryList { get; set; }
        [DataMember]
        public bool ShowHoldFilters { get; set; }
        [DataMember]
        public bool ShowFilters { get; set; }
        [DataMember]
        public bool ShowVariables { get; set; }
        [DataMember]
        public bool ShowZZZ { get; set; }
        [DataMember]
        public bool AllowChangeShowList { get; set; }
        [DataMember]
        public bool AllowChangeShowFV { get; set; }
        [DataMember]
        public bool AllowChangeShowZZZ { get; set; }
        [DataMember]
        public bool AllowChangeResponseKeys { get; set; }

        [DataMember]
        public int PercentageVerify { get; set; }
        [DataMember]
        public bool AllowChangePercentage { get; set; }
        [DataMember]
        public bool AllowUpdateOthers { get; set; }
        [DataMember]
        public bool AllowVerifyOwn { get; set; }
        [DataMember]
        public bool AllowUpdateSpecific { get; set; }
        [DataMember]
        public bool AllowVerifySpecific { get; set; }

        [DataMember]
        public string strTitle { get; set; }

        /// <summary>
        /// Every bool stays false, every number 0 and every enum at its zero value.
        /// </summary>
        public InputFileOptions()
        {

        }

        /// <summary>
        /// Fills in the defaults for a new session; the flags it leaves out
        /// (AllowActionChangeSerial, AllowActionDelete, ShowZZZ, AllowChangeShowZZZ,
        /// AllowChangeResponseKeys and others) stay false.
        /// </summary>
        public InputFileOptions(DataInputType ditNew)
        {
            UseEnterKey = true;
            ShowResponseText = true;
            Idft = InputDataFileType.UTF8_CSV;
            Diwt = DataInputWhereTo.Central;
            Dit = ditNew;
            AllowChangeType = false;

            ShowResponseKeys = true;
            // Only paper entry shows the entry list by default; for any other DataInputType it
            // stays false.
            if (Dit == DataInputType.Paper) { ShowEntryList = true; }
            AllowChangeShowList = true;
            AllowChangeShowFV = true;
            AllowActionTest = true;
            AllowActionInput = true;
            AllowActionUpdate = true;
            AllowActionVerify = true;

            PercentageVerify = 10;

            AllowUpdateOthers = true;
            AllowVerifyOwn = true;
            AllowUpdateSpecific = true;
            AllowVerifySpecific = true;
        }

        public InputFileOptions Clone()
        {
            // All members are value types, enums or strings, so the shallow copy can be changed
            // without affecting this object.
            return (InputFileOptions)this.MemberwiseClone();
        }

        /// <summary>
        /// Only the four display-change permissions are set; AllowChangeType, AllowChangePercentage
        /// and the action flags keep their values.
        /// </summary>
        public void SetAllows(bool HowToSet)
        {
            AllowChangeShowList = HowToSet;
            AllowChangeShowFV = HowToSet;
            AllowChangeShowZZZ = HowToSet;
            AllowChangeResponseKeys = HowToSet;
        }

        /// <summary>
        /// True for Central, Sample or Local and false for any other storage location; the
        /// DataInputType constructor sets Central, so its options start as managed.
        /// </summary>
        public bool IsManaged
        {
            get
            {
                return (Diwt == DataInputWhereTo.Central ||
                    Diwt == DataInputWhereTo.Sample ||
                    Diwt == DataInputWhereTo.Local);
            }

        }

    }
   
    /// <summary>
    /// to using during input - positions of special entries - mshould be refreshed after possible quxf load
    /// </summary>
    public class EntryPositionsZZZ
    {
        /// <summary>
        /// Each position is the entry's index in Pdp.Entries plus one, so an entry at index 4 gives
        /// 5, and 0 means no such entry was found.
        /// </summary>
        public int Base1ZZZSEQ { get; set;}
        public int Base1ZZZRAN { get; set;}

        public int Base1ZZZUNS { get; set;}
        public int Base1ZZZDTS { get; set;}
        public int Base1ZZZTMS { get; set;}
        public int Base1ZZZCNS { get; set;}

        public int Base1ZZZUNV { get; set;}
        public int Base1ZZZUSV { get; set;}
        public int Base1ZZZUSW { get; set;}
        public int Base1ZZZVFC { get; set;}
        /// <summary>
        /// This list stays null, not empty, when no entry matches, so callers must check for null.
        /// </summary>
        public List<int> Base1ListZZZUNA { get; set; }

        public EntryPositionsZZZ()
        {
        }

        public EntryPositionsZZZ(ProjectDetailsPortable Pdp)
        {
            for (int Base0 = 0; Base0 < Pdp.Entries.Count; Base0++)
            {
                Entry Ei = Pdp.Entries[Base0];
                // Names shorter than six characters are skipped before Substring, which would
                // otherwise throw.
                if (Ei.Name.Length < 6)
                {
                    continue;
                }
                // Only the first six characters are compared, without regard to case, so "zzzSeq2"
                // matches ZZZSEQ; if several entries share one of the single-value prefixes, the
                // last one found wins.
                string IdLocal = Ei.Name.Substring(0, 6).ToUpper();
                if (IdLocal == "ZZZSEQ")
                {
                    Base1ZZZSEQ = Base0 + 1;
                    continue;
                }
                if (IdLocal == "ZZZRAN")
                {
                    Base1ZZZRAN = Base0 + 1;
                    continue;
                }

                if (IdLocal == "ZZZUNS")
                {
                    Base1ZZZUNS = Base0 + 1;
                    continue;
                }
                if (IdLocal == "ZZZDTS")
                {
                    Base1ZZZDTS = Base0 + 1;
                    continue;
                }
                if (IdLocal == "ZZZTMS")
                {
                    Base1ZZZTMS = Base0 + 1;
                    continue;
                }
                if (IdLocal == "ZZZCNS")
                {
                    Base1ZZZCNS = Base0 + 1;
                    continue;
                }

                if (IdLocal == "ZZZUNV")
                {
                    Base1ZZZUNV = Base0 + 1;
                    continue;
                }
                if (IdLocal == "ZZZUSV")
                {
                    Base1ZZZUSV = Base0 + 1;
                    continue;
                }
                if (IdLocal == "ZZZUSW")
                {
                    Base1ZZZUSW = Base0 + 1;
                    continue;
                }
                if (IdLocal == "ZZZVFC")
                {
                    Base1ZZZVFC = Base0 + 1;
                    continue;
                }
                if (IdLocal == "ZZZUNA")
                {
                    // The list is created on the first match, and every matching entry is added in
                    // entry order.
                    if (Base1ListZZZUNA == null) { Base1ListZZZUNA = new List<int>(); }
                    Base1ListZZZUNA.Add(Base0 + 1);
                    continue;
                }
            }
        }
    }
    /// <summary>
    /// Used to embed internal data file information in string
    /// </summary>
    public class MRDATA
    {
        /// <summary>
        /// Number of bytes for MRData - A4
        /// </summary>
        public const int BytesForMRDATAIntro = 12;

        /// <summary>
        /// Builds data file record value as binary
        /// </summary>
        /// <param name="BinaryRecord"></param>
        /// <returns></returns>
        public static byte[] RawDataOut(Int16[] BinaryRecord)
        {

            byte[] Answer = null;
            BinaryWriter bwData = null;
            try
            {
                // The stored size counts the 12-byte header (one Int32 and four Int16 values) plus
                // two bytes for each value; five values give 22.
                int SizeNeeded = BytesForMRDATAIntro + BinaryRecord.Length * 2;
                MemoryStream ms = new MemoryStream(SizeNeeded + 1);
                bwData = new BinaryWriter(ms);
                bwData.Write(SizeNeeded);
                bwData.Write((Int16)MRDATAIntroMains.RawData);
                bwData.Write((Int16)RawDataIntroSubs.RawLineBinary);
                // The third header value is written as 0, which InterpretIntro skips over.
                bwData.Write((Int16)0);
                bwData.Write((Int16)UseCodes.ElectronicData);

                foreach (Int16 InVal in BinaryRecord)
                {
                    bwData.Write(InVal);
                }
                // The array is taken before the finally block disposes the writer, which also
                // closes the MemoryStream.
                Answer = ms.ToArray();
            }
            finally
            {
                if (bwData != null)
                    bwData.Dispose();
            }

            return Answer;
        }

        /// <summary>
        /// Builds data file record value as unicode
        /// </summary>
        /// <param name="RecordAsString"></param>
        /// <returns></returns>
        public static byte[] RawDataOut(string RecordAsString)
        {

            byte[] Answer = null;
            BinaryWriter bwData = null;
            try
            {
                // The size assumes two bytes for each character, which holds because the writer
                // below uses Encoding.Unicode (UTF-16 little-endian).
                int SizeNeeded = BytesForMRDATAIntro + RecordAsString.Length * 2;
                MemoryStream ms = new MemoryStream(SizeNeeded + 1);
                bwData = new BinaryWriter(ms, System.Text.Encoding.Unicode);
                bwData.Write(SizeNeeded);
                bwData.Write((Int16)MRDATAIntroMains.RawData);
                // The subtype is the only header value that differs from the binary form, and
                // InterpretIntro uses it to set isBinary.
                bwData.Write((Int16)RawDataIntroSubs.RawLineUnicode);
                bwData.Write((Int16)0);
                bwData.Write((Int16)UseCodes.ElectronicData);

                foreach (char ch in RecordAsString)
                {
                    bwData.Write(ch);
                }

                Answer = ms.ToArray();
            }
            finally
            {
                if (bwData != null)
                    bwData.Dispose();
            }

            return Answer;
        }

        /// <summary>
        /// Reads the intro of a data file record - size of the record and whether it is binary
        /// </summary>
        /// <param name="chunk"></param>
        /// <param name="ByteSizeNeeded"></param>
        /// <param name="isBinary"></param>
        public static void InterpretIntro(byte[] chunk, out int ByteSizeNeeded, out bool isBinary)
        {
            BinaryReader brStats;
            MemoryStream MemBuffer;

            // The outputs are preset so that, when the chunk is null or shorter than 12 bytes and
            // a read throws, the empty catch leaves them at 0 and false.
            ByteSizeNeeded = 0;
            isBinary = false;
            try
            {
                MemBuffer = new MemoryStream(chunk);
                brStats = new BinaryReader(MemBuffer);
                MemBuffer.Position = 0;
                int intSizeNeeded = brStats.ReadInt32();
                // The first and fourth header values are read only to move past them; only the
                // size and the subtype are used.
                brStats.ReadInt16(); ;  // 1st could be file type
                RawDataIntroSubs isub = (RawDataIntroSubs)brStats.ReadInt16();
                brStats.ReadInt16(); ;  // 3rd must be 0
                brStats.ReadInt16(); ;  // 4thcould be Institution
                brStats.Dispose();

                // The returned size covers the payload only: a stored 22 gives 10 bytes, or five
                // values. Any subtype other than RawLineBinary, including an unknown one, counts
                // as not binary.
                ByteSizeNeeded = intSizeNeeded - BytesForMRDATAIntro;
                isBinary = isub == RawDataIntroSubs.RawLineBinary;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Read binary values
        /// </summary>
        /// <param name="RecordAsBytes"></param>
        /// <returns></returns>
        public static Int16[] RawDataBinaryIn(byte[] RecordAsBytes)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(RecordAsBytes);
            System.IO.BinaryReader bwData = new System.IO.BinaryReader(ms);

            // Reading starts at byte 0, so the array must hold only the payload and not the
            // header; integer division drops an odd trailing byte, so 11 bytes give 5 values.
            int ShortLength = RecordAsBytes.Length / 2;
            Int16[] Answer = new Int16[ShortLength];
            for (int iRead = 0; iRead < ShortLength; iRead++)
            {
                Answer[iRead] = bwData.ReadInt16();
            }
            bwData.Dispose();
            return Answer;
        }

        /// <summary>
        /// Read unicode values
        /// </summary>
        /// <param name="RecordAsBytes"></param>
        /// <returns></returns>
        public static string RawDataUnicodeIn(byte[] RecordAsBytes)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(RecordAsBytes);
            System.IO.BinaryReader bwData = new System.IO.BinaryReader(ms, System.Text.Encoding.Unicode);

            // The reader decodes with Encoding.Unicode, the same encoding the writer used, so each
            // character takes two bytes, and an odd trailing byte is ignored.
            int CharLength = RecordAsBytes.Length / 2;
            StringBuilder Answer = new StringBuilder(CharLength);

            for (int iRead = 0; iRead < CharLength; iRead++)
            {
                Answer.Append(bwData.ReadChar());
            }
            bwData.Dispose();
            return Answer.ToString();
        }
    }
}
