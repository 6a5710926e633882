using System;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Header of an input package (InputFileHeader.xml): who made it, when, and the key its check part is encrypted with
    /// </summary>
    public class InputFileDefinition
    {
        public string ProjectName { get; set; }
        public string UserCreated { get; set; }
        public DateTime DateCreated { get; set; }
        public byte[] Key { get; set; }
    }

    /// <summary>
    /// Check part of an input package (InputFileCheck.xml, encrypted): what the header and the project must agree with
    /// </summary>
    public class InputFileCheck
    {
        /// <summary>
        /// ProjectName, UserCreated and DateCreated repeat the header's fields of the same names,
        /// so a check part can be matched against its header.
        /// </summary>
        public string ProjectName { get; set; }
        public string UserCreated { get; set; }
        public DateTime DateCreated { get; set; }
        public int EntryLength { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string Name3 { get; set; }
    }
}
