/*
 * Checks the file jobs through what they leave on disk: CSV exports zipped into work/export,
 * password zips and unzips, readINI, and the upload package's XML round trip. Fresh gives a test
 * its own emptied folder under work. ReadOnlyEntry opens an export zip, checks it holds one entry
 * named after the zip, and returns that entry's text. The assembly attribute turns off parallel
 * runs for every test class, because the classes share fixed folders, ports and the static
 * HttpContext.Current.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using Common.Business.Components;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Common.Business.Components.Tests
{
    public class FileJobTests
    {
        private const string ExportDirectory = "work/export";

        private static DataTable Table()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Note");
            table.Columns.Add("Code");
            // These values are chosen to hit the escaping: a comma, a double space, a tab and a
            // newline.
            table.Rows.Add("Ali, Bin", "a  \t b\nc", "X1");
            table.Rows.Add(DBNull.Value, "plain", "X2");
            return table;
        }

        private static string ReadOnlyEntry(string zipName)
        {
            using (ZipFile zip = new ZipFile(Path.Combine(ExportDirectory, zipName)))
            {
                Assert.Equal(1, zip.Count);
                // The entry name is the zip name minus its last four characters, '.zip', so
                // monthly.csv.zip holds monthly.csv.
                Assert.Equal(zipName.Substring(0, zipName.Length - 4), zip[0].Name);
                using (StreamReader reader = new StreamReader(zip.GetInputStream(zip[0])))
                    return reader.ReadToEnd();
            }
        }

        private static string Fresh(string name)
        {
            string dir = Path.GetFullPath(Path.Combine("work", name));
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ExportFileZipsTheTableAsCsvAndRemovesTheCsvAndGivesNoNameWhenItFails()
        {
            // Deleting the folder first checks that ExportFile gives an empty name, not an
            // exception, when it cannot write.
            if (Directory.Exists(ExportDirectory))
                Directory.Delete(ExportDirectory, true);
            Assert.Equal("", new CommonBC().ExportFile("daily", Table(), "NULL"));

            Directory.CreateDirectory(ExportDirectory);
            string zipName = new CommonBC().ExportFile("daily", Table(), "NULL");

            Assert.Matches(@"^daily_\d{14}\.csv\.zip$", zipName);
            // Traced: the comma in 'Ali, Bin' becomes ';', and the spaces, tab and newline in the
            // note collapse to single spaces. DBNull gives an empty field, and lines end in \n,
            // not Environment.NewLine.
            Assert.Equal("Name,Note,Code\nAli; Bin,a b c,X1\n,plain,X2\n", ReadOnlyEntry(zipName));
            Assert.False(File.Exists(Path.Combine(ExportDirectory, zipName.Replace(".zip", ""))));
        }

        [Fact]
        public void ExportFileWithNoAppendedDateKeepsTheNameAndWritesTheDescription()
        {
            Directory.CreateDirectory(ExportDirectory);
            string zipName = new CommonBC().ExportFileWithNoAppendedDate("monthly", Table(), "Monthly report");

            Assert.Equal("monthly.csv.zip", zipName);
            // The description line is followed by \n and then Environment.NewLine, which leaves a
            // blank line before the header.
            Assert.Equal("Monthly report\n" + Environment.NewLine + "Name,Note,Code\nAli; Bin,a b c,X1\n,plain,X2\n", ReadOnlyEntry(zipName));
            Assert.False(File.Exists(Path.Combine(ExportDirectory, "monthly.csv")));
        }

        [Fact]
        public void ExportFileWithColumnListWritesOnlyTheListedColumnsUnderTheirHeaders()
        {
            ArrayList columns = new ArrayList();
            columns.Add(new global::Business.Entities.Report { HeaderName = "Code no", ColumnName = "Code" });
            columns.Add(new global::Business.Entities.Report { HeaderName = "Customer", ColumnName = "Name" });

            string zipName = new CommonBC().ExportFile("listed", Table(), "NULL", columns);

            Assert.Matches(@"^listed_\d{14}\.csv\.zip$", zipName);
            // Columns follow the list's order, not the table's. Here a comma becomes ':' rather
            // than the ';' of the plain export.
            Assert.Equal("Code no,Customer\nX1,Ali: Bin\nX2,\n", ReadOnlyEntry(zipName));
        }

        [Fact]
        public void ZipFilesThenUnZipFilesWithThePasswordGivesTheFileBack()
        {
            string dir = Fresh("zip");
            File.WriteAllText(Path.Combine(dir, "src.txt"), "hello zip");
            FileUploadHandler handler = new FileUploadHandler();

            // The zip is named after the file without its extension (src.txt gives src.zip), and
            // the source file is deleted.
            Assert.True(handler.ZipFiles(dir, dir, "src.txt", "pw"));
            Assert.False(File.Exists(Path.Combine(dir, "src.txt")));
            Assert.True(handler.UnZipFiles(Path.Combine(dir, "src.zip"), Path.Combine(dir, "out"), "pw", true));
            Assert.Equal("hello zip", File.ReadAllText(Path.Combine(dir, "out", "src.txt")));
            // With the last argument true, the zip is gone after extracting.
            Assert.False(File.Exists(Path.Combine(dir, "src.zip")));
        }

        [Fact]
        public void ZipFilesAndUnZipFilesReturnFalseOnAWrongPasswordOrAMissingFile()
        {
            string dir = Fresh("zipbad");
            File.WriteAllText(Path.Combine(dir, "src.txt"), "hello zip");
            FileUploadHandler handler = new FileUploadHandler();
            Assert.True(handler.ZipFiles(dir, dir, "src.txt", "pw"));

            Assert.False(handler.UnZipFiles(Path.Combine(dir, "src.zip"), Path.Combine(dir, "out"), "wrong", false));
            // A wrong password gives false and leaves the zip in place.
            Assert.True(File.Exists(Path.Combine(dir, "src.zip")));
            // A missing source file also gives false rather than an exception.
            Assert.False(handler.ZipFiles(dir, dir, "absent.txt", "pw"));
        }

        [Fact]
        public void UnZipFilesSkipsEntriesThatClimbOutOfTheOutputFolderAndIniFiles()
        {
            string dir = Fresh("zipslip");
            string zipPath = Path.Combine(dir, "in.zip");
            // The entries are written directly with SharpZipLib so that one of them can be named
            // '../evil.txt'.
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipPath)))
            {
                foreach (string name in new[] { "../evil.txt", "settings.ini", "good.txt" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] data = System.Text.Encoding.ASCII.GetBytes(name);
                    zip.Write(data, 0, data.Length);
                }
            }

            // A null password is used for an unencrypted zip. The call still returns true while
            // skipping two of the three entries.
            Assert.True(new FileUploadHandler().UnZipFiles(zipPath, Path.Combine(dir, "out"), null, false));
            Assert.Equal("good.txt", File.ReadAllText(Path.Combine(dir, "out", "good.txt")));
            // '../evil.txt' would land in dir, beside out, so its absence shows the entry was
            // skipped.
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "out", "settings.ini")));
        }

        [Fact]
        public void ReadINIReturnsTheLastLineAndEmptyForAMissingFile()
        {
            string dir = Fresh("ini");
            File.WriteAllText(Path.Combine(dir, "app.ini"), "first=1\nlast=2\n");
            CommonBC bc = new CommonBC();

            // The trailing newline does not count as an empty last line.
            Assert.Equal("last=2", bc.readINI(Path.Combine(dir, "app.ini")));
            Assert.Equal("", bc.readINI(Path.Combine(dir, "absent.ini")));
        }

        [Fact]
        public void UploadPackageCarriesTheFileAndEncryptedCredentialsThroughXml()
        {
            string dir = Fresh("upload");
            string file = Path.Combine(dir, "hosts.txt");
            File.WriteAllText(file, "host-a\nhost-b\n");
            FileUploadHandler handler = new FileUploadHandler();

            byte[] data = handler.ConvertFileToByteArray(file);
            // No login is passed in, yet the package comes back with a username and encrypted
            // passwords, so SetByteFile fills them in.
            handler.SetByteFile(data, FileUploadHandler.FileType.SSH);
            FileUploadHandler back = new FileUploadHandler().Deserialize(handler.Serialize());

            Assert.Equal(File.ReadAllBytes(file), back.byteFile);
            Assert.Equal(data.Length, back.iByteSize);
            Assert.Equal(FileUploadHandler.FileType.SSH, back.eFileType);
            Assert.Equal("hosts.txt", back.strFileName);
            Assert.Equal("uploader", back.sUsername);
            Assert.Equal("upload-secret", CryptorEngine.Decrypt(back.sPassword, true));
            Assert.Equal("zip-secret", CryptorEngine.Decrypt(back.sZipKeyPassword, true));
            // sPassword holds the cipher text, not the plain password.
            Assert.NotEqual("upload-secret", back.sPassword);
        }
    }
}
