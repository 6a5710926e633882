/*
 * Builds the usual set of data edit check flags and maps a data file name's extension to an input
 * file type and a finer sub type. The two static methods share no state and can be called in any
 * order.
 */
using System;
using System.Data;                          // for ASC raw data fixed width file reading
using System.IO;
using System.Linq;
using System.Media;                         // beeps
using System.Text;                      // for ASCII / UTF8 file reading
using System.Windows;                      // for messagebox
using System.Windows.Media;             // for Transform / Matrix

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Common tools for the data function
    /// </summary>
    public class DataGeneral
    {
        /// <summary>
        /// Return edit check set with all the normal checks - for for building sets
        /// </summary>
        /// <param name="RejectUnallocated">Select/reject checking for unallocated data</param>
        /// <returns>Edit Checks</returns>
        public static DataEditChecks DataEditChecksNormal(bool RejectUnallocated)
        {
            // Starts from the zero value of the flag enum, so no check is set until the flags
            // below are OR-ed in.
            DataEditChecks Dec = new DataEditChecks();

            // Each |= adds one flag bit and leaves the bits already set.
            Dec |= DataEditChecks.Hold;
            Dec |= DataEditChecks.NotEmpty;
            Dec |= DataEditChecks.ValueOutOfRange;

            // all response checks
            Dec |= DataEditChecks.ResponseOutOfRange;
            // With RejectUnallocated false the result holds every flag listed here except
            // ResponseUnallocated. With true it holds that one as well.
            Dec |= DataEditChecks.ResponseInvalid;
            Dec |= DataEditChecks.ResponseFiltered;
            Dec |= DataEditChecks.ResponseSingleOnly;
            Dec |= DataEditChecks.ResponseRefused;
            // Only the unallocated response check is optional, so callers building sets can choose
            // whether responses without an allocation are rejected.
            if (RejectUnallocated)
                Dec |= DataEditChecks.ResponseUnallocated;

            // Callers get a fresh value each time and can OR in or mask out further flags without
            // affecting other callers.
            return Dec;
        }

    /// <summary>
    /// Get the input file type from the file name extension
    /// </summary>
    /// <param name="strFileName">File name</param>
    /// <param name="drfst">Returns the DataReadFileSubType</param>
    /// <returns></returns>
    public static InputDataFileType GetFileTypeFromName(string strFileName, out DataReadFileSubType drfst)
        {
            // Unknown is kept for both outputs when no extension below matches, including a name
            // with no extension.
            InputDataFileType idft = InputDataFileType.Unknown;
            drfst = DataReadFileSubType.Unknown;
            // GetExtension keeps the leading dot, so "Survey.Data.CSV" gives ".CSV". A name with
            // no extension gives an empty string, which matches nothing and leaves both outputs
            // Unknown.
            string strExt = Path.GetExtension(strFileName);

            // The true argument makes each comparison ignore case, so ".ASC" and ".asc" both give
            // MBCS_ASC with the asc sub type.
            if (String.Compare(strExt, ".asc", true) == 0)
            {
                idft = InputDataFileType.MBCS_ASC;
                drfst = DataReadFileSubType.asc;
            }
            else if (String.Compare(strExt, ".uni", true) == 0)
            {
                idft = InputDataFileType.UTF8_UNI;
                drfst = DataReadFileSubType.uni;
            }
            else if (String.Compare(strExt, ".cba", true) == 0)
            {
                // Three extensions share the Binary type, and only the sub type tells them apart.
                idft = InputDataFileType.Binary;
                drfst = DataReadFileSubType.cba;
            }
            else if (String.Compare(strExt, ".cbe", true) == 0)
            {
                idft = InputDataFileType.Binary;
                drfst = DataReadFileSubType.cbe;
            }
            else if (String.Compare(strExt, ".csi", true) == 0)
            {
                idft = InputDataFileType.Binary;
                drfst = DataReadFileSubType.csi;
            }
            else if (String.Compare(strExt, ".qpsmrda", true) == 0)
            {
                // Four extensions map to UTF8_CSV, so callers that need the exact format must test
                // the sub type.
                idft = InputDataFileType.UTF8_CSV;
                drfst = DataReadFileSubType.qpsmrda;
            }
            else if (String.Compare(strExt, ".csv", true) == 0)
            {
                idft = InputDataFileType.UTF8_CSV;
                drfst = DataReadFileSubType.csv;
            }
            else if (String.Compare(strExt, ".txt", true) == 0)
            {
                // ".txt" is treated as CSV-style UTF8 input, not as a separate text type.
                idft = InputDataFileType.UTF8_CSV;
                drfst = DataReadFileSubType.txt;
            }
            else if (String.Compare(strExt, ".xml", true) == 0)
            {
                idft = InputDataFileType.UTF8_CSV;
                drfst = DataReadFileSubType.xml;
            }
            else if (String.Compare(strExt, ".xls", true) == 0)
            {
                // Whole extensions are compared, so ".xlsx" never matches the ".xls" branch above
                // it.
                idft = InputDataFileType.Spreadsheet;
                drfst = DataReadFileSubType.xls;
            }
            else if (String.Compare(strExt, ".xlsx", true) == 0)
            {
                idft = InputDataFileType.Spreadsheet;
                drfst = DataReadFileSubType.xlsx;
            }
            else if (String.Compare(strExt, ".xlsm", true) == 0)
            {
                idft = InputDataFileType.Spreadsheet;
                drfst = DataReadFileSubType.xlsm;
            }
            else if (String.Compare(strExt, ".qrfx", true) == 0)
            {
                // ".qrfx" and ".qrf" are both Reflect files. Because each comparison is exact,
                // their order in the chain does not matter.
                idft = InputDataFileType.Reflect;
                drfst = DataReadFileSubType.qrfx;
            }
            else if (String.Compare(strExt, ".qrf", true) == 0)
            {
                idft = InputDataFileType.Reflect;
                drfst = DataReadFileSubType.qrf;
            }
            // The file type is returned and the sub type goes through the out parameter. Callers
            // must read both to tell apart the formats that share a type.
            return idft;
        }
    }
}
