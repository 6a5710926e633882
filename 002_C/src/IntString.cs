/*
 * Holds an integer paired with a string; the constructor sets both, and either can change later.
 */
namespace VeldaTro.Britenix.Portable.Library
{
    public class IntString 
    {
        public int Value { get; set; }
        public string StrText { get; set; } 

        public IntString(int ValueIn, string StrTextIn)
        {
            Value = ValueIn;
            StrText = StrTextIn;
        }
    }
}
