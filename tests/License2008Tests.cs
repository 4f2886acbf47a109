/*
 * Tests License2008's in-memory inventory queries, Encode's refusal of bad authority codes, and
 * InitLicense's error codes for a bad serial, path or file. They also test the round trip through
 * the private GenerateXML and Decode. Those two methods are invoked by reflection, so the round
 * trip is tested without a valid authority code or serial. Each test writes its licence file into
 * its own temporary folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using SOLVOVEL.Licensing;
using Xunit;

namespace SOLVOVEL.Licensing.Tests
{
    /// <summary>
    /// Tests of License2008. They begin behind the authority and serial checks:
    /// the private GenerateXML and Decode are reached by reflection.
    /// </summary>
    public class License2008Tests
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for each test, so every test gets its own
        /// fresh temporary subdirectory for license.xml.
        /// </summary>
        private readonly string m_Folder = Directory.CreateTempSubdirectory("license2008").FullName;

        //calls a private method of License2008
        private static bool CallPrivate(License2008 license, string name, params object[] args)
        {
            // NonPublic | Instance finds private instance methods. An unknown name gives null and
            // the call fails on Invoke. The cast requires the method to return bool. An exception
            // thrown inside the method arrives wrapped in a TargetInvocationException.
            MethodInfo method = typeof(License2008).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return (bool)method.Invoke(license, args);
        }

        //a licence with three items in two categories
        private static License2008 NewInventory()
        {
            // Item 101 is added after 200, so the queries below can tell insertion order from
            // numeric order. Repeating "Hand tools" for the second tools item checks that the
            // category keeps a single description.
            License2008 license = new License2008();
            license.AddToInventory(100, "tools", "Hammer", "Hand tools");
            license.AddToInventory(200, "paint", "Red paint", "Paints");
            license.AddToInventory(101, "tools", "Saw", "Hand tools");
            return license;
        }

        [Fact]
        public void InventoryAnswersLookupsAndQueries()
        {
            License2008 license = NewInventory();
            int first = 0;

            Assert.True(license.ItemIDexists(101));
            Assert.True(license.CategoryIDexists("paint"));
            Assert.Equal("Saw", license.LookupItemsDescription(101));
            Assert.Equal("tools", license.LookupItemsCategoryID(101));
            Assert.Equal("Paints", license.LookupItemsCategoryDescription(200));
            Assert.Equal("Hand tools", license.LookupCategorysDescription("tools"));
            // Items are listed in insertion order, not sorted: 101 comes after 200.
            Assert.Equal(new[] { 100, 200, 101 }, license.QueryALLitemIDs());
            Assert.Equal(new[] { "tools", "paint" }, license.QueryALLcategoryIDs());
            Assert.Equal(new[] { 100, 101 }, license.QueryItemIDsByCategoryID("tools"));
            Assert.True(license.QueryFirstItemIDbyCategoryID("paint", ref first));
            Assert.Equal(200, first);

            //unknown item or category
            Assert.False(license.ItemIDexists(999));
            Assert.False(license.CategoryIDexists("none"));
            // Unknown ids give an empty string rather than null, and an empty sequence for
            // queries.
            Assert.Equal("", license.LookupItemsDescription(999));
            Assert.Equal("", license.LookupItemsCategoryID(999));
            Assert.Equal("", license.LookupItemsCategoryDescription(999));
            Assert.Equal("", license.LookupCategorysDescription("none"));
            Assert.Empty(license.QueryItemIDsByCategoryID("none"));
            Assert.False(license.QueryFirstItemIDbyCategoryID("none", ref first));
            // The ref argument is overwritten with -1 on a miss, rather than being left at the 200
            // from the earlier call.
            Assert.Equal(-1, first);
        }

        [Fact]
        public void EncodeWithWrongAuthorityCodeWritesNoFile()
        {
            License2008 license = NewInventory();
            string path = Path.Combine(m_Folder, "license.xml");

            // Both a short code and a twelve-letter code are refused. Neither attempt leaves a
            // file on disk or a serial number set.
            Assert.False(license.Encode(path, 0, "wrong"));
            Assert.False(license.Encode(path, 0, "ABCDEFGHIJKL"));
            Assert.False(File.Exists(path));
            Assert.Equal("", license.SerialNumber);
        }

        [Fact]
        public void InitLicenseRefusesBadSerialPathOrFile()
        {
            License2008 license = new License2008();
            string path = Path.Combine(m_Folder, "license.xml");
            // A lowercase six-group serial is used so the last assertion can show it is stored
            // upper-cased.
            string serial = "abcdef-ghijkl-mnopqr-stuvwx-yzabcd-ef";

            // Each call fails at a different stage, each with its own code: a two-group serial
            // gives 11186, a blank path 11187, a missing file 11188, and an existing file with
            // unusable content 11190.
            Assert.False(license.InitLicense("ABCDEF-GHIJKL", path));
            Assert.Equal(11186, license.ErrorCode);
            Assert.False(license.InitLicense(serial, "  "));
            Assert.Equal(11187, license.ErrorCode);
            Assert.False(license.InitLicense(serial, path));
            Assert.Equal(11188, license.ErrorCode);

            File.WriteAllText(path, "<license2008/>");
            Assert.False(license.InitLicense(serial, path));
            Assert.Equal(11190, license.ErrorCode);
            // The serial is stored, upper-cased, once it passes its own check, even though the
            // file check failed afterwards.
            Assert.Equal("ABCDEF-GHIJKL-MNOPQR-STUVWX-YZABCD-EF", license.SerialNumber);
        }

        [Fact]
        public void DecodeReadsBackWhatGenerateXMLWrote()
        {
            License2008 writer = NewInventory();
            writer.LicenseFileCustomerID = "CUST-7";
            writer.LicenseFileMaxConcurrentSessions = 5;
            writer.LicenseFileisEVALUATION = true;
            writer.LicenseFileEvaluationDays = 30;
            writer.LicenseFileDateCreated = new DateTime(2026, 3, 14);
            string path = Path.Combine(m_Folder, "license.xml");
            // The second argument of GenerateXML comes back as LicenseFilePlatformID, as checked
            // below.
            Assert.True(CallPrivate(writer, "GenerateXML", path, 3));

            License2008 reader = new License2008();
            Assert.True(CallPrivate(reader, "Decode", path));

            Assert.Equal("CUST-7", reader.LicenseFileCustomerID);
            Assert.Equal(3, reader.LicenseFilePlatformID);
            Assert.Equal(5, reader.LicenseFileMaxConcurrentSessions);
            Assert.True(reader.LicenseFileisEVALUATION);
            Assert.Equal(30, reader.LicenseFileEvaluationDays);
            Assert.Equal(new DateTime(2026, 3, 14), reader.LicenseFileDateCreated);
            Assert.Equal(writer.LicenseFileInfoString, reader.LicenseFileInfoString);
            // The identity read back must equal the full name of the assembly that defines
            // License2008, and the other assembly fields must match the values Decode reports.
            Assert.Equal(typeof(License2008).Assembly.FullName, reader.LicenseFileAssemblyIdentity);
            Assert.Equal("unknown", reader.LicenseFileAssemblyDescription);
            Assert.Equal("Security", reader.LicenseFileAssemblyCompany);
            Assert.Equal("unknown", reader.LicenseFileAssemblyCopyright);
            Assert.Equal(new[] { 100, 200, 101 }, reader.QueryALLitemIDs());
            Assert.Equal("Saw", reader.LookupItemsDescription(101));
            Assert.Equal("Paints", reader.LookupItemsCategoryDescription(200));
            Assert.Equal("Hand tools", reader.LookupCategorysDescription("tools"));
        }

        [Fact]
        public void DecodeReportsBrokenFiles()
        {
            License2008 license = NewInventory();
            string path = Path.Combine(m_Folder, "license.xml");
            Assert.True(CallPrivate(license, "GenerateXML", path, 0));
            byte[] whole = File.ReadAllBytes(path);

            //truncated file
            File.WriteAllBytes(path, whole[..(whole.Length / 2)]);
            Assert.False(CallPrivate(license, "Decode", path));
            Assert.Equal(11191, license.ErrorCode);

            //file without one of its sub-trees
            File.WriteAllBytes(path, whole);
            XDocument doc = XDocument.Load(path);
            // After the intact file is restored, only the InventoryItemMetadata element under
            // LicenseContent is removed. Decode reports this as 11192, with the missing element's
            // name quoted in the message.
            doc.Root.Element("LicenseContent").Element("InventoryItemMetadata").Remove();
            doc.Save(path);
            Assert.False(CallPrivate(license, "Decode", path));
            Assert.Equal(11192, license.ErrorCode);
            Assert.Contains("'InventoryItemMetadata'", license.ErrorMessage);
        }
    }
}
