using System;
using System.IO;
using System.Collections.Generic;

namespace VeldaTro.Britenix.Portable.Library
{
  /// <summary>
  /// A named list type. It adds nothing to List&lt;RawFileDetails&gt;.
  /// </summary>
  public class RawFileDetailsCollection : List<RawFileDetails>
  {
    public RawFileDetailsCollection() : base()
    {
    }
  }

  /// <summary>
  /// Read and/or write various types of text file (or not).
  /// There are two options, StreamAsText and BinaryReader
  /// 
  /// The decision about whether the file is to be read or not is the responsibility of the application, not this class.
  /// 
  /// </summary>
  public class RawFileDetails
  {
    public Boolean WarnedAboutUTF8;
#pragma warning disable CA2213 // StreamReader OK
    /// <summary>
    /// CloseAll does not close this reader.
    /// </summary>
    public StreamReader StreamAsText;
#pragma warning restore CA2213
    private Stream streamRaw;
    private BinaryReader brRaw;
    private BinaryWriter bwRaw;
    private RawDataTypes rdtRaw;
    private RawDataTypes rdtRawExtension;
    private System.Text.Encoding encodingRaw;
    private DateTime dtLastChanged;
    private long sizeRaw;
    private int columnsPerLine;
    private int paddingAfter;
    private int fixedColumnWidth;
    private Boolean isFixedLineSize;
    private Boolean acceptBlankLines;
    private Boolean combineShortLines;
    private Boolean splitLines;
    private Boolean autoRead;
    private Boolean autoCollate;
    private Boolean hasBeenLocked;
    private Boolean hasFailedToLock;
    /// <summary>
    /// Fixed at construction, so a later change to FullFileName does not switch between memory and
    /// file.
    /// </summary>
    private readonly Boolean isInMemory;
    private Boolean messageEmpty; // internally I wanted to differeniate between read errors, and empty files, but do not expect to pass this externally.
    private String sFullFileName;

    public RawFileDetails(String sFullName)
    {
      sFullFileName = sFullName;
      rdtRaw = RawDataTypes.Unknown;
      // Encoding.Default depends on the platform, so callers reading a known encoding should set
      // Encoding explicitly.
      encodingRaw = System.Text.Encoding.Default;
      // WhenLastChanged is kept in UTC, unlike the local time used for the startup details.
      dtLastChanged = DateTime.UtcNow;

      if(sFullFileName != null)
      {
        // Only an exact, case-sensitive match with the memory marker name creates a MemoryStream.
        // A null name creates no stream at all.
        if(String.Compare(sFullFileName, AllTexts.CON_File_Memory) == 0)
        {
          streamRaw = new MemoryStream();
          isInMemory = true;
        }
      }
    } // end of RawFileDetails constructor

    public void CloseAll()
    {
      // The readers and writers are closed before the raw stream. Any exception is swallowed, so
      // that the fields below are always cleared.
      try
      {
        // close all raw streams
        brRaw?.Close();
        bwRaw?.Close();
        streamRaw?.Close();
      }
      catch
      {
        // maybe this is normal.
      }
      streamRaw = null;
      brRaw = null;
      bwRaw = null;
      // The lock flags are reset so that a stream opened later starts without a stale lock state.
      hasBeenLocked = false;
      hasFailedToLock = false;
    }// end of CloseAll()

    public long FileSize
    {
      get
      {
        return sizeRaw;
      }
      set
      {
        sizeRaw = value;
      }
    }
    public RawDataTypes RawDataType
    {
      get
      {
        return rdtRaw;
      }
      set
      {
        rdtRaw = value;
      }
    }
    public RawDataTypes RawDataTypeExtension
    {
      get
      {
        return rdtRawExtension;
      }
      set
      {
        rdtRawExtension = value;
      }
    }
    public System.Text.Encoding Encoding
    {
      get
      {
        return encodingRaw;
      }
      set
      {
        encodingRaw = value;
      }
    }
    public BinaryReader BinaryReader
    {
      get
      {
        return brRaw;
      }
      set
      {
        brRaw = value;
      }
    }
    public BinaryWriter BinaryWriter
    {
      get
      {
        return bwRaw;
      }
      set
      {
        bwRaw = value;
      }
    }

