/*
 * Keeps a shared data file (CSV or fixed-format UNI/ASC) and a binary index file beside it in
 * step, so records can be added, rewritten, blanked and read in place through FileStreams opened
 * with FileShare.ReadWrite and guarded by byte-range locks. OpenManagedDataFiles picks and opens
 * the files, checks a CSV header, and builds the index when it is missing or shorter than its
 * 64-byte front; in Sample mode the parallel *Out methods do the same for a second output file.
 * The index holds a 64-byte front, then one 32-byte slot per record giving serial, 1-based byte
 * address, byte length and a change sequence. Writers lock the front or a single slot, retry IO
 * errors with growing sleeps and ask the user before giving up. All state (streams, current slot,
 * lock flags, serial dictionary, sizes) lives in the StartUpInputDetails passed to every method,
 * so callers must set SlotNumberInUse and Sdis before slot-level calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text;
using Microsoft.Win32;
using System.Data;

namespace VeldaTro.Britenix.Portable.Library
{
  /// <summary>
  /// Static helpers, apart from the instance method CheckFirstIndexSlot; everything they read or
  /// change is carried in the StartUpInputDetails argument, so each call leaves values such as
  /// suid.Sdis, suid.SlotNumberInUse and the lock flags for the next call to use.
  /// </summary>
  public class InputManagedTools
  {
    // open the data file and its index, and the output file and its index when used
    public static bool OpenManagedDataFiles(StartUpInputDetails suid, string strFolder, bool MakeInput)
    {
      try
      {

        // An Unknown encoding falls back to UTF8; for an existing file it is replaced below by
        // what CheckEncoding finds, so this default stands only when the file does not exist yet.
        if (suid.Iwo.Ifo.Idfe == InputDataFileEncoding.Unknown)
        {
          suid.Iwo.Ifo.Idfe = InputDataFileEncoding.UTF8;
        }
        // The output file starts with the same encoding as the input; the Sample branch overwrites
        // IdfeOut when an existing output file is found.
        suid.Iwo.Ifo.IdfeOut = suid.Iwo.Ifo.Idfe;

        // Stays empty for any Diwt value other than Central, Sample or Local.
        string strFileToUse = "";
        // Central and Sample both take the data file named in the settings from strFolder; only
        // Sample also opens an output file further down.
        if (suid.Iwo.Ifo.Diwt == DataInputWhereTo.Central || suid.Iwo.Ifo.Diwt == DataInputWhereTo.Sample)
        {
          strFileToUse = System.IO.Path.Combine(strFolder, suid.Iwo.Ifo.StrDataFileName);
        }
        else if (suid.Iwo.Ifo.Diwt == DataInputWhereTo.Local)
        {
          string strFileExtension;
          // Local files get a name built from study and user, with an extension chosen by file
          // type; any type other than UNI or ASC is treated as .csv.
          if (suid.Iwo.Ifo.Idft == InputDataFileType.UNI)
          {
            strFileExtension = ".uni";
          }
          else if (suid.Iwo.Ifo.Idft == InputDataFileType.ASC)
          {
            strFileExtension = ".asc";
          }
          else
          {
            strFileExtension = ".csv";
          }
          // For example study name Study, user name User and type ASC give Study_User.asc inside
          // strFolder.
          strFileToUse = suid.Pdp.strStudyName + "_" + suid.Iwo.Isd.StrUserName + strFileExtension;
          strFileToUse = System.IO.Path.Combine(strFolder, strFileToUse);
        }

        // With AllowChangeLocation the user may pick or type another file in a dialog seeded with
        // the computed path; cancelling aborts the whole open with false.
        if (suid.Iwo.Ifo.AllowChangeLocation)
        {
          if (!ChooseManagedDataFiles(suid, ref strFileToUse))
          {
            return false;
          }
        }
        suid.StrDataFile = strFileToUse;
        int BOM = 0;
        InputDataFileEncoding idfe = InputDataFileEncoding.Unknown;
        string strEnc = null;
        // A missing file is created first; the Yes/No confirmation is asked only when the dialog
        // was not offered, and answering No aborts with false.
        if (!System.IO.File.Exists(suid.StrDataFile))
        {
          if(!suid.Iwo.Ifo.AllowChangeLocation)
          {
            if( System.Windows.MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.QUE_File_Create, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
              return false;
            }
          }

          if (!InputTools.CreateNewDataFile(suid, suid.Iwo.Ifo, suid.StrDataFile, false))
          {
            return false;
          }
          // For CSV, SwSpread is closed after creation and before the same file is opened again
          // below as a FileStream.
          if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
          {
            suid.Drb.sfd.SwSpread.Close();
          }
        }
        else
        {
          // An existing file is probed for its byte order mark and encoding; SizeOfBOM tells later
          // reads where the text starts, and the detected encoding replaces the configured one.
          CheckEncoding.GetFileEncoding(suid.StrDataFile, out BOM, out strEnc, out idfe);
          suid.SizeOfBOM = BOM;
          suid.Iwo.Ifo.Idfe = idfe;
        }
        // Opened read/write with FileShare.ReadWrite so other handles on the same managed file can
        // keep it open too; every later record read and write in this class goes through this
        // stream.
        suid.FileStreamData = new FileStream(suid.StrDataFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);

        // Only CSV files carry a header; a header that differs from what suid.Drb produces stops
        // the open, while fixed-format files skip the check.
        if( suid.Iwo.Ifo.Idft == InputDataFileType.CSV )
        {
          if(!CheckIntegrityOfDataHeader( suid))
          {
            return false;
          }
        }

        // The index name keeps the data name and appends _index to the lower-cased extension, e.g.
        // Results.CSV gives Results.csv_index in the same folder.
        suid.StrIndexFile = System.IO.Path.ChangeExtension(strFileToUse, System.IO.Path.GetExtension(strFileToUse).ToLower() + "_index");
        Boolean NeedsIndexing = true;

        // An index shorter than 64 bytes cannot hold the full front block (56 info bytes plus the
        // two 4-byte lock areas) and is rebuilt like a missing one.
        if (System.IO.File.Exists(suid.StrIndexFile))
        {
          NeedsIndexing = false;
          FileInfo fidx = new FileInfo( suid.StrIndexFile);
          if(fidx.Length < 64)
          {
            NeedsIndexing = true;
          }
        }

        // Building scans the whole data file and writes fresh slots, the user is told the index
        // was made, and the serial dictionary is then loaded from the new slots.
        if(NeedsIndexing)
        {
          BuildDataIndexFile( suid, true);
          System.Windows.MessageBox.Show(AllTexts.INF_File_Created + Environment.NewLine + suid.StrIndexFile, AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
          ReadWholeDataIndexFile( suid);
        }
        // The index stream is closed here in every case and reopened only when MakeInput is false,
        // so with MakeInput the data stream is left open but the index stream is not.
        CloseIndexFile(suid);
        if (!MakeInput)
        {
          OpenIndexFile(suid);
        }

        // Sample mode repeats the same steps for the output file: create or probe encoding, open,
        // name its index, rebuild when short, and leave the index open only without MakeInput; no
        // header check is made on the output file here.
        if (suid.Iwo.Ifo.Diwt == DataInputWhereTo.Sample)
        {
          suid.StrDataFileOut = System.IO.Path.Combine(strFolder, suid.Iwo.Ifo.StrDataFileOut);
          if (!System.IO.File.Exists(suid.StrDataFileOut))
          {
            if (!InputTools.CreateNewDataFile(suid, suid.Iwo.Ifo, suid.StrDataFileOut, true))
            {
              return false;
            }
            if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
            {
              suid.Drb.sfd.SwSpread.Close();
            }
          }
          else
          {
            CheckEncoding.GetFileEncoding(suid.StrDataFileOut, out BOM, out strEnc, out idfe);
            suid.SizeOfBOMOut = BOM;
            suid.Iwo.Ifo.IdfeOut = idfe;
          }
          suid.FileStreamDataOut = new FileStream(suid.StrDataFileOut, FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);

          // Same naming rule as the input index, applied to the output data path.
          suid.StrIndexFileOut = System.IO.Path.ChangeExtension(suid.StrDataFileOut, System.IO.Path.GetExtension(suid.StrDataFileOut).ToLower() + "_index");
          NeedsIndexing = true;

          if(System.IO.File.Exists(suid.StrIndexFileOut))
          {
            NeedsIndexing = false;
            FileInfo fidx = new FileInfo( suid.StrIndexFileOut);
            if(fidx.Length < 64)
            {
              NeedsIndexing = true;
            }
          }

          if(NeedsIndexing)
          {
            BuildDataIndexFileOut( suid, true);
            System.Windows.MessageBox.Show(AllTexts.INF_File_Created + Environment.NewLine + suid.StrIndexFileOut, AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
            ReadWholeDataIndexFileOut( suid);
          }

          CloseIndexFileOut(suid);
          if (!MakeInput)
          {
            OpenIndexFileOut(suid);
          }
        }

        // Success means the data stream, and in Sample mode the output stream, is open; the index
        // streams are open only when MakeInput was false.
        return true;
      }
      catch (Exception ex)
      {
        // Any exception is shown and then falls through to the generic failure message; streams
        // already opened are left as they are.
        System.Windows.MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Opening output files problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // close files
    public static bool CloseManagedDataFiles(StartUpInputDetails suid)
    {
      // Closes the data and index streams, and the output pair only in Sample mode; each close
      // method returns at once for a stream that is already null, so calling this twice changes
      // nothing.
      CloseDataFile(suid);
      CloseIndexFile(suid);
      if (suid.Iwo.Ifo.Diwt == DataInputWhereTo.Sample)
      {
        CloseDataFileOut(suid);
        CloseIndexFileOut(suid);
      }

      return true;
    }

    // close data file
    public static bool CloseDataFile(StartUpInputDetails suid)
    {
      // Errors from Close are swallowed and the reference is set to null in every case, which is
      // what GetPositionAtEndOfData and the record methods rely on before they reopen the stream.
      if (suid.FileStreamData != null)
      {
        try
        {
          suid.FileStreamData.Close();
        }
        catch
        {
        }
        suid.FileStreamData = null;
      }
      return true;
    }

    // close output file
    public static bool CloseDataFileOut(StartUpInputDetails suid)
    {
      // Same as CloseDataFile for the output data stream.
      if (suid.FileStreamDataOut != null)
      {
        try
        {
          suid.FileStreamDataOut.Close();
        }
        catch
        {
        }
        suid.FileStreamDataOut = null;
      }
      return true;
    }

    // open index file
    public static bool OpenIndexFile(StartUpInputDetails suid)
    {
      // Buffer size 1 with FileOptions.WriteThrough sends each index write straight to the file,
      // so front and slot changes reach the disk as soon as Write and Flush return; OpenOrCreate
      // gives an empty index when none exists.
      suid.FileStreamIndex = new FileStream(suid.StrIndexFile, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite, 1, FileOptions.WriteThrough);
      return true;
    }

    // open output index file
    public static bool OpenIndexFileOut(StartUpInputDetails suid)
    {
      // Same as OpenIndexFile for the output index.
      suid.FileStreamIndexOut = new FileStream(suid.StrIndexFileOut, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite, 1, FileOptions.WriteThrough);
      return true;
    }

    // close index file
    public static bool CloseIndexFile(StartUpInputDetails suid)
    {
      // Both front lock ranges are released before closing, which resets their flags; the slot
      // lock is not touched here, errors are ignored and the stream reference is cleared.
      if (suid.FileStreamIndex != null)
      {
        try
        {
          DataIndexFileFrontUnlock(suid);
          DataIndexFileFrontAddUnlock(suid);
          suid.FileStreamIndex.Close();
        }
        catch
        {
        }
        suid.FileStreamIndex = null;
      }
      return true;
    }

    // close output index file
    public static bool CloseIndexFileOut(StartUpInputDetails suid)
    {
      // Same as CloseIndexFile for the output index and its front locks.
      if (suid.FileStreamIndexOut != null)
      {
        try
        {
          DataIndexFileFrontUnlockOut(suid);
          DataIndexFileFrontAddUnlockOut(suid);
          suid.FileStreamIndexOut.Close();
        }
        catch
        {
        }
        suid.FileStreamIndexOut = null;
      }
      return true;
    }

    // flush index file
    public static bool FlushIndexFile(StartUpInputDetails suid)
    {
      // Flush errors are ignored and the method always returns true; the front and slot write
      // methods call it after each write.
      if (suid.FileStreamIndex != null)
      {
        try
        {
          suid.FileStreamIndex.Flush();
        }
        catch
        {
        }
      }
      return true;
    }

    // flush output index file
    public static bool FlushIndexFileOut(StartUpInputDetails suid)
    {
      // Same as FlushIndexFile for the output index.
      if (suid.FileStreamIndexOut != null)
      {
        try
        {
          suid.FileStreamIndexOut.Flush();
        }
        catch
        {
        }
      }
      return true;
    }

    // choose data files, offer filter for type, pass back chosen name and path
    public static bool ChooseManagedDataFiles(StartUpInputDetails suid, ref string strFileToUse)
    {
      try
      {
        // The dialog starts in the folder and name of the proposed path; CheckFileExists false
        // lets a name that does not exist yet be accepted, and OpenManagedDataFiles then creates
        // it.
        Microsoft.Win32.OpenFileDialog dlgChoose = new Microsoft.Win32.OpenFileDialog()
        {
          Title = AllTexts.INF_Open_Data,
          InitialDirectory = System.IO.Path.GetDirectoryName(strFileToUse),
          FileName = System.IO.Path.GetFileName(strFileToUse),
          AddExtension = true,
          CheckFileExists = false, // can pick a new one
          CheckPathExists = true,
          ValidateNames = true,
          RestoreDirectory = true,
        };
        // The filter offers only the extension for the configured file type, and AddExtension
        // appends it when a bare name is typed.
        if (suid.Iwo.Ifo.Idft == InputDataFileType.UNI)
        {
          dlgChoose.DefaultExt = "uni";
          dlgChoose.Filter = "Fixed format data (character locations)|*.uni";
        }
        else if (suid.Iwo.Ifo.Idft == InputDataFileType.ASC)
        {
          dlgChoose.DefaultExt = "asc";
          dlgChoose.Filter = "fixed format data (byte locations)|*.asc";
        }
        else
        {
          dlgChoose.DefaultExt = "csv";
          dlgChoose.Filter = "Comma separated value data|*.csv";
        }
        // ShowDialog returns a nullable bool; false or null leaves strFileToUse unchanged and
        // returns false.
        if (dlgChoose.ShowDialog() != true)
        {
          return false;
        }
        strFileToUse = dlgChoose.FileName;
        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Choosing files problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }


    // check the opened data header is same as that expected
    public static bool CheckIntegrityOfDataHeader( StartUpInputDetails suid)
    {
      try
      {
        // Reading starts after the byte order mark so the first line read is the header text
        // itself.
        suid.FileStreamData.Position = suid.SizeOfBOM;

        /////////////////////////////////////////////////////////////////////////////////
        /// read to get header as csv and hash it

        bool LastLine;
        string line;
        if (!ReadLineFromDataManaged( suid, out LastLine, out line))
        {
          return false;
        }
        // DataHeaderSize is the absolute position after the header line, BOM included; e.g. a
        // 3-byte UTF8 BOM and a 20-byte header line with CRLF give 23.
        suid.DataHeaderSize = suid.FileStreamData.Position;
        if( line == null)
        {
          MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.ERR_File_Empty, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          return false;
        }

        string strCurrentHeader = suid.Drb.OutputCSVHeaderToString();
        // Both sides are trimmed and compared ignoring case, so a header that differs only in
        // letter case or surrounding spaces still passes.
        if (string.Compare(line.Trim(), strCurrentHeader.Trim(), true) != 0)
        {
          MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.ERR_File_Header, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          return false;
        }
        // The hash is kept in suid so the index checks can compare it with the HashHeader stored
        // in the index front.
        suid.HashHeader = InputGeneral.SimpleHash( strCurrentHeader.ToUpper()); // upper case so either version will match
        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Checking header problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // check the opened output data header is same as that expected
    public static bool CheckIntegrityOfDataHeaderOut( StartUpInputDetails suid)
    {
      try
      {
        // Mirrors the input header check on the output stream and BOM size; it stores its hash in
        // the same suid.HashHeader field the input check sets.
        suid.FileStreamDataOut.Position = suid.SizeOfBOMOut;

        /////////////////////////////////////////////////////////////////////////////////
        /// read to get header as csv and hash it

        bool LastLine;
        string line;
        if (!ReadLineFromDataManagedOut( suid, out LastLine, out line))
        {
          return false;
        }
        // Output header end position, measured the same way as DataHeaderSize.
        suid.DataHeaderSizeOut = suid.FileStreamDataOut.Position;
        if( line == null)
        {
          MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.ERR_File_Empty, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          return false;
        }

        string strCurrentHeader = suid.Drb.OutputCSVHeaderToString();
        if (string.Compare(line.Trim(), strCurrentHeader.Trim(), true) != 0)
        {
          MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.ERR_File_Header, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          return false;
        }
        suid.HashHeader = InputGeneral.SimpleHash( strCurrentHeader.ToUpper()); // upper case so either version will match
        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Checking header problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // check index agrees with other properties
    public static bool CheckIntegrityOfIndexFile( StartUpInputDetails suid)
    {
      try
      {
        // The front must be readable; after this suid.Sdif holds the stored encoding, file type,
        // version, header hash and slot count.
        if( !DataIndexFileFrontRead( suid))
        {
          return false;
        }

        // An encoding mismatch is not treated as damage: Sdif.Idfe takes the encoding in use, with
        // a notice unless that encoding is Unknown; nothing is written back to the index here.
        if( suid.Iwo.Ifo.Idfe != suid.Sdif.Idfe)
        {
          if( suid.Iwo.Ifo.Idfe != InputDataFileEncoding.Unknown)
          {
            MessageBox.Show( suid.StrDataFile + Environment.NewLine + AllTexts.INF_Encoding_Use + ": " + suid.Iwo.Ifo.Idfe.ToString(), AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
          }
          suid.Sdif.Idfe = suid.Iwo.Ifo.Idfe;
        }

        // Each of the next four checks (file type, version 2, data size, header hash) rebuilds the
        // index from the data file and reloads the dictionary; a rebuild writes the current type,
        // version 2 and suid.HashHeader and sets DataFileSizeNow to the current length, so later
        // checks compare against those values.
        if ( suid.Iwo.Ifo.Idft != suid.Sdif.Idft)
        {
          MessageBox.Show( suid.StrIndexFile + Environment.NewLine + "(file type) " + AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          if( !BuildDataIndexFile( suid, false))
          {
            return false;
          }
          ReadWholeDataIndexFile( suid);
        }

        if( suid.Sdif.Version != 2)
        {
          MessageBox.Show( suid.StrIndexFile + Environment.NewLine + "(version) " + AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          if( !BuildDataIndexFile( suid, false))
          {
            return false;
          }
          ReadWholeDataIndexFile( suid);
        }

        // DataFileSizeNow larger than the open data stream means the data file is now shorter than
        // the size last recorded for it, so stored addresses may lie past its end.
        if( suid.DataFileSizeNow > suid.FileStreamData.Length)
        {
          MessageBox.Show( suid.StrIndexFile + Environment.NewLine + "(size) " + AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          if( !BuildDataIndexFile( suid, false))
          {
            return false;
          }
          ReadWholeDataIndexFile( suid);
        }

        // The front's hash is compared with the one computed by CheckIntegrityOfDataHeader, so for
        // CSV that check has to run before this one.
        if( suid.Sdif.HashHeader != suid.HashHeader)
        {
          MessageBox.Show( suid.StrIndexFile + Environment.NewLine + "(header) " + AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          if( !BuildDataIndexFile( suid, false))
          {
            return false;
          }
          ReadWholeDataIndexFile( suid);
        }
        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Checking index integrity problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // check index agrees with other properties
    public static bool CheckIntegrityOfIndexFileOut( StartUpInputDetails suid)
    {
      try
      {
        // Mirrors CheckIntegrityOfIndexFile on the output index, with one difference: on an
        // encoding mismatch IdfeOut is overwritten from SdifOut.Idfe, so the encoding stored in
        // the output index wins.
        if( !DataIndexFileFrontReadOut( suid))
        {
          return false;
        }

        if( suid.Iwo.Ifo.IdfeOut != suid.SdifOut.Idfe)
        {
          if( suid.Iwo.Ifo.IdfeOut != InputDataFileEncoding.Unknown)
          {
            MessageBox.Show( suid.StrDataFileOut + Environment.NewLine + AllTexts.INF_Encoding_Use + ": " + suid.SdifOut.Idfe.ToString(), AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
          }
          suid.Iwo.Ifo.IdfeOut = suid.SdifOut.Idfe;
        }

        if ( suid.Iwo.Ifo.IdftOut != suid.SdifOut.Idft)
        {
          MessageBox.Show( suid.StrIndexFileOut + Environment.NewLine + "(file type) " + AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          if( !BuildDataIndexFileOut( suid, false))
          {
            return false;
          }
          ReadWholeDataIndexFileOut( suid);
        }

        if( suid.SdifOut.Version != 2)
        {
          MessageBox.Show( suid.StrIndexFileOut + Environment.NewLine + "(version) " + AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          if( !BuildDataIndexFileOut( suid, false))
          {
            return false;
          }
          ReadWholeDataIndexFileOut( suid);
        }

        if( suid.DataFileSizeNowOut > suid.FileStreamDataOut.Length)
        {
          MessageBox.Show( suid.StrIndexFileOut + Environment.NewLine + "(size) " + AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          if( !BuildDataIndexFileOut( suid, false))
          {
            return false;
          }
          ReadWholeDataIndexFileOut( suid);
        }

        // Uses the shared suid.HashHeader, so the output index is expected to carry the same
        // header hash as the input.
        if( suid.SdifOut.HashHeader != suid.HashHeader)
        {
          MessageBox.Show( suid.StrIndexFileOut + Environment.NewLine + "(header) " + AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          if( !BuildDataIndexFileOut( suid, false))
          {
            return false;
          }
          ReadWholeDataIndexFileOut( suid);
        }
        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Checking output file index integrity problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // read whole index file and live data file and set up dictionary for serials/slots
    public static bool ReadWholeDataIndexFile( StartUpInputDetails suid)
    {
      try
      {
        // Loads the front so Sdif.Slots gives how many slots to scan and SequenceWholeIndex
        // identifies this build of the index.
        DataIndexFileFrontRead( suid);

        /////////////////////////////////////////////////////
        // Bring in dictionary for whole index file
        suid.SerialNumbersInManaged = new SortedDictionary<Int64, SerialNumberInManaged>();

        // Remembering the whole-index sequence lets DataIndexFileFrontCheckAndRead notice later
        // that the index was rebuilt and trigger a reload.
        suid.SequenceWholeLastRead = suid.Sdif.SequenceWholeIndex;

        // Collects serials met in more than one slot for a single notice after the scan.
        StringBuilder name = new StringBuilder();

        // Recomputed as the sum of ByteLength over slots with a non-zero serial.
        suid.UsedSpaceSizeNow = 0;

        // Slots are numbered from 1; each read fills suid.Sdis and checks the slot's own number,
        // and any failed slot read ends the load with false, leaving the dictionary partly filled.
        for (int i = 1; i <= suid.Sdif.Slots; i++)
        {
          suid.SlotNumberInUse = i;
          if (DataIndexFileSlotRead( suid))
          {
            // add current serials into dictionary
            if (suid.Sdis.SerialNumber != 0)
            {
              // Serial 0 marks an empty or deleted slot and is skipped; negative serials written
              // by a rebuild for missing or duplicate serials are added like any other.
              SerialNumberInManaged SNIM = new SerialNumberInManaged()
              {
                SerialNumber = suid.Sdis.SerialNumber,
                SlotNumber = i,
              };

              // create list entry
              if (suid.SerialNumbersInManaged.ContainsKey(suid.Sdis.SerialNumber))
              {
                // duplicated serial number
                suid.SerialNumbersInManaged[suid.Sdis.SerialNumber].SlotNumber = i;
                // A serial found in more than one slot ends up pointing at the highest-numbered
                // one, e.g. slots 4 and 9 both holding 120 leave 120 at slot 9, and the serial is
                // listed for the notice.
                name.Append(suid.Sdis.SerialNumber.ToString() + " ");
              }
              else
              {
                suid.SerialNumbersInManaged.Add(suid.Sdis.SerialNumber, SNIM);
              }
              suid.UsedSpaceSizeNow += suid.Sdis.ByteLength;
            }
          }
          else
          {
            return false;
          }
        }
        // Recording the slot count lets UpdateAddedToDataIndexFile read only slots added after
        // this load.
        suid.NumberOfKnownSlots = suid.Sdif.Slots;

        if (name.Length > 0)
        {
          System.Windows.MessageBox.Show(name.ToString() + Environment.NewLine + AllTexts.INF_Serial_Duplicate, AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
        }
        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Reading whole index file problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // read whole output file index and live output data file and set up dictionary for serials/slots
    public static bool ReadWholeDataIndexFileOut( StartUpInputDetails suid)
    {
      try
      {

        // Mirrors ReadWholeDataIndexFile over the output index, filling SerialNumbersInManagedOut,
        // SequenceWholeLastReadOut, UsedSpaceSizeNowOut and NumberOfKnownSlotsOut.
        DataIndexFileFrontReadOut( suid);

        /////////////////////////////////////////////////////
        // Bring in dictionary for whole index file
        suid.SerialNumbersInManagedOut = new SortedDictionary<Int64, SerialNumberInManaged>();

        suid.SequenceWholeLastReadOut = suid.SdifOut.SequenceWholeIndex;

        StringBuilder name = new StringBuilder();

        suid.UsedSpaceSizeNowOut = 0;

        for (int i = 1; i <= suid.SdifOut.Slots; i ++)
        {
          suid.SlotNumberInUseOut = i;
          if (DataIndexFileSlotReadOut( suid))
          {
            // add current serials into dictionary
            if (suid.SdisOut.SerialNumber != 0)
            {
              SerialNumberInManaged SNIM = new SerialNumberInManaged()
              {
                SerialNumber = suid.SdisOut.SerialNumber,
                SlotNumber = i,
              };

              // create list entry
              if (suid.SerialNumbersInManagedOut.ContainsKey(suid.SdisOut.SerialNumber))
              {
                // duplicated serial number
                suid.SerialNumbersInManagedOut[suid.SdisOut.SerialNumber].SlotNumber = i;
                name.Append(suid.SdisOut.SerialNumber.ToString() + " ");
              }
              else
              {
                suid.SerialNumbersInManagedOut.Add(suid.SdisOut.SerialNumber, SNIM);
              }
              suid.UsedSpaceSizeNowOut += suid.SdisOut.ByteLength;
            }
          }
          else
          {
            return false;
          }
        }
        suid.NumberOfKnownSlotsOut = suid.SdifOut.Slots;

        if (name.Length > 0)
        {
          System.Windows.MessageBox.Show(name.ToString() + Environment.NewLine + AllTexts.INF_Serial_Duplicate, AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
        }
        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Reading whole index file problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // update serial dictionary from index file
    public static bool UpdateWholeDataIndexFile( StartUpInputDetails suid)
    {
      try
      {
        List<Int64> SerialsDeleted = new List<Int64>();

        // Unlike the full load, existing dictionary entries are kept so their HasBeenRead state
        // survives, and only what changed is marked.
        if ( !DataIndexFileFrontRead( suid))
        {
          return false;
        }

        /////////////////////////////////////////////////////
        // Bring in dictionary for whole index file

        foreach (SerialNumberInManaged SNIM in suid.SerialNumbersInManaged.Values)
        {
          // Every entry starts unfound; entries still unfound after the scan no longer have a slot
          // and are removed below.
          SNIM.HasBeenFound = false;
        }

        suid.UsedSpaceSizeNow = 0;
        for (int i = 1; i <= suid.Sdif.Slots; i ++)
        {
          suid.SlotNumberInUse = i;

          // A slot that fails to read is skipped rather than ending the scan, so a serial held
          // only in that slot is reported as deleted.
          if (DataIndexFileSlotRead(suid))
          {
            // update slot information on serials found
            if (suid.Sdis.SerialNumber != 0)
            {
              if (suid.SerialNumbersInManaged.ContainsKey(suid.Sdis.SerialNumber))
              {
                SerialNumberInManaged SNIM = suid.SerialNumbersInManaged[suid.Sdis.SerialNumber];
                SNIM.SlotNumber = i;
                SNIM.HasBeenFound = true;
                // A different SlotSequence means the slot was rewritten since this entry was
                // recorded, e.g. stored 3 against remembered 2, so HasBeenRead is cleared.
                if( suid.Sdis.SlotSequence != SNIM.SlotSequence)
                {
                  SNIM.HasBeenRead = false;
                }
              }
              else
              {
                // New serials take the slot's current SlotSequence, so they compare equal until
                // the slot changes again.
                SerialNumberInManaged SNIM = new SerialNumberInManaged()
                {
                  SerialNumber = suid.Sdis.SerialNumber,
                  SlotNumber = i,
                  SlotSequence = suid.Sdis.SlotSequence,
                };

                suid.SerialNumbersInManaged.Add(suid.Sdis.SerialNumber, SNIM);
              }
              suid.UsedSpaceSizeNow += suid.Sdis.ByteLength;
            }
          }
        }
        // Keeps the known-slot count in line with the front for later UpdateAddedToDataIndexFile
        // calls.
        suid.NumberOfKnownSlots = suid.Sdif.Slots;

        // remove unused ones
        foreach (SerialNumberInManaged SNIM in suid.SerialNumbersInManaged.Values)
        {
          if (!SNIM.HasBeenFound)
          {
            SerialsDeleted.Add(SNIM.SerialNumber);
          }
        }
        // Removal runs over a separate list because a SortedDictionary cannot be changed while its
        // Values are being enumerated; the removed serials are shown in one notice.
        if (SerialsDeleted.Count > 0)
        {
          StringBuilder Output = new StringBuilder();
          foreach (Int64 SerialDel in SerialsDeleted)
          {
            Output.Append(SerialDel.ToString() + " ");
            suid.SerialNumbersInManaged.Remove(SerialDel);
          }
          System.Windows.MessageBox.Show(Output.ToString() + Environment.NewLine + AllTexts.INF_Serial_Deleted, AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Updating whole index file problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // update serial dictionary from index file
    public static bool UpdateAddedToDataIndexFile( StartUpInputDetails suid)
    {
      try
      {
        // Reads only slots beyond NumberOfKnownSlots, e.g. with 10 known and Sdif.Slots now 12,
        // slots 11 and 12; nothing is removed and UsedSpaceSizeNow is left as it was.
        DataIndexFileFrontRead( suid);
        // An equal or smaller slot count returns true at once.
        if( suid.Sdif.Slots <= suid.NumberOfKnownSlots)
        {
          return true;
        }

        /////////////////////////////////////////////////////
        // Bring in dictionary for whole index file
        for( int i = suid.NumberOfKnownSlots + 1; i <= suid.Sdif.Slots; i++)
        {
          suid.SlotNumberInUse = i;

          // Failed slot reads are skipped without a message; matching and adding follow the same
          // rules as UpdateWholeDataIndexFile.
          if( DataIndexFileSlotRead( suid))
          {
            // update slot information on serials found
            if( suid.Sdis.SerialNumber != 0)
            {
              if( suid.SerialNumbersInManaged.ContainsKey( suid.Sdis.SerialNumber))
              {
                SerialNumberInManaged SNIM = suid.SerialNumbersInManaged[ suid.Sdis.SerialNumber];
                SNIM.SlotNumber = i;
                SNIM.HasBeenFound = true;
                if( suid.Sdis.SlotSequence != SNIM.SlotSequence)
                {
                  SNIM.HasBeenRead = false;
                }
              }
              else
              {
                SerialNumberInManaged SNIM = new SerialNumberInManaged()
                {
                  SerialNumber = suid.Sdis.SerialNumber,
                  SlotNumber = i,
                  SlotSequence = suid.Sdis.SlotSequence,
                };

                suid.SerialNumbersInManaged.Add( suid.Sdis.SerialNumber, SNIM);
              }
            }
          }
        }
        // Later calls start after the last slot read here.
        suid.NumberOfKnownSlots = suid.Sdif.Slots;

        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Check for new records problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    /// <summary>
    /// Returns true without reading anything; suid is not used.
    /// </summary>
    public Boolean CheckFirstIndexSlot(StartUpInputDetails suid)
    {
      try
      {
        return true;
      }
      catch(Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // build index file from data file
    public static bool BuildDataIndexFile( StartUpInputDetails suid, Boolean creating)
    {
      // The in-memory front's sequence is raised before the old index is deleted, and the new
      // front stores IndexSequence + 1, so SequenceWholeIndex rises by two per rebuild, e.g. 5
      // becomes 7, which is what DataIndexFileFrontCheckAndRead compares.
      suid.IndexSequence = ++suid.Sdif.SequenceWholeIndex;

      try
      {
        // The index must be closed before File.Delete; if closing or deleting throws, the index is
        // reopened (OpenOrCreate makes a new one if it was deleted) and the build fails.
        CloseIndexFile(suid);
        if (File.Exists(suid.StrIndexFile))
        {
          File.Delete(suid.StrIndexFile);
        }
      }
      catch (Exception ex1)
      {
        MessageBox.Show("Unable to build index" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
        OpenIndexFile(suid);
        return false;
      }
      //////////////
      try
      {
        // OpenOrCreate gives a fresh, empty index file to write into.
        OpenIndexFile(suid);

        // Scanning starts right after the BOM; for CSV the header line is read and skipped and its
        // end recorded in DataHeaderSize, while fixed-format files have no header and
        // DataHeaderSize stays 0.
        suid.FileStreamData.Position = suid.SizeOfBOM;
        suid.FileStreamIndex.Seek(0, System.IO.SeekOrigin.Begin);
        suid.DataFileSizeNow = suid.FileStreamData.Length;
        Boolean LastLineDataFile = false;
        suid.DataHeaderSize = 0;
        if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
        {
          string lineData;
          if(!ReadLineFromDataManaged( suid, out LastLineDataFile, out lineData))
          {
            CloseIndexFile(suid);
            return false;
          }
          suid.DataHeaderSize = suid.FileStreamData.Position;
        }

        // A new front replaces the old one; Slots is filled in only after the scan, when the front
        // is written a second time.
        suid.Sdif = new StructDataIndexFront()
        {
          Version = 2,
          HashHeader = suid.HashHeader,
          SequenceWholeIndex = suid.IndexSequence + 1,
          Idfe = suid.Iwo.Ifo.Idfe,
          Idft = suid.Iwo.Ifo.Idft,
        };

        // The front is written and flushed, then the front lock is taken so other handles calling
        // DataIndexFileFrontLock retry while slots are written; with creating false the lock is
        // still held on return.
        DataIndexFileFrontWrite( suid);
        FlushIndexFile( suid);
        DataIndexFileFrontLock( suid);

        /////////////////////////////////////////////////////////////////////////////////
        /// bring in details of data file 

        Int64 SaveBlank = 0;
        Int32 NumberSlots = 0;
        Int32 NumberMissing = 0;
        Int32 NumberDuplicates = 0;
        int ErrorCount = 0;
        // Detects repeats among positive serials only.
        HashSet<Int64> SerialSet = new HashSet<Int64>();
        Int64 AddressInData;
        Int64 AddressInDataCurrent;
        // AddressInData is the 0-based start of the line being read and AddressInDataCurrent the
        // position after it.
        AddressInData = suid.FileStreamData.Position;
        AddressInDataCurrent = AddressInData;
        suid.UsedSpaceSizeNow = 0;

        while (!LastLineDataFile)
        {
          AddressInData = AddressInDataCurrent;
          string lineData;

          // A failed line read ends the scan; slots written so far are still counted in the front.
          if (!ReadLineFromDataManaged( suid, out LastLineDataFile, out lineData))
          {
            break;
          }
          if( lineData != null)
          {
            AddressInDataCurrent = suid.FileStreamData.Position;
            // Byte length comes from stream positions, not the decoded text, so it includes the
            // line end and every byte of multi-byte characters; e.g. a line starting at 6 that
            // leaves the stream at 12 gives 6 bytes.
            Int32 ByteLen = (Int32)(AddressInDataCurrent - AddressInData);
            Int64 Serial = 0;

            // Only the trimmed text is used for the blank test and the serial; the slot still
            // covers the untrimmed bytes.
            if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
            {
              lineData = lineData.TrimEnd(EntryConstants.TrimEndOfCSVRow);
            }
            else
            {
              lineData = lineData.TrimEnd();
            }

            // check line
            if( string.IsNullOrWhiteSpace(lineData))
            {
              // Blank lines, including records blanked by WriteBlanksToManagedData, get no slot;
              // their bytes are summed in SaveBlank and stay out of UsedSpaceSizeNow.
              SaveBlank += ByteLen;
              continue;
            }
            // Slots are numbered densely in line order from 1.
            NumberSlots ++;

            // get serial from line
            Serial = GetSerialFromLine( suid, lineData);
            // A repeated or missing (zero, negative or unparsable) serial is replaced by the next
            // negative number from one shared counter, -1, -2 and so on, so every bad line still
            // gets its own slot and a distinct key.
            if( Serial > 0)
            {
              if( SerialSet.Contains(Serial))
              {
                NumberDuplicates ++;
                Serial = --ErrorCount;
              }
              else
              {
                SerialSet.Add(Serial);
              }
            }
            else
            {
              NumberMissing ++;
              Serial = --ErrorCount;
            }

            // AddressInData is stored 1-based so that 0 can mean no data yet, as
            // AddSlotToDataIndexFile uses; e.g. a record at offset 6 is stored as 7, and every
            // rebuilt slot starts at SlotSequence 1.
            StructDataIndexSlot SDIS = new StructDataIndexSlot()
            {
              SerialNumber = Serial, // -'ve in case of error
              AddressInData = AddressInData + 1,
              ByteLength = ByteLen,
              SlotSequence = 1,
              SlotNumber = NumberSlots,
            };

            suid.Sdis = SDIS;
            suid.SlotNumberInUse = NumberSlots;

            DataIndexFileSlotWrite( suid);
            suid.UsedSpaceSizeNow += ByteLen;
          }
          else
          {
            break;
          }
        }

        // The final slot count goes into the front and DataFileSizeNow takes the current length
        // for later size checks.
        suid.Sdif.Slots = NumberSlots;
        suid.DataFileSizeNow = suid.FileStreamData.Length;
        DataIndexFileFrontWrite( suid);

        // With creating, closing releases the front lock taken above and reopening gives a fresh
        // handle; otherwise the index stays open with the front lock held.
        if( creating)
        {
          CloseIndexFile( suid);
          OpenIndexFile( suid);
        }

        // tell people when errors found
        if (NumberMissing > 0)
        {
          // Warnings come after the index is complete, one for missing and one for duplicate
          // serials.
          MessageBox.Show(suid.StrIndexFile + Environment.NewLine + NumberMissing.ToString() + " " + AllTexts.ERR_WAR_MissingSerials, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        if (NumberDuplicates > 0)
        {
          MessageBox.Show(suid.StrIndexFile + Environment.NewLine + NumberDuplicates.ToString() + " " + AllTexts.ERR_WAR_DuplicateSerials, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Build index problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // build index file from data file - output file
    public static bool BuildDataIndexFileOut( StartUpInputDetails suid, Boolean creating)
    {
      // Mirrors BuildDataIndexFile on the output stream, output index and *Out fields, using
      // IdftOut for the header and trimming rules, while serials are read by GetSerialFromLine,
      // which follows the input file type Idft.
      suid.IndexSequenceOut = ++suid.SdifOut.SequenceWholeIndex;

      try
      {
        CloseIndexFileOut(suid);
        if (File.Exists(suid.StrIndexFileOut))
        {
          File.Delete(suid.StrIndexFileOut);
        }
      }
      catch (Exception ex1)
      {
        MessageBox.Show("Unable to build output file index" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
        OpenIndexFileOut(suid);
        return false;
      }
      //////////////
      try
      {
        OpenIndexFileOut(suid);

        suid.FileStreamDataOut.Position = 0;
        // Only this second assignment decides where reading begins, right after the output file's
        // BOM.
        suid.FileStreamDataOut.Position = suid.SizeOfBOMOut;
        suid.FileStreamIndexOut.Seek(0, System.IO.SeekOrigin.Begin);
        suid.DataFileSizeNowOut = suid.FileStreamDataOut.Length;
        Boolean LastLineDataFile = false;
        suid.DataHeaderSizeOut = 0;
        if (suid.Iwo.Ifo.IdftOut == InputDataFileType.CSV)
        {
          string lineData;
          if(!ReadLineFromDataManagedOut( suid, out LastLineDataFile, out lineData))
          {
            CloseIndexFileOut(suid);
            return false;
          }
          suid.DataHeaderSizeOut = suid.FileStreamDataOut.Position;
        }

        suid.SdifOut = new StructDataIndexFront()
        {
          Version = 2,
          HashHeader = suid.HashHeader,
          SequenceWholeIndex = suid.IndexSequenceOut + 1,
          Idfe = suid.Iwo.Ifo.IdfeOut,
          Idft = suid.Iwo.Ifo.IdftOut,
        };

        DataIndexFileFrontWriteOut( suid);
        FlushIndexFileOut( suid);
        DataIndexFileFrontLockOut( suid);

        /////////////////////////////////////////////////////////////////////////////////
        /// bring in details of data file 

        Int64 SaveBlank = 0;
        Int32 NumberSlots = 0;
        Int32 NumberMissing = 0;
        Int32 NumberDuplicates = 0;
        int ErrorCount = 0;
        HashSet<Int64> SerialSet = new HashSet<Int64>();
        Int64 AddressInData;
        Int64 AddressInDataCurrent;
        AddressInData = suid.FileStreamDataOut.Position;
        AddressInDataCurrent = AddressInData;
        suid.UsedSpaceSizeNowOut = 0;

        while (!LastLineDataFile)
        {
          AddressInData = AddressInDataCurrent;
          string lineData;

          if (!ReadLineFromDataManagedOut( suid, out LastLineDataFile, out lineData))
          {
            break;
          }
          if( lineData != null)
          {
            AddressInDataCurrent = suid.FileStreamDataOut.Position;
            Int32 ByteLen = (Int32)(AddressInDataCurrent - AddressInData);
            Int64 Serial = 0;

            if (suid.Iwo.Ifo.IdftOut == InputDataFileType.CSV)
            {
              lineData = lineData.TrimEnd(EntryConstants.TrimEndOfCSVRow);
            }
            else
            {
              lineData = lineData.TrimEnd();
            }

            // check line
            if (string.IsNullOrWhiteSpace(lineData))
            {
              SaveBlank += ByteLen;
              continue;
            }
            NumberSlots ++;

            // get serial from line
            Serial = GetSerialFromLine( suid, lineData);
            if( Serial > 0)
            {
              if( SerialSet.Contains(Serial))
              {
                NumberDuplicates ++;
                Serial = --ErrorCount;
              }
              else
              {
                SerialSet.Add(Serial);
              }
            }
            else
            {
              NumberMissing ++;
              Serial = --ErrorCount;
            }

            StructDataIndexSlot SDIS = new StructDataIndexSlot()
            {
              SerialNumber = Serial, // -'ve in case of error
              AddressInData = AddressInData + 1,
              ByteLength = ByteLen,
              SlotSequence = 1,
              SlotNumber = NumberSlots,
            };

            suid.SdisOut = SDIS;
            suid.SlotNumberInUseOut = NumberSlots;

            DataIndexFileSlotWriteOut( suid);
            suid.UsedSpaceSizeNowOut += ByteLen;
          }
          else
          {
            break;
          }
        }

        suid.SdifOut.Slots = NumberSlots;
        suid.DataFileSizeNowOut = suid.FileStreamDataOut.Length;
        DataIndexFileFrontWriteOut( suid);

        if( creating)
        {
          CloseIndexFileOut( suid);
          OpenIndexFileOut( suid);
        }

        // tell people when errors found
        if (NumberMissing > 0)
        {
          MessageBox.Show(suid.StrIndexFileOut + Environment.NewLine + NumberMissing.ToString() + " " + AllTexts.ERR_WAR_MissingSerials, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        if (NumberDuplicates > 0)
        {
          MessageBox.Show(suid.StrIndexFileOut + Environment.NewLine + NumberDuplicates.ToString() + " " + AllTexts.ERR_WAR_DuplicateSerials, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Build output file index problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // add new slot to indexfile
    public static bool AddSlotToDataIndexFile(StartUpInputDetails suid)
    {
      try
      {
        // The front is locked first, then re-read (reloading everything if the index was rebuilt),
        // so the slot count raised below is the latest one while other handles wait on the same
        // front lock.
        if (!DataIndexFileFrontLock( suid))
        {
          return false;
        }
        if (!DataIndexFileFrontCheckAndRead( suid))
        {
          return false;
        }
        // Slot numbers grow by one, e.g. with 41 slots the new one is 42, placed at 64 + 32 * 41 =
        // 1376 in the index.
        suid.SlotNumberInUse = (++suid.Sdif.Slots);
        DataIndexFileFrontWrite( suid);

        // The new slot carries the serial being entered, address 0 (nothing saved yet) and
        // sequence 1; AddNewRecordToDataManaged later fills address and length, or
        // AbortedNewRecordNotSaved empties it.
        StructDataIndexSlot Sdis = new StructDataIndexSlot()
        {
          SerialNumber = suid.SerialNumberInUse,
          AddressInData = 0,
          ByteLength = 0,
          SlotSequence = 1,
          SlotNumber = suid.SlotNumberInUse,
        };
        suid.Sdis = Sdis;

        DataIndexFileSlotWrite( suid);
        // The slot lock is kept on success, so the new record stays locked to this suid until it
        // is saved or abandoned; only the front lock is released.
        if (!DataIndexFileSlotLock( suid))
        {
          DataIndexFileFrontUnlock( suid);
          return false;
        }
        DataIndexFileFrontUnlock( suid);
        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      // The front unlock after an exception returns at once when LockedIndexFront is false.
      DataIndexFileFrontUnlock( suid);
      System.Windows.MessageBox.Show("Add slot problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // add new slot to output file indexfile
    public static bool AddSlotToDataIndexFileOut(StartUpInputDetails suid)
    {
      try
      {
        // Same steps on the output index and its locks; the new slot's serial comes from
        // SerialNumberInUse, the same field the input version uses.
        if (!DataIndexFileFrontLockOut( suid))
        {
          return false;
        }
        if (!DataIndexFileFrontCheckAndReadOut( suid))
        {
          return false;
        }
        suid.SlotNumberInUseOut = (++suid.SdifOut.Slots);
        DataIndexFileFrontWriteOut( suid);

        StructDataIndexSlot Sdis = new StructDataIndexSlot()
        {
          SerialNumber = suid.SerialNumberInUse,
          AddressInData = 0,
          ByteLength = 0,
          SlotSequence = 1,
          SlotNumber = suid.SlotNumberInUseOut,
        };
        suid.SdisOut = Sdis;

        DataIndexFileSlotWriteOut( suid);
        if (!DataIndexFileSlotLockOut( suid))
        {
          DataIndexFileFrontUnlockOut( suid);
          return false;
        }
        DataIndexFileFrontUnlockOut( suid);
        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      DataIndexFileFrontUnlockOut( suid);
      System.Windows.MessageBox.Show("Output file add slot problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // look for updated front header bytes
    public static bool DataIndexFileFrontCheckAndRead( StartUpInputDetails suid)
    {
      try
      {
        // Loops until the stored SequenceWholeIndex matches the one remembered at the last full
        // load; a difference means the index was rebuilt, so the front lock is released and the
        // whole dictionary reloaded before checking again, and the loop then continues without
        // retaking the lock.
        for (; ; )
        {
          if (!DataIndexFileFrontRead( suid))
          {
            DataIndexFileFrontUnlock( suid);
            return false;
          }
          if (suid.Sdif.SequenceWholeIndex == suid.SequenceWholeLastRead)
          {
            break;
          }
          DataIndexFileFrontUnlock( suid);
          ReadWholeDataIndexFile( suid);
        }

        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index front lock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // look for updated output file index front header bytes
    public static bool DataIndexFileFrontCheckAndReadOut( StartUpInputDetails suid)
    {
      try
      {
        // Same loop on the output index against SequenceWholeLastReadOut.
        for (; ; )
        {
          if (!DataIndexFileFrontReadOut( suid))
          {
            DataIndexFileFrontUnlockOut( suid);
            return false;
          }
          if (suid.SdifOut.SequenceWholeIndex == suid.SequenceWholeLastReadOut)
          {
            break;
          }
          DataIndexFileFrontUnlockOut( suid);
          ReadWholeDataIndexFileOut( suid);
        }

        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index front lock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // read index file front header bytes
    public static bool DataIndexFileFrontRead( StartUpInputDetails suid)
    {
      // Sdif is reset first, so after any failure it holds a default front rather than the
      // previous values.
      suid.Sdif = new StructDataIndexFront();

      IOException ExceptionHold = null;
      try
      {
        // Only the first 56 bytes hold front data; bytes 56 to 63 are the lock areas used by
        // DataIndexFileFrontLock and DataIndexFileFrontAddLock.
        byte[] asNeeded = new byte[56];
        do
        {
          // Up to six attempts per round; an IOException sleeps 0, 200, 400, 600, 800 then 1000
          // ms, about 3 s in all, while a short read of fewer than 56 bytes, as from an empty
          // index, retries without sleeping.
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndex.Seek( 0, SeekOrigin.Begin);
              if( suid.FileStreamIndex.Read( asNeeded, 0, 56) == 56)
              {
                suid.Sdif.FromBytesInfo( asNeeded);
                return true;
              }
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFile + Environment.NewLine + AllTexts.QUE_Managed_FrontRead, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message + Environment.NewLine + suid.StrIndexFile, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }

      // Reached when the user declines another round or on an unexpected exception; the last
      // IOException, if any, is shown as well.
      System.Windows.MessageBox.Show("Index front read problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // read index file front header bytes - output file
    public static bool DataIndexFileFrontReadOut( StartUpInputDetails suid)
    {
      // Mirrors DataIndexFileFrontRead on the output index, filling SdifOut.
      suid.SdifOut = new StructDataIndexFront();

      IOException ExceptionHold = null;
      try
      {
        byte[] asNeeded = new byte[56];
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndexOut.Seek( 0, SeekOrigin.Begin);
              if( suid.FileStreamIndexOut.Read( asNeeded, 0, 56) == 56)
              {
                suid.SdifOut.FromBytesInfo( asNeeded);
                return true;
              }
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFile + Environment.NewLine + AllTexts.QUE_Managed_FrontRead, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message + Environment.NewLine + suid.StrIndexFileOut, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }

      System.Windows.MessageBox.Show("Output file index front read problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // write index file front header bytes
    public static bool DataIndexFileFrontWrite( StartUpInputDetails suid)
    {
      IOException ExceptionHold = null;
      try
      {
        // The first 64 bytes of ToBytesAll are written, lock-area bytes included; the slot area
        // from byte 64 on is untouched.
        byte[] asAll = suid.Sdif.ToBytesAll();
        do
        {
          // Same retry scheme as the front read: six tries with growing sleeps, then a Yes/No
          // prompt to run another round.
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndex.Seek( 0, SeekOrigin.Begin);
              suid.FileStreamIndex.Write( asAll, 0, 64);
              // Flushed at once so the new front is in the file before the method reports success.
              FlushIndexFile( suid);
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFile + Environment.NewLine + AllTexts.QUE_Managed_FrontWrite, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message + Environment.NewLine + suid.StrIndexFile, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }

      System.Windows.MessageBox.Show("Index front write problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // write index file front header bytes - output file
    public static bool DataIndexFileFrontWriteOut( StartUpInputDetails suid)
    {
      IOException ExceptionHold = null;
      try
      {
        // Mirrors DataIndexFileFrontWrite with SdifOut on the output index.
        byte[] asAll = suid.SdifOut.ToBytesAll();
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndexOut.Seek( 0, SeekOrigin.Begin);
              suid.FileStreamIndexOut.Write( asAll, 0, 64);
              FlushIndexFileOut( suid);
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFileOut + Environment.NewLine + AllTexts.QUE_Managed_FrontWrite, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message + Environment.NewLine + suid.StrIndexFileOut, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }

      System.Windows.MessageBox.Show("Output file index front write problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // lock for index file front access
    public static bool DataIndexFileFrontLock( StartUpInputDetails suid)
    {
      // Skipped when there is no index stream or this suid already holds the lock; the flag is not
      // a counter, so one unlock releases it however many times lock was called.
      if( suid.FileStreamIndex == null || suid.LockedIndexFront)
      {
        return true;
      }
      IOException ExceptionHold = null;
      try
      {
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              // Bytes 56 to 59 act only as a lock token for changes to the front; FileStream.Lock
              // throws IOException while another handle holds the range, which drives the retries.
              suid.FileStreamIndex.Lock( 56, 4);
              suid.LockedIndexFront = true;
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFile + Environment.NewLine + AllTexts.QUE_Managed_FrontLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index front lock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // lock for index file output file front access
    public static bool DataIndexFileFrontLockOut( StartUpInputDetails suid)
    {
      // Same front lock on the output index, tracked by LockedIndexFrontOut.
      if( suid.FileStreamIndexOut == null || suid.LockedIndexFrontOut)
      {
        return true;
      }
      IOException ExceptionHold = null;
      try
      {
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndexOut.Lock( 56, 4);
              suid.LockedIndexFrontOut = true;
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFileOut + Environment.NewLine + AllTexts.QUE_Managed_FrontLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index front lock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // unlock for index file front access
    public static bool DataIndexFileFrontUnlock( StartUpInputDetails suid)
    {
      // Nothing to do without a stream or when this suid does not hold the lock.
      if( suid.FileStreamIndex == null || !suid.LockedIndexFront)
      {
        return true;
      }
      // An IOException from Unlock counts as success but leaves LockedIndexFront set.
      try
      {
        suid.FileStreamIndex.Unlock( 56, 4);
        suid.LockedIndexFront = false;
        return true;
      }
      catch (IOException)
      {
        return true; // may not be locked
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message + Environment.NewLine + suid.StrIndexFile, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index front unlock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // unlock for index file front access
    public static bool DataIndexFileFrontUnlockOut( StartUpInputDetails suid)
    {
      // Same as DataIndexFileFrontUnlock for the output index.
      if( suid.FileStreamIndexOut == null || !suid.LockedIndexFrontOut)
      {
        return true;
      }
      try
      {
        suid.FileStreamIndexOut.Unlock( 56, 4);
        suid.LockedIndexFrontOut = false;
        return true;
      }
      catch (IOException)
      {
        return true; // may not be locked
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message + Environment.NewLine + suid.StrIndexFileOut, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index front unlock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // lock for index file front add access
    public static bool DataIndexFileFrontAddLock( StartUpInputDetails suid)
    {
      // The add lock on bytes 60 to 63 is separate from the front lock; GetPositionAtEndOfData
      // takes it before choosing where to append, and the add and update methods release it after
      // the record bytes are written.
      if( suid.FileStreamIndex == null || suid.LockedIndexFrontAdd)
      {
        return true;
      }
      IOException ExceptionHold = null;
      try
      {
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndex.Lock( 60, 4);
              suid.LockedIndexFrontAdd = true;
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFile + Environment.NewLine + AllTexts.QUE_Managed_FrontLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index front add record lock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // lock for index file front add access - output file
    public static bool DataIndexFileFrontAddLockOut( StartUpInputDetails suid)
    {
      // Same add lock on the output index, taken by GetPositionAtEndOfDataOut.
      if( suid.FileStreamIndexOut == null || suid.LockedIndexFrontAddOut)
      {
        return true;
      }
      IOException ExceptionHold = null;
      try
      {
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndexOut.Lock( 60, 4);
              suid.LockedIndexFrontAddOut = true;
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFileOut + Environment.NewLine + AllTexts.QUE_Managed_FrontLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index front add record lock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }


    // unlock for index file front add access
    public static bool DataIndexFileFrontAddUnlock( StartUpInputDetails suid)
    {
      // Releases the add lock; an IOException counts as success and leaves the flag set.
      if( suid.FileStreamIndex == null || !suid.LockedIndexFrontAdd)
      {
        return true;
      }
      try
      {
        suid.FileStreamIndex.Unlock( 60, 4);
        suid.LockedIndexFrontAdd = false;
        return true;
      }
      catch (IOException)
      {
        return true; // may not be locked
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message + Environment.NewLine + suid.StrIndexFile, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index front add record unlock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // unlock for index file front add access - output file
    public static bool DataIndexFileFrontAddUnlockOut( StartUpInputDetails suid)
    {
      // Same as DataIndexFileFrontAddUnlock for the output index.
      if( suid.FileStreamIndexOut == null || !suid.LockedIndexFrontAddOut)
      {
        return true;
      }
      try
      {
        suid.FileStreamIndexOut.Unlock( 60, 4);
        suid.LockedIndexFrontAddOut = false;
        return true;
      }
      catch (IOException)
      {
        return true; // may not be locked
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message + Environment.NewLine + suid.StrIndexFileOut, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index front add record unlock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }


    // lock for index file slot access
    public static bool DataIndexFileSlotLock( StartUpInputDetails suid)
    {
      // Locks the last 4 bytes of the current slot, e.g. slot 3 starts at 64 + 32 * 2 = 128 so
      // bytes 156 to 159 are locked; slot reads take only the first 28 bytes, so other handles can
      // still read the entry while it is locked.
      if( suid.FileStreamIndex == null || suid.LockedIndexSlot)
      {
        return true;
      }
      IOException ExceptionHold = null;
      try
      {
        // The position comes from SlotNumberInUse, which must name the slot to lock before the
        // call.
        Int64 Position = DataIndexFileSlotPosition( suid);
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndex.Lock( Position + 28, 4);
              suid.LockedIndexSlot = true;
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFile + Environment.NewLine + AllTexts.QUE_Managed_SlotLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index slot lock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // lock for index file output file slot access
    public static bool DataIndexFileSlotLockOut( StartUpInputDetails suid)
    {
      // Same slot lock on the output index, using SlotNumberInUseOut.
      if( suid.FileStreamIndexOut == null || suid.LockedIndexSlotOut)
      {
        return true;
      }
      IOException ExceptionHold = null;
      try
      {
        Int64 Position = DataIndexFileSlotPositionOut( suid);
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndexOut.Lock( Position + 28, 4);
              suid.LockedIndexSlotOut = true;
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFileOut + Environment.NewLine + AllTexts.QUE_Managed_SlotLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index slot lock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // unlock for index file slot access
    public static bool DataIndexFileSlotUnlock( StartUpInputDetails suid)
    {
      // Unlocks at the position of the current SlotNumberInUse, so that value must still name the
      // locked slot; a single LockedIndexSlot flag means only one slot lock per suid is tracked.
      if( suid.FileStreamIndex == null || !suid.LockedIndexSlot)
      {
        return true;
      }
      try
      {
        // A negative slot number returns false and keeps the flag set.
        if (suid.SlotNumberInUse < 0)
        {
          return false;
        }
        Int64 Position = DataIndexFileSlotPosition( suid);
        suid.FileStreamIndex.Unlock( Position + 28, 4);
        suid.LockedIndexSlot = false;
        return true;
      }
      catch (IOException)
      {
        return true; // may not be locked
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index slot unlock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }


    // unlock for index file slot access - output fie
    public static bool DataIndexFileSlotUnlockOut( StartUpInputDetails suid)
    {
      // Same as DataIndexFileSlotUnlock for the output index.
      if( suid.FileStreamIndexOut == null || !suid.LockedIndexSlotOut)
      {
        return true;
      }
      try
      {
        if (suid.SlotNumberInUseOut < 0)
        {
          return false;
        }
        Int64 Position = DataIndexFileSlotPositionOut( suid);
        suid.FileStreamIndexOut.Unlock( Position + 28, 4);
        suid.LockedIndexSlotOut = false;
        return true;
      }
      catch (IOException)
      {
        return true; // may not be locked
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index slot unlock problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }


    // read index file slot bytes
    public static bool DataIndexFileSlotRead( StartUpInputDetails suid)
    {
      // Sdis is reset first so a failed read never leaves the previous slot's values.
      suid.Sdis = new StructDataIndexSlot();

      IOException ExceptionHold = null;
      try
      {
        // Only 28 bytes are read; the last 4 bytes of each 32-byte slot are the lock area.
        byte[] asNeeded = new byte[28];
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndex.Seek( DataIndexFileSlotPosition( suid), SeekOrigin.Begin);
              if( suid.FileStreamIndex.Read( asNeeded, 0, 28) == 28)
              {
                suid.Sdis.FromBytesInfo( asNeeded);
                // Each slot stores its own number, so a mismatch shows the index no longer fits
                // its positions; the read fails at once with a rebuild notice and no retry.
                if (suid.Sdis.SlotNumber != suid.SlotNumberInUse)
                {
                  MessageBox.Show(AllTexts.ERR_Index_NeedsRebuild, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
                  return false;
                }
                return true;
              }
            }
            catch (IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show("Serial " + suid.SerialNumberInUse.ToString() + Environment.NewLine + suid.StrIndexFile + Environment.NewLine + AllTexts.QUE_Managed_SlotRead, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index slot read problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }

    // read index file slot bytes - output file
    public static bool DataIndexFileSlotReadOut( StartUpInputDetails suid)
    {
      // Mirrors DataIndexFileSlotRead on the output index, filling SdisOut and checking against
      // SlotNumberInUseOut.
      suid.SdisOut = new StructDataIndexSlot();

      IOException ExceptionHold = null;
      try
      {
        byte[] asNeeded = new byte[28];
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndexOut.Seek( DataIndexFileSlotPositionOut( suid), SeekOrigin.Begin);
              if( suid.FileStreamIndexOut.Read( asNeeded, 0, 28) == 28)
              {
                suid.SdisOut.FromBytesInfo( asNeeded);
                if (suid.SdisOut.SlotNumber != suid.SlotNumberInUseOut)
                {
                  MessageBox.Show(AllTexts.ERR_Index_NeedsRebuild, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
                  return false;
                }
                return true;
              }
            }
            catch (IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show("Serial " + suid.SerialNumberInUse.ToString() + Environment.NewLine + suid.StrIndexFileOut + Environment.NewLine + AllTexts.QUE_Managed_SlotRead, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index slot read problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }


    // write index file slot bytes
    public static bool DataIndexFileSlotWrite( StartUpInputDetails suid)
    {
      IOException ExceptionHold = null;
      try
      {
        // The first 32 bytes of ToBytesAll are written at the slot position, covering the lock
        // area too, then flushed, with the usual six tries and prompt.
        byte[] asAll = suid.Sdis.ToBytesAll();
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndex.Seek( DataIndexFileSlotPosition( suid), SeekOrigin.Begin);
              suid.FileStreamIndex.Write( asAll, 0, 32);
              FlushIndexFile( suid);
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFile + Environment.NewLine + AllTexts.QUE_Managed_SlotWrite, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Index slot write problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }


    // write index file slot bytes - output file
    public static bool DataIndexFileSlotWriteOut( StartUpInputDetails suid)
    {
      IOException ExceptionHold = null;
      try
      {
        // Same as DataIndexFileSlotWrite with SdisOut on the output index.
        byte[] asAll = suid.SdisOut.ToBytesAll();
        do
        {
          for( int tries = 0; tries < 6; tries ++)
          {
            try
            {
              suid.FileStreamIndexOut.Seek( DataIndexFileSlotPositionOut( suid), SeekOrigin.Begin);
              suid.FileStreamIndexOut.Write( asAll, 0, 32);
              FlushIndexFileOut( suid);
              return true;
            }
            catch( IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep( tries * 200);
            }
          }
        }
        while (System.Windows.MessageBox.Show(suid.StrIndexFileOut + Environment.NewLine + AllTexts.QUE_Managed_SlotWrite, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Output file index slot write problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      if( ExceptionHold != null)
      {
        MessageBox.Show( ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      return false;
    }


    // find position in index file of relevant slot
    public static Int64 DataIndexFileSlotPosition( StartUpInputDetails suid)
    {
      // The front takes 64 bytes and slots 32, numbered from 1: slot 1 is at 64 and slot 5 at 64 +
      // 32 * 4 = 192; a slot number below 1 gives a position inside the front.
      return 64L + 32L * (suid.SlotNumberInUse - 1);
    }

    // find position in output file index file of relevant slot
    public static Int64 DataIndexFileSlotPositionOut( StartUpInputDetails suid)
    {
      // Same layout for the output index, from SlotNumberInUseOut.
      return 64L + 32L * (suid.SlotNumberInUseOut - 1);
    }

    // add record to data file
    public static bool AddNewRecordToDataManaged(StartUpInputDetails suid, string strRecord)
    {
      try
      {
        // Works on suid.Sdis and SlotNumberInUse, the slot prepared and slot-locked by
        // AddSlotToDataIndexFile; the front lock is held only long enough to confirm the index was
        // not rebuilt and raise SequenceAnyChange.
        if (!DataIndexFileFrontLock( suid))
        {
          return false;
        }
        if (!DataIndexFileFrontCheckAndRead( suid))
        {
          DataIndexFileSlotUnlock( suid);
          return false;
        }

        // One more change is recorded in the front before the data file is touched.
        suid.Sdif.SequenceAnyChange++;
        DataIndexFileFrontWrite( suid);
        DataIndexFileFrontUnlock( suid);

        Encoding EncodingUse = CheckEncoding.GetEncodingFromIdfe( suid.Iwo.Ifo.Idfe);

        // need to record length in bytes with ascii
        byte[] asBytes;
        // Fixed-format ASC data in any encoding other than UTF-16 is laid out field by field by
        // ConvertToBytesASC, which adds the line end itself; other cases encode the text and
        // append Environment.NewLine.
        if (suid.Iwo.Ifo.Idft == InputDataFileType.ASC && EncodingUse != System.Text.Encoding.Unicode)
        {
          ConvertToBytesASC( suid.Partsllcc, strRecord, EncodingUse, out asBytes);
        }
        else
        {
          asBytes = EncodingUse.GetBytes(strRecord + Environment.NewLine);
        }
        Int64 positionEnd;
        // Takes the add lock and returns where to append; from here each exit releases that lock.
        if (!GetPositionAtEndOfData( suid, out positionEnd))
        {
          DataIndexFileFrontAddUnlock( suid);
          DataIndexFileSlotUnlock( suid);
          return false;
        }
        // DataFileSizeNow moves past the new record at once, e.g. end 500 and 30 bytes give
        // address 501 (1-based), length 30 and size 530, so the next end-of-data lookup by this
        // suid starts at 530 or later.
        suid.DataFileSizeNow = positionEnd + asBytes.Length;
        suid.Sdis.ByteLength = asBytes.Length;
        suid.Sdis.AddressInData = positionEnd + 1;
        // A higher SlotSequence lets UpdateWholeDataIndexFile elsewhere clear HasBeenRead for this
        // serial.
        suid.Sdis.SlotSequence++;

        if (!WriteRecordToManagedData( suid, asBytes))
        {
          DataIndexFileFrontAddUnlock( suid);
          DataIndexFileSlotUnlock( suid);
          return false;
        }

        // The add lock is released once the bytes are in the file, and only then is the slot
        // written with its new address, so the slot never points at bytes not yet written.
        DataIndexFileFrontAddUnlock( suid);
        DataIndexFileSlotWrite( suid);
        DataIndexFileSlotUnlock( suid);

        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      // After an exception every lock this method can hold is released; each unlock returns at
      // once when its flag shows the lock is not held.
      DataIndexFileFrontUnlock( suid);
      DataIndexFileFrontAddUnlock( suid);
      DataIndexFileSlotUnlock( suid);
      System.Windows.MessageBox.Show("Add record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // add record to output data file
    public static bool AddNewRecordToDataManagedOut(StartUpInputDetails suid, string strRecord)
    {
      try
      {
        // Mirrors AddNewRecordToDataManaged on the output files, using IdfeOut, IdftOut and the
        // *Out locks and slot.
        if (!DataIndexFileFrontLockOut( suid))
        {
          return false;
        }
        if (!DataIndexFileFrontCheckAndReadOut( suid))
        {
          DataIndexFileSlotUnlockOut( suid);
          return false;
        }

        suid.SdifOut.SequenceAnyChange++;
        DataIndexFileFrontWriteOut( suid);
        DataIndexFileFrontUnlockOut( suid);

        Encoding EncodingUse = CheckEncoding.GetEncodingFromIdfe( suid.Iwo.Ifo.IdfeOut);

        // need to record length in bytes with ascii
        byte[] asBytes;
        if (suid.Iwo.Ifo.IdftOut == InputDataFileType.ASC && EncodingUse != System.Text.Encoding.Unicode)
        {
          ConvertToBytesASC( suid.Partsllcc, strRecord, EncodingUse, out asBytes);
        }
        else
        {
          asBytes = EncodingUse.GetBytes(strRecord + Environment.NewLine);
        }
        Int64 positionEnd;
        if (!GetPositionAtEndOfDataOut( suid, out positionEnd))
        {
          DataIndexFileFrontAddUnlockOut( suid);
          DataIndexFileSlotUnlockOut( suid);
          return false;
        }
        suid.DataFileSizeNowOut = positionEnd + asBytes.Length;
        suid.SdisOut.ByteLength = asBytes.Length;
        suid.SdisOut.AddressInData = positionEnd + 1;
        suid.SdisOut.SlotSequence++;

        if (!WriteRecordToManagedDataOut( suid, asBytes))
        {
          DataIndexFileFrontAddUnlockOut( suid);
          DataIndexFileSlotUnlockOut( suid);
          return false;
        }

        DataIndexFileFrontAddUnlockOut( suid);
        DataIndexFileSlotWriteOut( suid);
        DataIndexFileSlotUnlockOut( suid);

        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      DataIndexFileFrontUnlockOut( suid);
      DataIndexFileFrontAddUnlockOut( suid);
      DataIndexFileSlotUnlockOut( suid);
      System.Windows.MessageBox.Show("Add record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // see where last record in file finished
    private static bool GetPositionAtEndOfData(StartUpInputDetails suid, out Int64 position)
    {
      position = -1;
      try
      {
        // The add lock is taken here and still held when this method returns; callers release it
        // with DataIndexFileFrontAddUnlock after writing.
        DataIndexFileFrontAddLock( suid);
        try
        {
          // If reading Length throws an IOException, the data stream is closed and reopened and
          // Length read again; a second failure goes to the outer catch.
          position = suid.FileStreamData.Length;
        }
        catch (IOException)
        {
          CloseDataFile( suid);
          suid.FileStreamData = new FileStream(suid.StrDataFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
          position = suid.FileStreamData.Length;
        }

        // The larger of file length and DataFileSizeNow wins, so a record this suid has already
        // placed up to DataFileSizeNow is not overwritten; e.g. Length 480 with DataFileSizeNow
        // 530 gives 530.
        if (position < suid.DataFileSizeNow)
        {
          position = suid.DataFileSizeNow;
        }

        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }

      System.Windows.MessageBox.Show("Find end of data file problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // see where last record in output file finished
    private static bool GetPositionAtEndOfDataOut( StartUpInputDetails suid, out Int64 position)
    {
      position = -1;
      try
      {
        // Mirrors GetPositionAtEndOfData on the output stream with the output add lock and
        // DataFileSizeNowOut.
        DataIndexFileFrontAddLockOut( suid);
        try
        {
          position = suid.FileStreamDataOut.Length;
        }
        catch (IOException)
        {
          CloseDataFileOut( suid);
          suid.FileStreamDataOut = new FileStream(suid.StrDataFileOut, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
          position = suid.FileStreamDataOut.Length;
        }

        if (position < suid.DataFileSizeNowOut)
        {
          position = suid.DataFileSizeNowOut;
        }

        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }

      System.Windows.MessageBox.Show("Find end of output data file problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // delete new record from slot
    public static bool AbortedNewRecordNotSaved(StartUpInputDetails suid)
    {
      try
      {
        // Abandons a slot made by AddSlotToDataIndexFile: the serial leaves the dictionary, the
        // slot is written back with serial 0 so readers treat it as empty, and the slot lock is
        // released; the slot itself stays in the index with address 0.
        suid.SerialNumbersInManaged.Remove(suid.Sdis.SerialNumber);
        suid.Sdis.SerialNumber = 0;
        DataIndexFileSlotWrite( suid);
        DataIndexFileSlotUnlock( suid);
        return true;
      }
      catch (Exception ex1)
      {
        System.Windows.MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      DataIndexFileSlotUnlock( suid);
      System.Windows.MessageBox.Show("Aborted record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // update record in data file
    public static bool UpdateRecordInDataManaged(StartUpInputDetails suid, string strRecord, Int64 newSerial)
    {
      // Rewrites the record of the current slot-locked Sdis and sets its serial to newSerial; text
      // that fits the old byte length is written in place with space padding, longer text is
      // appended at the end of the data and the old bytes are blanked.
      try
      {
        if (!DataIndexFileFrontLock( suid))
        {
          return false;
        }
        if (!DataIndexFileFrontCheckAndRead( suid))
        {
          return false;
        }

        suid.Sdif.SequenceAnyChange++;
        DataIndexFileFrontWrite( suid);
        DataIndexFileFrontUnlock( suid);

        Encoding EncodingUse = CheckEncoding.GetEncodingFromIdfe( suid.Iwo.Ifo.Idfe);
        byte[] asBytes;
        // need to record length in bytes with ascii
        if (suid.Iwo.Ifo.Idft == InputDataFileType.ASC && EncodingUse != System.Text.Encoding.Unicode)
        {
          ConvertToBytesASC( suid.Partsllcc, strRecord, EncodingUse, out asBytes);
        }
        else
        {
          asBytes = EncodingUse.GetBytes(strRecord + Environment.NewLine);
        }

        Boolean NeedsMoveOfData = false;
        // Fit is judged in bytes, so in UTF8 a text of the same character count but with more
        // multi-byte characters can still need a move.
        if (asBytes.Length > suid.Sdis.ByteLength )
        {
          NeedsMoveOfData = true;
        }

        if (!NeedsMoveOfData)
        {
          // pad out with blanks
          Int32 BytesUsed = asBytes.Length;
          // Spare room is counted in bytes and halved for UTF-16 to give the number of padding
          // characters.
          Int32 RoomToMove = suid.Sdis.ByteLength - BytesUsed;
          if (EncodingUse == System.Text.Encoding.Unicode)
          {
            RoomToMove /= 2;
          }
          if (RoomToMove > 0)
          {
            // The new bytes are copied into an array of the old length; spaces then overwrite from
            // where the new line end was, and a fresh line end goes at the very end, e.g. UTF8
            // with old length 20 and a 5-character text: 7 bytes with CRLF, 13 spaces at 5 to 17,
            // CRLF at 18 to 19.
            byte[] TempCopy = new byte[BytesUsed];
            Array.Copy(asBytes, TempCopy, BytesUsed);
            asBytes = new byte[suid.Sdis.ByteLength];
            Array.Copy(TempCopy, asBytes, BytesUsed);
            string longer = "".PadRight(RoomToMove, ' ');
            byte[] XtraBytes = EncodingUse.GetBytes(longer);
            byte[] EnvLength = EncodingUse.GetBytes(Environment.NewLine);
            // In UTF-16 with old length 40 and a 5-character text: 14 bytes, 13 spaces (26 bytes)
            // at 10 to 35, line end at 36 to 39.
            Array.Copy(XtraBytes, 0, asBytes, BytesUsed - EnvLength.Length, XtraBytes.Length);
            Array.Copy(EnvLength, 0, asBytes, BytesUsed + XtraBytes.Length - EnvLength.Length, EnvLength.Length);
          }
          // The slot, with a higher SlotSequence and the new serial, is written before the data
          // bytes; address and ByteLength stay the same.
          suid.Sdis.SlotSequence++;
          suid.Sdis.SerialNumber = newSerial;
          DataIndexFileSlotWrite( suid);
          // Subtracting the length here balances the addition WriteRecordToManagedData makes, so
          // an in-place rewrite leaves UsedSpaceSizeNow unchanged.
          suid.UsedSpaceSizeNow -= suid.Sdis.ByteLength;

          if (!WriteRecordToManagedData( suid, asBytes))
          {
            DataIndexFileSlotUnlock( suid);
            return false;
          }
          DataIndexFileSlotUnlock( suid);
          return true;
        }
        else
        {
          // store old address
          StructDataIndexSlot SDIS = suid.Sdis;
          // The moved record gets an address at the end of the data under the add lock, as in
          // AddNewRecordToDataManaged, and the slot is written only after the bytes are in place.
          if (!GetPositionAtEndOfData( suid, out Int64 positionEnd))
          {
            DataIndexFileFrontAddUnlock( suid);
            DataIndexFileSlotUnlock( suid);
            return false;
          }
          suid.DataFileSizeNow = positionEnd + asBytes.Length;
          suid.Sdis.ByteLength = asBytes.Length;
          suid.Sdis.AddressInData = positionEnd + 1;
          suid.Sdis.SlotSequence++;
          suid.Sdis.SerialNumber = newSerial;

          if (!WriteRecordToManagedData( suid, asBytes))
          {
            DataIndexFileFrontAddUnlock( suid);
            DataIndexFileSlotUnlock( suid);
            return false;
          }
          DataIndexFileFrontAddUnlock( suid);

          DataIndexFileSlotWrite( suid);
          DataIndexFileSlotUnlock( suid);

          // delete old bytes by writing blanks; & old address in case working on other rows
          suid.Sdis = SDIS;
          // Sdis is set back to SDIS before blanking, so WriteBlanksToManagedData and its
          // UsedSpaceSizeNow subtraction use the address and length SDIS holds at this point.
          WriteBlanksToManagedData( suid);
          return true;
        }
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      DataIndexFileFrontUnlock( suid);
      DataIndexFileFrontAddUnlock( suid);
      DataIndexFileSlotUnlock( suid);
      System.Windows.MessageBox.Show("Update record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // read a line from managed data file
    public static bool ReadLineFromDataManaged( StartUpInputDetails suid, out Boolean lastLine, out string line)
    {
      // Reads one line byte by byte from the current stream position, which the caller sets; the
      // stream is left just past the line end, and callers use that position for header size and
      // record lengths.
      Encoding EncodingUse = CheckEncoding.GetEncodingFromIdfe( suid.Iwo.Ifo.Idfe);
      line = null;
      lastLine = false;
      Boolean Instring = false;

      try
      {
        List<byte> lb = new List<byte>();
        while (true)
        {
          int current = 0;
          int second = 0;
          byte b = 0;

          current = suid.FileStreamData.ReadByte();
          // For single-byte and UTF8 data a result of -1 ends input; for UTF-16 two bytes are read
          // per character and end of input is detected on the second one.
          if (EncodingUse != System.Text.Encoding.Unicode)
          {
            if (current == -1)
            {
              lastLine = true;
              break;
            }
          }
          if (EncodingUse == System.Text.Encoding.Unicode)
          {
            second = suid.FileStreamData.ReadByte();
            if (second == -1)
            {
              lastLine = true;
              break;
            }
          }
          b = ( byte)current;

          // In CSV a double quote byte (34) toggles the in-quotes state and is kept in the line;
          // for UTF-16 the test looks only at the first byte of the pair.
          if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV && b == 34)
          {
            Instring = !Instring;
          }
          else if (second == 0 && b == 13)
          {
            // A CR (13, with a zero second byte in UTF-16) consumes the next byte or byte pair
            // without checking it and ends the line unless inside quotes; inside quotes the CR is
            // kept and the byte after it is not.
            suid.FileStreamData.ReadByte();
            if (EncodingUse == System.Text.Encoding.Unicode)
            {
              suid.FileStreamData.ReadByte();
            }
            if( !Instring)
            {
              break;
            }
          }

          lb.Add(b);
          if (EncodingUse == System.Text.Encoding.Unicode)
          {
            lb.Add((byte)second);
          }
        }
        // At end of input the bytes gathered so far form the last line, an empty string if there
        // were none, and lastLine is true.
        line = EncodingUse.GetString(lb.ToArray());
        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Read line from  data problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // read a line from managed data file output
    public static bool ReadLineFromDataManagedOut( StartUpInputDetails suid, out Boolean lastLine, out string line)
    {
      // Same line reader over FileStreamDataOut, using IdfeOut and IdftOut.
      Encoding EncodingUse = CheckEncoding.GetEncodingFromIdfe( suid.Iwo.Ifo.IdfeOut);
      line = null;
      lastLine = false;
      Boolean Instring = false;

      try
      {
        List<byte> lb = new List<byte>();
        while (true)
        {
          int current = 0;
          int second = 0;
          byte b = 0;

          current = suid.FileStreamDataOut.ReadByte();
          if (EncodingUse != System.Text.Encoding.Unicode)
          {
            if (current == -1)
            {
              lastLine = true;
              break;
            }
          }
          if (EncodingUse == System.Text.Encoding.Unicode)
          {
            second = suid.FileStreamDataOut.ReadByte();
            if (second == -1)
            {
              lastLine = true;
              break;
            }
          }
          b = ( byte)current;

          if (suid.Iwo.Ifo.IdftOut == InputDataFileType.CSV && b == 34)
          {
            Instring = !Instring;
          }
          else if (second == 0 && b == 13)
          {
            suid.FileStreamDataOut.ReadByte();
            if (EncodingUse == System.Text.Encoding.Unicode)
            {
              suid.FileStreamDataOut.ReadByte();
            }
            if( !Instring)
            {
              break;
            }
          }

          lb.Add(b);
          if (EncodingUse == System.Text.Encoding.Unicode)
          {
            lb.Add((byte)second);
          }
        }
        line = EncodingUse.GetString(lb.ToArray());
        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Read line from output data file problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // get the serial number from the line of data
    public static Int64 GetSerialFromLine(StartUpInputDetails suid, string line)
    {
      // CSV: the text before the first comma, or the whole line when there is none, is parsed;
      // zero, negative, empty or unparsable values give 0, e.g. "120,a,b" gives 120 while ",a" and
      // "x1,a" give 0.
      if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
      {
        int LastPosn = line.IndexOf(',');
        if (LastPosn < 0)
        {
          LastPosn = line.Length;
        }
        if (LastPosn > 0)
        {
          Int64.TryParse( line.Substring(0, LastPosn), out Int64 Serial); // a -ve number is an error
          if( Serial > 0)
          {
            return Serial;
          }
        }
      }
      else
      {
        // Fixed format: the serial is read from 1-based column LocationSerial over WidthSerial
        // characters, passed 0-based to RawDataConvert, and returned as given; BuildDataIndexFile
        // treats anything not above 0 as missing.
        RawDataConvert.GetValueFromString( line, suid.Pdp.LocationSerial - 1, suid.Pdp.WidthSerial, out Int64 Serial);
        return Serial;
      }
      return 0;
    }

    // put a serial number into the line of data
    public static string PutSerialToLine(StartUpInputDetails suid, string line)
    {
      string Out;
      if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
      {
        // CSV: only the first field is replaced by SerialNumberChanged, e.g. "12,a,b" with 30
        // becomes "30,a,b"; a line with no comma becomes just the serial.
        int LastPosn = line.IndexOf(',');
        if (LastPosn >= 0)
        {
          Out = suid.SerialNumberChanged.ToString() + line.Substring(LastPosn);
        }
        else
        {
          Out = suid.SerialNumberChanged.ToString();
        }
      }
      else
      {
        // Fixed format: the serial text replaces WidthSerial characters at 1-based LocationSerial,
        // e.g. location 3 width 4 keeps characters 0 to 1, inserts the serial and resumes at index
        // 6; the line must be long enough for those Substring calls.
        RawDataConvert.PutValueToString( suid.SerialNumberChanged, suid.Pdp.WidthSerial, out string TempA);
        if (suid.Pdp.LocationSerial == 1)
        {
          Out = TempA + line.Substring(suid.Pdp.WidthSerial);
        }
        else
        {
          Out = line.Substring(0, suid.Pdp.LocationSerial - 1) + TempA + line.Substring(suid.Pdp.LocationSerial - 1 + suid.Pdp.WidthSerial);
        }
      }
      return Out;
    }

    // extract the columns from a csv record
    public static bool GetColumnsFromCSVRecord(string line, out List<string> columns)
    {
      columns = new List<string>();
      Boolean InQuotes = false;
      try
      {
        StringBuilder buffer = new StringBuilder();
        for (int i = 0; i < line.Length; i++)
        {
          char current = line[i];
          if (current == '"')
          {
            // A doubled quote inside quotes adds one literal quote; this toggle and the one on the
            // following quote leave the state in quotes, so "a""b",c yields a"b and c.
            if (InQuotes && i < line.Length - 1 && line[i + 1] == '"')
            {
              buffer.Append('"');
            }
            InQuotes = !InQuotes;
          }
          else if (current == ',' && !InQuotes)
          {
            // Commas outside quotes end a column; quote characters are copied only as the literal
            // from a doubled quote.
            columns.Add(buffer.ToString());
            buffer.Clear();
          }
          else
          {
            buffer.Append(current);
          }
        }
        // The last column is added only when it has text and only it is trimmed at the end, so
        // "a," gives one column and an empty line gives none.
        if (buffer.Length > 0)
        {
          columns.Add(buffer.ToString().TrimEnd());
        }
        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      MessageBox.Show("Get columns from line problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // read record from managed data file
    public static bool ReadRecordFromManagedData( StartUpInputDetails suid, out string strRecord)
    {
      strRecord = null;
      IOException ExceptionHold = null;
      Encoding EncodingUse = CheckEncoding.GetEncodingFromIdfe( suid.Iwo.Ifo.Idfe);
      try
      {
        // AddressInData is 1-based with 0 meaning nothing saved, as set by AddSlotToDataIndexFile,
        // so such a slot cannot be read.
        if (suid.Sdis.AddressInData <= 0)
        {
          MessageBox.Show("Reading record problem, no address for record" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          return false;
        }
        // Exactly ByteLength bytes from AddressInData - 1 make up the record, line end included.
        byte[] asBytes = new byte[suid.Sdis.ByteLength];
        while (true)
        {
          // Five tries per round with sleeps of 0 to 800 ms; after a failed round, Yes reopens the
          // data stream and starts another round.
          for (int tries = 0; tries < 5; tries++)
          {
            try
            {
              suid.FileStreamData.Position = suid.Sdis.AddressInData - 1;
              suid.FileStreamData.Read(asBytes, 0, suid.Sdis.ByteLength);

              // For ASC in any encoding other than UTF-16 the record is rebuilt field by field
              // from suid.Partsllcc, each entry giving a 1-based start byte (Identifier) and a
              // width (Count).
              if (suid.Iwo.Ifo.Idft == InputDataFileType.ASC && EncodingUse != System.Text.Encoding.Unicode)
              {
                StringBuilder Out = new StringBuilder();
                foreach (ListLongCount entry in suid.Partsllcc)
                {
                  if (entry.Identifier > suid.Sdis.ByteLength)
                  {
                    break;
                  }
                  int MAX;
                  Boolean BlankEnd = false;
                  // A negative Count gives the width with no padding; a positive one pads the
                  // field with spaces up to its width when fewer characters decode from its bytes.
                  if (entry.Count < 0)
                  {
                    MAX = (int)(-entry.Count);
                  }
                  else
                  {
                    BlankEnd = true;
                    MAX = (int)entry.Count;
                  }
                  // A field running past the record is cut to the bytes left, e.g. Identifier 15
                  // and width 10 in a 20-byte record give 6 bytes (15 to 20); a field with no
                  // bytes left ends the loop.
                  if( entry.Identifier + MAX > suid.Sdis.ByteLength)
                  {
                    MAX = suid.Sdis.ByteLength - (int)entry.Identifier + 1; // e.g. if count=10 and Identifier is 1, bytes 1-10 inclusive are we want
                    if( MAX <= 0)
                    {
                      break;
                    }
                  }
                  MemoryStream ms = new MemoryStream();
                  ms.Write(asBytes, (int)entry.Identifier - 1, MAX);
                  ms.Position = 0;
                  // BinaryReader decodes up to MAX characters from the field's MAX bytes, so a
                  // UTF8 field with multi-byte characters yields fewer characters than its width,
                  // which the padding below makes up.
                  BinaryReader br = new BinaryReader(ms, EncodingUse);// EncodingUse is valid here not suid.Sdif.Idfe
                  char[] chars = br.ReadChars(MAX);
                  Out.Append(chars);
                  if (BlankEnd)
                  {
                    int XtraBlanks = chars.Length;
                    while (XtraBlanks++ < MAX)
                    {
                      Out.Append(' ');
                    }
                  }
                }
                // The rebuilt ASC record gets its line end here and so passes the EndsWith check
                // that other types must pass from their own bytes.
                Out.Append("\r\n");
                strRecord = Out.ToString();
              }
              else
              {
                strRecord = EncodingUse.GetString(asBytes);
              }
              // A record not ending in a line end shows the slot's address or length does not
              // match the data, and an index problem is reported; otherwise the line end and
              // trailing padding are removed.
              if (strRecord.EndsWith(Environment.NewLine))
              {
                if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
                {
                  strRecord = strRecord.TrimEnd( new char[] { '\r', '\n' }).TrimEnd( EntryConstants.TrimEndOfCSVRow);
                }
                else
                {
                  strRecord = strRecord.TrimEnd(new char[] { '\r', '\n' }).TrimEnd();
                }
                return true;
              }
              MessageBox.Show(AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
              return false;
            }
            catch (IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep(tries * 200);
            }
          }
          if (System.Windows.MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.QUE_Managed_DataLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
          {
            MessageBox.Show("Reading record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
            if (ExceptionHold != null)
            {
              MessageBox.Show(ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            return false;
          }
          // After the user chooses Yes the data stream is closed and reopened before the next
          // round.
          CloseDataFile(suid);
          suid.FileStreamData = new FileStream(suid.StrDataFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
        }
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Reading record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // write record to managed data file
    public static bool WriteRecordToManagedData( StartUpInputDetails suid, byte[] asBytes)
    {
      // Writes exactly Sdis.ByteLength bytes of asBytes at AddressInData - 1, so the slot must
      // already hold the target address and length and asBytes be at least that long; on success
      // UsedSpaceSizeNow grows by that length.
      IOException ExceptionHold = null;
      try
      {
        while (true)
        {
          for (int tries = 0; tries < 6; tries++)
          {
            try
            {
              suid.FileStreamData.Position = suid.Sdis.AddressInData - 1;
              suid.FileStreamData.Write(asBytes, 0, suid.Sdis.ByteLength);
              suid.FileStreamData.Flush();
              suid.UsedSpaceSizeNow += suid.Sdis.ByteLength;
              return true;
            }
            catch (IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep(tries * 200);
            }
          }
          if (System.Windows.MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.QUE_Managed_DataLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
          {
            MessageBox.Show("Writing record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
            if (ExceptionHold != null)
            {
              MessageBox.Show(ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            return false;
          }
          // After the user chooses Yes the data stream is closed and reopened before another six
          // tries.
          CloseDataFile(suid);
          suid.FileStreamData = new FileStream(suid.StrDataFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
        }

      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Writing record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // write record to output managed data file
    public static bool WriteRecordToManagedDataOut(StartUpInputDetails suid, byte[] asBytes)
    {
      // Mirrors WriteRecordToManagedData on the output stream with SdisOut and
      // UsedSpaceSizeNowOut.
      IOException ExceptionHold = null;
      try
      {
        while (true)
        {
          for (int tries = 0; tries < 6; tries++)
          {
            try
            {
              suid.FileStreamDataOut.Position = suid.SdisOut.AddressInData - 1;
              suid.FileStreamDataOut.Write(asBytes, 0, suid.SdisOut.ByteLength);
              suid.FileStreamDataOut.Flush();
              suid.UsedSpaceSizeNowOut += suid.SdisOut.ByteLength;
              return true;
            }
            catch (IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep(tries * 200);
            }
          }
          if (System.Windows.MessageBox.Show(suid.StrDataFileOut + Environment.NewLine + AllTexts.QUE_Managed_DataLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
          {
            MessageBox.Show("Writing record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
            if (ExceptionHold != null)
            {
              MessageBox.Show(ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            return false;
          }
          CloseDataFileOut(suid);
          suid.FileStreamDataOut = new FileStream(suid.StrDataFileOut, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
        }

      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Writing record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // delete record from data file
    public static bool DeleteRecordFromManaged(StartUpInputDetails suid)
    {
      try
      {
        // Works on the current slot-locked Sdis: the bytes become spaces and a line end, so a
        // rebuild skips them as blank; the slot gets serial 0 but keeps its address and length, is
        // written and unlocked, and the serial in SerialNumberInUse leaves the dictionary.
        WriteBlanksToManagedData( suid);
        suid.Sdis.SerialNumber = 0;
        DataIndexFileSlotWrite( suid);
        DataIndexFileSlotUnlock( suid);
        suid.SerialNumbersInManaged.Remove(suid.SerialNumberInUse);
        return true;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      MessageBox.Show("Delete serial problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // write blanks to record in data file
    public static bool WriteBlanksToManagedData(StartUpInputDetails suid)
    {
      Encoding EncodingUse = CheckEncoding.GetEncodingFromIdfe( suid.Iwo.Ifo.Idfe);
      // The blank record keeps the same byte length, spaces plus Environment.NewLine: 20 bytes in
      // UTF8 give 18 spaces and CRLF, and 40 bytes in UTF-16 give 18 spaces and CRLF, 20
      // characters in all.
      Int32 SpaceUsed = suid.Sdis.ByteLength - System.Environment.NewLine.Length;
      if (EncodingUse == System.Text.Encoding.Unicode)
      {
        SpaceUsed = suid.Sdis.ByteLength / 2 - System.Environment.NewLine.Length;
      }
      string padding = new string(' ', SpaceUsed);
      byte[] asBytes = EncodingUse.GetBytes(padding + Environment.NewLine);
      // UsedSpaceSizeNow drops by the old length before the write, even if the write then fails.
      suid.UsedSpaceSizeNow -= suid.Sdis.ByteLength;

      IOException ExceptionHold = null;
      try
      {
        while (true)
        {
          for (int tries = 0; tries < 6; tries++)
          {
            try
            {
              suid.FileStreamData.Position = suid.Sdis.AddressInData - 1;
              suid.FileStreamData.Write(asBytes, 0, suid.Sdis.ByteLength);
              suid.FileStreamData.Flush();
              return true;
            }
            catch (IOException ex1)
            {
              ExceptionHold = ex1;
              System.Threading.Thread.Sleep(tries * 200);
            }
          }

          if (System.Windows.MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.QUE_Managed_DataLock, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
          {
            MessageBox.Show("Writing blank record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
            if (ExceptionHold != null)
            {
              MessageBox.Show(ExceptionHold.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            return false;
          }
          CloseDataFile(suid);
          suid.FileStreamData = new FileStream(suid.StrDataFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
        }

      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }
      System.Windows.MessageBox.Show("Writing blank record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      return false;
    }

    // create excel report of the index file
    public static void DataIndexReport( StartUpInputDetails suid)
    {
      try
      {
        // Builds two tables, one row per serial in the dictionary with its slot re-read from the
        // index and one row per slot up to the front's count; reading slots replaces
        // SlotNumberInUse and Sdis, so the caller's selected slot is left at the last one read.
        DataIndexFileFrontRead( suid);

        DataSet ds = new DataSet("CSVIndexReport");
        DataTable dt = new DataTable("Serials");
        ds.Tables.Add(dt);
        DataColumn dc = new DataColumn("Serial", typeof(string));
        dt.Columns.Add(dc);
        dc = new DataColumn("Slot", typeof(string));
        dt.Columns.Add(dc);
        dc = new DataColumn("Where", typeof(string));
        dt.Columns.Add(dc);
        dc = new DataColumn("Bytes", typeof(string));
        dt.Columns.Add(dc);
        foreach (SerialNumberInManaged SNIM in suid.SerialNumbersInManaged.Values)
        {
          DataRow dr = dt.NewRow();
          dr[0] = SNIM.SerialNumber.ToString();
          dr[1] = SNIM.SlotNumber.ToString();
          suid.SlotNumberInUse = SNIM.SlotNumber;
          if (DataIndexFileSlotRead( suid))
          {
            // Address 0 with a non-zero serial marks a record never saved; when serial and address
            // are both 0 the address and length cells stay empty.
            if (suid.Sdis.AddressInData > 0)
            {
              dr[2] = suid.Sdis.AddressInData.ToString();
              dr[3] = suid.Sdis.ByteLength.ToString();
            }
            else if (suid.Sdis.SerialNumber != 0)
            {
              dr[2] = "Not saved";
            }
          }
          else
          {
            dr[1] = "Failed";
            dr[2] = "?";
            dr[3] = "?";
          }
          dt.Rows.Add(dr);
        }

        DataTable dtSlots = new DataTable("Slots");
        ds.Tables.Add(dtSlots);
        dc = new DataColumn("Slot", typeof(string));
        dtSlots.Columns.Add(dc);
        dc = new DataColumn("Serial", typeof(string));
        dtSlots.Columns.Add(dc);
        dc = new DataColumn("Where", typeof(string));
        dtSlots.Columns.Add(dc);
        dc = new DataColumn("Bytes", typeof(string));
        dtSlots.Columns.Add(dc);
        for (int i = 1; i <= suid.Sdif.Slots; i++)
        {
          DataRow dr = dtSlots.NewRow();
          dr[0] = i.ToString();
          suid.SlotNumberInUse = i;
          // Empty slots are listed as Empty, and a slot that fails to read shows Failed with
          // question marks.
          if (DataIndexFileSlotRead( suid))
          {
            if (suid.Sdis.SerialNumber != 0)
            {
              dr[1] = suid.Sdis.SerialNumber.ToString();
            }
            else
            {
              dr[1] = "Empty";
            }
            if (suid.Sdis.AddressInData > 0)
            {
              dr[2] = suid.Sdis.AddressInData.ToString();
              dr[3] = suid.Sdis.ByteLength.ToString();
            }
            else if (suid.Sdis.SerialNumber != 0)
            {
              dr[2] = "Not saved";
            }
          }
          else
          {
            dr[1] = "Failed";
            dr[2] = "?";
            dr[3] = "?";
          }

          dtSlots.Rows.Add(dr);
        }

        // The report is named after the index without its extension plus Report.xlsx, e.g.
        // Results.csv_index gives ResultsReport.xlsx; the path is relative, so it resolves against
        // the current working directory.
        string strPath = Path.GetFileNameWithoutExtension(suid.StrIndexFile) + "Report.xlsx";
        VeldaTro.Britenix.Library.OpenXMLHandling.CreateExcelDocument(ds, strPath);
        VeldaTro.Britenix.Library.OpenXMLHandling.ViewFileInExcel(suid.Ps, strPath);
        return;
      }
      catch (Exception ex1)
      {
        MessageBox.Show(ex1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
      }

      System.Windows.MessageBox.Show("Index report problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);

    }

    /// <summary>
    /// Lays a fixed-format line out in bytes: each Partsllcc entry gives a 1-based start
    /// (Identifier) and a width (Count, sign ignored here), the field text is encoded and fitted to
    /// exactly that many bytes, and bytes not covered by any entry keep the value 0.
    /// </summary>
    private static void ConvertToBytesASC(ListLongCountCollection Partsllcc, string strLine, Encoding encodingUse, out byte[] asBytesOutAll)
    {
      // allow for space plus the variable line end characters
      byte[] asOne = encodingUse.GetBytes(Environment.NewLine);
      // Output length is the character count plus the encoded line end, e.g. a 50-character line
      // in UTF8 gives 52 bytes; fields are placed at byte offsets equal to their character
      // offsets.
      asBytesOutAll = new byte[strLine.Length + asOne.Length];

      foreach (ListLongCount LLC in Partsllcc)
      {
        if (LLC.Identifier > strLine.Length)
        {
          break;
        }
        int MAX;
        if (LLC.Count < 0)
        {
          MAX = (int)(-LLC.Count);
        }
        else
        {
          MAX = (int)LLC.Count;
        }
        // A field reaching past the line is cut to the characters left, and one starting beyond it
        // ends the loop.
        if( LLC.Identifier + MAX > strLine.Length)
        {
          MAX = strLine.Length - (int)LLC.Identifier + 1; // e.g. if count=10 and Identifier is 1, bytes 1-10 inclusive are we want
          if( MAX <= 0)
          {
            break;
          }
        }

        string strPart = strLine.Substring((int)LLC.Identifier - 1, MAX);
        MemoryStream ms = new MemoryStream();
        StreamWriter sw = null;
        // For UTF8 and UTF-16 new encoders without a byte order mark are used, so the field's
        // bytes carry no preamble.
        if (encodingUse == System.Text.Encoding.Default)
        {
          sw = new StreamWriter(ms, System.Text.Encoding.Default);
        }
        else if (encodingUse == System.Text.Encoding.UTF8)
        {
          sw = new StreamWriter(ms, new System.Text.UTF8Encoding(false, false)); // no BOM
        }
        else if (encodingUse == System.Text.Encoding.Unicode)
        {
          sw = new StreamWriter(ms, new System.Text.UnicodeEncoding(false, false, false)); // no BOM
        }
        sw.Write(strPart);
        sw.Flush();
        // The stream position after the flush is the number of bytes the field encoded to.
        int BitsIn = (int)ms.Position;
        ms.Position = 0;
        byte[] bytes = new byte[BitsIn];
        ms.Read(bytes, 0, BitsIn);
        sw.Close();

        // check length - with one character per byte it will be too long if it went to 'infinity'
        // remove any trailing space
        while (BitsIn > MAX && bytes[BitsIn - 1] == Convert.ToByte(' '))
        {
          BitsIn--;
        }
        byte[] bAdd = new byte[MAX];

        // Text still wider than the field after dropping trailing spaces is reported and cut to
        // its first MAX bytes; narrower text is padded with spaces, e.g. AB in a 5-byte field
        // becomes AB and 3 spaces.
        if (BitsIn > MAX)
        {
          MessageBox.Show(AllTexts.ERR_Text_Long + ": " + strPart, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Stop);
          Array.Copy(bytes, bAdd, MAX);
        }
        else
        {
          Array.Copy(bytes, bAdd, BitsIn);
          // pad out with spaces until needed width
          while (BitsIn < MAX)
          {
            bAdd[BitsIn++] = Convert.ToByte(' ');
          }
        }

        // Only the cut case reaches this: the cut point moves back until
        // CheckEncoding.IsOKAsLastByte accepts the byte at the new end, and the freed bytes are
        // filled with spaces.
        if (BitsIn > MAX)
        {
          BitsIn = MAX;
          while (BitsIn > 0)
          {
            if (CheckEncoding.IsOKAsLastByte( encodingUse, bAdd, BitsIn - 1))
            {
              break;
            }
            BitsIn--;
          }
          while (BitsIn < MAX)
          {
            bAdd[BitsIn++] = Convert.ToByte(' ');
          }
        }

        // Exactly MAX bytes are copied at the field's 1-based start minus one.
        Array.Copy(bAdd, 0, asBytesOutAll, (int)LLC.Identifier - 1, MAX);
      }

      // The line end goes at offset strLine.Length, right after the last byte a field can occupy.
      Array.Copy(asOne, 0, asBytesOutAll, strLine.Length, asOne.Length);
    }

  }
}
