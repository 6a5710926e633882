using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Threading;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// One row for the history CSV kept beside strFile. The constructor sets strFile and strAction;
    /// the caller fills the other columns before HistoryFileAdd.
    /// </summary>
    public class HistoryFileLine
    {
        // Fields
        public String strFile;
        public String strAction;
        public String strSerial;
        public String strValue;
        public String strExtra1;
        public String strExtra2;
        public String strExtra3;


        // Functions.
        public HistoryFileLine(String strFullNameNew, String strActionNew)
        {
            this.strFile = strFullNameNew;
            this.strAction = strActionNew;
        }
        /// <summary>
        /// Appends this row to a CSV in a history folder next to strFile, creating the folder and
        /// the header row when missing. Errors are shown in message boxes and never reach the
        /// caller.
        /// </summary>
        public void HistoryFileAdd()
        {
            try
            {
                // Work out the path of the file.
                String strPath = Path.GetDirectoryName(this.strFile);
                String strFileN = Path.GetFileNameWithoutExtension(this.strFile);
                String strFileT = Path.GetExtension(this.strFile);
                if (!String.IsNullOrWhiteSpace(strFileT))
                {
                    // Drops the leading dot, so ".abc" becomes "abc" and "survey.abc" gives a
                    // history file named "survey abc " plus the history name.
                    strFileT = strFileT.Substring(1);
                }

                // Work out the path of the history file.
                String strHistoryFolder = Path.Combine(strPath, AllTexts.CON_History_Folder);

                // Create the folder if it doesn't exist.
                if (!Directory.Exists(strHistoryFolder))
                {
                    Directory.CreateDirectory(strHistoryFolder);
                }

                // Construct the file.
                String strHistoryFile = strFileN + " " + strFileT + " " + AllTexts.CON_History_File + ".csv";
                String strHistoryFull = Path.Combine(strHistoryFolder, strHistoryFile);

                // See if it exists else it needs to be created with headers.
                if (!File.Exists(strHistoryFull))
                {
                    // The header row is written only when the file is new, and its texts are not
                    // passed through TextToColumn.
                    StringBuilder sbX = new StringBuilder();
                    // Column headings.
                    sbX.Append(AllTexts.CON_History_Date);
                    sbX.Append(',');
                    sbX.Append(AllTexts.CON_History_Time);
                    sbX.Append(',');
                    sbX.Append(AllTexts.CON_History_User);
                    sbX.Append(',');
                    sbX.Append(AllTexts.CON_History_Action);
                    sbX.Append(',');
                    sbX.Append(AllTexts.CON_History_Serial);
                    sbX.Append(',');
                    sbX.Append(AllTexts.CON_History_Value);
                    sbX.Append(',');
                    sbX.Append(AllTexts.CON_History_Extra1);
                    sbX.Append(',');
                    sbX.Append(AllTexts.CON_History_Extra2);
                    sbX.Append(',');
                    sbX.Append(AllTexts.CON_History_Extra3);
                    sbX.Append(Environment.NewLine);

                    // Create this new file with headings.
                    File.AppendAllText(strHistoryFull, sbX.ToString());
                }

                // Create the string.
                StringBuilder sb = new StringBuilder();
                // One timestamp feeds both columns so the date and time agree. Both use local time
                // and the current culture's formats.
                DateTime dtRightNow = DateTime.Now;
                // Text fields.
                sb.Append(HandleSpread.TextToColumn( dtRightNow.ToShortDateString()));
                sb.Append(',');
                sb.Append(HandleSpread.TextToColumn(dtRightNow.ToLongTimeString()));
                sb.Append(',');
                sb.Append(HandleSpread.TextToColumn(Environment.UserName));
                sb.Append(',');

                sb.Append(HandleSpread.TextToColumn(this.strAction));
                sb.Append(',');
                sb.Append(HandleSpread.TextToColumn(this.strSerial));
                sb.Append(',');
                sb.Append(HandleSpread.TextToColumn(this.strValue));
                sb.Append(',');
                sb.Append(HandleSpread.TextToColumn(this.strExtra1));
                sb.Append(',');
                sb.Append(HandleSpread.TextToColumn(this.strExtra2));
                sb.Append(',');
                sb.Append(HandleSpread.TextToColumn(this.strExtra3));
                sb.Append(Environment.NewLine);


                // Lock a file for writing with a sharing mode to prevent concurrency issues.
                // Append the details.
                FileStream fs = System.IO.File.Open(strHistoryFull, System.IO.FileMode.Append, System.IO.FileAccess.Write, FileShare.ReadWrite);

                // Don't quit until it's written.
                do
                {
                    // Try to lock the end of the file, making up to 5 attempts.
                    Boolean fileLocked = false;
                    // Each round makes up to five lock attempts, sleeping 150ms in total. If all
                    // fail the user is asked whether to retry, and No leaves without writing the
                    // row or reporting an error.
                    long position = -1;
                    

                    // NOTE: fs.Lock doesn't block - if there is lock contention it throws an IO exception that needs catching and handling.
                    for (var i = 1; i <= 5; i++)
                    {
                        // Ensure each lock range doesn't overlap other users attempt to obtain the same lock.
                        position = fs.Seek(0, SeekOrigin.End);

                        //Lock a range - P/Invoke is used on some platforms see FileStream.Lock(...)
                        try
                        {
                            // Locks 2000 bytes from the current end, a region that may lie past
                            // the file's length. This keeps out other writers that opened the file
                            // with FileShare.ReadWrite.
                            fs.Lock(position, 2000);

                            // Lock is esablished
                            fileLocked = true;

                            // Stop attempting locks.
                            break;
                        }
                        catch
                        {
                            // Ignore lock errors;
                        }
                        
                        // Wait 10,20,30,40,50ms between lock attempts.
                        Thread.Sleep(i * 10);
                    }

                    // If we got a lock then the file can be written.
                    if (fileLocked)
                    {
                        // Write the line.
                        StreamWriter sw = new StreamWriter(fs, new UTF8Encoding(true, false));
                        sw.Write(sb.ToString());                    // With new line.
                        // Flush before unlocking so the bytes reach the file while the region is
                        // still held.
                        sw.Flush();

                        // Unlock the region.
                        fs.Unlock(position, 2000);
                        // The Unlock above must use the same position and length as the Lock.
                        // Closing the writer also closes fs.
                        sw.Close();
                        break;      // Stop looping as file was written.
                    }
                } while (MessageBox.Show(AllTexts.QUE_File_History, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);

                // Close the main file.
                fs.Close();
            }
            catch (Exception ex)
            {
                // Two boxes are shown: the file name with the general error, then the exception
                // text.
                MessageBox.Show(strFile + " " + AllTexts.ERR_File_History, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