    public DateTime WhenLastChanged
    {
      get
      {
        return dtLastChanged;
      }
      set
      {
        dtLastChanged = value;
      }
    }

    public int ColumnsPerLine //Only for fixed column widths
    {
      get
      {
        return columnsPerLine;
      }
      set
      {
        columnsPerLine = value;
      }
    }

    public int PaddingAfter //Only for fixed column widths
    {
      get
      {
        return paddingAfter;
      }
      set
      {
        paddingAfter = value;
      }
    }

    public int FixedColumnWidth
    {
      get
      {
        return fixedColumnWidth;
      }
      set
      {
        fixedColumnWidth = value;
      }
    }

    public Boolean IsFixedLineSize
    {
      get
      {
        return isFixedLineSize;
      }
      set
      {
        isFixedLineSize = value;
      }
    }

    public Boolean CombineShortLines
    {
      get
      {
        return combineShortLines;
      }
      set
      {
        combineShortLines = value;
      }
    }

    public Boolean AcceptBlankLines
    {
      get
      {
        return acceptBlankLines;
      }
      set
      {
        acceptBlankLines = value;
      }
    }

    public Boolean SplitLines
    {
      get
      {
        return splitLines;
      }
      set
      {
        splitLines = value;
      }
    }

    public Boolean HasBeenLocked
    {
      get
      {
        return hasBeenLocked;
      }
      set
      {
        hasBeenLocked = value;
      }
    }

    public Boolean HasFailedToLock
    {
      get
      {
        return hasFailedToLock;
      }
      set
      {
        hasFailedToLock = value;
      }
    }

    /// <summary>
    /// Should this file be collated or not.
    /// </summary>
    public Boolean DoCollate
    {
      get
      {
        return autoCollate;
      }
      set
      {
        autoCollate = value;
      }
    }

    public Boolean DoRead
    {
      get
      {
        return autoRead;
      }
      set
      {
        autoRead = value;
      }
    }

    public Boolean MessageEmpty
    {
      get
      {
        return messageEmpty;
      }
      set
      {
        messageEmpty = value;
      }
    }
    /// <summary>
    /// name of the file being read, either short format as currently visible or long format with the complete path.
    /// </summary>
    public String FullFileName
    {
      get
      {
        return sFullFileName;
      }
      set
      {
        sFullFileName = value;
      }
    }

    /// <summary>
    /// Stream for the data, not necessarily a file so it can come from an atachment for example.
    /// </summary>
    public Stream StreamRawData
    {
      get
      {
        return streamRaw;
      }
      set
      {
        // close any BinaryWriter that might already be going.
        bwRaw?.Close();

        streamRaw = value;
      }
    }

    /// <summary>
    /// return only the short name, without any path.
    /// </summary>
    public String FileName
    {
      get
      {
        if (sFullFileName != null)
        {
          // The memory marker is returned unchanged rather than passed through Path.GetFileName.
          if (isInMemory)
          {
            return sFullFileName;
          }
          return Path.GetFileName(sFullFileName);
        }
        return null;
      }
    }

    /// <summary>
    /// If this is an object that is just read or written, but does not refer to a file to lock.
    /// </summary>
    public Boolean IsInMemory
    {
      get
      {
        return isInMemory;
      }
    }
    /// <summary>
    /// Is this binary data that we need to use BinaryReader or BinaryWriter with for all input and output operations
    /// </summary>
    public Boolean IsBinary
    {
      get
      {
        // Only the CBA, CBE and CSI types count as binary. Every other type, including Unknown, is
        // treated as text.
        return rdtRaw == RawDataTypes.CBA || rdtRaw == RawDataTypes.CBE || rdtRaw == RawDataTypes.CSI;
      }
    }
  } // end of RawFileDetails class def



}
