using System;
using System.Security.Cryptography;

namespace VeldaTro.Britenix.Portable.Library
{
  /// <summary>
  /// Class to handle converting arrays of bytes to various forms.
  /// I am using these because I do not want the cryptography to change depending on which version of a dotNet compiler is used
  /// </summary>
  public class HandleRandom
  {
    /// <summary>
    /// convert Base64 to Hex form.
    /// Service to convert between Hex and Base64 forms of IV.
    /// For C# we need the form Hex.
    /// For Python we need the form Base64.
    /// </summary>
    /// <param name="strBase64"></param>
    /// <returns></returns>
    public static String Base64ToHex(String strBase64)
    {

      return HandleRandom.GetHexString(HandleRandom.Base64ToBytes(strBase64));
    }

    /// <summary>
    /// Return any Base64 as pure bytes
    /// This will always be 16 bytes, aka the standard for AES
    /// </summary>
    /// <param name="strBase64"></param>
    /// <returns></returns>
    public static byte[] Base64ToBytes(string strBase64)
    {
      // Fewer than 16 decoded bytes throws IndexOutOfRangeException. Anything past 16 bytes is
      // ignored.
      byte[] baFull,baRet;

      baRet = new byte[16];
      baFull = Convert.FromBase64String(strBase64);
      for(var i = 0; i < 16;i++)
      {
        baRet[i] = baFull[i];
      }
      return baRet;
    }

    /// <summary>
    /// convert Hex to Base64 form as expected by Python3
    /// </summary>
    /// <param name="strHex"></param>
    /// <returns></returns>
    public static String HexToBase64(String strHex)
    {
      return HandleRandom.BytesToBase64(HandleRandom.GetBytesFromHexString(strHex));
    }

    /// <summary>
    /// Convert any bytes to Base64, but with the correct number of trailing blanks, aka Python3
    /// </summary>
    /// <param name="asBytes"></param>
    /// <returns></returns>
    public static String BytesToBase64(byte[] asBytes)
    {
      byte[] baFull;
      // The input must be at most 18 bytes, or CopyTo throws. Bytes it does not fill stay zero. 18
      // bytes is a multiple of 3, so the result is always 24 characters with no '=' padding.
      baFull = new byte[18];
      asBytes.CopyTo(baFull, 0);
      baFull[16] = 0;
      baFull[17] = 0;
      return Convert.ToBase64String(baFull);
    }

    /// <summary>
    /// Return a random seeds as a hex string for public transmission without any risk that it could include a comma that might mess up the transmission format
    /// </summary>
    /// <param name="SizeInBytes"></param>
    /// <returns>String for transmission</returns>
    static public String GetRandomHex(int SizeInBytes)
    {
      byte[] baRandom;
      System.Text.StringBuilder sbString;
      baRandom = HandleRandom.GetRandomBytes(SizeInBytes);
      sbString = new System.Text.StringBuilder();

      // explicit conversion of the bytes using the X2 format, because I am not sure if the default is the same for all compilers
      for (var i = 0;i<SizeInBytes;i++)
      {
        // Each byte gives exactly two characters from 0-9A-F, so the result is 2 * SizeInBytes
        // long.
        sbString.Append(baRandom[i].ToString("X2"));
      }
      return sbString.ToString();
    }

    /// <summary>
    /// Return a random seed as Base64
    /// </summary>
    /// <param name="SizeInBytes"></param>
    /// <returns>random seed as a Base64 string</returns>
    static public String GetRandomBase64(int SizeInBytes)
    {
      return Convert.ToBase64String(HandleRandom.GetRandomBytes(SizeInBytes));
    }


    static public byte[] GetRandomBytes(int SizeInBytes)
    {
      byte[] baRet;

      baRet = new byte[SizeInBytes];
      // GetNonZeroBytes never yields a 00 byte, so the output has a little less randomness than
      // the same number of fully random bytes.
      RandomNumberGenerator.Create().GetNonZeroBytes(baRet);
      return baRet;
    } // end of GetRandomBytes

    /// <summary>
    /// Convert a hex string, such as output from a hashing algorithm, to a bytes array
    /// </summary>
    /// <param name="sHex"></param>
    /// <returns></returns>
    static public byte[] GetBytesFromHexString(string sHex)
    {
      byte[] asReturn;
      string sDouble;
      int iLength, iPos;

      if(sHex == null)
      {
        return null;
      }
      // An odd-length string is padded on the right with "0". For example, "ABC" becomes "ABC0",
      // which gives 2 bytes, AB and C0. For an even length the extra "0" is never read.
      sDouble = sHex + "0";
      iLength = (sHex.Length + 1) / 2;
      asReturn = new byte[iLength];
      iPos = 0;
      for(var i = 0;i<iLength;i++)
      {
        // A non-hex character makes Byte.Parse throw FormatException.
        asReturn[i] = Byte.Parse(sDouble.Substring(iPos, 2), System.Globalization.NumberStyles.HexNumber);
        iPos += 2;
      } // end of loop thru array
      return asReturn;

    } // end of GetBytesFromHexString

    static public String GetHexString(byte[] asBytes)
    {
      System.Text.StringBuilder sbString;

      sbString = new System.Text.StringBuilder();

      // explicit conversion of the bytes using the X2 format, because I am not sure if the default is the same for all compilers
      for(var i = 0;i<asBytes.Length;i++)
      {
        sbString.Append(asBytes[i].ToString("X2"));
      }
      return sbString.ToString();
    }

    /// <summary>
    /// extract a 32 bit integer from the start of a string in Hex format
    /// </summary>
    /// <param name="strHex">String containing 8 hex digits</param>
    /// <returns>corresponding number, signed</returns>
    static public int GetValueFrom8Hex(String strHex)
    {
      byte[] baFull = new byte[4];

      for(var i = 0;i<4;i++)
      {
        // Only the first 8 characters are read, and a shorter string throws.
        baFull[i] = Convert.ToByte(strHex.Substring(i * 2, 2), 16);
      }
      // BitConverter uses the machine byte order. On little-endian hardware "01000000" gives 1,
      // not 16777216.
      return BitConverter.ToInt32(baFull, 0);
    } // end of GetValueFrom8Hex


    /// <summary>
    /// GetNewSeed
    /// </summary>
    /// <returns>unsigned 31 bit number likely to be unique</returns>
    static public int GetNewSeed()
    {
      int iRet;

      iRet = 0;
      for (var i = 0; i < 20; i++)
      {
        iRet = BitConverter.ToInt32(HandleRandom.GetRandomBytes(4), 0);
        // Math.Abs(int.MinValue) would throw OverflowException, so that value is mapped to 0
        // instead.
        if(iRet == int.MinValue)
        {
          iRet = 0;
        }
        else
        {
          iRet = Math.Abs(iRet);
          // Results of 0 or 1 are folded to 0. Any other result lies between 2 and int.MaxValue.
          if(iRet < 2)
          {
            iRet = 0;
          }
        }
      }
      return iRet;
    }

  }
  // end of HandleRandom class


}
