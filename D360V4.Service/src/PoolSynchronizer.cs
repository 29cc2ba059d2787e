using System;
using System.Collections;
using System.Collections.Generic;
using D360V4.Core;

namespace D360V4.Service
{
	/// <summary>
	/// Provides a simple mechanism for synchronizing creation/destruction and access to application pool elements
	/// </summary>
	class PoolSynchronizer
	{
		#region private fields
        private static int ourLastId = 0;
		private static Hashtable ourTable = new Hashtable();
		private static Object ourTableLock = new Object();
		#endregion

		#region Public methods
		/// <summary>
		/// Used by the pool to add a new id
		/// </summary>
		/// <returns>The uniqie identifer</returns>
		internal static Int32 Add()
		{
			Int32 vNewId;
			lock(ourTableLock)
			{
				// Wraps back to 0 at the top of the range so ids restart at 1 instead of
				// overflowing.
				if (ourLastId == Int32.MaxValue)
				{
					ourLastId = 0; //Restart the pool
				}
				ourLastId ++;
				// Skips ids that are still in use. Example: live ids 1 and 2 after a wrap means
				// the next id is 3.
				while (ourTable.Contains(ourLastId))
				{
					//Value already exists
					ourLastId ++;
				}
				//The id is ready
				if (ourLastId == Int32.MaxValue)
				{
					//I reach the capacity of the pool
					throw new System.InvalidOperationException("Too much pool elements");
				}
				// The table only records which ids are taken, so the stored value is null.
				ourTable.Add (ourLastId, null);
				vNewId = ourLastId;
			}
			return vNewId;
		}

		/// <summary>
		/// Used by the pool to remove an id
		/// </summary>
		/// <param name="theId">Unique identifier previously added to the pool</param>
		internal static void Remove(Int32 theId)
		{
			lock(ourTableLock)
			{
				if (ourTable.Contains(theId))
				{
					ourTable.Remove(theId);
				}
			}
		}

		/// <summary>
		/// Returns the current active associations
		/// </summary>
		internal static List<Int32> GetAssociations()
		{
			List<Int32> rt = new List<Int32>();
			lock(ourTableLock)
			{
				// Returns a copy made under the lock, so callers can iterate it without the lock.
				foreach (Int32 aId in ourTable.Keys)
				{
					rt.Add (aId);
				}
			}
			return rt;
		}
		#endregion
	}
}
