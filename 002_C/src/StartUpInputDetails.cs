using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Everything an input session runs with: the project, the options, the record block, and in managed mode the
    /// data and index files (the Out twins are the output files of a session that takes records from one file to another).
    /// </summary>
    public class StartUpInputDetails
    {
        // project and options
        public ProjectDetailsPortable Pdp;
        public ProjectSettings Ps;
        public List<PackagePartInfo> PpiList;
        public InputWindowOptions Iwo;
        public InputWindowInfo Iwi;
        public InputModeInUse Imiu;
        public DataEditChecks Dec;
        public EntryPositionsZZZ EpZZZ;
        public ListLongCountCollection Partsllcc;
        public WindowPos WindowPosition;

        // records
        public DataRecordBlock Drb;
        public List<InputRecordInfo> IriAll;
        public DataRow DataRowForRecord;
        public DataLog DataLogForRecord;
        public List<string> ColumnsFromRecord;
        public int IndexBase1AtStart;
        public bool NewRecord;
        public bool ChangedData;
        public Int64 SerialNumberInUse;
        public Int64 SerialNumberChanged;

        // managed data file and its index
        public string StrDataFile;
        public string StrIndexFile;
        public FileStream FileStreamData;
        public FileStream FileStreamIndex;
        public int SizeOfBOM;
        public Int64 DataHeaderSize;
        public Int64 DataFileSizeNow;
        public Int64 UsedSpaceSizeNow;
        public Int32 HashHeader;
        public StructDataIndexFront Sdif;
        public StructDataIndexSlot Sdis;
        public Int64 IndexSequence;
        public Int64 SequenceWholeLastRead;
        public int NumberOfKnownSlots;
        public int SlotNumberInUse;
        /// <summary>
        /// SortedDictionary enumerates its keys in ascending order, and Add throws on a key already
        /// there.
        /// </summary>
        public SortedDictionary<Int64, SerialNumberInManaged> SerialNumbersInManaged;
        public bool LockedIndexFront;
        public bool LockedIndexFrontAdd;
        public bool LockedIndexSlot;

        // managed output data file and its index
        public string StrDataFileOut;
        public string StrIndexFileOut;
        public FileStream FileStreamDataOut;
        public FileStream FileStreamIndexOut;
        public int SizeOfBOMOut;
        public Int64 DataHeaderSizeOut;
        public Int64 DataFileSizeNowOut;
        public Int64 UsedSpaceSizeNowOut;
        public StructDataIndexFront SdifOut;
        public StructDataIndexSlot SdisOut;
        public Int64 IndexSequenceOut;
        public Int64 SequenceWholeLastReadOut;
        public int NumberOfKnownSlotsOut;
        public int SlotNumberInUseOut;
        public SortedDictionary<Int64, SerialNumberInManaged> SerialNumbersInManagedOut;
        public bool LockedIndexFrontOut;
        public bool LockedIndexFrontAddOut;
        public bool LockedIndexSlotOut;
    }

    /// <summary>
    /// A serial of a managed data file and the index slot that holds it
    /// </summary>
    public class SerialNumberInManaged
    {
        public Int64 SerialNumber { get; set; }
        public int SlotNumber { get; set; }
        public int SlotSequence { get; set; }
        public bool HasBeenFound { get; set; }
        public bool HasBeenRead { get; set; }
    }

    /// <summary>
    /// Front of an index file: 64 bytes at its start, 56 of information, then 4 locked while the front
    /// is changed and 4 locked while a record is added to the data file.
    /// </summary>
    public struct StructDataIndexFront
    {
        /// <summary>
        /// Byte layout of the information: Version 0-3, HashHeader 4-7, SequenceWholeIndex 8-15,
        /// SequenceAnyChange 16-23, Slots 24-27, Idfe 28-31, Idft 32-35. Bytes 36 to 55 carry
        /// nothing.
        /// </summary>
        public Int32 Version;
        public Int32 HashHeader;
        public Int64 SequenceWholeIndex;
        public Int64 SequenceAnyChange;
        public Int32 Slots;
        public InputDataFileEncoding Idfe;
        public InputDataFileType Idft;

        /// <summary>
        /// asInfo needs at least 36 bytes; BitConverter throws on fewer. Reading and writing both
        /// use the machine's byte order (BitConverter.IsLittleEndian).
        /// </summary>
        public void FromBytesInfo(byte[] asInfo)
        {
            Version = BitConverter.ToInt32(asInfo, 0);
            HashHeader = BitConverter.ToInt32(asInfo, 4);
            SequenceWholeIndex = BitConverter.ToInt64(asInfo, 8);
            SequenceAnyChange = BitConverter.ToInt64(asInfo, 16);
            Slots = BitConverter.ToInt32(asInfo, 24);
            // The cast checks nothing: an int that names no member stays in the field as its
            // number.
            Idfe = (InputDataFileEncoding)BitConverter.ToInt32(asInfo, 28);
            Idft = (InputDataFileType)BitConverter.ToInt32(asInfo, 32);
        }

        public byte[] ToBytesAll()
        {
            // Bytes 36 to 63 are left zero, which covers both lock areas.
            byte[] asAll = new byte[64];
            BitConverter.GetBytes(Version).CopyTo(asAll, 0);
            BitConverter.GetBytes(HashHeader).CopyTo(asAll, 4);
            BitConverter.GetBytes(SequenceWholeIndex).CopyTo(asAll, 8);
            BitConverter.GetBytes(SequenceAnyChange).CopyTo(asAll, 16);
            BitConverter.GetBytes(Slots).CopyTo(asAll, 24);
            BitConverter.GetBytes((Int32)Idfe).CopyTo(asAll, 28);
            BitConverter.GetBytes((Int32)Idft).CopyTo(asAll, 32);
            return asAll;
        }
    }

    /// <summary>
    /// Slot of an index file, one a record: 32 bytes from byte 64 on, 28 of information, then 4 locked while the
    /// record is worked on. AddressInData is the record's byte address in the data file plus one, 0 when not saved.
    /// </summary>
    public struct StructDataIndexSlot
    {
        /// <summary>
        /// Byte layout: SerialNumber 0-7, AddressInData 8-15, ByteLength 16-19, SlotSequence 20-23,
        /// SlotNumber 24-27. This fills the 28 information bytes exactly.
        /// </summary>
        public Int64 SerialNumber;
        /// <summary>
        /// Example: a record starting at byte 4096 of the data file is stored as 4097, so that 0
        /// stays free to mean not saved.
        /// </summary>
        public Int64 AddressInData;
        public Int32 ByteLength;
        public Int32 SlotSequence;
        public Int32 SlotNumber;

        public void FromBytesInfo(byte[] asInfo)
        {
            SerialNumber = BitConverter.ToInt64(asInfo, 0);
            AddressInData = BitConverter.ToInt64(asInfo, 8);
            ByteLength = BitConverter.ToInt32(asInfo, 16);
            SlotSequence = BitConverter.ToInt32(asInfo, 20);
            SlotNumber = BitConverter.ToInt32(asInfo, 24);
        }

        public byte[] ToBytesAll()
        {
            // Bytes 28 to 31, the slot's lock area, are left zero.
            byte[] asAll = new byte[32];
            BitConverter.GetBytes(SerialNumber).CopyTo(asAll, 0);
            BitConverter.GetBytes(AddressInData).CopyTo(asAll, 8);
            BitConverter.GetBytes(ByteLength).CopyTo(asAll, 16);
            BitConverter.GetBytes(SlotSequence).CopyTo(asAll, 20);
            BitConverter.GetBytes(SlotNumber).CopyTo(asAll, 24);
            return asAll;
        }
    }
}
