/*
 * Holds one list column's display settings as plain read/write properties with no validation, so
 * any width, order index or null name is stored as given. Deriving from MarshalByRefObject means a
 * caller in another application domain works on this instance through a proxy instead of receiving
 * a copy.
 */
using System;

namespace Beltevan.SDK.Core.Platform
	{
	public class DataListColumn : MarshalByRefObject
		{
		private string ourName;
		private string ourCaption;
		private Int32 ourWidth;
		private DataListColumnType ourColumnDataType;
		private DataListAlignment ourAlign;
		private DataListSortType ourSortType;
		private Int32 ourOrderIndex;
		public string Name
			{
			get
				{
				return ourName;
				}
			set
				{
				ourName = value;
				}
			}
		public string Caption
			{
			get
				{
				return ourCaption;
				}
			set
				{
				ourCaption = value;
				}
			}
		public Int32 Width
			{
			get
				{
				return ourWidth;
				}
			set
				{
				ourWidth = value;
				}
			}
		public DataListColumnType ColumnDataType
			{
			get
				{
				return ourColumnDataType;
				}
			set
				{
				ourColumnDataType = value;
				}
			}
		public DataListAlignment Align
			{
			get
				{
				return ourAlign;
				}
			set
				{
				ourAlign = value;
				}
			}
		public DataListSortType SortType
			{
			get
				{
				return ourSortType;
				}
			set
				{
				ourSortType = value;
				}
			}
		/// <summary>
		/// The order index is stored as given; nothing here checks that indexes are unique or
		/// contiguous.
		/// </summary>
		public Int32 OrderIndex
			{
			get
				{
				return ourOrderIndex;
				}
			set
				{
				ourOrderIndex = value;
				}
			}
		}
	}
