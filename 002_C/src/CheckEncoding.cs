using System;
using System.Linq;
using System.Text;
namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Guesses the text encoding of a file, first from a BOM and otherwise from a sample of its
    /// bytes.
    /// </summary>
    public class CheckEncoding
    {
        /*
         * @returns Encoding derived from file.
         */
        public static System.Text.Encoding GetFileEncoding(
            string strFile,
            out int lengthBOM, out string strShow, out InputDataFileEncoding idfe)
        {
            byte[] buffer;
            int bytesread;
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing.
            System.IO.FileStream fs = new System.IO.FileStream(
                  strFile, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                  System.IO.FileShare.ReadWrite);
            // Four bytes cover the longest BOM, which is the UTF-32 one.
            buffer = new byte[4];
            bytesread = fs.Read(buffer, 0, 4);
            /**
             * See if there is a BOM to recognise this.
             */
            System.Text.Encoding encoded = CheckFileBOM(buffer, bytesread, out lengthBOM, out idfe);
            // A BOM settles the encoding, so the file is closed and the sampling below is skipped.
            if (lengthBOM > 0)
            {
                fs.Close();
                strShow = encoded.EncodingName + " with BOM";
                // CheckFileBOM reports UTF8 for a UTF-8 BOM. It is changed to UTF8BOM here so that
                // the presence of the BOM is kept.
                if (encoded == System.Text.Encoding.UTF8)
                {
                    idfe = InputDataFileEncoding.UTF8BOM;
                }
                return encoded;
            }

            /**
             * No BOM header so make a guess at the encoding.
             */
            fs.Position = 0;
            long totalLen = fs.Length;
            // Only the first 10240 bytes are sampled. A shorter file is read whole.
            int bufLen = 10240; // 10k should be plenty to work out what's in the file.
            if (totalLen < 10240)
            {
                bufLen = (int)totalLen;
            }
            if (totalLen > 0)
            {
                buffer = new byte[bufLen];
                bytesread = fs.Read(buffer, 0, bufLen);
                fs.Close();
                // The sample is trimmed only when it stopped before end of file, because only then
                // can its last character have been cut.
                if (totalLen > bytesread && bytesread > 0)
                {
                    // The sample may end partway through a multibyte character; leave that out.
                    int lead = bytesread - 1;
                    // Steps back over at most three continuation bytes (0x80 to 0xBF) to reach the
                    // lead byte.
                    while (lead > 0 && lead > bytesread - 4 && buffer[lead] >= 0x80 && buffer[lead] < 0xC0)
                    {
                        lead--;
                    }
                    // The lead byte gives the sequence length: 0xF0 and above means 4, 0xE0 and
                    // above means 3, otherwise 2. For example, if the sample ends with E2 82, the
                    // lead is at bytesread-2 and needs 3 bytes but has only 2, so bytesread drops
                    // by 2 and those bytes are not tested.
                    int needed = buffer[lead] >= 0xF0 ? 4 : (buffer[lead] >= 0xE0 ? 3 : 2);
                    if (buffer[lead] >= 0xC0 && bytesread - lead < needed)
                    {
                        bytesread = lead;
                    }
                }
                bool bNoUTF8_Curlies;

                // The file counts as UTF-8 only if the sample is valid UTF-8 and holds at least
                // one byte above 0x7F. Pure ASCII falls through to the locale code page.
                if (CheckEncoding.AreBytesUTF8(buffer, bytesread, out bNoUTF8_Curlies) == true
                        && !bNoUTF8_Curlies)
                {
                    encoded = System.Text.Encoding.UTF8;
                    idfe = InputDataFileEncoding.UTF8;
                    strShow = encoded.EncodingName + " without BOM";
                }
                else
                {
                    if (bNoUTF8_Curlies)
                    {   // Only small chars
                        // Only 7-bit bytes were seen, and the locale code page reads those the
                        // same way ASCII does.
                        encoded = System.Text.Encoding.Default;
                        idfe = InputDataFileEncoding.Locale;
                        strShow = encoded.EncodingName + " (Only numbers and English found)".ToString();
                    }
                    else
                    {
                        // Bytes above 0x7F failed the UTF-8 test. The encoding stays as the
                        // Default returned by CheckFileBOM.
                        idfe = InputDataFileEncoding.Locale;
                        strShow = "DBCS (language unknown)";
                    }
                }
            }
            else
            {
                // An empty file leaves encoded at Default and idfe at Unknown, as set by
                // CheckFileBOM.
                fs.Close();
                strShow = "Unknown, file is empty";
            }
            return (encoded);
        }
        /// <summary>
        /// Checks first few bytes for Byte Order Markers (BOM) to better detect encoding.
        /// </summary>
        public static System.Text.Encoding CheckFileBOM(byte[] BytesToCheck,
            int BytesLen, out int BOMLength, out InputDataFileEncoding idfe)
        {
            idfe = InputDataFileEncoding.Unknown;
            try
            {
                if (BytesLen >= 4
                            && BytesToCheck[0] == 0x00
                            && BytesToCheck[1] == 0x00
                            && BytesToCheck[2] == 0xFE
                            && BytesToCheck[3] == 0xFF)
                {
                    BOMLength = 4;
                    idfe = InputDataFileEncoding.UTF32BE;
                    return new System.Text.UTF32Encoding(true, true);
                }
                // This test must stay before the FF FE test below. The UTF-32 LE BOM begins with
                // the UTF-16 LE BOM, so that test would otherwise claim UTF-32 LE files as UTF-16.
                if (BytesLen >= 4
                                && BytesToCheck[0] == 0xFF
                                && BytesToCheck[1] == 0xFE
                                && BytesToCheck[2] == 0x00
                                && BytesToCheck[3] == 0x00)
                {
                    BOMLength = 4;
                    idfe = InputDataFileEncoding.UTF32;
                    return System.Text.Encoding.UTF32;
                }
                if (BytesLen >= 2
                                && BytesToCheck[0] == 0xFE
                                && BytesToCheck[1] == 0xFF)
                {
                    BOMLength = 2;
                    idfe = InputDataFileEncoding.UTF16BE;
                    return System.Text.Encoding.BigEndianUnicode;
                }
                if (BytesLen >= 2
                                && BytesToCheck[0] == 0xFF
                                && BytesToCheck[1] == 0xFE)
                {
                    BOMLength = 2;
                    idfe = InputDataFileEncoding.UTF16;
                    return System.Text.Encoding.Unicode;
                }
                if (BytesLen >= 3
                                && BytesToCheck[0] == 0xEF
                                && BytesToCheck[1] == 0xBB
                                && BytesToCheck[2] == 0xBF)
                {
                    BOMLength = 3;
                    idfe = InputDataFileEncoding.UTF8;
                    return System.Text.Encoding.UTF8;
                }

            }
            catch
            {
                // uh-oh so mistook the beginning of the text for a binary header marker...
            }
            // When no BOM matched, the length is 0 and the encoding is Default, and the caller
            // takes this as the signal to go on guessing.
            BOMLength = 0;
            return System.Text.Encoding.Default;

        }
        /// <summary>
        /// Determine if the passed in BytesToCheck array are UTF8 Encoded.
        /// 
        /// Merged from http://stackoverflow.com/questions/7049883/detect-character-encoding-in-a-textfile-c-sharp
        /// and http://www.w3.org/International/questions/qa-forms-utf-8.en.php
        /// </summary>
        public static bool AreBytesUTF8(byte[] BytesToCheck, int BytesLen, out bool allsmall)
        {
            // iRemainingBytes counts the continuation bytes still to skip after a lead byte whose
            // whole sequence has already been range-checked.
            int iRemainingBytes = 0;
            bool UTF8_OK = true;
            allsmall = true;
            for (int i = 0; i < BytesLen; i++)
            {
                if (iRemainingBytes > 0)
                {
                    iRemainingBytes--;
                }
                else if (BytesToCheck[i] <= 0x7F)
                {
                    //7F is standard ASCII set so no need to set these extra bits with ORs below.
                    continue;
                }
                else
                {
                    allsmall = false;
                    /* First, count the 1s in the high bits >= UTF-8 minimum */
                    if ((i < BytesLen - 1)
                                && ((BytesToCheck[i]) >= 0xC2)
                                && ((BytesToCheck[i]) <= 0xDF)
                                && ((BytesToCheck[i + 1]) >= 0x80)
                                && ((BytesToCheck[i + 1]) <= 0xBF)
                                )
                    { // 2 byte sequence
                        iRemainingBytes = 1;
                        continue;
                    }
                    /* Lenient test for U+0800...U+FFFF, excluding Surrogate Pairs U+D800...U+DFFF */
                    if ((i < BytesLen - 2)
                                && ((BytesToCheck[i]) >= 0xE0)
                                && ((BytesToCheck[i]) <= 0xEF)
                                && ((BytesToCheck[i + 1]) >= 0x80)
                                && ((BytesToCheck[i + 1]) <= 0xBF)
                                && ((BytesToCheck[i + 2]) >= 0x80)
                                && ((BytesToCheck[i + 2]) <= 0xBF)
                                )
                    { // 3 byte sequence
                        iRemainingBytes = 2;
                        continue;
                    }
                    /*Lenient test for U+10000...U+10FFFF, (excluding surrogate pairs) */
                    if ((i < BytesLen - 3)
                                && ((BytesToCheck[i]) >= 0xF0)
                                && ((BytesToCheck[i]) <= 0xF4)
                                && ((BytesToCheck[i + 1]) >= 0x80)
                                && ((BytesToCheck[i + 1]) <= 0xBF)
                                && ((BytesToCheck[i + 2]) >= 0x80)
                                && ((BytesToCheck[i + 2]) <= 0xBF)
                                && ((BytesToCheck[i + 3]) >= 0x80)
                                && ((BytesToCheck[i + 3]) <= 0xBF)
                                )
                    { // 4 byte sequence
                        iRemainingBytes = 3;
                        continue;
                    }
                    /* If we get this far, we have a UTF-8 character outside of valid ranges */
                    else
                    {
                        UTF8_OK = false;
                        break;
                    }
                }
            }
            // Pure ASCII returns false. Callers use allsmall to tell that case apart from invalid
            // bytes.
            if (allsmall == true)
            {
                UTF8_OK = false;
            }
            return UTF8_OK;
        }
        /// <param name="encodeAs">
        /// The encoding we are checking for.</param>
        /// <param name="asBytes">
        /// The byte array.</param>
        /// <param name="pos">
        /// Check at this position in the byte array for complete encoding before position.
        /// </param>
        public static bool IsOKAsLastByte(System.Text.Encoding encodeAs, byte[] asBytes, int pos)
        {
            try
            {
                if (encodeAs == System.Text.Encoding.UTF8)
                {
                    if (asBytes[pos] < 0x7F)
                    {
                        return true;
                    }
                    else if (asBytes[pos] >= 0xC2 && asBytes[pos] < 0xF5)
                    {
                        return false; // chars at the of array in the middle of encoding for multibytes...
                    }
                    else if (asBytes[pos] >= 0x80 && asBytes[pos] < 0xC0)
                    {
                        // A continuation byte is taken to end a character when a lead byte of the
                        // matching length sits 1, 2 or 3 places before it.
                        if (pos > 0 && asBytes[pos - 1] >= 0xC2 && asBytes[pos - 1] < 0xE0)
                        {
                            return true; // correct 2 byte lead-in
                        }
                        else if (pos > 1 && asBytes[pos - 2] >= 0xE0 && asBytes[pos - 2] < 0xF0)
                        {
                            return true; // correct 3 byte lead-in
                        }
                        else if (pos > 2 && asBytes[pos - 3] >= 0xF0 && asBytes[pos - 3] < 0xF5)
                        {
                            return true; // correct 4 byte lead-in
                        }
                        else
                        {
                            return false; // Not reached the lead-in for multi byte chars.
                        }
                    }
                }
                else if (encodeAs == System.Text.Encoding.Default)
                {
                    if (asBytes[pos] >= 0x41 && asBytes[pos] < 0xFE)
                    {
                        // Either end of text or single byte character  embedded characters is good
                        // We're not allowing 0xFD to give us a little slack after upper limit of 0xFC 2 byte lead-in.
                        return false; //  but must allow all lower case. 0xFE & 0xFF not used IIRC
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Everything else should be safe.
            return true;
        }
        public static Encoding GetEncodingFromIdfe(InputDataFileEncoding idfe)
        {
            // Only UTF-8 (with or without BOM) and UTF-16 LE map to their own encodings. Every
            // other value, including the big-endian and UTF-32 ones, gives the locale default.
            System.Text.Encoding encoded = System.Text.Encoding.Default; // for unknown and default, we say its binary and use locale code page by default.
            if (idfe == InputDataFileEncoding.UTF8 || idfe == InputDataFileEncoding.UTF8BOM)
            {
                encoded = System.Text.Encoding.UTF8;
            }
            else if (idfe == InputDataFileEncoding.UTF16)
            {
                encoded = System.Text.Encoding.Unicode;
            }
            return encoded;
        }
    }
}
