/*
 * Two small helpers: one strips every character that is not a letter, digit or underscore from a
 * name while keeping a caret position aligned with the shortened text, and one picks a font family
 * name by checking whether the requested family was really supplied.
 */
using System.Collections.Generic;
using System.Drawing;

namespace VeldaTro.Britenix.Portable.Library
{
    public static class ClassSheetName
    {
        public static bool CorrectSheetName(string strOriginal, out string strNew, ref int whereCaret)
        {
            strNew = strOriginal;
            bool success = false;
            // Each pass rescans from the start and removes the first disallowed character, so the
            // loop ends only when a full scan finds none; e.g. "a b-c" with caret 5 becomes "abc"
            // with caret 3.
            while (true)
            {
                int found = -1;
                for (int i = 0; i < strNew.Length; i++)
                {
                    char ch = strNew[i];
                    if (!char.IsLetterOrDigit(ch) && (ch != '_'))
                    {
                        found = i;
                        break;
                    }
                }
                if (found < 0)
                    break;
                strNew = strNew.Remove(found, 1);
                // A caret at or before the removed position stays put; only positions after it
                // shift left.
                if (whereCaret > found)
                    whereCaret -= 1;
                success = true;
            }
            return success;
        }

        public static string GetExcelDefaultFont()
        {
            Font fontDefault = new Font("Aptos", 9.0F);
            // When a family is not installed, the Font is built with a substitute whose Name
            // differs, which is how the fallback is detected.
            if (fontDefault.Name != "Aptos")
                fontDefault = new Font("Calibri", 9.0F);
            return fontDefault.Name;
        }
    }
}
