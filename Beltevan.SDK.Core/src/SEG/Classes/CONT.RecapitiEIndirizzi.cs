/*
 * Reads contact details for the record identified by ID_RGD: main phones, mobiles and faxes, web
 * links, main and secondary addresses, and the company fiscal address. Each of these six readers
 * follows the same path. It fills a query object with the contact id and runs it through
 * SqlServerDriver.ReadCustomTable. It then copies the non-DBNull columns of the first returned row
 * into out strings. A reader uses the caller's transaction when one is given; otherwise it opens
 * its own, commits it on success and rolls it back on failure. Any exception becomes an
 * ErrorMessage with a false result and null outputs. A last helper returns a fixed gender choice
 * list for the UI.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEG.Queries;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	public partial class CONT : BoundEntity
	{
		/// <summary>
		/// Returns the TELEFONO1, TELEFONO2 and TELEFONO3 columns of the first row produced by
		/// GETTELEFONIPRINCIPALICONTATTO for this contact. A column holding DBNull leaves its
		/// output null rather than an empty string.
		/// </summary>
		public bool GetContattiTelefoniciPrincipali(SqlTransaction theSqlTransaction, 
			out string theTelefono1, out string theTelefono2, out string theTelefono3, 
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				// Outputs start as null so that any column skipped because it is DBNull comes back
				// as null.
				theTelefono1 = null; theTelefono2 = null; theTelefono3 = null;

				// When theSqlTransaction is null, this method owns _transaction and must end it
				// itself. A transaction supplied by the caller is never committed or rolled back
				// here, so the caller can group this read with other work.
				SqlTransaction _transaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
				try
				{
					GETTELEFONIPRINCIPALICONTATTO _getTelefoniPrincipali = new GETTELEFONIPRINCIPALICONTATTO();
					_getTelefoniPrincipali.INPUT_ID_CONTATTO.Value = this.ID_RGD;
					DataTable _telefoniPrincipali = new DataTable();
					// A driver failure is turned into an exception so it takes the same rollback
					// path as any other error. The outer catch then replaces theErrorMessage with
					// one built from that exception.
					if (!SqlServerDriver.ReadCustomTable(_getTelefoniPrincipali, _transaction, out _telefoniPrincipali, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage); 
		
					// Rows[0] needs at least one result row. On an empty table the indexer throws
					// IndexOutOfRangeException, which rolls back an owned transaction and makes
					// the method return false.
					if (_telefoniPrincipali.Rows[0]["TELEFONO1"] != System.DBNull.Value) theTelefono1 = _telefoniPrincipali.Rows[0]["TELEFONO1"].ToString();
					if (_telefoniPrincipali.Rows[0]["TELEFONO2"] != System.DBNull.Value) theTelefono2 = _telefoniPrincipali.Rows[0]["TELEFONO2"].ToString();
					if (_telefoniPrincipali.Rows[0]["TELEFONO3"] != System.DBNull.Value) theTelefono3 = _telefoniPrincipali.Rows[0]["TELEFONO3"].ToString();
					
					// Commits only the transaction opened at the start of this method.
					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(_transaction);
				}
				catch
				{
					// Rolls back only an owned transaction, then rethrows so the outer catch can
					// build the ErrorMessage.
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(_transaction);
					throw;
				}
				
				return true;
			}
			catch (Exception _exc)
			{
				// Resets every output after a failure, so a caller never receives values that were
				// only partly filled before the error.
				theErrorMessage = new ErrorMessage(_exc);
				theTelefono1 = null; theTelefono2 = null; theTelefono3 = null;
				return false;
			}
		}

		/// <summary>
		/// Same flow as the main-phone reader, but runs GETTELEFONISECONDARICONTATTO and maps
		/// MOBILE1, MOBILE2, FAX1 and FAX2 to the four outputs. Each value is null when its column
		/// is DBNull.
		/// </summary>
		public bool GetContattiTelefoniciSecondari(SqlTransaction theSqlTransaction, 
			out string theMobile1, out string theMobile2, out string theFax1, out string theFax2,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theMobile1 = null; theMobile2 = null; theFax1 = null; theFax2 = null;

				SqlTransaction _transaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
				try
				{
					GETTELEFONISECONDARICONTATTO _getTelefoniSecondari = new GETTELEFONISECONDARICONTATTO();
					_getTelefoniSecondari.INPUT_ID_CONTATTO.Value = this.ID_RGD;
					DataTable dt = new DataTable();
					// As in the other readers, a false result from the driver is rethrown so the
					// owned transaction is rolled back.
					if (!SqlServerDriver.ReadCustomTable(_getTelefoniSecondari, _transaction, out dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage); 
		
					if (dt.Rows[0]["MOBILE1"] != System.DBNull.Value) theMobile1 = dt.Rows[0]["MOBILE1"].ToString();
					if (dt.Rows[0]["MOBILE2"] != System.DBNull.Value) theMobile2 = dt.Rows[0]["MOBILE2"].ToString();
					if (dt.Rows[0]["FAX1"] != System.DBNull.Value) theFax1 = dt.Rows[0]["FAX1"].ToString();
					if (dt.Rows[0]["FAX2"] != System.DBNull.Value) theFax2 = dt.Rows[0]["FAX2"].ToString();
					
					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(_transaction);
				}
				catch
				{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(_transaction);
					throw;
				}
				
				return true;
			}
			catch (Exception _exc)
			{
				theErrorMessage = new ErrorMessage(_exc);
				theMobile1 = null; theMobile2 = null; theFax1 = null; theFax2 = null;
				return false;
			}
		}

		/// <summary>
		/// Runs GETLINKWEBCONTATTO for this contact and returns the WEB1 and WEB2 columns of its
		/// first row. A DBNull column gives a null link.
		/// </summary>
		public bool GetContattiLinkWeb(SqlTransaction theSqlTransaction,
			out string theLinkWeb1, out string theLinkWeb2,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theLinkWeb1 = null; theLinkWeb2 = null;

				SqlTransaction _transaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
				try
				{
					GETLINKWEBCONTATTO _getLinkWeb = new GETLINKWEBCONTATTO();
					_getLinkWeb.INPUT_ID_CONTATTO.Value = this.ID_RGD;
					DataTable dt = new DataTable();
					if (!SqlServerDriver.ReadCustomTable(_getLinkWeb, _transaction, out dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage); 
		
					if (dt.Rows[0]["WEB1"] != System.DBNull.Value) theLinkWeb1 = dt.Rows[0]["WEB1"].ToString();
					if (dt.Rows[0]["WEB2"] != System.DBNull.Value) theLinkWeb2 = dt.Rows[0]["WEB2"].ToString();
					
					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(_transaction);
				}
				catch
				{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(_transaction);
					throw;
				}
				
				return true;
			}
			catch (Exception _exc)
			{
				theErrorMessage = new ErrorMessage(_exc);
				theLinkWeb1 = null; theLinkWeb2 = null;
				return false;
			}
		}

		/// <summary>
		/// Runs GETINDIRIZZOPRINCIPALECONTATTO and returns seven address columns from its first
		/// row. REGIONE is included here, unlike the secondary and fiscal address readers.
		/// </summary>
		public bool GetIndirizzoPrincipale(SqlTransaction theSqlTransaction, 
			out string theIndirizzo, out string theComune, out string theProvinciaNome, out string theProvinciaSigla,
			out string theCap, out string theRegione, out string theNazione, 
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theIndirizzo = null; theComune = null;
				theProvinciaNome = null; theProvinciaSigla = null; theCap = null; theRegione = null;
				theNazione = null; 

				SqlTransaction _transaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
				try
				{
					GETINDIRIZZOPRINCIPALECONTATTO _sel = new GETINDIRIZZOPRINCIPALECONTATTO();
					_sel.INPUT_ID_CONTATTO.Value = this.ID_RGD;
					DataTable _domDt = new DataTable();
					// An empty result is not treated as "no address": the Rows[0] accesses below
					// throw, and the method returns false.
					if (!SqlServerDriver.ReadCustomTable(_sel, _transaction, out _domDt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					if (_domDt.Rows[0]["INDIRIZZO"] != System.DBNull.Value) theIndirizzo = _domDt.Rows[0]["INDIRIZZO"].ToString();
					if (_domDt.Rows[0]["COMUNE"] != System.DBNull.Value) theComune = _domDt.Rows[0]["COMUNE"].ToString();
					if (_domDt.Rows[0]["PROVINCIA_NOME"] != System.DBNull.Value) theProvinciaNome = _domDt.Rows[0]["PROVINCIA_NOME"].ToString();
					if (_domDt.Rows[0]["PROVINCIA_SIGLA"] != System.DBNull.Value) theProvinciaSigla = _domDt.Rows[0]["PROVINCIA_SIGLA"].ToString();
					if (_domDt.Rows[0]["CAP"] != System.DBNull.Value) theCap = _domDt.Rows[0]["CAP"].ToString();
					if (_domDt.Rows[0]["REGIONE"] != System.DBNull.Value) theRegione = _domDt.Rows[0]["REGIONE"].ToString();
					if (_domDt.Rows[0]["NAZIONE"] != System.DBNull.Value) theNazione = _domDt.Rows[0]["NAZIONE"].ToString();

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(_transaction);
				}
				catch
				{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(_transaction);
					throw;
				}

				return true;
			}
			catch (Exception _exc)
			{
				theErrorMessage = new ErrorMessage(_exc);
				theIndirizzo = null; theComune = null; theProvinciaNome = null; 
				theProvinciaSigla = null; theCap = null; theRegione = null; theNazione = null;
				return false;
			}
		}

		/// <summary>
		/// Runs GETINDIRIZZOSECONDARIOCONTATTO and returns the same address columns as the
		/// main-address reader, except REGIONE.
		/// </summary>
		public bool GetIndirizzoSecondario(SqlTransaction theSqlTransaction, 
			out string theIndirizzo, out string theComune, out string theProvinciaNome, out string theProvinciaSigla,
			out string theCap, out string theNazione, 
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theIndirizzo = null; theComune = null;
				theProvinciaNome = null; theProvinciaSigla = null; theCap = null; 
				theNazione = null; 

				SqlTransaction _transaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
				try
				{
					GETINDIRIZZOSECONDARIOCONTATTO _sel = new GETINDIRIZZOSECONDARIOCONTATTO();
					_sel.INPUT_ID_CONTATTO.Value = this.ID_RGD;
					DataTable _domDt = new DataTable();
					if (!SqlServerDriver.ReadCustomTable(_sel, _transaction, out _domDt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					if (_domDt.Rows[0]["INDIRIZZO"] != System.DBNull.Value) theIndirizzo = _domDt.Rows[0]["INDIRIZZO"].ToString();
					if (_domDt.Rows[0]["COMUNE"] != System.DBNull.Value) theComune = _domDt.Rows[0]["COMUNE"].ToString();
					if (_domDt.Rows[0]["PROVINCIA_NOME"] != System.DBNull.Value) theProvinciaNome = _domDt.Rows[0]["PROVINCIA_NOME"].ToString();
					if (_domDt.Rows[0]["PROVINCIA_SIGLA"] != System.DBNull.Value) theProvinciaSigla = _domDt.Rows[0]["PROVINCIA_SIGLA"].ToString();
					if (_domDt.Rows[0]["CAP"] != System.DBNull.Value) theCap = _domDt.Rows[0]["CAP"].ToString();
					if (_domDt.Rows[0]["NAZIONE"] != System.DBNull.Value) theNazione = _domDt.Rows[0]["NAZIONE"].ToString();

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(_transaction);
				}
				catch
				{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(_transaction);
					throw;
				}

				return true;
			}
			catch (Exception _exc)
			{
				theErrorMessage = new ErrorMessage(_exc);
				theIndirizzo = null; theComune = null; theProvinciaNome = null; 
				theProvinciaSigla = null; theCap = null;  theNazione = null;
				return false;
			}
		}

		/// <summary>
		/// Runs GETINDIRIZZOFISCALEAZIENDACONT and reports through theExist whether a fiscal
		/// address was found, then fills the address outputs only in that case. The return value
		/// signals success or failure of the read, not whether the address exists.
		/// </summary>
		public bool GetIndirizzoFiscaleAzienda(SqlTransaction theSqlTransaction, 
			out bool theExist, out string theIndirizzo, out string theComune, out string theProvinciaNome, out string theProvinciaSigla,
			out string theCap, out string theNazione, 
			out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theExist = false;
				theIndirizzo = null; theComune = null;
				theProvinciaNome = null; theProvinciaSigla = null; theCap = null; 
				theNazione = null; 

				SqlTransaction _transaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();
				try
				{
					GETINDIRIZZOFISCALEAZIENDACONT _sel = new GETINDIRIZZOFISCALEAZIENDACONT();
					_sel.INPUT_ID_CONTATTO.Value = this.ID_RGD;
					DataTable _domDt = new DataTable();
					if (!SqlServerDriver.ReadCustomTable(_sel, _transaction, out _domDt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					// Existence is decided only by ID_INDIRIZZO. For example, a row with
					// ID_INDIRIZZO set to DBNull and COMUNE holding a value gives theExist =
					// false, and theComune stays null.
					if (_domDt.Rows[0]["ID_INDIRIZZO"] != System.DBNull.Value) theExist = true;

					// Address columns are read only when the address exists, so every address
					// output stays null when theExist is false.
					if (theExist)
					{
						if (_domDt.Rows[0]["INDIRIZZO"] != System.DBNull.Value) theIndirizzo = _domDt.Rows[0]["INDIRIZZO"].ToString();
						if (_domDt.Rows[0]["COMUNE"] != System.DBNull.Value) theComune = _domDt.Rows[0]["COMUNE"].ToString();
						if (_domDt.Rows[0]["PROVINCIA_NOME"] != System.DBNull.Value) theProvinciaNome = _domDt.Rows[0]["PROVINCIA_NOME"].ToString();
						if (_domDt.Rows[0]["PROVINCIA_SIGLA"] != System.DBNull.Value) theProvinciaSigla = _domDt.Rows[0]["PROVINCIA_SIGLA"].ToString();
						if (_domDt.Rows[0]["CAP"] != System.DBNull.Value) theCap = _domDt.Rows[0]["CAP"].ToString();
						if (_domDt.Rows[0]["NAZIONE"] != System.DBNull.Value) theNazione = _domDt.Rows[0]["NAZIONE"].ToString();
					}

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(_transaction);
				}
				catch
				{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(_transaction);
					throw;
				}

				// Reached both when the address exists and when it does not; callers must check
				// theExist to tell these cases apart.
				return true;
			}
			catch (Exception _exc)
			{
				theErrorMessage = new ErrorMessage(_exc);
				// theExist is reset along with the strings so a failed read never reports an
				// address as present.
				theExist = false;
				theIndirizzo = null; theComune = null; theProvinciaNome = null; 
				theProvinciaSigla = null; theCap = null;  theNazione = null;
				return false;
			}
		}

		/// <summary>
		/// Fills a fixed list of three key and display-text pairs for a gender choice.
		/// theCustomData and theParentKeys are not read, and theDefaultValue is always null on
		/// success.
		/// </summary>
		public bool UIGetListaPersonGender(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, string>> theListaPersonGender, out Object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaPersonGender = new List<KeyValuePair<Object, string>>();

				// Key "O" is paired with empty display text, so this choice shows as blank. "M"
				// and "F" show their own keys as text.
				theListaPersonGender.Add(new KeyValuePair<Object, string>("O", ""));
				theListaPersonGender.Add(new KeyValuePair<Object, string>("M", "M"));
				theListaPersonGender.Add(new KeyValuePair<Object, string>("F", "F"));

				return true;
			}
			catch (Exception _exc)
			{
				// Only the list construction could throw here; on failure the list and default
				// value are both returned as null.
				theErrorMessage = new ErrorMessage(_exc);
				theListaPersonGender = null;
				theDefaultValue = null;
				return false;
			}
		}
	}
}
