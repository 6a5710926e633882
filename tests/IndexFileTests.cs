using System.IO;
using VeldaTro.Britenix.Portable.Library;
using Xunit;

namespace Tests
{
    // The index file of a managed data file. InputManagedTools writes the front (64 bytes) and each slot (32 bytes)
    // whole, reads back only their first 56 and 28 bytes, and locks the bytes after them; what it reads must be all
    // it wrote. (Its read and write methods name MessageBox, which Mono cannot load: the bytes are moved here.)
    public class IndexFileTests
    {
        [Fact]
        public void FrontAndSlotReadBackFromTheBytesBeforeTheirLocks()
        {
            StartUpInputDetails suid = new StartUpInputDetails() { SlotNumberInUse = 3 };
            StructDataIndexFront sdif = new StructDataIndexFront()
            {
                Version = 2, HashHeader = InputGeneral.SimpleHash("SERIAL,Q1"), SequenceWholeIndex = 5, SequenceAnyChange = 9,
                Slots = 3, Idfe = InputDataFileEncoding.UTF8BOM, Idft = InputDataFileType.CSV,
            };
            // AddressInData 4097 is a record at byte 4096 plus one.
            StructDataIndexSlot sdis = new StructDataIndexSlot() { SerialNumber = 1234567890123L, AddressInData = 4097, ByteLength = 88, SlotSequence = 2, SlotNumber = 3 };
            MemoryStream ms = new MemoryStream();
            ms.Write(sdif.ToBytesAll(), 0, 64);
            // SlotNumberInUse 3 puts the slot at 64 + 2 * 32 = 128. Slots count from 1, and slot 1
            // starts right after the 64-byte front.
            ms.Position = InputManagedTools.DataIndexFileSlotPosition(suid);
            ms.Write(sdis.ToBytesAll(), 0, 32);

            byte[] asFront = new byte[56];
            ms.Position = 0;
            // Only the information bytes are read, as InputManagedTools reads them. Equal structs
            // below show no field lies in the lock bytes.
            ms.Read(asFront, 0, 56);
            suid.Sdif.FromBytesInfo(asFront);
            byte[] asSlot = new byte[28];
            ms.Position = InputManagedTools.DataIndexFileSlotPosition(suid);
            ms.Read(asSlot, 0, 28);
            suid.Sdis.FromBytesInfo(asSlot);

            // Struct equality compares every field by value.
            Assert.Equal(sdif, suid.Sdif);
            Assert.Equal(sdis, suid.Sdis);
            Assert.Equal(64 + 2 * 32, InputManagedTools.DataIndexFileSlotPosition(suid));
        }
    }
}
