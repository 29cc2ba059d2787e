/*
 * Checks the installed licences for the product model number BELTEVAN_MN against module part
 * numbers and the quantities in use, through Taldaro's VerifyLicence. Grant requires a given
 * quantity and throws on refusal, while TryGrant asks for one unit and turns only a licence
 * refusal into false. ValidateServerLicensing calls Grant in a fixed order: the core module,
 * database licences per endpoint, user licences per active user summed over every host header,
 * then add-on licences per distinct add-on module. Each method logs under the LICENSING category,
 * and logs and rethrows any failure.
 */
using System;
using System.Collections;
using System.Data;

using Beltevan.SDK.Core.Platform;

using Taldaro.Licence.Core;
using Taldaro.Logger.Core;

namespace Beltevan.SRV.Core
{
	internal class Licensing
	{
		//main *Product part number
		public const string BELTEVAN_MN="TELNEREX-LIC";
		
		//Beltevan *modules part numbers
		public const string MODULE_CORE_SERVICES_PN		= "VN7376ID";
		public const string MODULE_MASSIVE_MAILING_PN	= "VN9376ID"; //massive notifications
		public const string MODULE_WORKFLOW_NOTIFICATONS_PN= "WN0376ID"; //workflow notifications
		public const string MODULE_FILE_POSTPROCESSING_PN= "WN1376ID"; //file post processing
		public const string MODULE_ARCHIVIAZIONE_DOCUMENTALE_PN= "ZN1376ID"; //archiviazione documentale
		public const string MODULE_CMS_PN = "WN3376ID"; //c.m.s.

		//Number of add-on modules
		public const string MODULE_SERVIZIO_AGGIUNTIVO_PN= "ZN8376ID";

		//license user
		public const string MODULE_LICENZA_UTENTE_PN= "YN8376ID";
	
		//license database
		public const string MODULE_LICENZA_DATABASE_PN= "YN9376ID";

		
		//*Grants a module for requested quantity. If not, an exception is raised
		internal static void Grant( string theModulePN, int theRequestedQuantity )
		{
			try
			{
				Logger.LogEvent(LogLevels.logINFORMATION, "{58C10B50-E380-47A1-9190-4C9D67CAEDB6}", 1000, "LICENSING", "Granting Module", new String[] { "theModule=" + theModulePN, "theRequestedQuantity=" + theRequestedQuantity });

				// The quantity is passed as given, the model number is always BELTEVAN_MN, and
				// each call checks exactly one part number.
				Taldaro.Licence.Core.Utility.VerifyLicence( BELTEVAN_MN, new string[] { theModulePN }, theRequestedQuantity );
			}
			catch( Exception aException )
			{
				Logger.LogEvent(LogLevels.logERROR, "{759C3A8E-06FD-45CB-A880-486CE0CCA9B5}", 1000, "LICENSING", aException.Message);
				throw aException;
			}
		}
		
		//*Tries to grant a module. The result is a boolean status
		internal static bool TryGrant( string theModulePN )
		{
			try
			{
				Logger.LogEvent(LogLevels.logINFORMATION, "{FE904032-70DC-4D04-8A79-C8D2E32DF60F}", 1000, "LICENSING", "Verify Module activation", new String[] { "theModule=" + theModulePN });

				try
				{
					Taldaro.Licence.Core.Utility.VerifyLicence( BELTEVAN_MN, new string[] { theModulePN }, 1 );
					return true;
				}
				catch( LicenceException ex )
				{
					// A licence refusal is logged as a warning, not an error, and returns false,
					// so the outer catch never sees it.
					Logger.LogEvent(LogLevels.logWARNING, "{2D9A991C-D0BB-4C4B-A168-815435B7E4D1}", 1000, "LICENSING", ex.Message, new String[] { "theModule=" + theModulePN });
					return false;
				}
				catch( Exception aGenericException )
				{
					// Any other failure goes on to the outer catch, which logs it as an error and
					// rethrows it to the caller.
					throw aGenericException;
				}
			}
			catch( Exception aException )
			{
				Logger.LogEvent(LogLevels.logERROR, "{4F037017-798D-4C7F-8589-944488997771}", 1000, "LICENSING", aException.Message);
				throw aException;
			}
		}
		
