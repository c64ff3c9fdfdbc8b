/*
 * Carries a file's bytes and type together with credentials from app settings, and turns that
 * object into XML text and back so it can travel as a string. A file path goes through
 * ConvertFileToByteArray, the bytes through SetByteFile, which also fills the credential fields,
 * and the object through Serialize; Deserialize rebuilds it. Separate helpers zip one text file
 * with an optional password and extract an archive into a folder, both reporting failure by
 * returning false.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Configuration;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.GZip;

namespace Common.Business.Components
{
    /// <summary>
    /// Serialize writes every public field, including the credential strings, and XmlSerializer
    /// writes byteFile as base64 text.
    /// </summary>
    [Serializable]
    public class FileUploadHandler
    {
        public enum FileType
        {
            Host = 1,
            SSH = 2,
            DN = 3,
            SLA = 4
        }

        public byte[] byteFile = null;
        public int iByteSize ;
        public FileType eFileType;

        public String sUsername = "";
        public string sPassword = "";
        public string sZipKeyPassword = "";

        /// <summary>
        /// Only the name part of the last path given to ConvertFileToByteArray, set even when that
        /// file is rejected for size.
        /// </summary>
        public String strFileName = "";

        public FileUploadHandler()
        {
        }

        public void SetByteFile(byte[] byteFile, FileType eFileType)
        {
            // Credentials are re-read from configuration on each call. A null byteFile throws
            // after the credential fields have already been replaced.
            this.sUsername = GetUsername();
            this.sPassword = GetPassword();
            this.sZipKeyPassword = GetZipKeyPassword();

            this.byteFile = byteFile;

            this.iByteSize = byteFile.Length;
            this.eFileType = eFileType;

        }
        public string GetUsername()
        {
            string sUsername = ConfigurationManager.AppSettings.Get("Username");
            return sUsername;
        }

        public string GetPassword()
        {
            string sPassword = ConfigurationManager.AppSettings.Get("Password");
            // Stored in the form returned by CryptorEngine.Encrypt, not as read from settings.
            sPassword = CryptorEngine.Encrypt(sPassword, true);
            return sPassword;
        }

        private string GetZipKeyPassword()
        {
            string sZipKeyPassword = ConfigurationManager.AppSettings.Get("ZipKeyPassword");
            sZipKeyPassword = CryptorEngine.Encrypt(sZipKeyPassword, true);
            return sZipKeyPassword;
        }

        public byte[] ConvertFileToByteArray(string sFilename) 
        {
            try
            {
                this.strFileName = Path.GetFileName(sFilename);

                FileInfo fInfo = new FileInfo(sFilename);
                long numBytes = fInfo.Length;
                // fInfo.Length/1000000 is long division, so the fraction is dropped before
                // conversion: 9,999,999 bytes gives 9 and is read, while 10,000,000 gives 10 and
                // returns null. This also keeps the int cast below in range.
                double dLen = Convert.ToDouble(fInfo.Length/1000000);

                if (dLen < 10) //Max File Size is 10 MB
                {
                    FileStream fStream = new FileStream(sFilename, FileMode.Open, FileAccess.Read);
                    BinaryReader br = new BinaryReader(fStream);

                    byte[] data = br.ReadBytes((int)numBytes);
                    br.Close();
                    fStream.Close();
                    fStream.Dispose();
                    br = null;
                    fStream = null;

                    return data;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public string Serialize()
        {
            System.IO.MemoryStream mem = new System.IO.MemoryStream();

            XmlSerializer xsSubmit = new XmlSerializer(typeof(FileUploadHandler));
            using (StreamWriter sw = new StreamWriter(mem))
            {
                xsSubmit.Serialize(sw, this);
                // Flush and rewind before reading back, or the reader sees nothing. The reader
                // runs inside the using block because disposing the writer also closes the memory
                // stream.
                sw.Flush();
                mem.Seek(0, SeekOrigin.Begin);

                StreamReader sReader = new StreamReader(mem);
                return sReader.ReadToEnd();
            }
        }

        //de-serialized the XML document contained by the specified StringReader.
        public FileUploadHandler Deserialize(string xmlString)
        {
            // Returns a new instance built from the XML and leaves this instance unchanged. The
            // writer must be flushed and the stream rewound before XmlReader starts.
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(mem))
                {
                    sw.Write(xmlString);
                    sw.Flush();

                    XmlSerializer xsSubmit = new XmlSerializer(typeof(FileUploadHandler));
                    mem.Seek(0, SeekOrigin.Begin);
                    XmlReader xReader = XmlReader.Create(mem);
                    FileUploadHandler FileUpload = (FileUploadHandler)xsSubmit.Deserialize(xReader);
                    sw.Close();

                    return FileUpload;
                }
            }
        }

        /// <summary>
        /// Recursively lists every file path under Dir, a folder's own files before those of its
        /// subfolders. A folder with neither files nor subfolders is listed as its path plus "/",
        /// while a folder holding only subfolders adds no entry of its own.
        /// </summary>
        private ArrayList GenerateFileList(string Dir) 
        {
            ArrayList fils = new ArrayList();
            bool Empty = true;
            foreach (string file in Directory.GetFiles(Dir)) // add each file in directory
            {
                fils.Add(file);
                Empty = false;
            }

            if (Empty)
            {
                if (Directory.GetDirectories(Dir).Length == 0) // if directory is completely empty, add it
                {
                    fils.Add(Dir + "/");
                }
            }

            foreach (string dirs in Directory.GetDirectories(Dir)) // recursive
            {
                foreach (object obj in GenerateFileList(dirs))
                {
                    fils.Add(obj);
                }
            }
            return fils; // return file list
        }

        public bool ZipFiles(string sourcePath, string destinationPath, string FileName, string password) 
        {
            ZipOutputStream zipOutput = null;
            FileStream fileStream = null;
            try
            {
                // Every ".txt" in FileName becomes ".zip", so "data.txt" yields "data.zip", while
                // the entry inside keeps the name "data.txt".
                string zipFileName = destinationPath + Path.DirectorySeparatorChar + FileName.Replace(".txt", ".zip");

                string TextFilePath = sourcePath + Path.DirectorySeparatorChar + FileName;

                zipOutput = new ZipOutputStream(File.Create(zipFileName));

                // A null or empty password leaves the archive unencrypted.
                if (password != null && password != String.Empty)
                    zipOutput.Password = password;

                zipOutput.SetLevel(9);

                ZipEntry zipEntryFile = new ZipEntry(FileName);

                zipOutput.PutNextEntry(zipEntryFile);

                //Add Text File into Zip File
                fileStream = File.OpenRead(TextFilePath);
                byte[] buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, buffer.Length);

                zipOutput.Write(buffer, 0, buffer.Length);
                zipOutput.Finish();
                zipOutput.Close();

                fileStream.Flush();
                fileStream.Close();
                // The source text file is deleted only after the zip is finished and closed. On
                // any exception it is kept and false is returned.
                File.Delete(TextFilePath);

                return true;

            }
            catch (Exception) //if any error occur then it will be handle with this)
            {
                if (fileStream != null) fileStream.Close();
                if (zipOutput != null) zipOutput.Close();
                return false;
            }
        }

        /// <summary>
        /// Extracts the entries of zipPathAndFile into outputFolder, keeping each entry's relative
        /// path. On any exception it closes its streams and returns false, and files written before
        /// the failure stay on disk. With deleteZipFile set, the archive is removed on both success
        /// and failure.
        /// </summary>
        public bool UnZipFiles(string zipPathAndFile, string outputFolder, string password, bool deleteZipFile) 
        {
            ZipInputStream s = null;
            FileStream streamWriter = null;
            try
            {
                s = new ZipInputStream(File.OpenRead(zipPathAndFile));
                if (password != null && password != String.Empty)
                    s.Password = password;

                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string directoryName = outputFolder;
                    string fileName = Path.GetFileName(theEntry.Name);

                    if (directoryName != "")
                        Directory.CreateDirectory(directoryName);

                    // Skips folder entries, whose file name is empty, and any entry whose name
                    // contains ".ini" anywhere, so both "setup.ini" and "a.ini.bak" are left out.
                    if (fileName != String.Empty && theEntry.Name.IndexOf(".ini")<0)//Not Check for file ini
                    {
                        string fullPath = directoryName + Path.DirectorySeparatorChar + theEntry.Name;
                        // A space right after a separator is dropped here and in basePath, so both
                        // paths have the same form for the comparison.
                        fullPath = fullPath.Replace(Path.DirectorySeparatorChar + " ", Path.DirectorySeparatorChar.ToString());
                        string basePath = Path.GetFullPath((directoryName + Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar + " ", Path.DirectorySeparatorChar.ToString()));
                        // An entry that resolves outside outputFolder is skipped: with
                        // outputFolder "C:\out", "../x.txt" resolves to "C:\x.txt", which does not
                        // start with "C:\out\".
                        if (!Path.GetFullPath(fullPath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                            continue;
                        string fullDirPath = Path.GetDirectoryName(fullPath);
                        if (!Directory.Exists(fullDirPath)) Directory.CreateDirectory(fullDirPath);

                        FileInfo fInfo = new FileInfo(zipPathAndFile);
                        // The buffer is sized to the whole archive, not to the entry; it only sets
                        // the chunk size of the copy loop.
                        int size = (int)fInfo.Length;

                        streamWriter = File.Create(fullPath);

                        byte[] data = new byte[size];
                        while (true)
                        {
                            // Read returns 0 at the end of the current entry, which ends the copy
                            // for that file.
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }

                        streamWriter.Close();
                    }
                }

                s.Close();
                if (deleteZipFile)
                    File.Delete(zipPathAndFile);

                return true;
            }
            catch (Exception) //if any error occur then it will be handle with this)
            {
                if (streamWriter != null) streamWriter.Close();
                if (s != null) s.Close();
                if (deleteZipFile && File.Exists(zipPathAndFile))
                    File.Delete(zipPathAndFile);

                return false;
            }
        }
    }
}
