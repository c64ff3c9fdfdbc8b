/*
 * Gathers shared business helpers: DataTable-to-CSV exports that zip the result, date-string
 * checks, folder creation, small JavaScript redirect snippets, TripleDES string encryption, a
 * last-line file reader and three senders that build an HTTP GET URL to a configured endpoint. The
 * three exporters write a CSV into the ExportDirectory app setting, zip it beside itself, delete
 * the CSV and return only the zip's file name, or an empty string after logging a failure. The
 * push methods follow one pattern: build the URL, call WebRequestor, return its reply text or
 * "500", and log the masked URL when logPush is "1". Errors go to CommonLogger, which in turn
 * calls FolderCreator here to make its log folder.
 */
using System;
namespace Common.Business.Components
{
	/// <summary>
	/// Summary description for CommonBC.
	/// </summary>
	public class CommonBC
	{
		/// <summary>
		/// Writes myDataTable as CSV, zips it and returns the zip's bare name, shaped like
		/// rptName_yyyyMMddHHmmss.csv.zip. It does not create ExportDirectory; if that folder is
		/// missing, the StreamWriter throws, the error is logged and String.Empty is returned.
		/// </summary>
		public string ExportFile(string rptName, System.Data.DataTable myDataTable, string desc)
		{
			try
			{
				string Separator = ",";
				// The stamp only goes down to seconds, so two calls for the same rptName within
				// one second produce the same name, and the later run overwrites the earlier file.
				string fileName = rptName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";

                string filechkpath = System.Configuration.ConfigurationManager.AppSettings.Get("ExportDirectory");

                string filepath = filechkpath + System.IO.Path.DirectorySeparatorChar + fileName;
                
				// A StreamWriter opened on a path creates the file or truncates an existing one,
				// and writes UTF-8 text.
				System.IO.StreamWriter sw = new System.IO.StreamWriter(filepath);

				// The literal text NULL, in any letter case, means no description; any other
				// value, including empty, is written first. A null desc throws here and ends in
				// the outer catch.
				if(desc.ToUpper()!="NULL")
				{
					// WriteLine after an explicit "\n" leaves a blank line between the description
					// and the header row.
					sw.WriteLine(desc + "\n");

				}	
				try
				{
					System.Data.DataTable dt = myDataTable;
					Int32 iColCount = dt.Columns.Count;
					for(Int32 i=0;i<iColCount;i++)
					{
						// DataColumn.ToString gives the column name, so the header row follows the
						// table's column order.
						sw.Write(dt.Columns[i]);
						// A separator goes between fields only and never after the last one, so
						// three columns give a,b,c.
						if(i<iColCount-1)
						{
							sw.Write(Separator);
						}
					}
					// Lines end with a bare "\n" rather than the writer's NewLine.
					sw.Write("\n");
					foreach (System.Data.DataRow item in dt.Rows)
					{
						// A row that throws is logged and the loop moves on, so one bad row does
						// not stop the export.
						try
						{
							for(Int32 j=0;j<iColCount;j++)
							{
								// DBNull writes nothing, but the separator below still runs, so
								// every row keeps iColCount fields.
								if(!Convert.IsDBNull(item[j]))
								{
									// Collapsing every whitespace run, newlines included, to one
									// space keeps each record on a single line.
									string strValue=item[j].ToString();
									//remove blank space
									strValue=System.Text.RegularExpressions.Regex.Replace(strValue,@"\s+"," ");
									// Values are not quoted, so commas become semicolons to keep
									// the field count; with the collapse above, "a,\n b" is
									// written as "a; b".
									strValue=System.Text.RegularExpressions.Regex.Replace(strValue,@",",";");
									
									sw.Write(strValue);
								}
								if(j<iColCount-1)
								{
									sw.Write(Separator);
								}
							}
							sw.Write("\n");
						}
						catch(Exception ex1)
						{
							CommonLogger.LogToFile("CommantManagementErr.txt",ex1 );
						}	
					}
				}
				catch(Exception ex)
				{
					CommonLogger.LogToFile("CommantManagementErr.txt",ex );
					// A failure over the whole table leaves the word Error in the file, which is
					// still zipped and returned like a normal export.
					sw.Write("Error");
				}
			
				// The writer must be closed before the file is reopened for reading below, or its
				// buffered text would be missing from the zip.
				sw.Close();

				// Create a stream to write the zip file
				ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipos = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(System.IO.File.Create(filepath+".zip"));
				// Level 6 on SharpZipLib's 0 to 9 scale.
				zipos.SetLevel(6);
				System.IO.FileStream fs = System.IO.File.OpenRead(filepath);

				// The whole CSV is read into one buffer sized from its length, so memory use grows
				// with the size of the export.
				byte[] buffer = new byte[fs.Length];
				fs.Read(buffer, 0, buffer.Length);

				// The entry takes the bare file name, so unzipping yields the CSV with no folder
				// path.
				ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
				zipos.PutNextEntry(entry);
				zipos.Write(buffer,0,buffer.Length);
				fs.Close();

				// Finish writes the zip's central directory; Close then closes the file stream
				// created above.
				zipos.Finish();
				zipos.Close();

				// Only the zip is left in ExportDirectory.
				System.IO.File.Delete(filepath);

				string zipname = fileName + ".zip";
				// The returned name has no directory part; the zip sits in ExportDirectory.
				return zipname;				
			}
			catch (System.Exception ex)
			{
				CommonLogger.LogToFile("CommantManagementErr.txt",ex );
				// String.Empty is the only failure signal callers get; the cause is in the error
				// log.
				return String.Empty;
			}
			
		}

