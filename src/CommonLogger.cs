/*
 * Appends text to log files, opening, writing and closing the file for each call while holding one
 * shared lock, so writes from different threads do not interleave. The exception overloads format
 * the message, stack trace and source and pass the result to the string LogToFile; the overloads
 * without a folder argument read it from the errLogPath app setting. Before writing, the folder is
 * made with CommonBC.FolderCreator, which reports its own failures back through this class.
 */
using System;
using System.IO;
namespace Common.Business.Components
{
	/// <summary>
	/// Summary description for CommonLogger.
	/// </summary>
	public class CommonLogger
	{
        /// <summary>
        /// A boxed int used only as the lock shared by LogToFile and LogErrorLine, so all log files
        /// are written one at a time.
        /// </summary>
        public static object intLock = 0;        
		/// <summary>
		/// Holds the message of the last failed write; write failures are never thrown to callers.
		/// </summary>
		public static string error = string.Empty;


		public static int LogToFile(string filename,string filepath,string s)
		{		

			CommonBC myCommonBC = new CommonBC();
            myCommonBC.FolderCreator(filepath);
		
			lock(intLock)
			{	
				StreamWriter w =null;
				try
				{	
					// filepath and filename are joined with no separator, so filepath must already
					// end with one.
					w = File.AppendText(filepath + filename);
					w.WriteLine(System.DateTime.Now.ToString() + " " + s) ;
				}
				catch(Exception ex)
				{
					error = ex.Message;
				}
				finally
				{
					if( w != null )
					{			
						w.Close();
						w = null;
					}
				}
				// Returns 1 whether or not the write succeeded.
				return 1;
			}			
		}	

		public static void LogToFile(string filename,string filepath,Exception ex)
		{
			// The entry carries two times: the Logging Time line here and the prefix LogToFile
			// adds.
			LogToFile(filename,filepath,"Logging Time: " + DateTime.Now.ToString() + System.Environment.NewLine + 
				"ExceptionMessage: " + ex.Message + System.Environment.NewLine + 
				"StackTrace: " +  ex.StackTrace + System.Environment.NewLine +
				"Source: " + ex.Source);
		}	
	

		public static void LogToFile(string filename,Exception ex)
		{
            LogToFile(filename, System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath"), "Logging Time: " + DateTime.Now.ToString() + System.Environment.NewLine +
				"ExceptionMessage: " + ex.Message + System.Environment.NewLine + 
				"StackTrace: " +  ex.StackTrace + System.Environment.NewLine +
				"Source: " + ex.Source);
		}

		public static void LogToFile(string filename,Exception ex,string sql)
		{
            // Puts the failing SQL text ahead of the exception details.
            LogToFile(filename, System.Configuration.ConfigurationManager.AppSettings.Get("errLogPath"), "Logging Time: " + DateTime.Now.ToString() + System.Environment.NewLine +
				"SQL: " + sql + System.Environment.NewLine +
				"ExceptionMessage: " + ex.Message + System.Environment.NewLine + 
				"StackTrace: " +  ex.StackTrace + System.Environment.NewLine +
				"Source: " + ex.Source);
		}

		public static void LogException(string filename, string filepath, Exception ex)
		{
			// Same as the folder overload of LogToFile for exceptions, but without the Logging
			// Time line.
			LogToFile(filename, filepath, "ExceptionMessage: " + ex.Message + System.Environment.NewLine + 
				"StackTrace: " +  ex.StackTrace + System.Environment.NewLine +
				"Source: " + ex.Source);
		}
	

		/// <summary>
		/// Writes errLine as given, with no timestamp, under the same lock as LogToFile.
		/// </summary>
		public static void LogErrorLine(string filename,string filepath,string errLine)
		{
            CommonBC myCommonBC = new CommonBC();
            myCommonBC.FolderCreator(filepath);
		
			lock(intLock)
			{	
				StreamWriter w =null;
				try
				{	
					w = File.AppendText(filepath + filename);
					w.WriteLine(errLine);
				}
				catch(Exception ex)
				{
					error = ex.Message;
				}
				finally
				{
					if( w != null )
					{			
						w.Close();
						w = null;
					}
				}
			}			
		}
    }
}
