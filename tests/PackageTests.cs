using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Xml.Serialization;
using VeldaTro.Britenix.Portable.Library;
using Xunit;

namespace Tests
{
    // An input package (*.qpsmrinp) read as PackageHandling.ReadQPSMRinp reads it, and checked as
    // WpfProjectOpen.InputOpenQPSMRinp checks it. ReadQPSMRinp names MessageBox, which Mono cannot load,
    // so its steps are taken here one by one.
    public class PackageTests
    {
        // ReadQPSMRinp's key and initial vector for InputFileCheck.xml, from the project's input key and the header's key
        static Aes PackageAes(ProjectDetailsPortable Pdp, InputFileDefinition ifd)
        {
            InputGeneral.GetInputInfo(Pdp, out byte[] bInitialVector1, out byte[] bInitialVector2);
            byte[] keyhole = (byte[])ifd.Key.Clone();
            int ii = keyhole[Pdp.InputFileWhich[0]] % Pdp.InputFileWhich[1];
            for (int jj = ii + 2; jj < (keyhole.Length - 3); jj += 6)
            {
                keyhole[jj - 1] = bInitialVector1[jj + 1];
            }
            ii = keyhole[Pdp.InputFileWhich[2]] % Pdp.InputFileWhich[5];
            byte bb = bInitialVector2[ii + 1];
            bInitialVector2[ii + 1] = bInitialVector2[ii + 3];
            bInitialVector2[ii + 3] = bb;
            ii = keyhole[Pdp.InputFileWhich[4]] % Pdp.InputFileWhich[3];
            bInitialVector2[ii + 2] = bInitialVector1[ii + 14];

            Aes rij = Aes.Create();
            rij.KeySize = EntryConstants.KeySizePackage;
            rij.BlockSize = EntryConstants.BlockSizePackage;
            rij.Key = keyhole;
            rij.IV = bInitialVector2;
            rij.Padding = PaddingMode.PKCS7;
            return rij;
        }

        static void AddXml<T>(ZipArchive za, string strName, T obj, Type[] extraTypes = null, ICryptoTransform ict = null)
        {
            using (Stream s = za.CreateEntry(strName).Open())
            using (Stream sOut = ict == null ? s : new CryptoStream(s, ict, CryptoStreamMode.Write))
            {
                new XmlSerializer(typeof(T), extraTypes ?? new Type[0]).Serialize(sOut, obj);
            }
        }

        static T ReadXml<T>(ZipArchive za, string strName, Type[] extraTypes = null, ICryptoTransform ict = null)
        {
            using (Stream s = za.GetEntry(strName).Open())
            {
                Stream sIn = ict == null ? s : new CryptoStream(s, ict, CryptoStreamMode.Read);
                return (T)new XmlSerializer(typeof(T), extraTypes ?? new Type[0]).Deserialize(sIn);
            }
        }

        // Writes a package the way the project editor exports one; the check part is encrypted with the key of checkFor.
        static MemoryStream WritePackage(ProjectDetailsPortable Pdp, InputFileDefinition ifd, InputFileDefinition ifdCheckFor)
        {
            PackagePortable.GetProjectNames(Pdp, out string strName1, out string strName2, out string strName3);
            InputFileCheck ifc = new InputFileCheck()
            {
                ProjectName = ifd.ProjectName, UserCreated = ifd.UserCreated, DateCreated = ifd.DateCreated,
                EntryLength = Pdp.Entries.Count, Name1 = strName1, Name2 = strName2, Name3 = strName3,
            };
            ProjectDetailsPortable PdpKeys = new ProjectDetailsPortable("tester");
            PdpKeys.SetTempValues();
            MemoryStream ms = new MemoryStream();
            using (ZipArchive za = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                AddXml(za, "ProjectMain.xml", Pdp, General.GetExtraTypes());
                AddXml(za, "InputFileHeader.xml", ifd);
                AddXml(za, "InputFileCheck.xml", ifc, null, PackageAes(PdpKeys, ifdCheckFor).CreateEncryptor());
                AddXml(za, "InputFileOptions.xml", new InputFileOptions(DataInputType.Paper) { Diwt = DataInputWhereTo.FTP }, General.GetExtraTypes());
            }
            ms.Position = 0;
            return ms;
        }

        // ReadQPSMRinp's steps, then InputOpenQPSMRinp's checks against tampering; false where either fails.
        static bool ReadAndCheck(Stream sPackage, out ProjectDetailsPortable Pdp)
        {
            using (ZipArchive za = new ZipArchive(sPackage, ZipArchiveMode.Read))
            {
                Pdp = ReadXml<ProjectDetailsPortable>(za, "ProjectMain.xml", General.GetExtraTypes());
                Pdp.SetTempValues();
                InputFileDefinition ifd = ReadXml<InputFileDefinition>(za, "InputFileHeader.xml");
                InputFileCheck ifc;
                try
                {
                    ifc = ReadXml<InputFileCheck>(za, "InputFileCheck.xml", null, PackageAes(Pdp, ifd).CreateDecryptor());
                }
                catch (Exception)
                {
                    return false;
                }
                InputFileOptions ifo = ReadXml<InputFileOptions>(za, "InputFileOptions.xml", General.GetExtraTypes());
                PackagePortable.GetProjectNames(Pdp, out string strName1, out string strName2, out string strName3);
                return ifo.Diwt == DataInputWhereTo.FTP &&
                    ifc.DateCreated == ifd.DateCreated && ifc.ProjectName == ifd.ProjectName && ifc.UserCreated == ifd.UserCreated &&
                    ifc.EntryLength == Pdp.Entries.Count && ifc.Name1 == strName1 && ifc.Name2 == strName2 && ifc.Name3 == strName3;
            }
        }

        static InputFileDefinition Header(byte bKey)
        {
            byte[] key = new byte[32];
            for (int i = 0; i < key.Length; i++)
            {
                key[i] = (byte)(bKey + 7 * i);
            }
            return new InputFileDefinition() { ProjectName = "Survey", UserCreated = "tester", DateCreated = new DateTime(2026, 12, 1, 9, 30, 0), Key = key };
        }

        [Fact]
        public void PackageIsReadBackAndPassesItsChecks()
        {
            InputFileDefinition ifd = Header(3);

            Assert.True(ReadAndCheck(WritePackage(TestProject.Survey(), ifd, ifd), out ProjectDetailsPortable Pdp));
            Assert.Equal(new[] { "Q1", "F1", "Q2", "Q3", "V1", "Q4" }, Pdp.Entries.ConvertAll(entry => entry.Name));
        }

        [Fact]
        public void TamperedPackageFailsItsChecks()
        {
            InputFileDefinition ifd = Header(3);
            Assert.False(ReadAndCheck(WritePackage(TestProject.Survey(), ifd, Header(5)), out ProjectDetailsPortable Pdp));

            InputFileDefinition ifdChanged = Header(3);
            ifdChanged.UserCreated = "someone else";
            MemoryStream ms = WritePackage(TestProject.Survey(), ifd, ifd);
            using (ZipArchive za = new ZipArchive(ms, ZipArchiveMode.Update, true))
            {
                za.GetEntry("InputFileHeader.xml").Delete();
                AddXml(za, "InputFileHeader.xml", ifdChanged);
            }
            ms.Position = 0;
            Assert.False(ReadAndCheck(ms, out Pdp));
        }
    }
}