		//*Validate Server license
		internal static void ValidateServerLicensing()
		{
			try
			{
				//*Is Core Module active ?
				Grant( MODULE_CORE_SERVICES_PN, 1 );
				
				//*Endpoints >>> database licences
				int aDBEndpoints = Endpoints.GetEndpointsCount();
				// One database licence is required for each endpoint counted by
				// Endpoints.GetEndpointsCount.
				Grant( MODULE_LICENZA_DATABASE_PN, aDBEndpoints );
					
				//*Counts Active Users
				int anActiveUsers = 0;

				// Active users are read per host header and summed, and the first host whose read
				// fails aborts the whole validation.
				foreach ( string aHostName in Endpoints.GetHostHeaders() )
				{
					DataTable aCounterRecordset = new DataTable();
					ErrorMessage anErrorMessage = null;
					
					//*Read counter from database
					bool aResult = Endpoints.ReadCustomTable( aHostName, "SEC_COUNTACTIVEUSERS", new SortedList(),
						out aCounterRecordset,
						out anErrorMessage );
					
					if ( aResult == false ) 
					{
						Logger.LogEvent(LogLevels.logERROR, "{50CA3ED4-A843-4307-8382-79FE6917EF5D}", 1000, "LICENSING", "Error reading users count from " + aHostName );
						throw new Exception( anErrorMessage.Message );
					}

					// The counter is the first cell of the first row, so a table with no rows
					// makes this indexer throw, and the outer catch logs and rethrows that.
					anActiveUsers += Convert.ToInt32( aCounterRecordset.Rows[0][0] );
				}

				//*Users >>> user licences
				Grant( MODULE_LICENZA_UTENTE_PN, anActiveUsers );

				//*Retrieve all licences
				Licence[] aBeltevanLicences = Taldaro.Licence.Core.Utility.GetAllLicences();

				//*Count Modules
				Hashtable aModulesFound = new Hashtable();
				
				// Licences for other model numbers are skipped, and only the four add-on part
				// numbers below are counted; the CMS part number is not among them.
				foreach( Licence aLicence in aBeltevanLicences ) 
				{
					//*only beltevan licences
					if ( aLicence.Product.ModelNumber != BELTEVAN_MN ) continue;

					foreach ( Module mod in aLicence.Modules ) 
					{
						//*only 'servizi aggiuntivi' (massive notifications, workflow notifications, file postprocessing, archiviazione documentale)
						if ( mod.PartNumber != MODULE_MASSIVE_MAILING_PN &&
							mod.PartNumber != MODULE_WORKFLOW_NOTIFICATONS_PN &&
							mod.PartNumber != MODULE_FILE_POSTPROCESSING_PN &&
							mod.PartNumber != MODULE_ARCHIVIAZIONE_DOCUMENTALE_PN
							) continue;

						// The Hashtable serves as a set, so a part number found in several
						// licences counts once. For example, massive mailing in two licences plus
						// workflow notifications in one gives a count of 2.
						if ( aModulesFound.Contains( mod.PartNumber ) == false )
							aModulesFound.Add( mod.PartNumber, null );
					}
				}

				//*Modules >>> add-on modules
				Grant( MODULE_SERVIZIO_AGGIUNTIVO_PN, aModulesFound.Count );
				
			}
			catch( Exception aException )
			{
				Logger.LogEvent(LogLevels.logERROR, "{C3EFE93F-DCB4-4F3E-AA96-4DDA746238C7}", 1000, "LICENSING", aException.Message);
				// A refusal from any Grant stops the later checks; Grant has already logged it,
				// and it is logged again here before it reaches the caller.
				throw aException;
			}
		}
	}
}
