/*
 * Drives a locally installed Word application through COM late binding, by member name, to fill
 * marked fields with text or pictures, export a document to a fixed-format file and read a
 * document's plain text. Each public method starts its own hidden Word instance from the shared
 * cached type, opens the given path through the Documents collection, does its work, closes the
 * document and quits Word. The static type lookup is the only state shared between calls.
 * Exceptions inside a public method are caught rather than passed to the caller, and the catch
 * path hands the started instance to QuitApp.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Beltevan.SDK.Core.Platform
{
	public class WordProcessor
	{
		/// <summary>
		/// Holds the type resolved from the Word ProgID. If the ProgID is not registered the lookup
		/// yields null, the field stays null and the lookup runs again on the next access.
		/// </summary>
		private static Type _tWordApp = null;
		private static Type tWordApp
		{
			get 
			{
				if(_tWordApp==null)
					_tWordApp = Type.GetTypeFromProgID("Word.Application"); 
				return _tWordApp; 
			}
		}

		/// <summary>
		/// Fills matching fields and saves the document in place. A field is handled only when its
		/// Type is 70 and its code range holds exactly one bookmark. That bookmark's name is
		/// compared with each key of theDocumentFields, ignoring case, and the field's Result text
		/// is set to the first matching value.
		/// </summary>
		public void UpdateFields(string theDocumentPath,SortedList theDocumentFields)
		{
			Object LateApp = null;
			try
			{
				//Create Word instance
				Object Documents;
				Object LateDoc=null;
				Object LateFields = null;
				
				LateApp = Activator.CreateInstance(tWordApp);

				
				//Turn off Word's display.
				Object[] args = {false};
				tWordApp.InvokeMember("Visible",BindingFlags.SetProperty,null,LateApp,args);

				//Open the specified .doc with all options defaulted.
				args[0]=theDocumentPath;
				// The same one-element args array is reused for every call, so here it passes only
				// the path and Open uses its defaults for all other parameters.
				Documents = LateApp.GetType().InvokeMember("Documents",BindingFlags.GetProperty,null,LateApp,null);		
				LateDoc = Documents.GetType().InvokeMember("Open",BindingFlags.InvokeMethod,null,Documents,args);

				LateFields = LateDoc.GetType().InvokeMember("Fields",BindingFlags.GetProperty,null,LateDoc,null);
				object oFieldsCount;
				object oFieldBookmark;
				object oField;
				object oFieldType;
				object oFieldName;
				object oRange;
				object oBookmarks;
				oFieldsCount = LateFields.GetType().InvokeMember("Count",BindingFlags.GetProperty,null,LateFields,null);		
				int iFieldsCount=(int)oFieldsCount;
				int j;
				// Word collections are indexed from 1, so j runs from 1 up to and including Count.
				for(j=1; j<=iFieldsCount; j++)
				{
					args[0]= j;	
					oField = LateFields.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,LateFields,args);	
					oFieldType = oField.GetType().InvokeMember("Type",BindingFlags.GetProperty,null,oField,null);		
					if((int)oFieldType==70)
					{
						oRange = oField.GetType().InvokeMember("Code",BindingFlags.GetProperty,null,oField,null);		
						oBookmarks = oRange.GetType().InvokeMember("Bookmarks",BindingFlags.GetProperty,null,oRange,null);		
						// The count variable is reused for the bookmark count. The loop bound is
						// unaffected because it was copied into iFieldsCount earlier.
						oFieldsCount = oBookmarks.GetType().InvokeMember("Count",BindingFlags.GetProperty,null,oBookmarks,null);		
						if((int)oFieldsCount==1)
						{
							args[0]= 1;	
							oFieldBookmark = oBookmarks.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,oBookmarks,args);	
							oFieldName = oFieldBookmark.GetType().InvokeMember("Name",BindingFlags.GetProperty,null,oFieldBookmark,null);		
							for(int i=0;i<theDocumentFields.Count;i++)
							{
								// The list is scanned in order instead of looked up by key because
								// matching ignores case. For example, the key "name" matches a
								// bookmark "Name". The break means that, if keys differ only in
								// case, the first one in sorted order wins.
								if(oFieldName.ToString().ToUpper() == theDocumentFields.GetKey(i).ToString().ToUpper())
								{
									oRange = oField.GetType().InvokeMember("Result",BindingFlags.GetProperty,null,oField,null);		
									// A null or empty value becomes five spaces, so "" is written
									// as "     ". Any other value is written through ToString, so
									// 42 becomes "42".
									args[0]= theDocumentFields.GetByIndex(i) == null || theDocumentFields.GetByIndex(i).ToString() == "" ? "     " : theDocumentFields.GetByIndex(i).ToString();
									oField.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,oRange,args);
									break;
								}
							}
						}
					}
				}

				// Saves to the path the document was opened from before closing it.
				LateDoc.GetType().InvokeMember("Save",BindingFlags.InvokeMethod,null,LateDoc,null);

				//Close the document
				args[0] = 0;
				LateDoc.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,LateDoc,args);

				//stop word
				args[0]= 0;	
				// A failure in Quit is swallowed here, so it never reaches the outer catch.
				try
				{
					LateApp.GetType().InvokeMember("Quit",BindingFlags.InvokeMethod,null,LateApp,args);
				}
				catch(Exception )
				{
				}
			}
			catch (Exception )
			{
				// If CreateInstance itself failed, LateApp is still null, and QuitApp returns
				// without doing anything.
				QuitApp(LateApp);
			}
		}

		/// <summary>
		/// Opens the document and calls ExportAsFixedFormat with fourteen fixed positional
		/// arguments, the first of which is the target path. The document is then closed without
		/// calling Save.
		/// </summary>
		public void GeneratePDF(string theDocumentPath,string thePDFPath)
		{
			Object LateApp = null;
			try
			{
				//Create Word instance
				Object Documents;
				Object LateDoc=null;
				
				LateApp = Activator.CreateInstance(tWordApp);

				
				//Turn off Word's display.
				Object[] args = {false};
				tWordApp.InvokeMember("Visible",BindingFlags.SetProperty,null,LateApp,args);

				//Open the specified .doc with all options defaulted.
				args[0]=theDocumentPath;
				Documents = LateApp.GetType().InvokeMember("Documents",BindingFlags.GetProperty,null,LateApp,null);		
				LateDoc = Documents.GetType().InvokeMember("Open",BindingFlags.InvokeMethod,null,Documents,args);


				if (LateDoc!=null)
				{
					// This inner catch swallows export errors, so a failed export still goes on to
					// Close and Quit.
					try
					{
						Object[] args2 = {
											   thePDFPath,
											   17,
											   false,
											   0,
											   0,
											   1,
											   1,
											   0,
											   true,
											   true,
											   2,
											   true,
											   true,
											   false
										   };
						LateDoc.GetType().InvokeMember("ExportAsFixedFormat",BindingFlags.InvokeMethod,null,LateDoc,args2);

					}
					catch (Exception )
					{
					}
				}

				//Close the document
				args[0] = 0;
				LateDoc.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,LateDoc,args);

				//stop word
				args[0]= 0;	
				try
				{
					LateApp.GetType().InvokeMember("Quit",BindingFlags.InvokeMethod,null,LateApp,args);
				}
				catch(Exception )
				{
				}
			}
			catch (Exception )
			{
				QuitApp(LateApp);
			}
		}

		/// <summary>
		/// Works like UpdateFields, but each value is a picture file path. An empty or null value clears
		/// the field and removes its picture without adding a new one.
		/// </summary>
		public void UpdateImages(string theDocumentPath,SortedList theDocumentImages)
		{
			// The field search is the same as in UpdateFields. For each matching field, the Result
			// text is reset, at most one existing inline picture is deleted, and a new picture is
			// inserted from the value's path unless that value is empty. The document is then
			// saved.
			Object LateApp = null;
			try
			{
				//Create Word instance
				Object Documents;
				Object LateDoc=null;
				Object LateFields = null;
				
				LateApp = Activator.CreateInstance(tWordApp);

				
				//Turn off Word's display.
				Object[] args = {false};
				tWordApp.InvokeMember("Visible",BindingFlags.SetProperty,null,LateApp,args);

				//Open the specified .doc with all options defaulted.
				args[0]=theDocumentPath;
				Documents = LateApp.GetType().InvokeMember("Documents",BindingFlags.GetProperty,null,LateApp,null);		
				LateDoc = Documents.GetType().InvokeMember("Open",BindingFlags.InvokeMethod,null,Documents,args);

				LateFields = LateDoc.GetType().InvokeMember("Fields",BindingFlags.GetProperty,null,LateDoc,null);
				object oFieldsCount;
				object oFieldBookmark;
				object oField;
				object oFieldType;
				object oFieldName;
				object oRange;
				object oRange2;
				object oInlineShapes;
				object oBookmarks;
				oFieldsCount = LateFields.GetType().InvokeMember("Count",BindingFlags.GetProperty,null,LateFields,null);		
				int iFieldsCount=(int)oFieldsCount;
				int j;
				for(j=1; j<=iFieldsCount; j++)
				{
					args[0]= j;	
					oField = LateFields.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,LateFields,args);	
					oFieldType = oField.GetType().InvokeMember("Type",BindingFlags.GetProperty,null,oField,null);		
					if((int)oFieldType==70)
					{
						oRange = oField.GetType().InvokeMember("Code",BindingFlags.GetProperty,null,oField,null);		
						oBookmarks = oRange.GetType().InvokeMember("Bookmarks",BindingFlags.GetProperty,null,oRange,null);		
						oFieldsCount = oBookmarks.GetType().InvokeMember("Count",BindingFlags.GetProperty,null,oBookmarks,null);		
						if((int)oFieldsCount==1)
						{
							args[0]= 1;	
							oFieldBookmark = oBookmarks.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,oBookmarks,args);	
							oFieldName = oFieldBookmark.GetType().InvokeMember("Name",BindingFlags.GetProperty,null,oFieldBookmark,null);		
							for(int i=0;i<theDocumentImages.Count;i++)
							{
								if(oFieldName.ToString().ToUpper() == theDocumentImages.GetKey(i).ToString().ToUpper())
								{
									oRange = oField.GetType().InvokeMember("Result",BindingFlags.GetProperty,null,oField,null);		
									// Convert.ToString turns null into "", so both null and empty
									// values leave five spaces in the field. A path value first
									// clears the text so the picture can take its place.
									args[0]= Convert.ToString(theDocumentImages.GetByIndex(i)) == "" ? "     " : "";
									oField.GetType().InvokeMember("Text",BindingFlags.SetProperty,null,oRange,args);
									oInlineShapes = oField.GetType().InvokeMember("InlineShapes",BindingFlags.GetProperty,null,oRange,null);
									//replace image
									object[] args3 = {Convert.ToString(theDocumentImages.GetByIndex(i)), false, true};	
									oFieldsCount = oInlineShapes.GetType().InvokeMember("Count",BindingFlags.GetProperty,null,oInlineShapes,null);		
									// The old picture is removed only when the result holds
									// exactly one inline shape. With zero or several shapes,
									// nothing is deleted.
									if((int)oFieldsCount==1)
									{
										args[0]= 1;	
										oRange2 = oBookmarks.GetType().InvokeMember("Item",BindingFlags.InvokeMethod,null,oInlineShapes,args);
										oRange2.GetType().InvokeMember("Delete",BindingFlags.InvokeMethod,null,oRange2,null);
									}

									// An empty value stops here, so the field ends up cleared and
									// holds no picture.
									if(Convert.ToString(theDocumentImages.GetByIndex(i))!="")
									{
										oInlineShapes.GetType().InvokeMember("AddPicture",BindingFlags.InvokeMethod,null,oInlineShapes,args3);
									}

									break;
								}
							}
						}
					}
				}

				LateDoc.GetType().InvokeMember("Save",BindingFlags.InvokeMethod,null,LateDoc,null);

				//Close the document
				args[0] = 0;
				LateDoc.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,LateDoc,args);

				//stop word
				args[0]= 0;	
				try
				{
					LateApp.GetType().InvokeMember("Quit",BindingFlags.InvokeMethod,null,LateApp,args);
				}
				catch(Exception )
				{
				}
			}
			catch (Exception )
			{
				QuitApp(LateApp);
			}
		}

		/// <summary>
		/// Returns the whole document's Content text through the out parameter. The document is
		/// closed without saving.
		/// </summary>
		public void GetText(string theDocumentPath,out string theDocumentText)
		{
			Object LateApp = null;
			try
			{
				//Create Word instance
				Object Documents;
				Object LateDoc=null;
				Object LateContent = null;
				Object LateText = null;
				
				LateApp = Activator.CreateInstance(tWordApp);

				
				//Turn off Word's display.
				Object[] args = {false};
				tWordApp.InvokeMember("Visible",BindingFlags.SetProperty,null,LateApp,args);

				//Open the specified .doc with all options defaulted.
				args[0]=theDocumentPath;
				Documents = LateApp.GetType().InvokeMember("Documents",BindingFlags.GetProperty,null,LateApp,null);		
				LateDoc = Documents.GetType().InvokeMember("Open",BindingFlags.InvokeMethod,null,Documents,args);

				LateContent = LateDoc.GetType().InvokeMember("Content",BindingFlags.GetProperty,null,LateDoc,null);		
				LateText = LateContent.GetType().InvokeMember("Text",BindingFlags.GetProperty,null,LateContent,null);
				theDocumentText = LateText.ToString();

				//Close the document
				args[0] = 0;
				LateDoc.GetType().InvokeMember("Close",BindingFlags.InvokeMethod,null,LateDoc,args);

				//stop word
				args[0]= 0;	
				try
				{
					LateApp.GetType().InvokeMember("Quit",BindingFlags.InvokeMethod,null,LateApp,args);
				}
				catch(Exception )
				{
				}
			}
			catch (Exception )
			{
				// The out parameter must be assigned on every path, so a failure anywhere above
				// yields null text.
				theDocumentText = null;
				QuitApp(LateApp);
			}
		}

		/// <summary>
		/// Quits a Word instance started by one of the public methods. A null instance is ignored,
		/// and any error from Quit is swallowed so this call cannot throw out of the caller's catch
		/// block.
		/// </summary>
		private static void QuitApp(Object theApp)
		{
			if(theApp==null)
				return;
			try
			{
				theApp.GetType().InvokeMember("Quit",BindingFlags.InvokeMethod,null,theApp,new Object[]{0});
			}
			catch(Exception )
			{
			}
		}
	}
}
