/*
 * Stores one priority band for an SMTP server record, with an hour window and a priority range,
 * and stops inserts and updates that would let two bands of the same server share priorities. Both
 * hooks read the parent SMTP by IDSMTP_UID inside the caller's transaction. They then load every
 * sibling FAOR row through the parent reference and compare each row's priority range with this
 * one. The first clash stops the save with an error message. The update hook skips the row whose
 * ID matches this entity, so a record is not compared with itself.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
//---------------------------------------------------------------------------

namespace Beltevan.SDK.Core.Modules.SMT.Classes
{
	[TableBinding( "SYS_SMT_FAOR" )]
	[ModelNumber( "MSTSYS-PRJ-ERP-SMT-FAOR" )]
	public class FAOR : BoundEntity
	{
		// ------------------
		// **BINDING FIELDS**
		// ------------------

		[FieldBinding	("ORARFROM_NMC", null, true, true, "Inizio della Fascia Oraria" )]
		[FieldRuleNumeric ( 0  , 24  , 0,0 )]
		[PartNumber( "EN8366SD" )]
		public decimal					ORARFROM_NMC;

		[FieldBinding	("ORARTO___NMC", null, true, true, "Fine della Fascia Oraria" )]
		[FieldRuleNumeric ( 0  , 24  , 0,0 )] 
		[PartNumber( "EN9366SD" )]
		public decimal					ORARTO_NMC;
    
		/// <summary>
		/// Both priority bounds default to 1, so a new band that sets neither covers only priority
		/// 1.
		/// </summary>
		[FieldBinding ("PRIOTO___NMC", null, true, true, "Priorità a")]
		[FieldRuleNumeric( 1, 5, 0, 1 )]
		[PartNumber( "EN7366SD" )]
		public decimal					PRIOTO_NMC = 1;

		[FieldBinding ("PRIOFROM_NMC", null, true, true, "Priorità da")]
		[FieldRuleNumeric( 1, 5, 0, 1 )]
		[PartNumber( "HN7366SD" )]
		public decimal					PRIOFROM_NMC = 1;

		[FieldBinding ("IDSMTP___UID", null, false, false, "Id SMTP Server")]
		[FieldRuleString("UID"	,true,null)]
		[ParentBinding( typeof( SMTP ) )]
		[PartNumber( "FN0366SD" )]
		public string IDSMTP_UID = null;
    
		//---------------------------------------------------------------------------
		protected override bool OnBeforeCreate( SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage )
		{
			try
			{
				// The parent server must be readable in this transaction; if it is not, its error
				// message is returned unchanged and the insert is refused.
				SMTP theSMTP = new SMTP();
      
				theSMTP.ID_RGD = IDSMTP_UID;
      
				if( theSMTP.Read( theSqlTransaction, out theErrorMessage ) == false )
					return false;

				FAOR theFaor = new FAOR();
      
				System.Data.DataTable theResults = new System.Data.DataTable();

				// Fills theResults with every FAOR row whose IDSMTP___UID points at the parent
				// server, whatever its hour window.
				if( theFaor.Read( new BoundEntity.ParentReference(theSMTP,"IDSMTP___UID") , theResults, out theErrorMessage ) == false )
					return false;



				foreach( System.Data.DataRow rw in theResults.Rows )
				{
					// One FAOR instance is reused for all rows: each row overwrites its fields,
					// then Read runs again in the transaction before the comparison.
					theFaor.LoadFromDataRow( rw );
					
					if( theFaor.Read( theSqlTransaction, out theErrorMessage ) == false )
						return false;
          
					// && binds tighter than ||, so a clash is either the new start lying inside
					// the stored range, or the new end at or above the stored start while the new
					// start is at or below the stored end. With a stored band 2..4, a new band
					// 1..2 fails the first clause (1 >= 2 is false) but matches the second (2 >= 2
					// and 1 <= 4), so it is refused.
					if(PRIOFROM_NMC >= theFaor.PRIOFROM_NMC && PRIOFROM_NMC <= theFaor.PRIOTO_NMC || PRIOTO_NMC >= theFaor.PRIOFROM_NMC && PRIOFROM_NMC <= theFaor.PRIOTO_NMC)
					{
            
						theErrorMessage  = new ErrorMessage("Attenzione! Combinazione di Priorità già presente.");

						return false; 
					}
				}

				return base.OnBeforeCreate( theSqlTransaction, out theErrorMessage );
			}
			catch( Exception e )
			{
				// Any exception, including one thrown during a read, becomes the returned error
				// message instead of propagating to the caller.
				theErrorMessage = new ErrorMessage( e );
        
				return false;
			}
		}
		//---------------------------------------------------------------------------
		protected override bool OnBeforeUpdate( SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage )
		{
			try
			{
				SMTP theSMTP = new SMTP();
      
				theSMTP.ID_RGD = IDSMTP_UID;
      
				if( theSMTP.Read( theSqlTransaction, out theErrorMessage ) == false )
					return false;

				FAOR theFaor = new FAOR();
      
				System.Data.DataTable theResults = new System.Data.DataTable();

				if( theFaor.Read( new BoundEntity.ParentReference(theSMTP,"IDSMTP___UID") , theResults, out theErrorMessage ) == false )
					return false;



				foreach( System.Data.DataRow rw in theResults.Rows )
				{
					theFaor.LoadFromDataRow( rw );
          
					if( theFaor.Read( theSqlTransaction, out theErrorMessage ) == false )
						return false;
          
					if(PRIOFROM_NMC >= theFaor.PRIOFROM_NMC && PRIOFROM_NMC <= theFaor.PRIOTO_NMC || PRIOTO_NMC >= theFaor.PRIOFROM_NMC && PRIOFROM_NMC <= theFaor.PRIOTO_NMC)
					{
						// IDs are compared without regard to case; a null ID on either side throws
						// and ends in the catch below.
						if( theFaor.ID_RGD.ToLower() != this.ID_RGD.ToLower() )
						{
							theErrorMessage  = new ErrorMessage("Attenzione! Combinazione di Priorità già presente.");

							return false;
						}
					}
				}

				return base.OnBeforeUpdate( theSqlTransaction, out theErrorMessage );
			}
			catch( Exception e )
			{
				theErrorMessage = new ErrorMessage( e );
        
				return false;
			}
		}
		//---------------------------------------------------------------------------
	}
}
