/*
 * Turns spreadsheet workbooks into ADO.NET tables by driving the spreadsheet application through
 * late-bound COM calls and parsing the CSV files it writes. GetDataSet lists sheet names with
 * GetSheets, then for each sheet calls SaveAsCSV into a GUID-named temp folder and reads the
 * result with GetDataTableFromCSV; GetDataTable does the same for one file without naming a sheet.
 * SaveAsCSV and GetSheets each start their own application instance and quit it, falling back to
 * QuitExcel after a failure. The ExcelValueTo helpers turn cell text into numbers and dates.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Taldaro.Logger.Core;

namespace Beltevan.SDK.Core.Platform
	{

	public class ExcelProcessor
		{
				
		/// <summary>
		/// Resolved from the ProgID on first use and then cached. Type.GetTypeFromProgID returns
		/// null for an unregistered ProgID, and a null result is not cached, so the lookup repeats
		/// on each access until it succeeds.
		/// </summary>
		private static Type ourExcelApplicationType;
		private static Type ExcelApplicationType
			{
			get
				{
				if ( ourExcelApplicationType == null )
					{
					ourExcelApplicationType = Type.GetTypeFromProgID("Excel.Application");
					}
				return ourExcelApplicationType;
				}
			}
		/// <summary>
		/// Best-effort shutdown used after a failure: each step has its own try, so a failing step
		/// does not skip the next. Alerts are turned off before Quit so unsaved changes raise no
		/// prompt, and the COM reference is released last. A null argument means the application
		/// was never created and returns at once.
		/// </summary>
		private static void QuitExcel ( object theExcel )
			{
			if ( theExcel == null )
				{
				return;
				}
			try
				{
				ExcelApplicationType.InvokeMember("DisplayAlerts",
					BindingFlags.SetProperty, null, theExcel, new object[] { false });
				}
			catch { }
			try
				{
				ExcelApplicationType.InvokeMember("Quit",
					BindingFlags.InvokeMethod, null, theExcel, null);
				}
			catch { }
			try
				{
				Marshal.ReleaseComObject(theExcel);
				}
			catch { }
			}
		public static void SaveAsCSV ( string theDocumentPath , string theTargetPath )
			{
			SaveAsCSV(theDocumentPath, theTargetPath, null);
			}
		/// <summary>
		/// Failures are logged and not rethrown, so the caller gets no exception and learns of a
		/// failure only when the target file is absent.
		/// </summary>
		public static void SaveAsCSV(string theDocumentPath, string theTargetPath, string theSheetName)
			{
			object anExcel = null;
			try
				{
				
				object excel = Activator.CreateInstance(ExcelApplicationType);
								 
				anExcel = excel;
				// en-US is the fallback culture; if the application's language ID can be read, its
				// culture replaces it. The chosen culture is passed to every later InvokeMember
				// call.
				CultureInfo culture = new CultureInfo("en-US");
				
				try
					{
					object langSettings = ExcelApplicationType.InvokeMember("LanguageSettings",
							BindingFlags.GetProperty, null, excel, null);
					culture = new CultureInfo((int)langSettings.GetType().InvokeMember("LanguageID",
          BindingFlags.GetProperty, null, langSettings, new object[] { 2 }));
					}
				catch {}

				// If Open or SaveAs throws, the catch below quits the spreadsheet application
				// without saving.
				ExcelApplicationType.InvokeMember("Visible",
					BindingFlags.SetProperty, null, excel, new object[] { 0 }, culture);
								
				object workbooks = ExcelApplicationType.InvokeMember("Workbooks",
					BindingFlags.GetProperty, null, excel, null, culture); 
				
				object workBook = workbooks.GetType().InvokeMember("Open",
					BindingFlags.InvokeMethod, null, workbooks, new object[] { theDocumentPath }, culture);
				
				// A sheet is selected before SaveAs only when a non-null, non-empty name is given.
				if ( theSheetName != null && theSheetName != "" )
					{
					object sheet = workBook.GetType().InvokeMember("Sheets",
						BindingFlags.GetProperty, null, workBook, new object[] { theSheetName }, culture);
					
					// Both objects are COM wrappers, so the call is dispatched by name on the
					// sheet passed as target even though the Type comes from the workbook.
					workBook.GetType().InvokeMember("Select",
						BindingFlags.InvokeMethod, null, sheet, null, culture);
					}
				
				workBook.GetType().InvokeMember("SaveAs",
        BindingFlags.InvokeMethod, null, workBook, new object[] { theTargetPath, 24 }, culture);
				
				workBook.GetType().InvokeMember("Close",
          BindingFlags.InvokeMethod, null, workBook, new object[] { 0 }, culture);
				
				ExcelApplicationType.InvokeMember("Quit", 
					BindingFlags.InvokeMethod, null, excel, null, culture);

				}
			catch ( Exception e )
				{
				Logger.LogEvent(LogLevels.Error, "{14A7ECF6-E8DD-4A97-BE22-0B52F7E7BFD2}", 9001, "EXCELPROC", e.Message);
				QuitExcel(anExcel);
				}
			}
		/// <summary>
		/// Returns sheet names in workbook order. An empty list can mean a missing file, a workbook
		/// with no sheets or a failed step, because the catch clears any names collected before the
		/// error.
		/// </summary>
		public static List<string> GetSheets(string theDocumentPath)
			{
			List<string> answer = new List<string>();
			object anExcel = null;
			if (!File.Exists(theDocumentPath))
				{
				Logger.LogEvent(LogLevels.Error, "{EF0ABC63-E546-4656-9AAD-8DC3D495F6D4}", 9001, "EXCELPROC", "File not found");
				return answer;
				}
			try
				{
				
				object excel = Activator.CreateInstance(ExcelApplicationType);
				
				anExcel = excel;
				Logger.LogEvent(LogLevels.Debug, "{D85B036F-8317-4AC8-A477-28D2CD1A20F5}", 9001, "EXCELPROC", "");
				
				CultureInfo culture = new CultureInfo("en-US");
				try
					{
					object langSettings = ExcelApplicationType.InvokeMember("LanguageSettings",
						BindingFlags.GetProperty, null, excel, null);
					
					Logger.LogEvent(LogLevels.Debug, "{ED0DD10C-A3BD-4276-A5CA-8B7FC6965E61}", 9001, "EXCELPROC", "");
					
					object langId = langSettings.GetType().InvokeMember("LanguageID",
						BindingFlags.GetProperty, null, langSettings, new object[] { 2 });
					
					Logger.LogEvent(LogLevels.Debug, "{65515D38-38BF-434C-90A7-7AB8A0D45847}", 9001, "EXCELPROC", "");
					
					culture = new CultureInfo((int)langId);
					
					Logger.LogEvent(LogLevels.Debug, "{78CFC509-F848-4B25-A6CE-CD3768628065}", 9001, "EXCELPROC", "");
					}
				catch { }

				ExcelApplicationType.InvokeMember("Visible",
					BindingFlags.SetProperty, null, excel, new object[] { 0 }, culture);
				
				Logger.LogEvent(LogLevels.Debug, "{29F67062-1165-4348-B46C-D2FF56B69838}", 9001, "EXCELPROC", "");
				
				object workbooks = ExcelApplicationType.InvokeMember("Workbooks",
					BindingFlags.GetProperty, null, excel, null, culture);
				
				Logger.LogEvent(LogLevels.Debug, "{70C41D83-108A-42DC-94FB-4B7D7C895A4A}", 9001, "EXCELPROC", "");
				
				object workBook = workbooks.GetType().InvokeMember("Open",
					BindingFlags.InvokeMethod, null, workbooks, new object[] { theDocumentPath }, culture);
				
				Logger.LogEvent(LogLevels.Debug, "{89A56729-920B-463B-9BF1-88A7D6614DAD}", 9001, "EXCELPROC", "");
				
				object sheets = workBook.GetType().InvokeMember("Sheets",
					BindingFlags.GetProperty, null, workBook, null, culture);
				int count = (int)sheets.GetType().InvokeMember("Count",
					BindingFlags.GetProperty, null, sheets, null, culture);
				// COM collections are indexed from 1, so with Count 3 the loop reads Item(1),
				// Item(2) and Item(3).
				for ( int i = 1 ; i <= count ; i++ )
					{
					object sheet = sheets.GetType().InvokeMember("Item",
						BindingFlags.GetProperty, null, sheets, new object[] { i }, culture);
					string name = (string)sheet.GetType().InvokeMember("Name",
						BindingFlags.GetProperty, null, sheet, null, culture);
					answer.Add(name);
					}
				
				Logger.LogEvent(LogLevels.Debug, "{A3B87CF1-E54E-49BE-AD87-FF437E978DA6}", 9001, "EXCELPROC", "");
				
				workBook.GetType().InvokeMember("Close",
          BindingFlags.InvokeMethod, null, workBook, new object[] { 0 }, culture);
				
				ExcelApplicationType.InvokeMember("Quit",
					BindingFlags.InvokeMethod, null, excel, null, culture);
				
				Logger.LogEvent(LogLevels.Debug, "{0941B148-2D20-4DD5-899B-0E6C32BE166F}", 9001, "EXCELPROC", "");
				
				}
			catch ( Exception e )
				{
				answer.Clear();
				QuitExcel(anExcel);
				Logger.LogEvent(LogLevels.Error, "{1B529081-AA56-46EE-AC37-EF8DA2A5EBAC}", 9001, "EXCELPROC", e.Message);
				if ( e.InnerException != null )
					{
					Logger.LogEvent(LogLevels.Error, "{B48CC39C-3DC2-4DE6-9F4A-DE0D407BC582}", 9001, "EXCELPROC", e.InnerException.Message);
					}
				}
			return answer;
			}
		/// <summary>
		/// Converts the workbook to one CSV in a new GUID-named folder under the user temp folder,
		/// then parses it. Since SaveAsCSV only logs its failures, a failed conversion surfaces
		/// here when GetDataTableFromCSV cannot open the file in the fresh folder, and that failure
		/// is reported through theErrorMessage.
		/// </summary>
		public static bool GetDataTable ( string theDocumentPath , out DataTable theDataTable ,
			bool theFirstLineContainsHeaders , out ErrorMessage theErrorMessage )
			{
			try
				{
				string aTempFolder = Path.Combine(Utility.GetUserTempFolder(), Guid.NewGuid().ToString());
				Directory.CreateDirectory(aTempFolder);
				string aTempFile = Path.Combine(aTempFolder, Guid.NewGuid().ToString() + ".csv");
				SaveAsCSV(theDocumentPath, aTempFile);
				theDataTable = null;
				if ( !GetDataTableFromCSV(aTempFile, out theDataTable, theFirstLineContainsHeaders, out theErrorMessage) )
					{
					return false;
					}
				
				File.Delete(aTempFile);
				Directory.Delete(Path.GetDirectoryName(aTempFile), true);
				theErrorMessage = null;
				return true;
				}
			catch ( Exception e )
				{
				theDataTable = null;
				theErrorMessage = new ErrorMessage(e);
				return false;
				}
			}
		public static bool GetDataSet(string theDocumentPath, out DataSet theDataSet,
			bool theFirstLineContainsHeaders, out ErrorMessage theErrorMessage)
			{
			return GetDataSet(theDocumentPath, null, out theDataSet, theFirstLineContainsHeaders, out theErrorMessage);
			}
		public static bool GetDataSet(string theDocumentPath, string theTempPath, out DataSet theDataSet,
			bool theFirstLineContainsHeaders, out ErrorMessage theErrorMessage)
			{
			try
				{
				string aTempPath = theTempPath == null ? Utility.GetUserTempFolder() : theTempPath;
				string aTempFolder = Path.Combine(aTempPath, Guid.NewGuid().ToString());
				Directory.CreateDirectory(aTempFolder);
				List<string> aSheetNames = GetSheets(theDocumentPath);
				// GetSheets also returns an empty list on error, so an unreadable workbook ends
				// here with the same message as one without sheets.
				if ( aSheetNames.Count == 0 )
					{
					theErrorMessage = new ErrorMessage("Il file non contiene sheets");
					theDataSet = null;
					return false;
					}
				theDataSet = new DataSet();
				for ( int i = 0 ; i < aSheetNames.Count ; i++ )
					{
					string aName = aSheetNames[i];
					string aTempFile = Path.Combine(aTempFolder, Guid.NewGuid().ToString() + ".csv");
					// Each sheet gets its own SaveAsCSV call, so the application starts once per
					// sheet plus once for GetSheets; a workbook with 3 sheets starts it 4 times.
					SaveAsCSV(theDocumentPath, aTempFile, aName);
					DataTable aDataTable = null;
					if ( !GetDataTableFromCSV(aTempFile, out aDataTable, theFirstLineContainsHeaders, out theErrorMessage) )
						{
						return false;
						}
					File.Delete(aTempFile);
					// GetDataTableFromCSV returns true with a null table for an empty file, so an
					// empty table is substituted to keep one table, named after its sheet, for
					// each sheet.
					if ( aDataTable == null )
						{
						aDataTable = new DataTable();
						}
					aDataTable.TableName = aName;
					theDataSet.Tables.Add(aDataTable);
					}
				Directory.Delete(aTempFolder, true);
				theErrorMessage = null;
				return true;
				}
			catch ( Exception e )
				{
				theDataSet = null;
				theErrorMessage = new ErrorMessage(e);
				return false;
				}
			}
		/// <summary>
		/// Reads the file as UTF-8 and splits every line on ';' with no quote handling, so a quoted
		/// value containing ';' becomes two fields. An empty file returns true with a null table.
		/// Lines made only of ';' and whitespace are skipped. A data line with more fields than
		/// columns makes Rows.Add throw, and the whole read fails through the catch; a line with
		/// fewer fields leaves the remaining columns empty.
		/// </summary>
		public static bool GetDataTableFromCSV ( string theDocumentPath , out DataTable theDataTable ,
			bool theFirstLineContainsHeaders , out ErrorMessage theErrorMessage )
			{
			try
				{
				theDataTable = null;
				using ( var aFileStream = new FileStream(theDocumentPath, FileMode.Open, FileAccess.Read, FileShare.Read) )
					{
					using ( var aReader = new StreamReader(aFileStream, Encoding.UTF8) )
						{
						string aLine = aReader.ReadLine();
						while ( aLine != null )
							{
							if ( theFirstLineContainsHeaders )
								{
								if ( theDataTable == null )
									{
									theDataTable = new DataTable();
									foreach ( var anItem in aLine.Split(';') )
										{
										// Header names are trimmed; two identical names make
										// Columns.Add throw, which fails the read.
										theDataTable.Columns.Add(anItem.Trim(), typeof(string));	
										}
									}
								else
									{
									if (aLine.Replace(";", "").Trim() != "")
										theDataTable.Rows.Add(aLine.Split(';'));
									}
								}
							else
								{
								if ( theDataTable == null )
									{
									theDataTable = new DataTable();
									// Without headers the first line fixes the column count and
									// names, so 'a;b;c' gives FIELD_1 to FIELD_3, and that same
									// line is then added as the first data row.
									for ( int i = 0 ; i < aLine.Split(';').Length ; i++ )
										{
										theDataTable.Columns.Add("FIELD_" + (i + 1).ToString(), typeof(string));
										}
									}

								if (aLine.Replace(";", "").Trim() != "")
									theDataTable.Rows.Add(aLine.Split(';'));
								}
							aLine = aReader.ReadLine();
							}
						}
					}
				theErrorMessage = null;
				return true;
				}
			catch ( Exception e )
				{
				theDataTable = null;
				theErrorMessage = new ErrorMessage(e);
				return false;
				}
			}
		/// <summary>
		/// Trims the text and removes every '%' and '.', so ' 1.234,5% ' becomes '1234,5'; dots are
		/// dropped like thousands separators, not kept as decimal points. A null argument throws.
		/// </summary>
		public static string ExcelValueToString ( string theExcelValue )
			{
			string aValue = theExcelValue.Trim();
			if ( aValue.Contains("%") )
				{
				aValue = aValue.Replace("%", "");
				}
			if ( aValue.Contains(".") )
				{
				aValue = aValue.Replace(".", "");
				}
			return aValue;
			}
		public static decimal ExcelValueToDecimal ( string theExcelValue )
			{
			string aValue = ExcelValueToString(theExcelValue);
			// Only a lone '-' maps to zero; '-5' is kept and parses as -5. Parsing uses the
			// current culture.
			if ( aValue == "-" )
				{
				aValue = "";
				}
			if ( aValue != "" )
				{
				return decimal.Parse(aValue);
				}
			else
				{
				return decimal.Zero;
				}
			}
		public static long ExcelValueToLong ( string theExcelValue )
			{
			string aValue = ExcelValueToString(theExcelValue);
			if ( aValue == "-" )
				{
				aValue = "";
				}
			// long.Parse with the default integer style rejects group separators, so '1,5' throws
			// FormatException, while '1.5' has already become '15'.
			if ( aValue != "" )
				{
				return long.Parse(aValue);
				}
			else
				{
				return 0;
				}
			}
		public static DateTime? ExcelValueToDateTime ( string theExcelValue )
			{
			// Empty or whitespace-only text gives null; any other text goes to DateTime.Parse with
			// the current culture and throws if it does not parse.
			string aValue = theExcelValue.Trim();
			if ( aValue != "" )
				{
				// The trimmed text is parsed as is, so a date like "01.02.2020" keeps its
				// dots.
				return DateTime.Parse(aValue);
				}
			else
				{
				return null;
				}
			}
		}
	}
