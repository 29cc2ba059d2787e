/*
 * Describes a stored e-mail message linked to a parent FPTR record and an APOP account. It holds
 * sender, recipient, subject, body and server message IDs, and a status workflow carried by five
 * date fields. Each status field binds a code (BOZZA, DLEGG, SCART, LETTO, ARCHI) and lists the
 * states it may be entered from. Before any native status change, a move to SCART is refused
 * unless a note is present. GetSummary builds a one-line caption, and the two file methods run
 * custom queries keyed on ID_RGD and turn each returned row into an FPTR.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SMT.Queries;
//---------------------------------------------------------------------------

namespace Beltevan.SDK.Core.Modules.SMT.Classes
{
	[TableBinding( "SYS_SMT_MESE", false, true, false )]
	[ModelNumber( "MSTSYS-PRJ-ERP-SMT-MESE" )]
	public class MESE : BoundEntity
	{
		// ------------------
		// **BINDING FIELDS**
		// ------------------

		[FieldBinding( "MESSORIG_UID", null, false, false, "ID FPTR Messaggio" ) ]
		[FieldRuleString( "UID", false, null )]
		[ParentBinding( typeof( Modules.DMS.Classes.FPTR ) )]
		[PartNumber( "ZN1396CD" )]
		public string					MESSORIG_UID;

		[FieldBinding( "IDAPOP___UID", null, false, true, "ID Account"    ) ]
		[FieldRuleString( "UID",  true, null )]
		[ParentBinding( typeof(APOP)    )]
		[PartNumber( "ZN2396CD" )]
		public string					IDAPOP_UID;

		[FieldBinding( "HTML_____SNG", null, false, false, "HTML" ) ]
		[FieldRuleBoolean( "SNG",  false )]
		[PartNumber( "XN4396CD" )]
		public bool						HTML_SNG;

		[FieldBinding( "MAILDEST_EML", null, false, false, "Email del Destinatario"                 ) ]
		[FieldRuleString( "EML",  true, null      )]
		[PartNumber( "XN5396CD" )]
		public string					MAILDEST_EML;

		[FieldBinding( "MAILMITT_EML", null, false, false, "Email del Mittente"                    ) ]
		[FieldRuleString( "EML",  true, null      )]
		[PartNumber( "XN6396CD" )]
		public string					MAILMITT_EML;

		[FieldBinding( "OGGETTO__TXG", null, false, false, "Oggetto"                               ) ]
		[FieldRuleString( "TXG", false, null      )]
		[PartNumber( "XN7396CD" )]
		public string					OGGETTO_TXG;

		[FieldBinding( "TESTO____TXX", null, false, false, "Testo"                                 ) ]
		[FieldRuleString( "TXX", false, null      )]
		[PartNumber( "XN8396CD" )]
		public string					TESTO_TXX;

		[FieldBinding	("DATARICE_DTC", null, false, false, "Data Ricezione" )]
		[FieldRuleDate	(0L, 3155378112000000000L, true, true, 0L  )]
		[PartNumber( "XN9396CD" )]
		public DateTime?				DATARICE_DTC;

		[FieldBinding( "HASH_____TXG", null, false, false, "Hash"                                  ) ]
		[FieldRuleString( "TXG",  true, null      )]
		[PartNumber( "YN7396CD" )]
		public string					HASH_TXG;

		[FieldBinding( "IDMESSRV_TXG", null, false, false, "ID Messaggio Server"                   ) ]
		[FieldRuleString( "TXG",  true, null      )]
		[PartNumber( "ZN3396CD" )]
		public string					IDMESSRV_TXG;

		[FieldBinding( "URGENTE__SNG", null, false, false, "Urgente" ) ]
		[FieldRuleBoolean( "SNG",  false )]
		[PartNumber( "AN1396DD" )]
		public bool						URGENTE_SNG;

		[FieldBinding( "IDMESSMT_TXC", null, false, false, "ID Messaggio SMTP"                     ) ]
		[FieldRuleString( 0, 995, null, false, null      )]
		[PartNumber( "AN2396DD" )]
		public string					IDMESSMT_TXC;

		/// <summary>
		/// The binding carries the SQL Server expression GETDATE(), and the transition from null
		/// makes BOZZA the state a message enters when it has no prior status.
		/// </summary>
		[FieldBinding	("DTBOZZA__DTC", "GETDATE()", true, true, "Data di Bozza" ) ]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L  ) ]
		[PartNumber( "AN3396DD" )]
		[FieldStatusBinding           ( "In bozza", "BOZZA" )]
		[FieldStatusTransition        ( null, 10, "Messo in bozza" )]
		public DateTime?				DTBOZZA_DTC;

		/// <summary>
		/// DLEGG can be entered from BOZZA, SCART and LETTO, so a discarded or read message can be
		/// put back into this state.
		/// </summary>
		[FieldBinding	("DTDALEGG_DTC" , null, true, true, "Data Da Leggere"                                              ) ]
		[FieldRuleDate					(0L, 3155378112000000000L, true, false, 0L  ) ]
		[PartNumber( "AN4396DD" )]
		[FieldStatusBinding             ("Da leggere",	"DLEGG")]
		[FieldStatusTransition          ("BOZZA",       10, "Imposta da leggere" )]
		[FieldStatusTransition  		("SCART"   ,    20, "Rimetti da leggere" )]
		[FieldStatusTransition  		("LETTO"   ,    30, "Rimetti da leggere" )]
		public DateTime?				DTDALEGG_DTC;

		/// <summary>
		/// SCART is reachable only from DLEGG, and entering it needs a note (see
		/// OnBeforeSetNativeStatus).
		/// </summary>
		[FieldBinding	("DTSCARTO_DTC" , null, true, true, "Data di Scarto"                                      ) ]
		[FieldRuleDate					( 0L, 3155378112000000000L, true, false, 0L  ) ]
		[PartNumber( "AN5396DD" )]
		[FieldStatusBinding				("Scartato",    "SCART")]
		[FieldStatusTransition			("DLEGG"   , 10,"Scarta" )]
		public DateTime?				DTSCARTO_DTC;

		/// <summary>
		/// LETTO is entered from DLEGG or back from ARCHI, while ARCHI below can be entered only
		/// from LETTO.
		/// </summary>
		[FieldBinding	("DTLETTUR_DTC" , null, true, true, "Data di Lettura"                                        ) ]
		[FieldRuleDate					( 0L, 3155378112000000000L, true, false, 0L  ) ]
		[PartNumber( "AN6396DD" )]
		[FieldStatusBinding				("Letto",	    "LETTO"    )]
		[FieldStatusTransition			("DLEGG",       10, "Imposta come letto" )]
		[FieldStatusTransition			("ARCHI",       20, "Togli da archivio"  )]
		public DateTime?				DTLETTUR_DTC;

		[FieldBinding	("DTARCHI__DTC" , null, true, true, "Data di archiviazione"                                     ) ]
		[FieldRuleDate					( 0L, 3155378112000000000L, true, false, 0L  ) ]
		[PartNumber( "AN7396DD" )]
		[FieldStatusBinding				("Archiviato",	"ARCHI"    )]
		[FieldStatusTransition			("LETTO",		10,	"Archivia" )]
		public DateTime?				DTARCHI_DTC;


		/// <summary>
		/// Only a null value here blocks the move to SCART, so the note has to be set before that
		/// status change is requested.
		/// </summary>
		[FieldBinding ("NOTE_____TXX", null, true, false, "Note"                ) ]
		[FieldRuleString ("TXX", false,null)]
		[PartNumber( "FN2396DD" )]
		public string NOTE_TXX;
		//---------------------------------------------------------------------------
		public override bool GetSummary( SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage )
		{
			try
			{
				theErrorMessage = null;
        
				// DATARICE_DTC.Value throws when no receive date is set, which lands in the catch
				// and returns false with an empty summary. Otherwise the text is the date as
				// day/month/year hour:minute, then " - ", the sender and the subject in brackets.
				// A null subject drops the brackets, while an empty one leaves " []".
				theSummaryText = DATARICE_DTC.Value.ToString( "dd/MM/yyyy HH:mm" ) + " - " + MAILMITT_EML + ( OGGETTO_TXG == null ? "" : " [" + OGGETTO_TXG + "]" );

        return true;

			}
      catch( Exception e )
      {
        theErrorMessage = new ErrorMessage( e );

        theSummaryText = "";
        
        return false;
      }
		}
		//---------------------------------------------------------------------------
		
		protected override bool OnBeforeStateChanged( SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage )
		{
			return base.OnBeforeStateChanged( theSqlTransaction, theStateId, out  theErrorMessage );
			
		}

		protected override bool OnAfterStateChanged( SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage )
		{
			return base.OnAfterStateChanged( theSqlTransaction, theStateId, out  theErrorMessage );
		}
		//---------------------------------------------------------------------------
		
		protected override bool OnBeforeSetNativeStatus( SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage )
		{
			try
			{
				// ToUpper makes the code comparison ignore case; an empty-string note passes. A
				// null target code throws and is returned as an error through the catch.
				if( theTargetNativeStatusCode.ToUpper() == "SCART" &&  NOTE_TXX == null )
				{
					theErrorMessage = new ErrorMessage("Il messaggio è stato scartato ma il sistema non ha inserito una nota in riferimento alle motivazioni.",  ErrorMessage.ErrorMessageTypes.LogicalViolation );
					return false;
				}

			
				// Reached only when the note check passes, so the base status handling still runs
				// for every other move.
				return base.OnBeforeSetNativeStatus( theSqlTransaction, theCurrentNativeStatusCode, theTargetNativeStatusCode, theWorkflowTransitionNote, theCustomData, out theErrorMessage );
			}   
			catch( Exception e )
			{
				theErrorMessage = new ErrorMessage( e );

				return false;
			}
		}

		//---------------------------------------------------------------------------
		
		public bool GetFilesAllegati( SqlTransaction theSqlTransaction, out List<Modules.DMS.Classes.FPTR> theFiles, out ErrorMessage theErrorMessage )
		{
			try
			{
				theErrorMessage = null;
        
				// The capitalised TheSqlTransaction is a separate variable from the parameter,
				// since C# names are case-sensitive. It holds the caller's transaction when one is
				// given, otherwise a new one that this method must commit or roll back itself.
				SqlTransaction TheSqlTransaction = theSqlTransaction == null ? SqlServerDriver.GetTransaction() : theSqlTransaction;

				System.Data.DataTable theResult = null;
        
				try
				{
					if( SqlServerDriver.ReadCustomTable( new Modules.SMT.Queries.GETFILEALLEGATIMESSAGGIENTRATA{ INPUT_ID = { Value = ID_RGD } }, TheSqlTransaction, out theResult, out theErrorMessage ) == false )
						throw new ErrorMessageException( theErrorMessage );
          
					// Only a transaction opened here is committed or rolled back; a transaction
					// passed in by the caller is left open for the caller to finish.
					if( theSqlTransaction == null )
						SqlServerDriver.CommitTransaction( TheSqlTransaction );
				}
				catch( Exception )
				{
					if( theSqlTransaction == null )
						SqlServerDriver.RollbackTransaction( TheSqlTransaction );
            
					// Rethrows with whatever theErrorMessage holds at this point, and the outer
					// catch wraps it again, so the method returns false with theFiles set to null.
					throw new ErrorMessageException( theErrorMessage );
				}

				// Each row becomes a fresh FPTR filled by LoadFromDataRow; a query with no rows
				// yields an empty list and true.
				theFiles = new List<Modules.DMS.Classes.FPTR>();

				foreach( System.Data.DataRow rw in theResult.Rows )
				{
					Modules.DMS.Classes.FPTR thePostBox = new Modules.DMS.Classes.FPTR();
          
					thePostBox.LoadFromDataRow( rw );
          
					theFiles.Add( thePostBox );
				}

				return true;
			}
			catch( Exception e )
			{
				theErrorMessage = new ErrorMessage( e );
				theFiles = null;
        
				return false;
			}
		}
		
		//---------------------------------------------------------------------------
		public bool GetFilesRisorse( out List<Modules.DMS.Classes.FPTR> theFiles, out ErrorMessage theErrorMessage )
		{
			try
			{
				
				System.Data.DataTable theResult = null;
        
				// This overload takes no transaction from the caller. A failed read throws into
				// the catch below, which returns false with theFiles null.
				if( SqlServerDriver.ReadCustomTable(new Modules.SMT.Queries.GETFILERISORSAMESSAGGIENTRATA{ INPUT_ID = { Value = ID_RGD } }, out theResult, out theErrorMessage ) == false )
					throw new ErrorMessageException( theErrorMessage );
          

				// On success theErrorMessage keeps whatever ReadCustomTable set, unlike
				// GetFilesAllegati, which sets it to null first.
				theFiles = new List<Modules.DMS.Classes.FPTR>();

				foreach( System.Data.DataRow rw in theResult.Rows )
				{
					Modules.DMS.Classes.FPTR thePostBox = new Modules.DMS.Classes.FPTR();
          
					thePostBox.LoadFromDataRow( rw );
          
					theFiles.Add( thePostBox );
				}

				return true;
			}
			catch( Exception e )
			{
				theErrorMessage = new ErrorMessage( e );
				theFiles = null;
        
				return false;
			}
		}
		
	}
}
