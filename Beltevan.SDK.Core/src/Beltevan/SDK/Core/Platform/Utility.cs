namespace Beltevan.SDK.Core.Platform
{
	using System;
	using System.Text;
	using System.Data;
	using System.Linq;
	using System.Xml;
	using System.IO;
	using System.Windows.Forms;
	using System.Security.Cryptography;
	using System.Collections;
	using System.Drawing;
	using System.Collections.Generic;
	using Beltevan.SDK.Core.Platform.Data;
	using System.IO.Compression;

	/// <summary>
	/// Static helpers shared across the application: hashing, per-user folders under the roaming
	/// application data path, image recolouring, HTML template placeholders, Italian duration
	/// texts, Base32, masking, working-hour scheduling, AES and phone numbers.
	/// </summary>
	public class Utility
	{
		#region GetTextHashSHA1()

		/// <summary>
		/// Restituisce l'hash SHA1 della stringa passata come parametro in formato Base64
		/// </summary>
		/// <param name="theText">Stringa di testo per cui calcolare l'hash</param>
		/// <returns>Valore di hash SHA1 in formato Base64</returns>
		public static string GetTextHashSHA1(string theText)
		{
			try
			{
				// UnicodeEncoding is UTF-16 little-endian, so the hash differs from one computed
				// over UTF-8 bytes of the same text; callers comparing hashes must use the same
				// encoding.
				var encoding = new UnicodeEncoding();
				var data = encoding.GetBytes(theText);
				var sha = new SHA1CryptoServiceProvider();
				return Convert.ToBase64String(sha.ComputeHash(data));
			}
			catch (Exception exc)
			{
				// Rethrowing with "throw exc" resets the stack trace to this line.
				throw exc;
			}
		}

		#endregion

		#region GetTextHashSHA1HexFormat()

		/// <summary>
		/// Restituisce l'hash SHA1 della stringa passata come parametro in formato Hex
		/// </summary>
		/// <param name="theText">Stringa di testo per cui calcolare l'hash</param>
		/// <returns>Valore di hash SHA1 in formato Hex</returns>
		public static string GetTextHashSHA1HexFormat(string theText)
		{
			try
			{
				var encoding = new UnicodeEncoding();
				var data = encoding.GetBytes(theText);
				var sha = new SHA1CryptoServiceProvider();
				var hash = sha.ComputeHash(data);
				// Each byte is written with "x" and no padding, so a byte below 16 gives one hex
				// digit instead of two and the output length varies; changing this to "x2" would
				// change every stored value.
				string result = "";
				foreach (var elem in hash)
				{
					result += elem.ToString("x");
				}
				return result;
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region GetHexFormatFromBase64()

		/// <summary>
		/// Restituisce una stringa rappresentante il dato in formato BASE64 passato come parametro in Hex
		/// </summary>
		/// <param name="theBase64">Valore di hash SHA1 in formato Base64</param>
		/// <returns>Valore di hash SHA1 in formato Hex</returns>
		public static string GetHexFormatFromBase64(string theBase64)
		{
			// Throws FormatException when the input is not valid Base64.
			byte[] data = Convert.FromBase64String(theBase64);
			string result = "";

			foreach (var elem in data)
			{
				// Same unpadded "x" format as GetTextHashSHA1HexFormat, so the two results match
				// for the same hash.
				result += elem.ToString("x");
			}
			return result;
		}

		#endregion

		#region GetDataNormalizzataUTC()

		/// <summary>
		/// Restituisce la data in formato standard con l'aggiunta dell'offset da UTC
		/// </summary>
		/// <param name="theDate">Data in oggetto</param>
		/// <returns>Stringa con la data normalizzata</returns>
		public static string GetDataNormalizzataUTC(DateTime theDate)
		{
			// The offset is the difference between local and UTC for this instant, so daylight
			// saving is reflected; for a DateTime of kind Utc the offset is zero.
			DateTime dataUTC = theDate.ToUniversalTime();
			TimeSpan delta = theDate.Subtract(dataUTC);

			// Only whole hours are emitted and minutes are fixed to ":00", so a zone such as
			// +05:30 is written as +06:00 or +05:00 after rounding. Example: local summer time in
			// Rome gives "2024-07-01T10:00:00+02:00".
			return theDate.ToString("s") + delta.TotalHours.ToString("+00;-00") + ":00";
		}

		#endregion

		#region GetTextHashSHA256()

		/// <summary>
		/// Restituisce l'hash SHA256 della stringa passata come parametro in formato Base64
		/// </summary>
		/// <param name="theText">Stringa di testo per cui calcolare l'hash</param>
		/// <returns>Valore di hash SHA256 in formato Base64</returns>
		public static string GetTextHashSHA256(string theText)
		{
			try
			{
				var encoding = new UnicodeEncoding();
				var data = encoding.GetBytes(theText);
				var sha = new SHA256CryptoServiceProvider();
				return Convert.ToBase64String(sha.ComputeHash(data));
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region GetFileHashSHA1()

		/// <summary>
		/// Restituisce l'hash SHA1 del file passato come parametro in formato Base64
		/// </summary>
		/// <param name="theFilePath">Path del file</param>
		/// <returns>Valore di hash SHA1 in formato Base64</returns>
		public static string GetFileHashSHA1(string theFilePath)
		{
			try
			{
				// FileShare.Read lets other readers keep the file open while it is hashed, but
				// fails if another process holds it open for writing.
				using (var fileStream = new FileStream(theFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					var sha = new SHA1CryptoServiceProvider();
					return Convert.ToBase64String(sha.ComputeHash(fileStream));
				}
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region GetFileHashSHA256()

		/// <summary>
		/// Restituisce l'hash SHA256 del file passato come parametro in formato Base64
		/// </summary>
		/// <param name="theFilePath">Path del file</param>
		/// <returns>Valore di hash SHA256 in formato Base64</returns>
		public static string GetFileHashSHA256(string theFilePath)
		{
			try
			{
				using (var fileStream = new FileStream(theFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					var sha = new SHA256CryptoServiceProvider();
					return Convert.ToBase64String(sha.ComputeHash(fileStream));
				}
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region GetFileHashSHA1()

		/// <summary>
		/// Restituisce l'hash SHA1 del contenuto dello stream passato come parametro in formato Base64
		/// </summary>
		/// <param name="theStream">Stream dei dati</param>
		/// <returns>Valore di hash SHA1 in formato Base64</returns>
		public static string GetFileHashSHA1(Stream theStream)
		{
			try
			{
				var sha = new SHA1CryptoServiceProvider();
				// Hashes from the stream's current position to its end; the caller owns the stream
				// and it is neither rewound nor closed.
				return Convert.ToBase64String(sha.ComputeHash(theStream));
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region GetFileHashSHA256()

		/// <summary>
		/// Restituisce l'hash SHA256 del contenuto dello stream passato come parametro in formato Base64
		/// </summary>
		/// <param name="theStream">Stream dei dati</param>
		/// <returns>Valore di hash SHA256 in formato Base64</returns>
		public static string GetFileHashSHA256(Stream theStream)
		{
			try
			{
				var sha = new SHA256CryptoServiceProvider();
				return Convert.ToBase64String(sha.ComputeHash(theStream));
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region GetFileHashSHA1()

		/// <summary>
		/// Restituisce l'hash SHA1 del contenuto dell'array di byte passato come parametro in formato Base64
		/// </summary>
		/// <param name="theData">Array di byte dei dati</param>
		/// <returns>Valore di hash SHA1 in formato Base64</returns>
		public static string GetFileHashSHA1(byte[] theData)
		{
			try
			{
				var sha = new SHA1CryptoServiceProvider();
				return Convert.ToBase64String(sha.ComputeHash(theData));
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region GetFileHashSHA256()

		/// <summary>
		/// Restituisce l'hash SHA256 del contenuto dell'array di byte passato come parametro in formato Base64
		/// </summary>
		/// <param name="theData">Array di byte dei dati</param>
		/// <returns>Valore di hash SHA256 in formato Base64</returns>
		public static string GetFileHashSHA256(byte[] theData)
		{
			try
			{
				var sha = new SHA256CryptoServiceProvider();
				return Convert.ToBase64String(sha.ComputeHash(theData));
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region GetUserInboundFolder()

		/// <summary>
		/// Restituisce il path della cartella Inbound sulla macchina utente
		/// </summary>
		/// <returns>Path della cartella Inbound</returns>
		public static string GetUserInboundFolder()
		{
			string path;

			path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = Path.Combine(path, "Taldaro Srl");
			// GetEntryAssembly returns null when called from unmanaged hosts, which would throw
			// here; the folder is keyed on the entry executable name, so different executables get
			// separate folders.
			path = Path.Combine(path, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
			path = Path.Combine(path, "Inbound");
			// CreateDirectory also creates missing parents, so the vendor and application levels
			// appear on first call.
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		#endregion

		#region GetUserTempFolder()

		/// <summary>
		/// Restituisce il path della cartella Temp sulla macchina utente
		/// </summary>
		/// <returns>Path della cartella Temp</returns>
		public static string GetUserTempFolder()
		{
			string path;

			path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = Path.Combine(path, "Taldaro Srl");
			path = Path.Combine(path, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
			path = Path.Combine(path, "Temp");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		#endregion

		#region GetUserWebTempFolder()

		/// <summary>
		/// Restituisce il path della cartella Temp sulla macchina utente con il client Web
		/// </summary>
		/// <returns>Path della cartella Temp</returns>
		public static string GetUserWebTempFolder()
		{
			string path;

			path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = Path.Combine(path, "Taldaro Srl");
			// Unlike the other user folders, the application segment is fixed so the web client
			// shares one folder regardless of the entry assembly.
			path = Path.Combine(path, "Beltevan.Web.Client");
			path = Path.Combine(path, "Temp");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		#endregion

		#region GetUserInstallerFolder()

		/// <summary>
		/// Restituisce il path della cartella installer sulla macchina utente
		/// </summary>
		/// <returns>Path della cartella installer</returns>
		public static string GetUserInstallerFolder()
		{
			string path;

			path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = Path.Combine(path, "Taldaro Srl");
			path = Path.Combine(path, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
			path = Path.Combine(path, "Installer");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		#endregion

		#region GetUserLogFolder()

		/// <summary>
		/// Restituisce il path della cartella dei log sulla macchina utente
		/// </summary>
		/// <returns>Path della cartella dei log</returns>
		public static string GetUserLogFolder()
		{
			string path;

			path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = Path.Combine(path, "Taldaro Srl");
			path = Path.Combine(path, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
			path = Path.Combine(path, "Log");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		#endregion

		#region GetUserSettingFolder()

		/// <summary>
		/// Restituisce il path della cartella di settaggio sulla macchina utente
		/// </summary>
		/// <returns>Path della cartella di settaggio</returns>
		public static string GetUserSettingFolder()
		{
			string path;

			path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			path = Path.Combine(path, "Taldaro Srl");
			path = Path.Combine(path, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
			path = Path.Combine(path, "Settings");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		#endregion

		#region GetCommonSettingFolder()

		/// <summary>
		/// Restituisce il path della cartella di settaggio comune sulla macchina utente
		/// </summary>
		/// <returns>Path della cartella di settaggio</returns>
		public static string GetCommonSettingFolder()
		{
			string path;

			// CommonApplicationData is shared by all users of the machine, so files here may need
			// write permissions set up at install time.
			path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			path = Path.Combine(path, "Taldaro Srl");
			path = Path.Combine(path, BoundApplication.Current.ERPName);
			path = Path.Combine(path, "Settings");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		#endregion

		#region ChangeImageColor()

		/// <summary>
		/// Restituisce un immagine modificata
		/// </summary>
		/// <param name="theImage">Immagine da modificare</param>
		/// <param name="theTargetColor">Colore finale</param>
		/// <returns>Immagine modificata</returns>
		public static Image ChangeImageColor(Image theImage, Color theTargetColor)
		{
			// Works on a copy; the passed image is left unchanged and the caller owns the returned
			// Bitmap.
			Bitmap image = new Bitmap(theImage);

			for (int x = 0; x < image.Width; x++)
			{
				for (int y = 0; y < image.Height; y++)
				{
					// Get the pixel color at (x,y)
					Color sourceColor = image.GetPixel(x, y);

					// Fully transparent pixels are skipped so their stored colour stays as it was.
					if (sourceColor.A > 0)
					{
						// Calculate the new color
						int valXR = theTargetColor.R - sourceColor.R;
						int valXG = theTargetColor.G - sourceColor.G;
						int valXB = theTargetColor.B - sourceColor.B;
						// Adding the difference back to the source always yields the target
						// component, so each visible pixel becomes exactly the target colour with
						// its original alpha; the clamps never change the value.
						int newXR = sourceColor.R + valXR;
						int newXG = sourceColor.G + valXG;
						int newXB = sourceColor.B + valXB;
						newXR = newXR < 0 ? 0 : newXR > 255 ? 255 : newXR;
						newXG = newXG < 0 ? 0 : newXG > 255 ? 255 : newXG;
						newXB = newXB < 0 ? 0 : newXB > 255 ? 255 : newXB;

						// Set the new color
						image.SetPixel(x, y, Color.FromArgb(sourceColor.A, newXR, newXG, newXB));
					}
				}
			}

			return image;
		}

		#endregion

		#region ConvertImageToGrayscale()

		/// <summary>
		/// Restituisce un immagine modificata passandola a scala di grigio
		/// </summary>
		/// <param name="theImage">Immagine da modificare</param>
		/// <returns>Immagine modificata</returns>
		public static Image ConvertImageToGrayscale(Image theImage)
		{
			Bitmap image = new Bitmap(theImage);

			for (int x = 0; x < image.Width; x++)
			{
				for (int y = 0; y < image.Height; y++)
				{
					Color sourceColor = image.GetPixel(x, y);
					// Plain average of the three channels, not luminance-weighted. Example: (255,
					// 0, 0) gives 85.
					int grayvalue = (sourceColor.R + sourceColor.G + sourceColor.B) / 3;
					image.SetPixel(x, y, Color.FromArgb(sourceColor.A, grayvalue, grayvalue, grayvalue));
				}
			}

			return image;
		}

		#endregion

		#region ChangeBWImageColor()

		/// <summary>
		/// Restituisce l'immagine passata senza modifiche
		/// </summary>
		/// <param name="theImage">Immagine da modificare</param>
		/// <param name="theTargetColor">Colore finale</param>
		/// <returns>Immagine</returns>
		public static Image ChangeBWImageColor(Image theImage, Color theTargetColor)
		{
			// Returns the same instance, not a copy, so changes the caller makes also alter the
			// original.
			return theImage;
		}

		#endregion

		#region GarbageUserTempFolder()

		/// <summary>
		/// Svuota la cartella temp sulla macchina utente eliminando ricorsivamente tutte le cartelle
		/// </summary>
		public static void GarbageUserTempFolder()
		{
			GarbageFolder(Utility.GetUserTempFolder());
		}

		#endregion

		#region GarbageUserInstallerFolder()
		/// <summary>
		/// Svuota la cartella installer sulla macchina utente eliminando ricorsivamente tutte le cartelle
		/// </summary>
		public static void GarbageUserInstallerFolder()
		{
			GarbageFolder(Utility.GetUserInstallerFolder());
		}

		#endregion

		#region GetColorValue()

		/// <summary>
		/// Ottiene il valore del colore utile nelle query
		/// </summary>
		/// <param name="theColor">Colore da risolvere</param>
		/// <returns>Numero corrispondente al colore specificato</returns>
		public static int GetColorValue(Color theColor)
		{
			// Packs R, G, B into 0xRRGGBB. Example: Color.FromArgb(255, 128, 0) gives 0xFF8000 =
			// 16744448. Alpha is dropped.
			return int.Parse(theColor.R.ToString("x2") + theColor.G.ToString("x2") + theColor.B.ToString("x2"),
						System.Globalization.NumberStyles.HexNumber);
		}

		#endregion

		#region GarbageFolder()

		/// <summary>
		/// Deletes files and subfolders depth-first, then the folder itself. Any file or folder
		/// that cannot be deleted is silently kept, and the folder delete then fails quietly
		/// because it is not empty.
		/// </summary>
		private static void GarbageFolder(string theFolderPath)
		{
			if (!Directory.Exists(theFolderPath))
			{
				return;
			}

			string[] files = Directory.GetFiles(theFolderPath);
			foreach (string file in files)
			{
				try
				{
					File.Delete(file);
				}
				catch { }
			}

			string[] folders = Directory.GetDirectories(theFolderPath);
			foreach (string folder in folders)
			{
				GarbageFolder(folder);
			}

			try
			{
				// Removes the folder passed in as well, so callers must recreate it; the
				// Get...Folder methods do this on their next call.
				Directory.Delete(theFolderPath);
			}
			catch { }
		}


		#endregion

		/// <summary>
		/// Retries a recursive delete up to 10 times with 500 ms between tries, about 4.5 s in
		/// total, for files briefly held open by other processes; the last failure is rethrown.
		/// </summary>
		public static void RobustFolderDelete(string theFolder)
		{
			int attempt = 0;
			while (true)
			{
				try
				{
					attempt++;
					Directory.Delete(theFolder, true);
					break;
				}
				catch (Exception exc)
				{
					if (attempt == 10)
						throw exc;

					System.Threading.Thread.Sleep(500);
				}
			}
		}

		#region NormalizeFileName()

		/// <summary>
		/// Rende compatibile un nome file con i vincoli del sistema operativo
		/// </summary>
		/// <param name="theFileName">Nome del file da normalizzare</param>
		/// <returns>Stringa di testo contenente il nome del file normalizzato</returns>
		public static string NormalizeFileName(string theFileName)
		{
			string result = theFileName;
			char[] notAllowedChars = System.IO.Path.GetInvalidFileNameChars();
			foreach (char notAllowedChar in notAllowedChars)
			{
				// Each invalid character is replaced one for one with '_', so the length is
				// preserved. Example: "a:b?.txt" becomes "a_b_.txt".
				result = result.Replace(notAllowedChar, '_');
			}
			return result;
		}

		#endregion

		#region SostituisciValoreHtml()

		/// <summary>
		/// Restituisce un testo Html con il segnalaposto sostituito dal valore specificato
		/// </summary>
		/// <param name="theHtmlDocument">Testo dell'Html</param>
		/// <param name="theCodice">Codice del valore da sostituire</param>
		/// <param name="theValore">Valore da inserire nel documento Html</param>
		/// <param name="theAppend">Indica se mantenere la cella/riga con il valore non sostituito</param>
		/// <param name="theReplaceNewLine">Indica se effettuare la sostituzione delle newLine con codice html</param>
		/// <returns>Testo dell'Html con i valori sostituiti</returns>
		public static string SostituisciValoreHtml(string theHtmlDocument, string theCodice, string theValore, bool theAppend, bool theReplaceNewLine)
		{
			// An empty value leaves the placeholder in place so it can later be removed by
			// RimuoviTagVuoteHtml; a null value is not caught here and throws in the replacement.
			if (theValore == "")
			{
				return theHtmlDocument;
			}

			// The %Codice% form is replaced first, then the #Codice# form in the result.
			return SostituisciValoreHtml2(SostituisciValoreHtml1(theHtmlDocument, theCodice, theValore, theAppend, theReplaceNewLine),
											   theCodice, theValore, theAppend);
		}



		/// <summary>
		/// Returns the text between "[&amp;Codice&amp;" and the next "&amp;]", or "" when the
		/// opener is missing or sits at index 0.
		/// </summary>
		public static string GetGruppoValori(string theHtmlDocument, string theCodice)
		{
			int dollarPosition = theHtmlDocument.IndexOf("[&" + theCodice + "&");
			// "<= 0" also rejects a match at the very start of the document.
			if (dollarPosition <= 0)
			{
				return "";
			}

			int endTemplatePosition = -1;
			if (theHtmlDocument.Length < dollarPosition + ("[&" + theCodice + "&").Length + 2)
			{
				return "";
			}

			// When no "&]" follows, the computed length is negative and Substring throws.
			endTemplatePosition = theHtmlDocument.IndexOf("&]", dollarPosition);

			return theHtmlDocument.Substring(dollarPosition + ("[&" + theCodice + "&").Length,
														   endTemplatePosition - (dollarPosition + ("[&" + theCodice + "&").Length)
												   );

		}

		public static string SostituisciGruppoValori(string theHtmlDocument, string theCodice, string theGruppoValori)
		{
			return SostituisciGruppoValori(theHtmlDocument, theCodice, theGruppoValori, true);
		}

		/// <summary>
		/// Replaces the whole "[&amp;Codice&amp;...&amp;]" block with the given text; with
		/// theAppend the original block is kept after it so the group can be filled again. Returns
		/// "" (not the document) when the block is not found.
		/// </summary>
		public static string SostituisciGruppoValori(string theHtmlDocument, string theCodice, string theGruppoValori, bool theAppend)
		{
			int dollarPosition = theHtmlDocument.IndexOf("[&" + theCodice + "&");
			if (dollarPosition <= 0)
			{
				return "";
			}

			int endTemplatePosition = -1;
			if (theHtmlDocument.Length < dollarPosition + ("[&" + theCodice + "&").Length + 2)
			{
				return "";
			}

			endTemplatePosition = theHtmlDocument.IndexOf("&]", dollarPosition);

			string oldString = theHtmlDocument.Substring(dollarPosition,
														endTemplatePosition - dollarPosition + 2);

			// string.Replace acts on every identical copy of the block, not only the first one
			// found.
			return theHtmlDocument.Replace(oldString,
										   theGruppoValori + (theAppend ? oldString : "")
										  );

		}

		/// <summary>
		/// Sostituisce in un Html i campi [%Codice%] o i campi [$Codice$]
		/// </summary>
		/// <param name="theHtmlDocument"></param>
		/// <param name="theCodice"></param>
		/// <param name="theValore"></param>
		/// <param name="theAppend"></param>
		/// <param name="theReplaceNewLine"></param>
		/// <returns></returns>
		private static string SostituisciValoreHtml1(string theHtmlDocument, string theCodice, string theValore, bool theAppend, bool theReplaceNewLine)
		{
			int percentagePosition = theHtmlDocument.IndexOf("%" + theCodice + "%");
			// A match at index 0 is treated as not found, because the opening bracket must precede
			// it.
			if (percentagePosition <= 0)
			{
				return theHtmlDocument;
			}

			int endTemplatePosition = -1;
			if (theHtmlDocument.Length < percentagePosition + ("%" + theCodice + "%").Length + 1)
			{
				return theHtmlDocument;
			}
			// A "]" right after the code means the short "[%Codice%]" form; otherwise the closing
			// "$]" is searched.
			if (theHtmlDocument.Substring(percentagePosition + ("%" + theCodice + "%").Length, 1) == "]")
			{
				endTemplatePosition = percentagePosition + ("%" + theCodice + "%").Length;
			}
			else
			{
				endTemplatePosition = theHtmlDocument.IndexOf("$]", percentagePosition + ("%" + theCodice + "%").Length);
				if (endTemplatePosition > 0)
				{
					// Moves the end from "$" onto "]" so the end index always points at the
					// closing bracket.
					endTemplatePosition += 1;
				}
				else
				{
					return theHtmlDocument;
				}
			}

			int startTemplatePosition = -1;
			if (theHtmlDocument.Substring(percentagePosition - 1, 1) == "[")
			{
				startTemplatePosition = percentagePosition - 1;
			}
			else
			{
				// Only the text before the code is searched, so the nearest "[$" opener before it
				// is used.
				startTemplatePosition = theHtmlDocument.Substring(0, percentagePosition).LastIndexOf("[$");
				if (startTemplatePosition == -1)
				{
					return theHtmlDocument;
				}
			}

			string valore = theValore;

			if (theReplaceNewLine)
			{
				// Environment.NewLine ("\r\n" on Windows) is replaced before lone "\n", so CRLF
				// becomes a single <br/>.
				valore = valore.Replace(Environment.NewLine, "<br/>");
				valore = valore.Replace("\n", "<br/>");
			}

			string oldString = theHtmlDocument.Substring(startTemplatePosition,
														endTemplatePosition - startTemplatePosition + 1);
			string newString = oldString.Replace("%" + theCodice + "%", valore);

			// Strips the delimiters of the original form. Example: "[$Tel: %TEL%$]" with "123"
			// becomes "Tel: 123".
			if (newString.StartsWith("[$"))
			{
				newString = newString.Remove(0, 2);
			}
			else
			{
				newString = newString.Remove(0, 1);
			}
			if (newString.EndsWith("$]"))
			{
				newString = newString.Remove(newString.Length - 2, 2);
			}
			else
			{
				newString = newString.Remove(newString.Length - 1, 1);
			}

			// With theAppend the original placeholder stays after the value, so a repeating row
			// can be filled again on the next call.
			return theHtmlDocument.Replace(oldString,
										   newString + (theAppend ? oldString : "")
										  );
		}

		/// <summary>
		/// Sostituisce in un Html i campi #Codice#
		/// </summary>
		/// <param name="theHtmlDocument"></param>
		/// <param name="theCodice"></param>
		/// <param name="theValore"></param>
		/// <param name="theAppend"></param>
		/// <returns></returns>
		private static string SostituisciValoreHtml2(string theHtmlDocument, string theCodice, string theValore, bool theAppend)
		{
			int percentagePosition = theHtmlDocument.IndexOf("#" + theCodice + "#");
			if (percentagePosition <= 0)
			{
				return theHtmlDocument;
			}

			int endTemplatePosition = -1;
			if (theHtmlDocument.Length < percentagePosition + ("#" + theCodice + "#").Length + 1)
			{
				return theHtmlDocument;
			}
			if (theHtmlDocument.Substring(percentagePosition + ("#" + theCodice + "#").Length, 1) == "]")
			{
				endTemplatePosition = percentagePosition + ("#" + theCodice + "#").Length;
			}
			else
			{
				endTemplatePosition = theHtmlDocument.IndexOf("$]", percentagePosition + ("#" + theCodice + "#").Length);
				if (endTemplatePosition > 0)
				{
					endTemplatePosition += 1;
				}
				else
				{
					return theHtmlDocument;
				}
			}

			int startTemplatePosition = -1;
			if (theHtmlDocument.Substring(percentagePosition - 1, 1) == "[")
			{
				startTemplatePosition = percentagePosition - 1;
			}
			else
			{
				startTemplatePosition = theHtmlDocument.Substring(0, percentagePosition).LastIndexOf("[$");
				if (startTemplatePosition == -1)
				{
					return theHtmlDocument;
				}
			}

			string oldString = theHtmlDocument.Substring(startTemplatePosition,
														endTemplatePosition - startTemplatePosition + 1);
			string newString = "";

			string newValore;

			string valore = theValore.Trim();
			for (int i = 0; i < valore.Length; i++)
			{
				char ch = valore[i];
				// Every other character, including spaces and accented letters, becomes '_'.
				// Example: "Rossi & C." gives "Rossi___C_" before the next step.
				if ("_-1234567890qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM".IndexOf(ch) < 0)
				{
					newString += "_";
				}
				else
				{
					newString += ch.ToString();
				}
			}
			// A single pass: runs of three or more underscores are only partly collapsed. Example:
			// "___" becomes "__".
			newString = newString.Replace("__", "_");

			newValore = oldString.Replace("#" + theCodice + "#", newString);

			if (newValore.StartsWith("[$"))
			{
				newValore = newValore.Remove(0, 2);
			}
			else
			{
				newValore = newValore.Remove(0, 1);
			}
			if (newValore.EndsWith("$]"))
			{
				newValore = newValore.Remove(newValore.Length - 2, 2);
			}
			else
			{
				newValore = newValore.Remove(newValore.Length - 1, 1);
			}

			return theHtmlDocument.Replace(oldString,
										   newValore + (theAppend ? oldString : "")
										  );
		}

		#endregion

		#region RimuoviTagVuoteHtml()

		/// <summary>
		/// Rimuove le tag nei modelli dove non è stata effettuata la sostituzione per null
		/// </summary>
		/// <param name="theHtmlDocument">Testodel documento Html</param>
		/// <returns></returns>
		public static string RimuoviTagVuoteHtml(string theHtmlDocument)
		{
			return RimuoviTagVuoteHtml1(theHtmlDocument);
		}

		/// <summary>
		/// Removes every leftover placeholder of each kind, in the order [&amp; &amp;], [% %], [#
		/// #], [$ $]. A block opener without its closer stops that kind's loop and leaves the rest
		/// in place.
		/// </summary>
		private static string RimuoviTagVuoteHtml1(string theHtmlDocument)
		{
			string htmlDocument = theHtmlDocument;

			int startTemplatePosition = htmlDocument.IndexOf("[&", 0);
			while (startTemplatePosition >= 0)
			{
				int endTemplatePosition = htmlDocument.IndexOf("&]", startTemplatePosition);
				if (endTemplatePosition == -1)
				{
					break;
				}
				// The end moves from the first closing character onto "]" so both closing
				// characters are removed.
				endTemplatePosition++;

				// Rebuilds the string and searches again from index 0; cost grows with the square
				// of the number of placeholders.
				htmlDocument = (startTemplatePosition == 0 ? "" : htmlDocument.Substring(0, startTemplatePosition))
					+ (endTemplatePosition == htmlDocument.Length - 1 ? "" : htmlDocument.Substring(endTemplatePosition + 1));

				startTemplatePosition = htmlDocument.IndexOf("[&", 0);
			}

			startTemplatePosition = htmlDocument.IndexOf("[%", 0);
			while (startTemplatePosition >= 0)
			{
				int endTemplatePosition = htmlDocument.IndexOf("%]", startTemplatePosition);
				if (endTemplatePosition == -1)
				{
					break;
				}
				endTemplatePosition++;

				htmlDocument = (startTemplatePosition == 0 ? "" : htmlDocument.Substring(0, startTemplatePosition))
					+ (endTemplatePosition == htmlDocument.Length - 1 ? "" : htmlDocument.Substring(endTemplatePosition + 1));

				startTemplatePosition = htmlDocument.IndexOf("[%", 0);
			}

			startTemplatePosition = htmlDocument.IndexOf("[#", 0);
			while (startTemplatePosition >= 0)
			{
				int endTemplatePosition = htmlDocument.IndexOf("#]", startTemplatePosition);
				if (endTemplatePosition == -1)
				{
					break;
				}
				endTemplatePosition++;

				htmlDocument = (startTemplatePosition == 0 ? "" : htmlDocument.Substring(0, startTemplatePosition))
					+ (endTemplatePosition == htmlDocument.Length - 1 ? "" : htmlDocument.Substring(endTemplatePosition + 1));

				startTemplatePosition = htmlDocument.IndexOf("[#", 0);
			}
			startTemplatePosition = htmlDocument.IndexOf("[$", 0);
			while (startTemplatePosition >= 0)
			{
				int endTemplatePosition = htmlDocument.IndexOf("$]", startTemplatePosition);
				if (endTemplatePosition == -1)
				{
					break;
				}
				endTemplatePosition++;

				htmlDocument = (startTemplatePosition == 0 ? "" : htmlDocument.Substring(0, startTemplatePosition))
					+ (endTemplatePosition == htmlDocument.Length - 1 ? "" : htmlDocument.Substring(endTemplatePosition + 1));

				startTemplatePosition = htmlDocument.IndexOf("[$", 0);
			}

			return htmlDocument;
		}
		#endregion

		#region GetCodiciValori

		/// <summary>
		/// Restituisce lista dei codici dei valori nel template
		/// </summary>
		/// <param name="theHtmlDocument">Testo del template Html</param>
		/// <param name="theCodiciCampo">Codici nel template</param>
		/// <param name="theFormatiCampo">Formati (se presenti) come coppia codice(hashtable key)-formato(hashtable value) nel template</param>
		/// <returns> true se la ricerca ha avuto successo, altrimenti false</returns>
		public static bool GetCodiciValori(string theHtmlDocument, out List<string> theCodiciCampo, out Hashtable theFormatiCampo)
		{
			theCodiciCampo = new List<string>();
			theFormatiCampo = new Hashtable();

			string htmlDocument = theHtmlDocument;
			int startTemplatePosition = -1;
			int percentagePosition = htmlDocument.IndexOf("[$", 0);
			int dollarPosition = htmlDocument.IndexOf("[%", 0);
			if (percentagePosition != -1 || dollarPosition != -1)
			{
				// Chooses whichever opener, "[$" or "[%", comes first in the text.
				if (percentagePosition == -1 || (percentagePosition > dollarPosition && dollarPosition != -1))
				{
					startTemplatePosition = dollarPosition;
				}
				else
				{
					startTemplatePosition = percentagePosition;
				}
			}

			while (startTemplatePosition >= 0)
			{
				int endPercentagePosition = htmlDocument.IndexOf("$]", startTemplatePosition);
				int endDollarPosition = htmlDocument.IndexOf("%]", startTemplatePosition);
				if (endPercentagePosition == -1 && endDollarPosition == -1)
				{
					theCodiciCampo = null;
					return false;
				}


				int endTemplatePosition;
				// Chooses the nearer of "$]" and "%]" after the opener.
				if (endPercentagePosition == -1 || (endPercentagePosition > endDollarPosition && endDollarPosition != -1))
				{
					endTemplatePosition = endDollarPosition;
				}
				else
				{
					endTemplatePosition = endPercentagePosition;
				}
				endTemplatePosition += 1;

				string oldString = htmlDocument.Substring(startTemplatePosition,
															endTemplatePosition - startTemplatePosition + 1);
				// Exactly two '%' are required; a dollar block with no code or with several codes
				// is removed without being collected.
				if (oldString.Split('%').Length == 3)
				{
					string[] template = oldString.Split('%');
					string replacement = template[1];
					string[] split = replacement.Split('$');


					string campo;

					string fmt = "";
					if (split.Length >= 3)
					{
						fmt = split[2];
					}

					campo = split[0];

					if (!theCodiciCampo.Contains(campo))
					{
						theCodiciCampo.Add(campo);
						theFormatiCampo.Add(campo, fmt);
					}
				}

				htmlDocument = (startTemplatePosition == 0 ? "" : htmlDocument.Substring(0, startTemplatePosition))
							   + (endTemplatePosition == htmlDocument.Length - 1 ? "" : htmlDocument.Substring(endTemplatePosition + 1));

				startTemplatePosition = -1;
				percentagePosition = htmlDocument.IndexOf("[$", 0);
				dollarPosition = htmlDocument.IndexOf("[%", 0);
				if (percentagePosition != -1 || dollarPosition != -1)
				{
					if (percentagePosition == -1 || (percentagePosition > dollarPosition && dollarPosition != -1))
					{
						startTemplatePosition = dollarPosition;
					}
					else
					{
						startTemplatePosition = percentagePosition;
					}
				}
			}

			// The second pass restarts from the untouched template, so dollar blocks are examined
			// again, this time for '#'.
			htmlDocument = theHtmlDocument;
			startTemplatePosition = -1;
			percentagePosition = htmlDocument.IndexOf("[$", 0);
			int sharpPosition = htmlDocument.IndexOf("[#", 0);
			if (percentagePosition != -1 || sharpPosition != -1)
			{
				if (percentagePosition == -1 || (percentagePosition > sharpPosition && sharpPosition != -1))
				{
					startTemplatePosition = sharpPosition;
				}
				else
				{
					startTemplatePosition = percentagePosition;
				}
			}

			while (startTemplatePosition >= 0)
			{
				int endPercentagePosition = htmlDocument.IndexOf("$]", startTemplatePosition);
				int endSharpPosition = htmlDocument.IndexOf("#]", startTemplatePosition);
				if (endPercentagePosition == -1 && endSharpPosition == -1)
				{
					theCodiciCampo = null;
					return false;
				}

				int endTemplatePosition;
				if (endPercentagePosition == -1 || (endPercentagePosition > endSharpPosition && endSharpPosition != -1))
				{
					endTemplatePosition = endSharpPosition;
				}
				else
				{
					endTemplatePosition = endPercentagePosition;
				}
				endTemplatePosition += 1;

				string oldString = htmlDocument.Substring(startTemplatePosition,
															endTemplatePosition - startTemplatePosition + 1);
				if (oldString.Split('#').Length == 3)
				{
					string[] template = oldString.Split('#');
					string replacement = template[1];
					string[] split = replacement.Split('$');
					string fmt = "";
					if (split.Length >= 3)
					{
						fmt = split[2];
					}

					string campo;

					campo = split[0];

					if (!theCodiciCampo.Contains(campo))
					{
						theCodiciCampo.Add(campo);
						theFormatiCampo.Add(campo, fmt);
					}
				}

				htmlDocument = (startTemplatePosition == 0 ? "" : htmlDocument.Substring(0, startTemplatePosition))
							   + (endTemplatePosition == htmlDocument.Length - 1 ? "" : htmlDocument.Substring(endTemplatePosition + 1));

				startTemplatePosition = -1;
				percentagePosition = htmlDocument.IndexOf("[$", 0);
				sharpPosition = htmlDocument.IndexOf("[#", 0);
				if (percentagePosition != -1 || sharpPosition != -1)
				{
					if (percentagePosition == -1 || (percentagePosition > sharpPosition && sharpPosition != -1))
					{
						startTemplatePosition = sharpPosition;
					}
					else
					{
						startTemplatePosition = percentagePosition;
					}
				}
			}

			return true;
		}


		/// <summary>
		/// One parsed placeholder core "Element$Attribute$Format"; missing parts stay "".
		/// </summary>
		public class Tag
		{
			public enum CoreTypes
			{
				Field,
				Label
			}

			private string ourCore = "";
			private string ourElement = "";
			private string ourAttribute = "";
			private string ourFormat = "";

			private CoreTypes ourCoreType = CoreTypes.Label;

			/// <summary>
			/// Example: "CLIENTE$NOME$dd/MM/yyyy" gives Element "CLIENTE", Attribute "NOME", Format
			/// "dd/MM/yyyy".
			/// </summary>
			public Tag(string theCore, CoreTypes theCoreType)
			{
				ourCoreType = theCoreType;
				ourCore = theCore;
				ourElement = ourCore.Split('$')[0];
				if (ourCore.Split('$').Length >= 2)
				{
					ourAttribute = ourCore.Split('$')[1];
				}

				if (ourCore.Split('$').Length >= 3)
				{
					ourFormat = ourCore.Split('$')[2];
				}
			}

			public string Element
			{
				get { return ourElement; }
			}

			public string Attribute
			{
				get { return ourAttribute; }
			}

			public string Format
			{
				get { return ourFormat; }
			}

			public CoreTypes CoreType
			{
				get { return ourCoreType; }
			}

			public string Core
			{
				get { return ourCore; }
			}
		}

		/// <summary>
		/// Collects every "%...%" core as Label and every "#...#" core as Field, in document order
		/// and with duplicates. Returns false and a null list on an unterminated opener.
		/// </summary>
		public static bool GetRequestedTags(string theHtmlDocument, out List<Tag> theTags)
		{
			theTags = new List<Tag>();

			string htmlDocument = theHtmlDocument;
			int startTemplatePosition = FindTagStart(htmlDocument);

			while (startTemplatePosition >= 0)
			{
				// The character after "[" picks the matching closer: "[$" needs "$]", "[%" needs
				// "%]", "[#" needs "#]".
				string separator = htmlDocument.Substring(startTemplatePosition + 1, 1);

				int endTemplatePosition = htmlDocument.IndexOf(separator + "]", startTemplatePosition);
				if (endTemplatePosition == -1)
				{
					theTags = null;
					return false;
				}

				endTemplatePosition++;

				string oldString = htmlDocument.Substring(startTemplatePosition,
															endTemplatePosition - startTemplatePosition + 1);


				string core = "";
				Tag.CoreTypes type = Tag.CoreTypes.Label;
				// A core with both '%' and '#' pairs is read as Label because '%' is checked
				// first.
				if (oldString.Split('%').Length == 3)
				{
					core = oldString.Split('%')[1];

					type = Tag.CoreTypes.Label;
				}
				else if (oldString.Split('#').Length == 3)
				{
					core = oldString.Split('#')[1];

					type = Tag.CoreTypes.Field;
				}

				if (core != "")
				{
					theTags.Add(new Tag(core, type));
				}

				htmlDocument = (startTemplatePosition == 0 ? "" : htmlDocument.Substring(0, startTemplatePosition))
							   + (endTemplatePosition == htmlDocument.Length - 1 ? "" : htmlDocument.Substring(endTemplatePosition + 1));

				startTemplatePosition = FindTagStart(htmlDocument);
			}

			return true;
		}


		/// <summary>
		/// Returns every "[...]" in order, brackets included, up to the first "]"; nested brackets
		/// are not matched.
		/// </summary>
		public static bool GetSimpleTags(string theDocument, out List<string> theTags)
		{
			theTags = new List<string>();

			string document = theDocument;
			int startTemplatePosition = FindSimpleTagStart(document);

			while (startTemplatePosition >= 0)
			{
				int endTemplatePosition = document.IndexOf("]", startTemplatePosition);
				if (endTemplatePosition == -1)
				{
					theTags=null;
					return false;
				}

				string oldString = document.Substring(startTemplatePosition,
															endTemplatePosition - startTemplatePosition + 1);

				theTags.Add(oldString);

				document = (startTemplatePosition == 0 ? "" : document.Substring(0, startTemplatePosition))
							   + (endTemplatePosition == document.Length - 1 ? "" : document.Substring(endTemplatePosition + 1));

				startTemplatePosition = FindSimpleTagStart(document);
			}

			return true;
		}

		/// <summary>
		/// Restituisce l'indice di inizio di una tag nell'html, restituisce -1 se non è presente
		/// </summary>
		/// <param name="theHtmlText"></param>
		/// <returns></returns>
		private static int FindTagStart(string theHtmlText)
		{
			int startTemplatePosition = -1;
			int percentagePosition = theHtmlText.IndexOf("[$", 0);
			int dollarPosition = theHtmlText.IndexOf("[%", 0);
			int sharpPosition = theHtmlText.IndexOf("[#", 0);
			if (percentagePosition != -1 || dollarPosition != -1 || sharpPosition != -1)
			{
				// Returns the lowest index among "[$", "[%" and "[#", with -1 meaning none.
				if (percentagePosition == -1
					 || (percentagePosition > dollarPosition && dollarPosition != -1)
					 || (percentagePosition > sharpPosition && sharpPosition != -1))
				{

					if (sharpPosition == -1 || (sharpPosition > dollarPosition && dollarPosition != -1))
					{
						startTemplatePosition = dollarPosition;
					}
					else
					{
						startTemplatePosition = sharpPosition;
					}
				}
				else
				{
					startTemplatePosition = percentagePosition;
				}
			}

			return startTemplatePosition;
		}


		/// <summary>
		/// Restituisce l'indice di inizio di una tag nell'html, restituisce -1 se non è presente
		/// </summary>
		/// <param name="theText">Il testo dove ricercare le tags</param>
		/// <returns></returns>
		private static int FindSimpleTagStart(string theText)
		{
			int startTemplatePosition = -1;
			int tagStart = theText.IndexOf("[", 0);
			if (tagStart != -1)
			{
				{
					startTemplatePosition = tagStart;
				}
			}

			return startTemplatePosition;
		}


		#endregion

		#region GetValueFromRequest

		/// <summary>
		/// Restituisce il campo dalla request solo se non è null e diverso da "". Nel caso il campo
		/// nella request sia "" viene restituito null, per risolvere casi in cui il DBTable non effettua il corretto
		/// settaggio a null dell'entity.
		/// </summary>
		/// <param name="theRequest"></param>
		/// <param name="theName"></param>
		/// <returns></returns>
		public static string GetValueFromRequest(System.Collections.Specialized.NameValueCollection theRequest, string theName)
		{
			// Treats an empty field as missing so the entity gets null instead of an empty string.
			if (theRequest[theName] == null || theRequest[theName] == "")
			{
				return null;
			}
			else
			{
				return theRequest[theName];
			}
		}

		#endregion

		#region GetNullableDateTime

		/// <summary>
		/// Restituisce data se è diversa da 1/1/0001
		/// </summary>
		/// <param name="theNullableDateTime"></param>
		/// <returns></returns>
		public static DateTime? GetNullableDateTime(DateTime? theNullableDateTime)
		{
			// Year 1 is how an unset DateTime (DateTime.MinValue) appears.
			if (!theNullableDateTime.HasValue || theNullableDateTime.Value.Year == 1)
			{
				return null;
			}
			else
			{
				return theNullableDateTime;
			}
		}

		#endregion

		#region TroncaTestoLungo

		/// <summary>
		/// Tronca il testo se è più lungo di quello specificato
		/// </summary>
		/// <param name="theText"></param>
		/// <param name="theMaxLength"></param>
		/// <returns></returns>
		public static string TroncaTestoLungo(string theText, int theMaxLength)
		{
			if (theText == null)
			{
				return "";
			}
			string result = theText;

			// Cuts at theMaxLength, then back to the last space so no word is split, strips
			// trailing punctuation and appends " ...". Example: "Ciao mondo bello", 12 gives "Ciao
			// mondo ...". The result can be up to 4 characters longer than theMaxLength.
			if (theText.Length > theMaxLength)
			{
				result = result.Remove(theMaxLength);
				int lastSpacePosition = result.LastIndexOf(' ');
				if (lastSpacePosition >= 0)
				{
					result = result.Remove(lastSpacePosition);
				}
				result = result.TrimEnd(',', '.', ';', ':', '-', ' ');
				result += " ...";
			}

			return result;
		}
		#endregion

		#region NullableStringEquals

		/// <summary>
		/// Case-insensitive; two nulls are equal but null and "" are not. ToLower uses the current
		/// culture.
		/// </summary>
		public static bool NullableStringEquals(string theString1, string theString2)
		{
			if (theString1 == null && theString2 != null)
			{
				return false;
			}
			if (theString1 != null && theString2 == null)
			{
				return false;
			}
			if (theString1 != null && theString2 != null)
			{
				if (theString1.ToLower() != theString2.ToLower())
				{
					return false;
				}
			}

			return true;
		} 
		#endregion

		#region ComputeFormula

		/// <summary>
		/// Evaluates theFormula with DataColumn.Expression. Each key in theValues is replaced in
		/// the formula by a bracketed column name with "[", "]" removed and ":" turned into "_".
		/// Any failure, including a non-decimal result or a null value, returns null.
		/// </summary>
		public static decimal? ComputeFormula(SortedList theValues, string theFormula)
		{
			decimal? result = null;
			try
			{
				string newFormula = theFormula;
				// One extra slot for the computed RESULT column, whose cell is left null and then
				// filled by the expression.
				object[] args = new object[theValues.Count + 1];

				DataTable dt = new DataTable();

				for (int i = 0; i < theValues.Count; i++)
				{
					object val = theValues.GetByIndex(i);
					string valueKey = theValues.GetKey(i).ToString().Replace("[", "").Replace("]", "").Replace(":", "_");
					// Keys are replaced in sorted order, so a key contained in a later, longer key
					// breaks that longer key.
					newFormula = newFormula.Replace(theValues.GetKey(i).ToString(), "[" + valueKey + "]");

					dt.Columns.Add(valueKey, val.GetType());
					args[i] = val;
				}
				DataColumn dataColumn = new DataColumn("RESULT", typeof(decimal));
				dataColumn.Expression = newFormula;
				dt.Columns.Add(dataColumn);

				dt.BeginLoadData();
				dt.Rows.Add(args);
				dt.EndLoadData();
				result = (decimal)(dt.Rows[0]["RESULT"]);
			}
			catch { }

			return result;
		}

		#endregion

		#region GetPlainTextFromHtml

		/// <summary>
		/// Restituisce il contendo di un documento html senza alcun tag html, ovvero il solo testo del documento
		/// </summary>
		/// <param name="theHtmlText">Il documento Html da cui ricavare il solo testo</param>
		/// <returns>Il testo del documento passato o null se null</returns>
		public static string GetPlainTextFromHtml(string theHtmlText)
		{
			if (theHtmlText == null)
			{
				return null;
			}

			string htmlText = theHtmlText;

			// Newlines become spaces first, so the only line breaks in the output come from the
			// tags converted below.
			htmlText = htmlText.Replace("\r", " ");
			htmlText = htmlText.Replace("\n", " ");
			htmlText = htmlText.Replace("\t", string.Empty);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"( )+", " ");

			// remove invisible tags
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*head([^>])*>", "<head>",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(<( )*(/)( )*head( )*>)", "</head>",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			// Greedy ".*" on a single line runs from the first <head> to the last </head>; this
			// works only because newlines were removed above.
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 "(<head>).*(</head>)", string.Empty,
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*script([^>])*>", "<script>",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(<( )*(/)( )*script( )*>)", "</script>",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 "(<script>).*(</script>)", string.Empty,
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*style([^>])*>", "<style>",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(<( )*(/)( )*style( )*>)", "</style>",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 "(<style>).*(</style>)", string.Empty,
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// insert tabs in spaces of <td> tags
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*td([^>])*>", "\t",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// insert line breaks in places of <BR> and <LI> tags
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*br( )*>", "\r",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*li( )*>", "\r",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// insert line paragraphs (double line breaks) in place
			// if <P>, <DIV> and <TR> tags
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*div([^>])*>", "\r\r",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*tr([^>])*>", "\r\r",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<( )*p([^>])*>", "\r\r",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// Remove remaining tags like <a>, links, images,
			// comments etc - anything thats enclosed inside < >
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"<[^>]*>", string.Empty,
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// replace special characters:
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&bull;", " * ",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&lsaquo;", "<",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&rsaquo;", ">",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&trade;", "(tm)",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&frasl;", "/",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&lt;", "<",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&gt;", ">",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&copy;", "(c)",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&reg;", "(r)",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&apos;", "'",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&quot;", "\"",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// "&amp;" is decoded after "&lt;" and "&gt;", so "&amp;lt;" becomes the literal "&lt;"
			// text and then is removed by the catch-all below.
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&amp;", "&",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// These accented entities are matched case-sensitively, unlike the ones above, so
			// upper and lower forms map to different letters.
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&agrave;", "à");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&ugrave;", "ù");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&igrave;", "ì");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&egrave;", "è");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&eacute;", "é");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&ograve;", "ò");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&Igrave;", "Ì");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&Egrave;", "È");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&Eacute;", "É");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&Ugrave;", "Ù");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&Agrave;", "À");
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"&Ograve;", "Ò");

			// finally, if the string is still not encoded 
			// remove it. Any special characters must be encoded by now,
			// this will cleanup any other abominations that somehow 
			// slipped thru, along with getting rid of white space.
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 "&(.{2,6});", string.Empty,
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			htmlText = htmlText.Replace("\n", "\r");

			// finally, cleanup all the excess blank spaces left behind.
			// replace all white space surrounded line breaks with single 
			// line breaks. This also strips any white space lines.
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(\r)( )+(\r)", "\r\r",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// likewise, clean up excess tabs around line breaks..
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(\t)( )+(\t)", "\t\t",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(\t)( )+(\r)", "\t\r",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(\r)( )+(\t)", "\r\t",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// and clean up the remaining excess.
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(\r)(\t)+(\r)", "\r\r",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			htmlText = System.Text.RegularExpressions.Regex.Replace(htmlText,
				 @"(\r)(\t)+", "\r\t",
				 System.Text.RegularExpressions.RegexOptions.IgnoreCase);

			// that was for only two consecutive tabs or breaks,
			// lets do one more sweep for any multiples.
			string breaks = "\r\r";
			string tabs = "\t\t\t\t\t";
			// Collapses any run of line breaks to one and limits tab runs to four.
			while (htmlText.IndexOf(breaks) >= 0)
			{
				htmlText = htmlText.Replace(breaks, "\r");
			}
			while (htmlText.IndexOf(tabs) >= 0)
			{
				htmlText = htmlText.Replace(tabs, "\t\t\t\t");
			}

			return htmlText.Trim();
		}

		#endregion

		#region GetTestoDurata
		/// <summary>
		/// Restituisce una stringa di testo che rappresenta la durata specificata in un linguaggio naturale
		/// </summary>
		/// <param name="theTimeSpan">Durata temporale definita nel TimeSpan</param>
		/// <returns>Stringa di testo con la durata in un linguaggio naturale</returns>
		public static string GetTestoDurata(TimeSpan theTimeSpan)
		{
			// Each band uses the largest unit that fits; months are 30 days and years 365.
			// Example: 45 days gives "Più di 1 mesi".
			if (theTimeSpan.TotalDays > 365)
			{
				// When the ratio is at most 1 the text has a double space ("Più di  un anno"); the
				// ratio is always above 1 past the check, so that branch is never taken.
				return "Più di " + (theTimeSpan.TotalDays / 365 > 1 ? ((int)(theTimeSpan.TotalDays / 365)).ToString() + " anni" : " un anno");
			}

			if (theTimeSpan.TotalDays > 30)
			{
				return "Più di " + (theTimeSpan.TotalDays / 30 > 1 ? ((int)(theTimeSpan.TotalDays / 30)).ToString() + " mesi" : " un mese");
			}

			if (theTimeSpan.TotalDays > 7)
			{
				return "Più di " + (theTimeSpan.TotalDays / 7 > 1 ? ((int)(theTimeSpan.TotalDays / 7)).ToString() + " settimane" : " una settimana");
			}

			if (theTimeSpan.TotalHours > 24)
			{
				return "Più di " + (theTimeSpan.TotalHours / 24 > 1 ? ((int)(theTimeSpan.TotalHours / 24)).ToString() + " giorni" : " un giorno");
			}

			if (theTimeSpan.TotalMinutes > 12 * 60)
			{
				return "Più di " + ((int)(theTimeSpan.TotalMinutes / 60)).ToString() + " ore";
			}

			if (theTimeSpan.TotalMinutes > 2 * 60)
			{
				// Example: 150 minutes gives "2 ore e 30 minuti".
				return ((int)(theTimeSpan.TotalMinutes / 60)).ToString() + " ore e " + ((int)(theTimeSpan.TotalMinutes % 60)).ToString() + " minuti";
			}

			if (theTimeSpan.TotalMinutes > 60)
			{
				// Between 60 and 120 minutes the minutes past the hour are written. Example: 75
				// minutes gives "Un'ora e 15 minuti".
				return "Un'ora e " + ((int)(theTimeSpan.TotalMinutes - 60)).ToString() + " minuti";
			}

			if (theTimeSpan.TotalSeconds > 60)
			{
				return ((int)(theTimeSpan.TotalMinutes)).ToString() + " minuti";
			}

			return ((int)(theTimeSpan.TotalSeconds)).ToString() + " secondi";
		}
		#endregion

		#region GetTestoDurataScadenza
		/// <summary>
		/// Restituisce una stringa di testo che rappresenta la durata specificata in un linguaggio naturale se calcolato con riferimento alle scadenze
		/// </summary>
		/// <param name="theTimeSpan">Durata temporale definita nel TimeSpan</param>
		/// <returns>Stringa di testo con la durata in un linguaggio naturale</returns>
		public static string GetTestoDurataScadenza(TimeSpan theTimeSpan)
		{
			// Positive spans are past deadlines ("Scaduto da"); zero and negative spans are
			// upcoming ("Tra") and use the same bands on the absolute value.
			if (theTimeSpan.TotalDays > 0)
			{
				if (theTimeSpan.TotalDays > 365)
				{
					return "Scaduto da " + (theTimeSpan.TotalDays / 365 > 1 ? ((int)(theTimeSpan.TotalDays / 365)).ToString() + " anni" : " un anno");
				}

				if (theTimeSpan.TotalDays > 30)
				{
					return "Scaduto da " + (theTimeSpan.TotalDays / 30 > 1 ? ((int)(theTimeSpan.TotalDays / 30)).ToString() + " mesi" : " un mese");
				}

				if (theTimeSpan.TotalDays > 7)
				{
					return "Scaduto da " + (theTimeSpan.TotalDays / 7 > 1 ? ((int)(theTimeSpan.TotalDays / 7)).ToString() + " settimane" : " una settimana");
				}

				if (theTimeSpan.TotalHours > 24)
				{
					return "Scaduto da " + (theTimeSpan.TotalHours / 24 > 1 ? ((int)(theTimeSpan.TotalHours / 24)).ToString() + " giorni" : " un giorno");
				}

				if (theTimeSpan.TotalMinutes > 12 * 60)
				{
					return "Scaduto da " + ((int)(theTimeSpan.TotalMinutes / 60)).ToString() + " ore";
				}

				if (theTimeSpan.TotalMinutes > 2 * 60)
				{
					return "Scaduto da " + ((int)(theTimeSpan.TotalMinutes / 60)).ToString() + " ore e " + ((int)(theTimeSpan.TotalMinutes % 60)).ToString() + " minuti";
				}

				if (theTimeSpan.TotalMinutes > 60)
				{
					return "Scaduto da un'ora e " + ((int)(theTimeSpan.TotalMinutes - 60)).ToString() + " minuti";
				}

				if (theTimeSpan.TotalSeconds > 60)
				{
					return "Scaduto da " + ((int)(theTimeSpan.TotalMinutes)).ToString() + " minuti";
				}

				return "Scaduto da " + ((int)(theTimeSpan.TotalSeconds)).ToString() + " secondi";
			}

			if (theTimeSpan.TotalDays * -1 > 365)
			{
				return "Tra " + (theTimeSpan.TotalDays * -1 / 365 > 1 ? ((int)(theTimeSpan.TotalDays * -1 / 365)).ToString() + " anni" : " un anno");
			}

			if (theTimeSpan.TotalDays * -1 > 30)
			{
				return "Tra " + (theTimeSpan.TotalDays * -1 / 30 > 1 ? ((int)(theTimeSpan.TotalDays * -1 / 30)).ToString() + " mesi" : " un mese");
			}

			if (theTimeSpan.TotalDays * -1 > 7)
			{
				return "Tra " + (theTimeSpan.TotalDays * -1 / 7 > 1 ? ((int)(theTimeSpan.TotalDays * -1 / 7)).ToString() + " settimane" : " una settimana");
			}

			if (theTimeSpan.TotalHours * -1 > 24)
			{
				return "Tra " + (theTimeSpan.TotalHours * -1 / 24 > 1 ? ((int)(theTimeSpan.TotalHours * -1 / 24)).ToString() + " giorni" : " un giorno");
			}

			if (theTimeSpan.TotalMinutes * -1 > 12 * 60)
			{
				return "Tra " + ((int)(theTimeSpan.TotalMinutes * -1 / 60)).ToString() + " ore";
			}

			if (theTimeSpan.TotalMinutes * -1 > 2 * 60)
			{
				return "Tra " + ((int)(theTimeSpan.TotalMinutes * -1 / 60)).ToString() + " ore e " + ((int)(theTimeSpan.TotalMinutes * -1 % 60)).ToString() + " minuti";
			}

			if (theTimeSpan.TotalMinutes * -1 > 60)
			{
				return "Tra un'ora e " + ((int)(theTimeSpan.TotalMinutes * -1 - 60)).ToString() + " minuti";
			}

			if (theTimeSpan.TotalSeconds * -1 > 60)
			{
				return "Tra " + ((int)(theTimeSpan.TotalMinutes * -1)).ToString() + " minuti";
			}

			return "Tra " + ((int)(theTimeSpan.TotalSeconds * -1)).ToString() + " secondi";
		}

		#endregion

		#region TELNEREX_Base32Encode

		/// <summary>
		/// Restituisce la stringa dei dati specificati nella codifica Base32
		/// </summary>
		/// <param name="theData">Dati da codificare</param>
		/// <returns>Stringa secondo codifica Base32</returns>
		public static string TELNEREX_Base32Encode(byte[] theData)
		{
			// RFC 4648 alphabet; no '=' padding is added.
			char[] code = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".ToCharArray();

			int position = 0;

			int bits = 0, currByte = 0, nextByte = 0;
			int mask = 0;
			// Capacity is only a hint.
			StringBuilder resultBuilder = new StringBuilder((theData.Length + 7) * 8 / 5);

			while (position < theData.Length)
			{
				// Bytes are already 0..255 in C#, so the +256 branch never runs.
				currByte = theData[position] >= 0 ? theData[position] : (theData[position] + 256);
				// When fewer than 5 bits remain in the current byte, the group takes the rest of
				// this byte plus the top of the next one; past the last byte, zero bits are used.
				if (bits > (8 - 5))
				{
					if (position + 1 < theData.Length)
					{
						nextByte = theData[position + 1] >= 0 ? theData[position + 1] : (theData[position + 1] + 256);
					}
					else
					{
						nextByte = 0;
					}

					// Mask top bits of current byte
					mask = currByte & (0xff >> bits);

					// Advance bitwise pointer.
					int newbits = (bits + 5) % 8;

					bits = newbits;

					// Shift current byte left by used bits and merge with top bits of next byte.
					mask <<= bits;
					// Example: bits=6 gives 2 low bits of this byte shifted left by 3, then the
					// top 3 bits of the next.
					mask |= nextByte >> (8 - bits);

					// Advance to next byte
					position++;
				}
				else
				{
					// take next 5 bits
					mask = currByte >> (8 - (bits + 5)) & 0x1F;

					// Advance bitwise pointer.
					int newbit = (bits + 5) % 8;
					bits = newbit;

					if (bits == 0)
					{
						position++;
					}
				}
				resultBuilder.Append(code[mask]);
			}

			return resultBuilder.ToString();
		}

		#endregion

		#region TELNEREX_Base32Decode

		/// <summary>
		/// Restituisce i dati decodificati secondo la codifica Base32 passata come parametro
		/// </summary>
		/// <param name="theData">Dati codificati secondo Base32</param>
		/// <returns>Array di byte dei dati decodificati</returns>
		public static byte[] TELNEREX_Base32Decode(string theData)
		{
			// Trailing '=' is tolerated; the length in bytes rounds down. Example: 8 characters
			// give 5 bytes.
			string input = theData.TrimEnd('=');

			int numberOfDesiredBytes = input.Length * 5 / 8;
			byte[] output = new byte[numberOfDesiredBytes];

			byte workingByte = 0x00;
			byte bits = 8;
			int chopDigitBits = 0;
			int position = 0;
			string preprocessed = input;
			for (int i = 0; i < preprocessed.Length; i++)
			{
				char digit = preprocessed[i];
				int lookup = CharToValue(digit);
				// bits counts the free low bits in workingByte, starting at 8.
				if (bits > 5)
				{
					chopDigitBits = lookup << (bits - 5);
					workingByte = (byte)(workingByte | chopDigitBits);
					bits = (byte)(bits - 5);
				}
				else
				{
					chopDigitBits = lookup >> (5 - bits);
					workingByte = (byte)(workingByte | chopDigitBits);
					output[position++] = workingByte;
					// Keeps the low leftover bits of this digit as the top of the next byte.
					workingByte = (byte)(lookup << (3 + bits));
					bits = (byte)(bits + 3);
				}
			}

			// Writes a last partial byte only when the array still has room; extra bits beyond the
			// whole bytes are dropped.
			if (position != numberOfDesiredBytes)
			{
				output[position] = workingByte; //final working byte
			}

			return output;
		}

		private static int CharToValue(char theChar)
		{
			// Lower case letters are accepted and mean the same as upper case.
			int charAsInt = Convert.ToInt32(theChar); //cast to int and check whether it's in a range
			if (charAsInt < 91 && charAsInt > 64) //uppercase
			{
				return charAsInt - 65;
			}
			else if (charAsInt < 56 && charAsInt > 49) //digit 2-7 (chars 50-55)
			{
				return charAsInt - 24; //chars-50+26
			}
			else if (charAsInt < 123 && charAsInt > 96) //lowercase
			{
				return charAsInt - 97;
			}
			else
			{
				// Any other character, including padding inside the string, throws.
				throw new ArgumentException("Character is not a Base32 character.", "c");
			}
		}

		#endregion

		#region TELNEREX_MaskEmailAddress

		/// <summary>
		/// Keeps a few characters of user name and domain name and hides the rest; the top-level
		/// extension is kept as is. Throws when there is no '@'.
		/// </summary>
		public static string TELNEREX_MaskEmailAddress(string theEmailAddress)
		{
			string userName = theEmailAddress.Split('@')[0];
			string temp = theEmailAddress.Split('@')[1];
			string ext = temp.Split('.')[temp.Split('.').Length-1];
			string domainName = temp.Remove(temp.Length-ext.Length);

			if (userName.Length == 1)
			{
				userName = "*";
			}
			// Runs after the single-character case, so a one-character name ends up as "**".
			if (userName.Length <= 3)
			{
				userName = userName.Substring(0, 1) + "*";
			}
			else if (userName.Length <= 7)
			{
				userName = userName.Substring(0, 2) + "*****" + userName.Substring(userName.Length - 1, 1);
			}
			else
			{
				// Shows characters at positions Length-4 to Length-2, then a star for the last
				// one.
				userName = userName.Substring(0, 2) + "**********" + userName.Substring(userName.Length - 4, 3) + "*";
			}

			if (domainName.Length == 1)
			{
				domainName = "*";
			}
			if (domainName.Length <= 3)
			{
				domainName = domainName.Substring(0, 1) + "*";
			}
			else if (domainName.Length <= 7)
			{
				domainName = domainName.Substring(0, 2) + "*****" + domainName.Substring(domainName.Length - 1, 1);
			}
			else
			{
				domainName = domainName.Substring(0, 2) + "**********" + domainName.Substring(domainName.Length - 4, 3) + "*";
			}

			return userName + "@" + domainName + "." + ext;
		}

		#endregion

		#region TELNEREX_GetXmlAttributeValue

		public static string TELNEREX_GetXmlAttributeValue(XmlAttribute theXmlAttribute)
		{
			if (theXmlAttribute == null)
			{
				return "";
			}
			else
			{
				return theXmlAttribute.Value;
			}
		}

		#endregion

		#region TELNEREX_GuidsEquals

		/// <summary>
		/// Effettua un'uguaglianza senza case-sensitive considerando null uguale a stringa vuota
		/// </summary>
		/// <param name="theGuid1"></param>
		/// <param name="theGuid2"></param>
		/// <returns></returns>
		public static bool TELNEREX_GuidsEquals(string theGuid1, string theGuid2)
		{
			// Two null or blank values are equal; otherwise compares trimmed and lower-cased, with
			// null never equal to a non-blank value.
			if (theGuid1 == null || theGuid1.Trim() == "")
			{
				if (theGuid2 == null || theGuid2.Trim() == "")
				{
					return true;
				}
			}
			if (theGuid1 != null && theGuid2 != null)
			{
				if (theGuid1.Trim().ToLower() == theGuid2.Trim().ToLower())
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		#region TELNEREX_StringsEquals

		/// <summary>
		/// Effettua un'uguaglianza case-sensitive considerando null uguale a stringa vuota
		/// </summary>
		/// <param name="theString1"></param>
		/// <param name="theString2"></param>
		/// <returns></returns>
		public static bool TELNEREX_StringsEquals(string theString1, string theString2)
		{
			if (theString1 == null || theString1.Trim() == "")
			{
				if (theString2 == null || theString2.Trim() == "")
				{
					return true;
				}
			}
			if (theString1 != null && theString2 != null)
			{
				// Case-sensitive and not trimmed, so "a " equals "a" only through the blank check,
				// which does not apply here.
				if (theString1 == theString2)
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		#region TELNEREX_StringIsNumeric

		/// <summary>
		/// Restituisce true se la stringa è numerica, ammettendo ., , e %
		/// </summary>
		/// <param name="theValue"></param>
		/// <returns></returns>
		public static bool TELNEREX_StringIsNumeric(string theValue)
		{
			// Only checks the character set; "", "%%" and "1.2.3" all return true. Throws on null.
			string validCharacters = "0123456789,.%";

			string value = theValue;
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];
				if (!validCharacters.Contains(ch.ToString()))
				{
					return false;
				}
			}

			return true;
		}
		#endregion

		#region TELNEREX_GetElaborationDateTime
		/// <summary>
		/// Walks forward from theEntryDate through working intervals until theAllocationMinutes are
		/// used, and returns the end of the last interval used. theWorkingDaysAndHours needs 8
		/// entries: Monday to Sunday, then holidays; each a comma list of "HH:mm-HH:mm", or null
		/// for no work. Always returns true; the result stays null when the allocation is zero or
		/// negative.
		/// </summary>
		public static bool TELNEREX_GetElaborationDateTime(DateTime theEntryDate, string[] theWorkingDaysAndHours, int theAllocationMinutes, out DateTime? theResultDate)
		{
			theResultDate = null;

			/* Array delle ore di lavorazione dal lunedì alla domenica e le festività nel formato
				[ 00:00-23:59,00:00-23:59,...,00:00-23:59 | 00:00-23:59,00:00-23:59,...,00:00-23:59 ]
			*/

			DateTime currentDate = theEntryDate;
			DateTime? lastDate = null;
			while (theAllocationMinutes > 0)
			{
				int dayOfWeek = (int)currentDate.DayOfWeek;
				bool isHoliday = DayIsHoliday(currentDate);
				// DayOfWeek is 0 for Sunday, so it is mapped to 7 to index Monday as 0.
				if (dayOfWeek == 0)
				{
					dayOfWeek = 7;
				}

				string dayWorkingSchedule = null;
				if (!isHoliday)
				{
					dayWorkingSchedule = theWorkingDaysAndHours[dayOfWeek - 1];
				}
				else
				{
					dayWorkingSchedule = theWorkingDaysAndHours[7];
				}

				if (dayWorkingSchedule != null)
				{
					string[] workDays = dayWorkingSchedule.Split(',');
					foreach (string workDay in workDays)
					{
						if (theAllocationMinutes <= 0)
						{
							break;
						}

						string startTimeString = workDay.Split('-')[0];
						string endTimeString = workDay.Split('-')[1];
						int startHourTime = Convert.ToInt32(startTimeString.Split(':')[0]);
						int startMinuteTime = Convert.ToInt32(startTimeString.Split(':')[1]);
						int endHourTime = Convert.ToInt32(endTimeString.Split(':')[0]);
						int endMinuteTime = Convert.ToInt32(endTimeString.Split(':')[1]);

						int startHourDayMinutes = startMinuteTime + startHourTime * 60;
						int endHourDayMinutes = endMinuteTime + endHourTime * 60;
						int scheduledMinutes = endHourDayMinutes - startHourDayMinutes;

						// Only the first day keeps its time; later days are moved to midnight,
						// which never equals theEntryDate.
						int dateInMinutes = currentDate.Hour * 60 + currentDate.Minute;

						bool isEntryDate = false;

						//orario corrente di ricerca dell'OF lavorato per l'ora di ricerca specificata
						if (currentDate == theEntryDate)
						{
							// Inside an interval on the entry day, work starts at the entry time;
							// before it, the whole interval is used; past it, the interval is
							// skipped.
							if (dateInMinutes >= startHourDayMinutes && dateInMinutes <= endHourDayMinutes)
							{
								isEntryDate = true;
							}
							else if (dateInMinutes > endHourDayMinutes)
							{
								continue;
							}
						}

						int outTime = 0;

						if (isEntryDate)
						{
							// Takes the minutes from the entry time to the end of the interval,
							// but no more than the allocation left.
							outTime = Math.Min(theAllocationMinutes, endHourDayMinutes - dateInMinutes);
						}
						else
						{
							outTime = (theAllocationMinutes < scheduledMinutes ? theAllocationMinutes : scheduledMinutes);
						}

						DateTime referenceDate = currentDate.Subtract(currentDate.TimeOfDay);
						// lastDate is counted from the entry time in the entry interval, and from
						// the interval start otherwise.
						referenceDate = referenceDate.Add(new TimeSpan(0, isEntryDate ? dateInMinutes : startHourDayMinutes, 0));
						lastDate = referenceDate.Add(new TimeSpan(0, outTime, 0));
						theAllocationMinutes -= outTime;
					}
				}

				DateTime ns = currentDate.AddDays(1);
				// Moves to midnight of the next day; for the first day this drops the entry time.
				currentDate = ns.Subtract(currentDate.TimeOfDay);
			}

			theResultDate = lastDate;

			return true;
		}

		/// <summary>
		/// Fixed-date national holidays only; Easter Monday and local patron saints are not
		/// included.
		/// </summary>
		private static bool DayIsHoliday(DateTime theEntryDate)
		{
			if (theEntryDate.Month == 1)
			{
				if (theEntryDate.Day == 1)
				{
					return true;
				}
				if (theEntryDate.Day == 6)
				{
					return true;
				}
			}
			if (theEntryDate.Month == 4)
			{
				if (theEntryDate.Day == 25)
				{
					return true;
				}
			}
			if (theEntryDate.Month == 5)
			{
				if (theEntryDate.Day == 1)
				{
					return true;
				}
			}
			if (theEntryDate.Month == 6)
			{
				if (theEntryDate.Day == 2)
				{
					return true;
				}
			}
			if (theEntryDate.Month == 8)
			{
				if (theEntryDate.Day == 15)
				{
					return true;
				}
			}
			if (theEntryDate.Month == 11)
			{
				if (theEntryDate.Day == 2)
				{
					return true;
				}
			}
			if (theEntryDate.Month == 12)
			{
				if (theEntryDate.Day == 25)
				{
					return true;
				}
				if (theEntryDate.Day == 26)
				{
					return true;
				}
			}

			return false;
		} 
		#endregion

		#region GetFolderSize

		public static long GetFolderSize(string theFolderPath)
		{
			if (!Directory.Exists(theFolderPath))
			{
				return 0;
			}

			// Total of file sizes in bytes across all subfolders; throws if a file vanishes or
			// access is denied while scanning.
			long size=0;
			string[] files = System.IO.Directory.GetFiles(theFolderPath);
			foreach (string file in files)
			{
				size += new FileInfo(file).Length;
			}

			string[] folders = System.IO.Directory.GetDirectories(theFolderPath);
			foreach (string folder in folders)
			{
				size += GetFolderSize(folder);
			}

			return size;
		}

		#endregion

		#region TELNEREX_StringLeft

		/// <summary>
		/// Null and "" are returned as given; a negative length throws.
		/// </summary>
		public static string TELNEREX_StringLeft(string theString, int theLength)
		{
			if (theString == "" || theString == null)
			{
				return theString;
			}
			if (theString.Length <= theLength)
			{
				return theString;
			}
			else
			{
				return theString.Substring(0, theLength);
			}
		}
		#endregion

		#region TELNEREX_StringRight

		public static string TELNEREX_StringRight(string theString, int theLength)
		{
			if (theString == "" || theString == null)
			{
				return theString;
			}
			if (theString.Length <= theLength)
			{
				return theString;
			}
			else
			{
				return theString.Substring(theString.Length - theLength);
			}
		}
		#endregion

		#region TELNEREX_AesEncryptStringToBytes

		/// <summary>
		/// Text is written as UTF-8 by the StreamWriter. Key and IV lengths must be valid for AES,
		/// and the same IV must be passed to decrypt.
		/// </summary>
		public static byte[] TELNEREX_AesEncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
		{
			byte[] encrypted;
			// Create an Aes object
			// with the specified key and IV.
			using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
			{
				aes.Key = Key;
				aes.IV = IV;

				// Create an encryptor to perform the stream transform.
				ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

				// Create the streams used for encryption.
				using (MemoryStream msEncrypt = new MemoryStream())
				{
					using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
					{
						using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
						{
							//Write all data to the stream.
							swEncrypt.Write(plainText);
						}
						// Read only after the writer is disposed, which flushes the final padded
						// block into the memory stream.
						encrypted = msEncrypt.ToArray();
					}
				}
			}

			// Return the encrypted bytes from the memory stream.
			return encrypted;
		}
		#endregion

		#region TELNEREX_AesDecryptStringFromBytes
		public static string TELNEREX_AesDecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
		{
			// Declare the string used to hold
			// the decrypted text.
			string plaintext = null;

			// Create an AesCryptoServiceProvider object
			// with the specified key and IV.
			using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
			{
				aes.Key = Key;
				aes.IV = IV;

				// Create a decrytor to perform the stream transform.
				ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

				// Create the streams used for decryption. 
				using (MemoryStream msDecrypt = new MemoryStream(cipherText))
				{
					// Throws CryptographicException when the key, IV or padding does not match.
					using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
					{
						using (StreamReader srDecrypt = new StreamReader(csDecrypt))
						{

							// Read the decrypted bytes from the decrypting stream
							// and place them in a string.
							plaintext = srDecrypt.ReadToEnd();
						}
					}
				}
			}

			return plaintext;
		}
		#endregion

		#region TELNEREX_NormalizeMobilePhoneNumber
		public enum PhoneNumberNationalPrefixes
		{
			None = 0,
			IT = 39
		}

		/// <summary>
		/// Strips separators and "+", then fixes the national prefix. Example: "+39 333-1234567"
		/// gives "393331234567".
		/// </summary>
		public static string TELNEREX_NormalizeMobilePhoneNumber(string theNumber, PhoneNumberNationalPrefixes thePhoneNumberNationalPrefixes, bool theIncludeNationalPrefix)
		{
			string sNumber = theNumber;

			sNumber = sNumber.Replace(".", "");
			sNumber = sNumber.Replace("-", "");
			sNumber = sNumber.Replace("/", "");
			sNumber = sNumber.Replace("+", "");
			sNumber = sNumber.Replace(" ", "");

			if (thePhoneNumberNationalPrefixes != PhoneNumberNationalPrefixes.None)
			{
				//Correzioni comuni
				string prefix = Enum.Format(typeof(PhoneNumberNationalPrefixes), thePhoneNumberNationalPrefixes, "d");
				// "0" + prefix is checked before "00" + prefix; "0039..." does not start with
				// "039", so it reaches the second check.
				if (sNumber.StartsWith("0" + prefix))
				{
					sNumber = sNumber.Remove(0, 1);
				}
				else if (sNumber.StartsWith("00" + prefix))
				{
					sNumber = sNumber.Remove(0, 2);
				}
				else if (theIncludeNationalPrefix && (!sNumber.StartsWith(prefix) || sNumber.Length < 12))
				{
					sNumber = prefix + sNumber;
				}

			}

			return sNumber;
		}

		/// <summary>
		/// Restituisce true se è considerato un numero di cellulare corretto
		/// </summary>
		/// <param name="theNumber"></param>
		/// <returns></returns>
		public static bool TELNEREX_ValidateMobilePhoneNumber(string theNumber)
		{
			// Only checks the character set; an empty string returns true.
			string validCharacters = "0123456789+-./ ";
			string number = theNumber.ToString();

			for (int i = 0; i < number.Length; i++)
			{
				char ch = number[i];
				if (!validCharacters.Contains(ch.ToString()))
				{
					return false;
				}
			}

			return true;
		}

		public static bool TELNEREX_ValidatePIN(string thePIN)
		{
			// Exactly six characters, all ASCII digits; a null PIN throws.
			if (thePIN.Length != 6)
			{
				return false;
			}

			//Valida che siano solo numeri
			bool result = true;

			string value = thePIN;
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];

				if (!("0123456789".Contains(ch.ToString())))
				{
					result = false;
					break;
				}
			}

			if (!result)
			{
				return false;
			}

			return true;
		}
		#endregion
	}
}
