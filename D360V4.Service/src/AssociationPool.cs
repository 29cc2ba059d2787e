/*
 * Keeps the live DICOM associations in a sorted table keyed by association ID, with one lock
 * guarding it. Add takes a new ID from the static PoolSynchronizer, which every pool in the
 * process shares, sets it on the association and stores it. Remove terminates the association,
 * drops it from the table and returns its ID to PoolSynchronizer. Each add and each remove also
 * moves the ASSOCIATIONS performance counter by one.
 */
using System;
using System.Collections;
using Taldaro.Logger.Core;
using D360V4.Core;

namespace D360V4.Service
{
	/// <summary>
	/// Represents the association pool, a list of all DICOM connections currently
	/// active.
	/// </summary>
	public class AssociationPool
	{
		#region Private fields
		private string ourLogModule;
		/// <summary>
		/// Sorted by key, so GetByIndex(0) in RemoveAll returns the entry with the lowest ID still
		/// present.
		/// </summary>
		private SortedList ourAssociationsTable = new SortedList();
		/// <summary>
		/// Guards every read and write of ourAssociationsTable. The ID registry in PoolSynchronizer
		/// has its own separate lock.
		/// </summary>
		private Object ourAssociationsTableLock = new Object();
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor of the class.
		/// </summary>
		/// <param name="theLogModule">The module associated with this object.</param>
		internal AssociationPool(String theLogModule)
		{
			try
			{
				Logger.LogEvent(LogLevels.Debug, "{9C254B24-358F-4b40-8D17-4BA77CAD3A24}", LogCodes.METHOD_DESCRIPTION,
					theLogModule, "Initializing Association Pool");
				ourLogModule = theLogModule;
			}
			catch (System.Exception ex)
			{
				Logger.LogEvent(LogLevels.Trapped, "{C6C20C9E-3BBA-4203-8668-BB7DE46F5C94}", LogCodes.UNEXPECTED_METHOD_EXCEPTION,
					theLogModule, ex.Message);
				throw ex;
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Adds a new association to the pool
		/// </summary>
		/// <param name="theAssociation">The association</param>
		internal void Add(AssociationBase theAssociation)
		{
			try
			{
				Logger.LogEvent(LogLevels.Debug, "{BD3B31BE-9748-422b-BCB2-33417B6FAC90}", LogCodes.METHOD_DESCRIPTION,
					ourLogModule, "Adding Association");
				// IDs start at 1 and increase, and any ID still registered is skipped. For
				// example, if the last ID issued was 5 and 6 is still registered, this call
				// returns 7.
				int vAssociationId = PoolSynchronizer.Add();
				// The ID is set before the insert, so every association in the table can answer
				// AssociationId. Remove and RemoveAll depend on this to find the table key.
				theAssociation.SetAssociationId(vAssociationId);
				lock(ourAssociationsTableLock)
				{
					// SortedList.Add throws ArgumentException if the key is already present. The
					// catch below logs that exception and rethrows it.
					ourAssociationsTable.Add(vAssociationId, theAssociation);
				}
				Logger.LogPerformance(PerformanceChannels.ASSOCIATIONS, 1);
				Logger.LogEvent(LogLevels.Commented, "{204FEC54-CEAA-4549-95FB-935ECCE5919F}", LogCodes.METHOD_DESCRIPTION,
					ourLogModule, "New association. Now AssociationPool contains " + ourAssociationsTable.Count.ToString() + " associations",
					new String[] {"theAssociationId=" + theAssociation.AssociationId.ToString()}
					);

			}
			catch (System.Exception ex)
			{
				Logger.LogEvent(LogLevels.Trapped, "{9832FAF7-5AF0-4a39-B52B-E054E9B9DD51}", LogCodes.UNEXPECTED_METHOD_EXCEPTION,
					ourLogModule, ex.Message);
				throw ex;
			}
		}


		/// <summary>
		/// Works like Add above, but uses the caller's ID instead of taking one from
		/// PoolSynchronizer, so that ID is never entered in PoolSynchronizer's registry. The later
		/// PoolSynchronizer.Remove call in Remove then finds nothing to drop.
		/// </summary>
		internal void Add(AssociationBase theAssociation, int theAssociationId)
		{
			try
			{
				Logger.LogEvent(LogLevels.Debug, "{1C5C76EC-BE25-403a-980D-DA49B86E26DD}", LogCodes.METHOD_DESCRIPTION,
					ourLogModule, "Adding Association",
					new String[] {"theAssociationId=" + theAssociationId.ToString()}
					);
				theAssociation.SetAssociationId(theAssociationId);
				lock(ourAssociationsTableLock)
				{
					ourAssociationsTable.Add(theAssociationId, theAssociation);
				}
				Logger.LogPerformance(PerformanceChannels.ASSOCIATIONS, 1);
				Logger.LogEvent(LogLevels.Commented, "{48ABD0E9-7701-4e80-9BCE-77118D32C9C0}", LogCodes.METHOD_DESCRIPTION,
					ourLogModule, "New association. Now AssociationPool contains " + ourAssociationsTable.Count.ToString() + " associations",
					new String[] {"theAssociationId=" + theAssociationId.ToString()}
					);
			}
			catch (System.Exception ex)
			{
				Logger.LogEvent(LogLevels.Trapped, "{35506DFC-22D6-496b-8606-57760798BA78}", LogCodes.UNEXPECTED_METHOD_EXCEPTION,
					ourLogModule, ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Removes a DICOM association from the pool
		/// </summary>
		/// <param name="theAssociation">The association</param>
		internal void Remove(AssociationBase theAssociation)
		{
			try
			{
				Logger.LogEvent(LogLevels.Debug, "{1D513F26-547C-4a48-9028-5F7FBD0D8A54}", LogCodes.METHOD_DESCRIPTION,
					ourLogModule, "Removing Association");
				// PoolSynchronizer.Add never issues 0. If reading the ID fails below, 0 is the key
				// used for both the table lookup and the registry removal.
				Int32 vAssociationId = 0;
				try
				{
					// AssociationId throws InvalidOperationException when no ID has been set. The
					// empty catch then leaves the ID at 0 and skips Terminate. If Terminate itself
					// throws, the ID has already been read, so removal still goes ahead.
					vAssociationId = theAssociation.AssociationId;
					theAssociation.Terminate();
				}
				catch
				{
					//Could have not been initialized yet
				}
				lock(ourAssociationsTableLock)
				{
					if (ourAssociationsTable.Contains(vAssociationId))
					{
						ourAssociationsTable.Remove(vAssociationId);
					}
				}
				// Frees the ID so that PoolSynchronizer.Add can issue it again. An ID that is not
				// registered is ignored.
				PoolSynchronizer.Remove(vAssociationId);
				Logger.LogPerformance(PerformanceChannels.ASSOCIATIONS, -1);
				Logger.LogEvent(LogLevels.Commented, "{E0393CA7-8618-45d3-A378-EB675ADE07D6}", LogCodes.METHOD_DESCRIPTION,
					ourLogModule, "Association removed. Now AssociationPool contains " + ourAssociationsTable.Count.ToString() + " associations",
					new String[] {"theAssociationId=" + vAssociationId.ToString()}
					);
			}
			catch (System.Exception ex)
			{
				Logger.LogEvent(LogLevels.Trapped, "{8EA2DFA1-5DDE-4f31-8EB3-AF7B75618C6D}", LogCodes.UNEXPECTED_METHOD_EXCEPTION,
					ourLogModule, ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Returns specific DICOM association depending on a given identifier
		/// </summary>
		/// <param name="theAssociationId">Association identification</param>
		internal AssociationBase GetAssociation(Int32 theAssociationId)
		{
			try
			{
				Logger.LogEvent(LogLevels.Debug, "{813DC1EE-0673-4570-8DBA-8A596D4CE034}", LogCodes.METHOD_DESCRIPTION,
					ourLogModule, "Retrieving Association",
					new String[] {"theAssociationId=" + theAssociationId.ToString()}
					);
				// Stays null when the ID is not in the table, and that null is what the caller
				// receives.
				AssociationBase vReturnValue = null;
				lock(ourAssociationsTableLock)
				{
					if (ourAssociationsTable.Contains (theAssociationId))
					{
						vReturnValue = (AssociationBase)ourAssociationsTable [theAssociationId];
					}
				}
				return vReturnValue;
			}
			catch (System.Exception ex)
			{
				Logger.LogEvent(LogLevels.Trapped, "{7C34C66C-F84B-4038-BD10-A1EC6964CD89}", LogCodes.UNEXPECTED_METHOD_EXCEPTION,
					ourLogModule, ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Close and removes all DICOM associations in the pool
		/// </summary>
		internal void RemoveAll()
		{
			try
			{
				Logger.LogEvent(LogLevels.Debug, "{E651FCD6-718F-45bc-AB45-1A0BF779BD8C}", LogCodes.METHOD_DESCRIPTION,
					ourLogModule, "Removing all associations");
				
				// Each pass picks the lowest-ID entry while holding the lock, then calls Remove
				// after releasing it, so OnTerminate runs without the table lock held. The loop
				// ends only when the table is empty.
				while (true)
				{
					bool haveData=false;
					AssociationBase tempAssociation=null;
					lock(ourAssociationsTableLock)
					{
						if (ourAssociationsTable.Count>0)
						{
							haveData=true;
							tempAssociation=(AssociationBase)ourAssociationsTable.GetByIndex(0);
						}
					}
					if (haveData==false) break;
					try
					{
						if (tempAssociation != null)
						{
							// An exception from removing one association is swallowed, so the loop
							// goes on to the rest of the pool.
							Remove(tempAssociation);
						}
					} catch {}
				}

			}
			catch (System.Exception ex)
			{
				Logger.LogEvent(LogLevels.Trapped, "{272B3A90-EA1C-4eae-978D-EFB0F5037844}", LogCodes.UNEXPECTED_METHOD_EXCEPTION,
					ourLogModule, ex.Message);
				throw ex;
			}
		}
		#endregion
	}
}