        /// <summary>
        /// Same steps as ExportFile, but the name is exactly rptName.csv, so each call replaces the
        /// earlier CSV and zip for that report.
        /// </summary>
        public string ExportFileWithNoAppendedDate(string rptName, System.Data.DataTable myDataTable, string desc)
        {
            try
            {
                string Separator = ",";
                string fileName = rptName + ".csv";

                string filechkpath = System.Configuration.ConfigurationManager.AppSettings.Get("ExportDirectory");

                string filepath = filechkpath + System.IO.Path.DirectorySeparatorChar + fileName;

                System.IO.StreamWriter sw = new System.IO.StreamWriter(filepath);

                if (desc.ToUpper() != "NULL")
                {
                    sw.WriteLine(desc + "\n");

                }
                try
                {
                    System.Data.DataTable dt = myDataTable;
                    Int32 iColCount = dt.Columns.Count;
                    for (Int32 i = 0; i < iColCount; i++)
                    {
                        sw.Write(dt.Columns[i]);
                        if (i < iColCount - 1)
                        {
                            sw.Write(Separator);
                        }
                    }
                    sw.Write("\n");
                    foreach (System.Data.DataRow item in dt.Rows)
                    {
                        try
                        {
                            for (Int32 j = 0; j < iColCount; j++)
                            {
                                // Same cleaning as ExportFile: whitespace runs become one space
                                // and commas become semicolons.
                                if (!Convert.IsDBNull(item[j]))
                                {
                                    string strValue = item[j].ToString();
                                    //remove blank space
                                    strValue = System.Text.RegularExpressions.Regex.Replace(strValue, @"\s+", " ");
                                    strValue = System.Text.RegularExpressions.Regex.Replace(strValue, @",", ";");

                                    sw.Write(strValue);
                                }
                                if (j < iColCount - 1)
                                {
                                    sw.Write(Separator);
                                }
                            }
                            sw.Write("\n");
                        }
                        catch (Exception ex1)
                        {
                            CommonLogger.LogToFile("CommantManagementErr.txt", ex1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonLogger.LogToFile("CommantManagementErr.txt", ex);
                    sw.Write("Error");
                }

                sw.Close();

                // Create a stream to write the zip file
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipos = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(System.IO.File.Create(filepath + ".zip"));
                zipos.SetLevel(6);
                System.IO.FileStream fs = System.IO.File.OpenRead(filepath);

                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);

                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
                zipos.PutNextEntry(entry);
                zipos.Write(buffer, 0, buffer.Length);
                fs.Close();

                zipos.Finish();
                zipos.Close();

                System.IO.File.Delete(filepath);

                string zipname = fileName + ".zip";
                return zipname;
            }
            catch (System.Exception ex)
            {
                CommonLogger.LogToFile("CommantManagementErr.txt", ex);
                return String.Empty;
            }

        }

        /// <summary>
        /// Exports only the columns in ColumnList, in that list's order. Each Report's HeaderName
        /// is used as the header and its ColumnName picks the DataTable value. Unlike the other two
        /// exporters, it creates ExportDirectory if that folder does not exist.
        /// </summary>
        public string ExportFile(string rptName, System.Data.DataTable myDataTable, string desc, System.Collections.ArrayList ColumnList)
		{
			try
			{
				string Separator = ",";
				string fileName = rptName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
								
				string filepath = System.Configuration.ConfigurationManager.AppSettings.Get("ExportDirectory")+System.IO.Path.DirectorySeparatorChar+fileName;

				string filechkpath = System.Configuration.ConfigurationManager.AppSettings.Get("ExportDirectory");

				// Making sure the folder exists keeps the StreamWriter below from failing on a
				// missing directory.
				if(!System.IO.Directory.Exists(filechkpath))
				{
					System.IO.Directory.CreateDirectory(filechkpath);
				}

				System.IO.StreamWriter sw = new System.IO.StreamWriter(filepath);

				if(desc.ToUpper()!="NULL")
				{
					sw.WriteLine(desc + "\n");
				}	
				try
				{
					System.Data.DataTable dt = myDataTable;
					// The field count comes from ColumnList, not from the table, so table columns
					// missing from the list are left out.
					Int32 iColCount = ColumnList.Count;					

					//Write Headers
					Int32 i = 0;
					// Each ArrayList item is cast to Report; an item of any other type throws, and
					// the catch below turns that into an Error line.
					foreach(global::Business.Entities.Report rep in ColumnList)
					{
						sw.Write(rep.HeaderName);
						if(i<iColCount-1)
						{
							sw.Write(Separator);
						}
						i++;
					}
					sw.Write("\n");

					//Write Content
					foreach (System.Data.DataRow item in dt.Rows)
					{
						try
						{
							i = 0;
							foreach(global::Business.Entities.Report rep in ColumnList)
							{								
								// A ColumnName the table lacks makes the DataRow indexer throw, so
								// that row is logged and skipped.
								if(!Convert.IsDBNull(item[rep.ColumnName]))
								{
									string strValue=item[rep.ColumnName].ToString();
									//remove blank space
									strValue=System.Text.RegularExpressions.Regex.Replace(strValue,@"\s+"," ");
									// Here commas inside values become colons, where the two other
									// exporters use semicolons.
									strValue=System.Text.RegularExpressions.Regex.Replace(strValue,@",",":");

									sw.Write(strValue);
								}
								// i counts positions in ColumnList, so no separator follows the
								// last listed column.
								if(i<iColCount-1)
								{
									sw.Write(Separator);
								}
								i++;
							}
							sw.Write("\n");
						}
						catch(Exception ex1)
						{
							CommonLogger.LogToFile("CommantManagementErr.txt",ex1 );
						}					
					}
				}
				catch(Exception ex)
				{
					CommonLogger.LogToFile("CommantManagementErr.txt",ex );
					sw.Write("Error");
				}
			
				sw.Close();

				// Create a stream to write the zip file
				ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipos = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(System.IO.File.Create(filepath+".zip"));
				zipos.SetLevel(6);
				System.IO.FileStream fs = System.IO.File.OpenRead(filepath);

				byte[] buffer = new byte[fs.Length];
				fs.Read(buffer, 0, buffer.Length);

				ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
				zipos.PutNextEntry(entry);
				zipos.Write(buffer,0,buffer.Length);
				fs.Close();

				zipos.Finish();
				zipos.Close();

				System.IO.File.Delete(filepath);

				string zipname = fileName + ".zip";
				return zipname;				
			}
			catch (System.Exception ex)
			{
				CommonLogger.LogToFile("CommantManagementErr.txt",ex );
				return String.Empty;
			}			
		}
        /// <summary>
        /// ParseExact with a null provider uses the current culture. Any failure, including a null
        /// strDate or format, returns false instead of throwing.
        /// </summary>
        public bool IsDate(string strDate, string format)
        {
            bool isDate = false;
            try
            {
                DateTime dtDate = DateTime.ParseExact(strDate , format, null);
                isDate = true;
            }
            catch (Exception)
            {
                isDate = false;
            }
            return isDate;
        }
        public bool IsDate(string strDate)
        {
            bool isDate = false;
            try
            {
                // Fixed layout of two-digit day, two-digit month and four-digit year joined by
                // hyphens; a year-first string returns false.
                DateTime dtDate = DateTime.ParseExact(strDate, "dd-MM-yyyy", null);
                isDate = true;
            }
            catch (Exception)
            {
                isDate = false;
            }
            return isDate;
        }

		/// <summary>
		/// Creates filepath and any missing parent folders and leaves an existing folder alone.
		/// Failures are logged, not thrown, and nothing is returned, so callers cannot tell whether
		/// it worked.
		/// </summary>
		public void FolderCreator(string filepath)
		{
			try
			{
				if(!System.IO.Directory.Exists(filepath))
				{
					System.IO.Directory.CreateDirectory(filepath);
				}
			}
			catch(Exception ex)
			{
				CommonLogger.LogException("CommantManagementErr.txt",System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath") ,ex);
			}
		}

		public string getUrl()
		{
			// The script uses location.replace on the parent window, so the current page is not
			// kept in that window's history; the target address is fixed.
			string urlTarget = "<script language=\"javascript\"> window.parent.location.replace(\"http://www.reports-portal.example/report/thumbsms\")</script>";
			return urlTarget;
		}

		public string getUrl(string pageurl)
		{
			// Assigning location.href on the current window adds a history entry, unlike the
			// parameterless overload.
			string urlTarget = "<script> window.location.href = '" + pageurl + "';</script>";
			return urlTarget;
		}

		public string getUrl(string pageurl, string windowtype)
		{
			//windowtype :_blank, _self,_top,_parent blank means  open a new window
			string urlTarget = "<script>window.open('" + pageurl + "','" + windowtype + "');</script>";
			return urlTarget;
		}

		/// <summary>
		/// Base64-encodes the TripleDES cipher of the UTF-8 text. The key string is MD5-hashed to
		/// 16 bytes, which TripleDES takes as a two-part key, and ECB mode with PKCS7 padding is
		/// used. Decrypt has to use the same key and the same derivation.
		/// </summary>
		public static string Encrypt(string toEncrypt)
		{
			// useHashing is fixed to true, so the else branch never runs and the key is always the
			// MD5 digest.
			bool useHashing = true;
			byte[] keyArray;
			byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

			string key = "ENCRYPT_KEY_PLACEHOLDER";
			//If hashing use get hashcode regards to your key
			if (useHashing)
			{
				System.Security.Cryptography.MD5CryptoServiceProvider hashmd5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
				keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
				//Always release the resources and flush data
				// of the Cryptographic service provide. Best Practice

				hashmd5.Clear();
			}
			else
				keyArray = System.Text.Encoding.UTF8.GetBytes(key);

			System.Security.Cryptography.TripleDESCryptoServiceProvider tdes = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
			//set the secret key for the tripleDES algorithm
			tdes.Key = keyArray;
			//mode of operation. there are other 4 modes. 
			//We choose ECB(Electronic code Book)

			tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
			//padding mode(if any extra byte added)
			tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

			// With 8-byte blocks and PKCS7, a 5-byte input becomes 8 cipher bytes and 12 Base64
			// characters; an 8-byte input gains a full padding block, giving 16 bytes and 24
			// characters.
			System.Security.Cryptography.ICryptoTransform cTransform = tdes.CreateEncryptor();
			//transform the specified region of bytes array to resultArray
			byte[] resultArray =
				cTransform.TransformFinalBlock(toEncryptArray, 0,
				toEncryptArray.Length);
			//Release resources held by TripleDes Encryptor
			tdes.Clear();
			//Return the encrypted data into unreadable string format
			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}

		/// <summary>
		/// Reverses Encrypt: it Base64-decodes the text, decrypts with the same MD5-derived key,
		/// ECB and PKCS7, and reads the bytes as UTF-8.
		/// </summary>
		public static string Decrypt(string cipherString)
		{
			bool useHashing = true;
			byte[] keyArray;
			//get the byte code of the string

			byte[] toEncryptArray = Convert.FromBase64String(cipherString);

			string key = "ENCRYPT_KEY_PLACEHOLDER";
			
			if (useHashing)
			{
				//if hashing was used get the hash code with regards to your key
				System.Security.Cryptography.MD5CryptoServiceProvider hashmd5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
				keyArray = hashmd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(key));
				//release any resource held by the MD5CryptoServiceProvider

				hashmd5.Clear();
			}
			else
			{
				//if hashing was not implemented get the byte code of the key
				keyArray = System.Text.Encoding.UTF8.GetBytes(key);
			}

			System.Security.Cryptography.TripleDESCryptoServiceProvider tdes = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
			//set the secret key for the tripleDES algorithm
			tdes.Key = keyArray;
			//mode of operation. there are other 4 modes.
			//We choose ECB(Electronic code Book)
			tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
			//padding mode(if any extra byte added)

			tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

			System.Security.Cryptography.ICryptoTransform cTransform = tdes.CreateDecryptor();
			// Input that is not valid Base64 throws FormatException above; bytes not made with
			// this key usually fail the padding check and throw CryptographicException. Neither is
			// caught here.
			byte[] resultArray = cTransform.TransformFinalBlock(
				toEncryptArray, 0, toEncryptArray.Length);
			//Release resources held by TripleDes Encryptor                
			tdes.Clear();
			//return the Clear decrypted TEXT
			return System.Text.Encoding.UTF8.GetString(resultArray);
		}

		/// <summary>
		/// Reads to the end of the file and returns only its last line, even if that line is blank.
		/// An empty file or a read error gives an empty string, and a read error is logged.
		/// </summary>
		public string readINI(string filename)
		{
			string datain="";
			try
			{
				System.IO.StreamReader fileread = System.IO.File.OpenText(filename);			//readfromfile 
				string line;
				do
				{
					// Each line overwrites datain, so earlier lines are discarded.
					line = fileread.ReadLine();
					if (line != null)
						datain = line;
				}while (line!=null);
				fileread.Close();
			}
			catch(Exception ex)
			{
				CommonLogger.LogException("CommantManagementErr.txt",System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath") ,ex);											

			}
			return datain;
		}

		/// <summary>
		/// Sends one message as an HTTP GET built from the arguments and returns the endpoint's
		/// reply body, or "500" when the request throws. Only msg is URL-encoded; every other value
		/// is appended as given, and secKey and recvmsisdn are sent empty.
		/// </summary>
		public string PushPremiumMTMY(string user,string pass, string type, string phoneno, string from, string msg, string telcoID, string keyword,string secKeyword,
			string charge, string moid, string url)
		{
			// "500" is returned when anything fails before the request result is copied into ret.
			string ret = "500";
			string finalret = String.Empty;

			try
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append(url);
				sb.Append("?user=");
				sb.Append(user);
				sb.Append("&pass=");
				sb.Append(pass);
				sb.Append("&type=");
				sb.Append(type);
				sb.Append("&to=");
				sb.Append(phoneno);
				sb.Append("&from=");
				sb.Append(from);
				sb.Append("&text=");
				sb.Append(System.Web.HttpUtility.UrlEncode(msg));
				sb.Append("&telcoid=");
				sb.Append(telcoID);
				sb.Append("&keyword=");
				sb.Append(keyword);
				sb.Append("&Charge=");
				sb.Append(charge);
				// price is always sent as 0; charge goes in the Charge parameter.
				sb.Append("&price=0&moid=");
				sb.Append(moid);
				sb.Append("&secKey=");
				sb.Append("&recvmsisdn=");

                WebRequestor req = new WebRequestor(3);
				try
				{
                    req.Connect<System.Net.WebRequest, System.Net.WebResponse>(sb.ToString(), 20);
					// finalret takes req.Contents only when Connect returns without throwing.
					finalret = req.Contents;
					
				}
				catch(Exception ex)
				{
					// A failed request gives the same "500" as the default, so callers see a
					// single failure code.
					finalret = "500";
					CommonLogger.LogException("UOBMTMYPremiumPushErr.txt", System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath") ,ex);
				}
				string date = DateTime.Now.ToString("ddMMyyyy");
				string logPushFlag = System.Configuration.ConfigurationManager.AppSettings["logPush"];
				ret = finalret;

				// Equivalent to logPushFlag == "1"; any other value, or a missing setting, skips
				// the push log.
				if(logPushFlag != "" && logPushFlag!=null &&  logPushFlag == "1")
				{
					// The password is masked by replacing its exact &pass= text before the URL is
					// logged. finalret and ret hold the same value at this point.
					string logUrl = sb.ToString().Replace("&pass=" + pass, "&pass=****");
					// One log file per day, named ddMMyyyy_pushlog.txt, in the pushLogPath folder.
					CommonLogger.LogToFile(date + "_pushlog.txt" ,System.Configuration.ConfigurationManager.AppSettings.Get("pushLogPath"),System.DateTime.Now + " " + logUrl + "," + finalret + "|" + ret);
				}
			}
			
			catch(Exception ex)
			{
				CommonLogger.LogException("CommantBCErr.txt", System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath") ,ex);
			}

			return ret;

		}

        /// <summary>
        /// Same flow as PushPremiumMTMY with different query names: msisdn, shortcode, apitype
        /// carrying charge and msgid carrying moid, and no recvmsisdn.
        /// </summary>
        public string PushPremiumMTSG(string user, string pass, string type, string phoneno, string from, string msg, string telcoID, string keyword, string secKeyword,
           string charge, string moid, string url)
        {
            string ret = "500";
            string finalret = String.Empty;

            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                
                #region SG Promo Site HK
                // When EnablePromoApiType is "1", telco IDs "1" and "3" get charge forced to "3"
                // before it is sent as apitype; other IDs keep the caller's value.
                if (System.Configuration.ConfigurationManager.AppSettings.Get("EnablePromoApiType") == "1")
                {
                    if (telcoID == "1"  || telcoID=="3")
                    {
                        charge = "3";
                    }
                }
                #endregion

                sb.Append(url);
                sb.Append("?user=");
                sb.Append(user);
                sb.Append("&pass=");
                sb.Append(pass);
                sb.Append("&type=");
                sb.Append(type);
                sb.Append("&msisdn=");
                sb.Append(phoneno);
                sb.Append("&shortcode=");
                sb.Append(from);
                sb.Append("&text=");
                sb.Append(System.Web.HttpUtility.UrlEncode(msg));
                sb.Append("&telcoid=");
                sb.Append(telcoID);
                sb.Append("&keyword=");
                sb.Append(keyword);
                sb.Append("&apitype=");
                sb.Append(charge);
                sb.Append("&price=0&msgid=");
                sb.Append(moid);
                sb.Append("&secKey=");

                WebRequestor req = new WebRequestor(3);
                try
                {
                    req.Connect<System.Net.WebRequest, System.Net.WebResponse>(sb.ToString(), 20);
                    finalret = req.Contents;

                }
                catch (Exception ex)
                {
                    finalret = "500";
                    CommonLogger.LogException("UOBMTSGPremiumPushErr.txt", System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath"), ex);
                }
                string date = DateTime.Now.ToString("ddMMyyyy");
                string logPushFlag = System.Configuration.ConfigurationManager.AppSettings["logPush"];
                ret = finalret;

                if (logPushFlag != "" && logPushFlag != null && logPushFlag == "1")
                {
                    string logUrl = sb.ToString().Replace("&pass=" + pass, "&pass=****");
                    CommonLogger.LogToFile(date + "_pushlog.txt", System.Configuration.ConfigurationManager.AppSettings.Get("pushLogPath"), System.DateTime.Now + " " + logUrl + "," + finalret + "|" + ret);
                }
            }

            catch (Exception ex)
            {
                CommonLogger.LogException("CommantBCErr.txt", System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath"), ex);
            }

            return ret;

        }
		

		/// <summary>
		/// Sends a message using the account in the mesUsername and mesPassword app settings rather
		/// than arguments. The URL carries only user, pass, type, to, from and text.
		/// </summary>
		public string PushBulkMT(string type, string phoneno, string from, string msg, string telcoID, string keyword,string secKeyword,
			string charge, string moid, string url)
		{
			string ret = "500";
			string finalret = string.Empty;

			try
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();

				

				// Type "5" sends the text as four hex digits per UTF-16 char via HexEncode, so
				// "Hi" becomes "00480069"; the later URL encoding leaves those digits unchanged.
				if (type == "5")
				{
					msg = HexEncode(msg);
				}

				sb.Append(url);
				sb.Append("?user=").Append(System.Configuration.ConfigurationManager.AppSettings.Get("mesUsername"));
				sb.Append("&pass=").Append(System.Configuration.ConfigurationManager.AppSettings.Get("mesPassword"));
				sb.Append("&type=").Append(type);
				sb.Append("&to=").Append(phoneno);
				sb.Append("&from=").Append(from);
				sb.Append("&text=").Append(System.Web.HttpUtility.UrlEncode(msg));

                WebRequestor req = new WebRequestor(3);
				try
				{
                    req.Connect<System.Net.WebRequest, System.Net.WebResponse>(sb.ToString(), 20);
					finalret = req.Contents;
					
				}
				catch(Exception ex)
				{
					finalret = "500";
					CommonLogger.LogException("UOBMTMYBulkPushErr.txt", System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath"),ex);
				}

				string date = DateTime.Now.ToString("ddMMyyyy");
				ret = finalret;
				string logPushFlag = System.Configuration.ConfigurationManager.AppSettings["logPush"];

				if(logPushFlag != "" && logPushFlag!=null && logPushFlag == "1")
				{
					// Masks the configured password, since that is the value placed in the URL.
					string logUrl = sb.ToString().Replace("&pass=" + System.Configuration.ConfigurationManager.AppSettings.Get("mesPassword"), "&pass=****");
					CommonLogger.LogToFile(date + "_pushlog.txt" ,System.Configuration.ConfigurationManager.AppSettings.Get("pushLogPath"),System.DateTime.Now + " " + logUrl + "," + finalret + "|" + ret);

				}
			}
			catch(Exception ex)
			{
				CommonLogger.LogException("CommantBCErr.txt", System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath") ,ex);
			}
			return ret;
		}	
	
		/// <summary>
		/// Turns each UTF-16 char into exactly four uppercase hex digits, the same output as
		/// Converter.UcsToHex.
		/// </summary>
		public string HexEncode(string s)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder() ;

			foreach (char c in s)
			{                
				uint num = Convert.ToUInt32(c);
				// {0:x2} pads to at least two digits, and a char never needs more than four
				// because its code is at most 0xFFFF. 'A' gives 41, padded to 0041; U+0E01 gives
				// e01, padded to 0e01 and uppercased at the end to 0E01.
				string hexOutput = String.Format("{0:x2}", num);
				if(hexOutput.Length == 2)
				{
					sb.AppendFormat("00"+hexOutput); //Must output 4 chars each
				}
				else if (hexOutput.Length == 3)
				{
					sb.AppendFormat("0"+hexOutput); //Must output 4 chars each
				}
				else
				{
					sb.AppendFormat(hexOutput); //Must output 4 chars each
				}
			}


			return sb.ToString().ToUpper();
		}
	}
}
