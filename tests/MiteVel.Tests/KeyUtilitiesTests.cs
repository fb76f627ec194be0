/*
 * Tests the helper library: the XMLWrapper's cursor and tree calls, a file CRC, AES text
 * encryption, zipping a folder, XSD validation, a named event and machine facts read from the
 * registry. The assembly attribute here turns off parallel runs for every test class in the
 * assembly, since they share registry values, event names, the PATH and folders on this machine.
 */
using System;
using System.IO;
using System.IO.Compression;
using KeyUtilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiteVel.Tests
{
    public class KeyUtilitiesTests
    {
        [Fact]
        public void XmlCursorMovesOnlyWhenItCan()
        {
            XMLWrapper xml = new XMLWrapper();
            // The default namespace does not show in Tag, which is plain Events.
            Assert.True(xml.LoadXml("<Events xmlns='urn:e'><Event a='1'><System><Provider Name='p'/></System></Event><Event a='2'/></Events>"));
            Assert.Equal("Events", xml.Tag);
            // The cursor calls move the wrapper itself; a call that can't move returns false and
            // leaves it where it was, as the second NextSibling2 and the FirstChild2 on the
            // childless Event show.
            Assert.True(xml.FirstChild2());
            Assert.Equal("1", xml.GetAttrValue("a"));
            Assert.Equal("", xml.GetAttrValue("missing"));
            Assert.True(xml.NextSibling2());
            Assert.False(xml.NextSibling2());
            Assert.Equal("2", xml.GetAttrValue("a"));
            Assert.False(xml.FirstChild2());
            Assert.Equal("2", xml.GetAttrValue("a"));
            Assert.True(xml.GetRoot2());
            // FindChild reaches Provider three levels down, while GetChildWithTag and GetChild
            // look only at direct children, so Provider isn't found that way and index 2 lies past
            // the two Events.
            Assert.Equal("p", xml.FindChild("Provider").GetAttrValue("Name"));
            Assert.Null(xml.GetChildWithTag("Provider"));
            Assert.Null(xml.GetChild(2));
            // NumChildren counts the root's two Events, since GetRoot2 moved the cursor back to
            // the root.
            Assert.Equal(2, xml.NumChildren);
        }

        [Fact]
        public void XmlReportIsBuiltSearchedAndSaved()
        {
            string path = Path.GetTempFileName();
            XMLWrapper xml = new XMLWrapper();
            // Setting Tag on an empty wrapper names the root element.
            xml.Tag = "rootNode";
            XMLWrapper vc = xml.NewChild("VC", string.Empty);
            vc.NewChild("check", string.Empty).AddAttribute("Task", "A");
            vc.NewChild("check", string.Empty).AddAttribute("Task", "B");
            Assert.True(xml.SaveXml(path));

            XMLWrapper loaded = new XMLWrapper();
            Assert.True(loaded.LoadXmlFile(path));
            // A match moves the cursor to that element, so UpdateAttribute writes Clicked on the B
            // check, and a failed search leaves the cursor there.
            Assert.True(loaded.SearchForAttribute2(null, "check", "Task", "B"));
            loaded.UpdateAttribute("Clicked", "1");
            Assert.False(loaded.SearchForAttribute2(null, "check", "Task", "C"));
            Assert.Equal("B", loaded.GetAttrValue("Task"));
            loaded.GetRoot2();
            Assert.Equal("1", loaded.GetChildWithTag("VC").GetNthChildWithTag("check", 1).GetAttrValue("Clicked"));
            Assert.Equal("", loaded.GetChildWithTag("VC").GetChild(0).GetAttrValue("Clicked"));
            // Bad XML gives false instead of throwing.
            Assert.False(loaded.LoadXml("<broken>"));
            File.Delete(path);
        }

        [Fact]
        public void FileCrcIsCrc32()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "123456789");
            // 0xCBF43926 is the standard CRC-32 check value for the text 123456789.
            Assert.Equal(0xCBF43926u, FileCrc.FileCRC(path));
            File.Delete(path);
        }

        [Fact]
        public void AesRoundTripNeedsTheSameKey()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Aes.CreateAESEncryptionObject().Encrypt("purchase date ü"));
            Assert.Equal("purchase date ü", Aes.GetDecryptedContent(path));
            // Decrypting with another key throws rather than returning wrong text.
            Assert.ThrowsAny<Exception>(() => Aes.GetDecryptedContent(path, "other key"));
            File.Delete(path);
        }

        [Fact]
        public void GZipPacksTheFilesOfAFolder()
        {
            string src = Path.Combine(Path.GetTempPath(), "gzsrc" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(src);
            File.WriteAllText(Path.Combine(src, "a.xml"), "a");
            File.WriteAllText(Path.Combine(src, "b.xml"), "bb");
            string dest = Path.Combine(Path.GetTempPath(), "gzdst" + Guid.NewGuid().ToString("N"));
            GZipResult result = new GZip().Compress(src, "*.*", SearchOption.TopDirectoryOnly, dest, "out.zip", true);
            Assert.False(result.ErrorValue);
            Assert.Equal(2, result.FileCountValue);
            using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(dest, "out.zip")))
            {
                Assert.Equal(2, zip.Entries.Count);
            }
            // With false, the same call reports an error once out.zip is already in dest.
            Assert.True(new GZip().Compress(src, "*.*", SearchOption.TopDirectoryOnly, dest, "out.zip", false).ErrorValue);
            Directory.Delete(src, true);
            Directory.Delete(dest, true);
        }

        [Fact]
        public void XsdValidationPassesAndFails()
        {
            string xsd = Path.GetTempFileName();
            File.WriteAllText(xsd, "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Contacts'><xs:complexType><xs:attribute name='Text' type='xs:string' use='required'/></xs:complexType></xs:element></xs:schema>");
            string good = Path.GetTempFileName();
            File.WriteAllText(good, "<Contacts Text='t'/>");
            string bad = Path.GetTempFileName();
            File.WriteAllText(bad, "<Contacts/>");
            Assert.True(new XsdValidation(good, xsd).Result);
            Assert.False(new XsdValidation(bad, xsd).Result);
            // A missing file gives false rather than an exception.
            Assert.False(new XsdValidation(good + ".missing", xsd).Result);
        }

        [Fact]
        public void EventIsSeenOnlyWhenSetDuringTheWait()
        {
            // A set with no one waiting isn't kept, so the wait that follows times out after 200
            // ms, while a set 100 ms into the next wait is seen.
            SimpleEventSync.SetEvent("TestEvent");
            Assert.False(SimpleEventSync.WaitEvent("TestEvent", 200));
            System.Threading.Tasks.Task.Delay(100).ContinueWith(t => SimpleEventSync.SetEvent("TestEvent"));
            Assert.True(SimpleEventSync.WaitEvent("TestEvent", 5000));
        }

        [Fact]
        public void MachineFactsComeFromTheRegistry()
        {
            using (new MachineValues(CommonInfor.ProductRegistryKey, "Region", "4309"))
            using (new MachineValues(CommonInfor.BiosRegistryKey, "SystemProductName", "VPC-TEST1", "SystemSKU", "77"))
            {
                // Region 4309 maps to Europe and 12 to Unknown, and the SKU 77 comes back as the
                // machine ID.
                Assert.Equal(RegionID.Europe, CommonInfor.GetRegionEnumValue());
                string model = string.Empty;
                Assert.True(new CommonInfor().GetModelName(ref model));
                Assert.Equal("VPC-TEST1", model);
                SnyUtilsWrapper.SonyMachineIDEnum id = 0;
                Assert.True(new CommonInfor().GetMachineID(ref id));
                Assert.Equal(77u, (uint)id);
            }
            using (new MachineValues(CommonInfor.ProductRegistryKey, "Region", "12"))
            {
                Assert.Equal(RegionID.Unknown, CommonInfor.GetRegionEnumValue());
            }
        }
    }
}
