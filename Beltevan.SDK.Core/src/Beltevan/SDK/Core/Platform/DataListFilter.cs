/*
 * Holds the settings of one list filter: a parameter or distinct expression, widths, a default
 * value and drop-down item lists. Each constructor fills a different subset of fields and leaves
 * the rest at their initializers or null. Each constructor also assigns a fresh GUID as the id.
 * Items go into two separate lists, one through TELNEREXItemsAdd and one through
 * TELNEREXItemsEnqueue. Both lists are exposed by reference through properties.
 */
using System;
using System.Collections.Generic;

namespace Beltevan.SDK.Core.Platform
	{
	public class DataListFilter
		{
		public enum FilterOrderType
			{
			None,
			ByValue,
			ByText
			}
		public class FilterItem
			{
			public string Value;
			public string Text;
			public FilterItem( string theValue, string theText )
				{
				Value = theValue;
				Text = theText;
				}
			/// <summary>
			/// Returning Text lets a control that shows items through ToString display the caption,
			/// while Value stays on the item.
			/// </summary>
			public override string ToString()
				{
				return Text;
				}
			}
    private Type ourBoundItemsEntityType;
    private List<FilterItem> ourFilterItems = new List<FilterItem>();
    /// <summary>
    /// Kept separate from ourFilterItems. TELNEREXItemsClear empties only ourFilterItems, never this
    /// queue.
    /// </summary>
    private List<FilterItem> ourFilterItemsQueue = new List<FilterItem>();
    private string ourParameterName;
    private string ourDistinctExpression;
    /// <summary>
    /// Starts as an empty string, so only the second constructor can make it null, by being passed
    /// null.
    /// </summary>
    private string ourBoundItemsDisplayFieldName = "";
    private string ourOrderByDirection;
		private string ourId;
		private string ourDefaultValue;
		/// <summary>
		/// The first and third constructors keep ByText; only the second takes the order type from
		/// its argument.
		/// </summary>
		private FilterOrderType ourItemsBoundOrderType = FilterOrderType.ByText;
		private int ourWidth = 100;
		/// <summary>
		/// Width, drop-down width and drop-down count start at 100, 100 and 8; the constructors
		/// change only the width.
		/// </summary>
		private int ourDropDownWidth = 100;
		private int ourDropDownCount = 8;

		/// <summary>
		/// Sets only the parameter name and width; the distinct expression, bound entity type and
		/// order direction stay null.
		/// </summary>
		public DataListFilter( string theParameterName, int theWidth )
			{
			ourParameterName = theParameterName;
			ourWidth = theWidth;
			ourId = Guid.NewGuid().ToString();
			}
    public DataListFilter( string theParameterName, int theWidth, Type theBoundItemsEntityType, string theBoundItemsDisplayFieldName, FilterOrderType theItemsBoundOrderType )
			{
			ourParameterName = theParameterName;
			ourWidth = theWidth;
			ourBoundItemsEntityType = theBoundItemsEntityType;
			ourBoundItemsDisplayFieldName = theBoundItemsDisplayFieldName;
			ourItemsBoundOrderType = theItemsBoundOrderType;
			ourId = Guid.NewGuid().ToString();
			}
		/// <summary>
		/// This overload sets no parameter name, so TELNEREXParameterName stays null unless it is
		/// assigned later.
		/// </summary>
		public DataListFilter(string theDistinctExpression, int theWidth, string theOrderByDirection)
			{
			ourDistinctExpression = theDistinctExpression;
			ourWidth = theWidth;
			ourOrderByDirection = theOrderByDirection;
			ourId = Guid.NewGuid().ToString();
			}
		public void TELNEREXItemsAdd( string theValue, string theText )
			{
			// Appends without looking for an existing value, so adding the same value twice gives
			// two entries.
			ourFilterItems.Add(new FilterItem( theValue, theText ));
			}
		public void TELNEREXItemsEnqueue( string theValue, string theText )
			{
			ourFilterItemsQueue.Add(new FilterItem( theValue, theText ));
			}
		public void TELNEREXItemsClear()
			{
			// Clears the list in place, so code holding the list from TELNEREXFilterItems also
			// sees it empty.
			ourFilterItems.Clear();
			}
		public List<FilterItem> TELNEREXFilterItems
			{
			get
				{
        return ourFilterItems;
				}
			set
				{
        // Stores the caller's list itself, so later changes through either reference affect this
        // filter; assigning null makes TELNEREXItemsAdd throw.
        ourFilterItems = value;
				}
			}
    public List<FilterItem> TELNEREXFilterItemsQueue
    {
      get
      {
        return ourFilterItemsQueue;
      }
      set
      {
        ourFilterItemsQueue = value;
      }
    }
    public string TELNEREXParameterName
			{
			get
				{
				return ourParameterName;
				}
			set
				{
				ourParameterName = value;
				}
			}
		public string TELNEREXDistinctExpression
			{
			get
				{
				return ourDistinctExpression;
				}
			set
				{
				ourDistinctExpression = value;
				}
			}
    public Type TELNEREXItemsBoundEntityType
    {
      get
      {
        return ourBoundItemsEntityType;
      }
      set
      {
        ourBoundItemsEntityType = value;
      }
    }
		public string TELNEREXItemsBoundDisplayFieldName
			{
			get
				{
				return ourBoundItemsDisplayFieldName;
				}
			set
				{
				ourBoundItemsDisplayFieldName = value;
				}
			}
    public string TELNEREXOrderByDirection
			{
      get
        {
				return ourOrderByDirection;
				}
      set
        {
				ourOrderByDirection = value;
				}
      }
    public string TELNEREXId
			{
			get
				{
				// Dashes are stripped on every read while the stored value keeps them. A generated
				// id of 36 characters in 8-4-4-4-12 hex groups therefore reads back as 32
				// characters, and an id assigned with dashes also reads back without them.
				return ourId.Replace( "-", "" );
				}
			set
				{
				ourId = value;
				}
			}
    public string TELNEREXDefaultValue
      {
      get
        {
        return ourDefaultValue;
        }
      set
        {
        ourDefaultValue = value;
        }
      }
    public FilterOrderType TELNEREXItemsBoundOrderType
      {
      get
        {
        return ourItemsBoundOrderType;
        }
      set
        {
        ourItemsBoundOrderType = value;
        }
      }
    public int TELNEREXWidth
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
    public int TELNEREXDropDownWidth
			{
			get
				{
				return ourDropDownWidth;
				}
			set
				{
				ourDropDownWidth = value;
				}
			}
    public int TELNEREXDropDownCount
      {
      get
        {
        return ourDropDownCount;
        }
      set
        {
        ourDropDownCount = value;
        }
      }
		}
	}
