/*
 * Opens a zipped input package and checks that it holds four named XML parts. Pictures are loaded
 * into memory and video or music is extracted to temp files, then the project details, header,
 * encrypted checks and options are deserialized. ScanPackage runs first, and its list goes back to
 * the caller. The caller later looks up media by original name with GetVideoFileName or
 * GetBitmapFileName, and releases it with DeletePackageTempFiles. The check part can only be
 * decrypted after the header is read, because its key comes from the header key together with
 * vectors from InputGeneral.GetInputInfo. Failures are shown in message boxes and reported as
 * false or null, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;                          // for ASC raw data fixed width file reading
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Media;
using System.Security.Cryptography;
using System.Windows;                      // for messagebox
using System.Windows.Media;             // for Transform / Matrix
using System.Text;                      // for ASCII / UTF8 file reading
using System.Xml.Schema;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Package part info for the package handler
    /// </summary>
    public class PackagePartInfo
    {
        /// <summary>
        /// Set by ScanPackage. It stays at its default value for entries that are neither a known
        /// XML part nor a recognised media extension.
        /// </summary>
        public PackageFileType PftType { get; set; }
        /// <summary>
        /// The unescaped entry name without its folder. It is the key that the lookup methods
        /// compare against, case sensitive.
        /// </summary>
        public string StrName { get; set; }
        /// <summary>
        /// Set only for video and music parts. It holds the extracted temp file path until
        /// DeletePackageTempFiles deletes it.
        /// </summary>
        public string StrTempName { get; set; }
        /// <summary>
        /// Owned by the list. DeletePackageTempFiles disposes it, so bitmaps handed out by
        /// GetBitmapFileName become unusable after that call.
        /// </summary>
        public Bitmap BitmapImage { get; set; }
    }
    /// <summary>
    /// Handle package read and extract
    /// </summary>
    public class PackageHandling
    {
        /// <summary>
        /// Open the qpsmrinp file and check resulting data
        /// </summary>
        /// <param name="sProjectToOpen">Full name of the file</param>        
        /// <param name="Pdp">Returns the project details ready for use in the management</param>
        /// <param name="ppiList">Returns the list of package parts, ready for extraction</param>
        /// <param name="ifd">Returns input file header</param>
        /// <param name="ifc">Returns input file checks from within the package</param>
        /// <param name="ifo">Returns input file options from within the package</param>
        /// <returns>T/F</returns>
        public static bool ReadQPSMRinp(string sProjectToOpen, out ProjectDetailsPortable Pdp, out List<PackagePartInfo> ppiList,
                                    out InputFileDefinition ifd, out InputFileCheck ifc, out InputFileOptions ifo)
        {
            // Every out parameter starts null, so any part not yet reached is null when the method
            // returns false.
            Pdp = null;
            ppiList = null;
            ifd = null;
            ifc = null;
            ifo = null;

            // The outer try catches failures to open the file or read it as a zip, shows the
            // message, and falls through to return false.
            try
            {
                // Open the extract and start checking
                using (FileStream fs = new FileStream(sProjectToOpen, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The archive is opened read only. The file itself is opened with ReadWrite
                    // sharing, so other processes may already hold it open.
                    using (ZipArchive archive = new ZipArchive(fs, ZipArchiveMode.Read))
                    {
                        // A null list means a required part is missing or the scan failed;
                        // ScanPackage has already shown the message. After success the out list is
                        // set even if a later step fails, so the caller can still pass it to
                        // DeletePackageTempFiles.
                        ppiList = ScanPackage(archive);
                        if (ppiList == null)
                            return false;       // message box in scanner

                        // read main project file
                        try
                        {
                            // ScanPackage has confirmed this entry exists. GetExtraTypes supplies
                            // extra types for the serializer to use when reading the project.
                            using (var streamr = new StreamReader(archive.GetEntry("ProjectMain.xml").Open()))
                            {
                                XmlSerializer xs = new XmlSerializer(typeof(ProjectDetailsPortable), General.GetExtraTypes());
                                Pdp = (ProjectDetailsPortable)xs.Deserialize(streamr);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            MessageBox.Show(AllTexts.ERR_File_Open + " Project details", AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            return false;
                        }
                        // Done after deserialization and before any use of Pdp. The project is
                        // marked for data entry only.
                        Pdp.SetTempValues();
                        Pdp.DataEntryOnly = true;

                        // fill start vectors
                        byte[] bInitialVector1;
                        byte[] bInitialVector2;
                        // Both vectors are filled from the project and are changed below during
                        // key preparation, so this call must come first.
                        InputGeneral.GetInputInfo(Pdp, out bInitialVector1, out bInitialVector2);

                        // read other files
                        try
                        {
                            using (var streamr = new StreamReader(archive.GetEntry("InputFileHeader.xml").Open()))
                            {
                                XmlSerializer xs = new XmlSerializer(typeof(InputFileDefinition));
                                ifd = (InputFileDefinition)xs.Deserialize(streamr);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            MessageBox.Show(AllTexts.ERR_File_Open + " Header details", AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            return false;
                        }

                        // prepare key and test data for calculated decryption
                        byte[] keyhole = (byte[])ifd.Key.Clone();
                        // keyhole is a clone, so the changes below never alter ifd.Key. ilth
                        // bounds the stride loop.
                        int ilth = keyhole.Length;
                        int ii, jj;
                        byte bb;

                        // The start index comes from one key byte modulo another project value. If
                        // ii is 0, jj runs 2, 8, 14 and so on, so key bytes 1, 7, 13 are replaced
                        // by vector bytes 3, 9, 15 while jj stays below ilth - 3.
                        ii = keyhole[Pdp.InputFileWhich[0]] % Pdp.InputFileWhich[1];
                        for (jj = ii + 2; jj < (ilth - 3); jj += 6)
                        {
                            keyhole[jj - 1] = bInitialVector1[jj + 1];
                        }
                        // Swaps two bytes of the second vector, two positions apart, at an index
                        // chosen the same way. An index past the array end throws, and the outer
                        // catch reports it.
                        ii = keyhole[Pdp.InputFileWhich[2]] % Pdp.InputFileWhich[5];
                        bb = bInitialVector2[ii + 1];
                        bInitialVector2[ii + 1] = bInitialVector2[ii + 3];
                        bInitialVector2[ii + 3] = bb;
                        // One more byte of the second vector is overwritten from the first vector.
                        // The IV is complete only after this step.
                        ii = keyhole[Pdp.InputFileWhich[4]] % Pdp.InputFileWhich[3];
                        bInitialVector2[ii + 2] = bInitialVector1[ii + 14];

                        // start AES
                        Aes rij = Aes.Create();
                        rij.KeySize = EntryConstants.KeySizePackage;
                        rij.BlockSize = EntryConstants.BlockSizePackage;
                        rij.Key = keyhole;
                        rij.IV = bInitialVector2;
                        rij.Padding = PaddingMode.PKCS7;

                        // decrypt and read file checks
                        try
                        {
                            // The CryptoStream decrypts while the serializer reads. A wrong key or
                            // IV shows up here as a padding or XML exception and returns false.
                            using (var streamq = archive.GetEntry("InputFileCheck.xml").Open())
                            {
                                CryptoStream cs = new CryptoStream(streamq, rij.CreateDecryptor(), CryptoStreamMode.Read);
                                XmlSerializer xs = new XmlSerializer(typeof(InputFileCheck));
                                ifc = (InputFileCheck)xs.Deserialize(cs);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            MessageBox.Show(AllTexts.ERR_File_Open + " Check details", AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            return false;
                        }

                        // read other file and combine parts
                        try
                        {
                            using (var streamr = new StreamReader(archive.GetEntry("InputFileOptions.xml").Open()))
                            {
                                XmlSerializer xs = new XmlSerializer(typeof(InputFileOptions), General.GetExtraTypes());
                                ifo = (InputFileOptions)xs.Deserialize(streamr);
                            }
                            // for backwards compatibility
                            if (ifo.Diwt == DataInputWhereTo.Unknown)
                                ifo.Diwt = DataInputWhereTo.FTP;
                            // The options and the file type in use are stored on the project, so
                            // later code treats it as an input package.
                            Pdp.ifo = ifo;
                            Pdp.ftiu = FileTypeInUse.QPSMRinput;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            MessageBox.Show(AllTexts.ERR_File_Open + " Options details", AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            return false;
                        }
                    }
                }
                // Reached only when all four parts have deserialized.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }
        /// <summary>
        /// Read only the options part - for the auto processor to use a file
        /// </summary>
        /// <param name="sProjectToOpen"></param>
        /// <param name="ifo"></param>
        /// <returns></returns>
        public static bool ReadQPSMRinpOptions(string sProjectToOpen, out InputFileOptions ifo)
        {
            // This reader skips ScanPackage and extracts no media, so it has no temp files to
            // clean up.
            ifo = null;

            // Failures to open the file or the zip are caught here and return false.
            try
            {
                // Open the extract and start checking
                using (FileStream fs = new FileStream(sProjectToOpen, FileMode.Open))
                {
                    using (ZipArchive archive = new ZipArchive(fs, ZipArchiveMode.Read))
                    {
                        // read other file and combine parts
                        try
                        {
                            // Without the scan's part check, a missing options entry makes
                            // GetEntry return null. The call on that null throws, and the inner
                            // catch turns it into messages and false.
                            using (var streamr = new StreamReader(archive.GetEntry("InputFileOptions.xml").Open()))
                            {
                                XmlSerializer xs = new XmlSerializer(typeof(InputFileOptions), General.GetExtraTypes());
                                ifo = (InputFileOptions)xs.Deserialize(streamr);
                            }
                            // for backwards compatibility
                            if (ifo.Diwt == DataInputWhereTo.Unknown)
                                ifo.Diwt = DataInputWhereTo.FTP;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            MessageBox.Show(AllTexts.ERR_File_Open + " Options details", AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                            return false;
                        }
                    }
                }
                // True means ifo is set and its destination is not Unknown.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // ifo is still null on this path.
            return false;
        }


        /// <summary>
        /// Scan the package to identify which parts it has and to extract where needed
        /// </summary>
        /// <param name="archive">Open archive</param>
        /// <returns>List of the package parts for later handling</returns>
        public static List<PackagePartInfo> ScanPackage(ZipArchive archive)
        {
            // Every entry is added to this list, including unrecognised ones, so its count matches
            // the archive's entry count.
            List<PackagePartInfo> ppiList = new List<PackagePartInfo>();
            // One flag per required part. All four must be seen for the package to be accepted.
            bool bMain = false;
            bool bOptions = false;
            bool bHeader = false;
            bool bCheck = false;

            try
            {
                // scan package parts
                foreach (ZipArchiveEntry zae in archive.Entries)
                {
                    PackagePartInfo ppi = new PackagePartInfo();
                    // zae.Name drops any folder path. Unescaping turns escaped characters such as
                    // %20 back into their plain form before the names are compared.
                    ppi.StrName = Uri.UnescapeDataString(zae.Name);

                    // The comparison is exact and case sensitive, so "projectmain.xml" would be
                    // treated as another file.
                    if (ppi.StrName == "ProjectMain.xml")
                    {
                        ppi.PftType = PackageFileType.Project;
                        bMain = true;
                    }
                    else if (ppi.StrName == "InputFileOptions.xml")
                    {
                        ppi.PftType = PackageFileType.InputFileOptions;
                        bOptions = true;
                    }
                    else if (ppi.StrName == "InputFileHeader.xml")
                    {
                        ppi.PftType = PackageFileType.InputFileDefinition;
                        bHeader = true;
                    }
                    else if (ppi.StrName == "InputFileCheck.xml")
                    {
                        ppi.PftType = PackageFileType.InputFileCheck;
                        bCheck = true;
                    }
                    else
                    {
                        // possible picture?
                        string strExt = Path.GetExtension(ppi.StrName);
                        // The extension includes its leading dot and is looked up as is in the
                        // picture type list.
                        if (EntryConstants.PictureFileTypes.Contains(strExt))
                        {
                            ppi.PftType = PackageFileType.Image;
                            using (Stream sImage = zae.Open())
                            {
                                // The entry stream is closed at the end of the using, so the bytes
                                // are copied to a memory stream that stays open behind the Bitmap
                                // for its lifetime. Position is reset to 0 so FromStream reads
                                // from the start.
                                MemoryStream msImage = new MemoryStream();
                                sImage.CopyTo(msImage);
                                msImage.Position = 0;
                                ppi.BitmapImage = (Bitmap)Bitmap.FromStream(msImage);
                            }
                        }
                        else if (EntryConstants.VideoFileTypes.Contains(strExt) ||
                                   EntryConstants.MusicFileTypes.Contains(strExt))
                        {
                            ppi.PftType = PackageFileType.Video;
                            // playable product requires media player to have a file name - so extract to temp file
                            string newFileName = Path.GetTempPath() + Guid.NewGuid().ToString() + Path.GetExtension(ppi.StrName);
                            using (Stream sVideo = zae.Open())
                            {
                                using (FileStream fstream = File.OpenWrite(newFileName))
                                {
                                    sVideo.CopyTo(fstream);
                                }
                            }
                            ppi.StrTempName = newFileName;
                        }
                    }
                    // Added whatever its type. Parts not recognised keep PftType at its default.
                    ppiList.Add(ppi);
                }

                // check enough of correct package
                if (bMain == false || bOptions == false || bHeader == false || bCheck == false)       // we need all
                {
                    // The package is rejected as a whole. Parts already extracted are not returned
                    // to the caller.
                    MessageBox.Show(AllTexts.ERR_Missing_Part + "qpsmrinp", AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }
                // The list is returned only when all four required XML parts were found.
                return ppiList;
            }
            catch (Exception ex)
            {
                // Any failure while reading entries, such as a picture that cannot be decoded,
                // ends the scan with a null result.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }
        /// <summary>
        /// Delete temp files in package structure
        /// </summary>
        /// <param name="ppiList">package parts list</param>
        public static void DeletePackageTempFiles(List<PackagePartInfo> ppiList)
        {
            // Safe to call more than once, because each released bitmap or temp name is set to
            // null.
            try
            {
                if (ppiList != null)
                {
                    foreach (PackagePartInfo ppi in ppiList)
                    {
                        // Only image parts hold bitmaps, so only they are disposed here.
                        if (ppi.PftType == PackageFileType.Image && ppi.BitmapImage != null)
                        {
                            ppi.BitmapImage.Dispose();
                            ppi.BitmapImage = null;
                        }
                        if (ppi.PftType == PackageFileType.Video && !string.IsNullOrWhiteSpace(ppi.StrTempName))
                        {
                            // The temp name is cleared after deletion, so a second call skips this
                            // part.
                            File.Delete(ppi.StrTempName);
                            ppi.StrTempName = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure, such as a temp file still in use, ends the loop and shows the
                // message.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Get the video media file name from the package name for play or pause
        /// </summary>
        /// <param name="ppiList">the package list from before</param>
        /// <param name="strOriginalFileName">the original package file name which matches the entry</param>
        /// <returns>The name for the actual media file after extraction</returns>
        public static string GetVideoFileName(List<PackagePartInfo> ppiList, string strOriginalFileName)
        {
            // Returns null when the list is null or empty, or when no video part has this exact
            // name.
            string strMediaName = null;
            if (ppiList != null && ppiList.Count > 0)
            {
                foreach (PackagePartInfo ppi in ppiList)
                {
                    // The first match wins. Only video and music parts, both typed Video, carry a
                    // temp name.
                    if (ppi.PftType == PackageFileType.Video && ppi.StrName == strOriginalFileName)
                    {
                        strMediaName = ppi.StrTempName;
                        break;
                    }
                }
            }
            // A non-null result is a temp path that exists only until DeletePackageTempFiles runs.
            return strMediaName;
        }
        /// <summary>
        /// Extract a bitmap from the package and return it, does not dispose when finished
        /// </summary>
        /// <param name="ppiList">Package parts list</param>
        /// <param name="strOriginalFileName">file to found</param>
        /// <returns>Bitmap</returns>
        public static Bitmap GetBitmapFileName(List<PackagePartInfo> ppiList, string strOriginalFileName)
        {
            // Returns null when nothing matches.
            Bitmap bReturn = null;
            if (ppiList != null && ppiList.Count > 0)
            {
                foreach (PackagePartInfo ppi in ppiList)
                {
                    if (ppi.PftType == PackageFileType.Image && ppi.StrName == strOriginalFileName)
                    {
                        // The list's own Bitmap is returned, not a copy. The caller must not
                        // dispose it, and it becomes invalid once DeletePackageTempFiles disposes
                        // it.
                        bReturn = ppi.BitmapImage;
                        break;
                    }
                }
            }
            // The search stops at the first image part with an equal name.
            return bReturn;
        }
    }
}
