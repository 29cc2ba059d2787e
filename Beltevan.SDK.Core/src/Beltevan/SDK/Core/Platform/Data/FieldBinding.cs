/*
 * Attribute for properties or fields that binds them to a named field, with an SQL default, an
 * updatable flag, a user-editable flag and a description. The constructor chosen decides which of
 * these get defaults.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class FieldBinding : Attribute
	{
		private string ourFieldName;
		public string FieldName
		{
			get
			{
				return ourFieldName;
			}
		}
		/// <summary>
		/// Both flags start true, and only the four- and five-argument constructors can make them
		/// false.
		/// </summary>
		private bool ourIsUpdatable = true;
		public bool IsUpdatable
		{
			get
			{
				return ourIsUpdatable;
			}
		}
		private bool ourIsUserEditable = true;
		public bool IsUserEditable
		{
			get
			{
				return ourIsUserEditable;
			}
		}
		private string ourSqlDefault;
		public string SqlDefault
		{
			get
			{
				return ourSqlDefault;
			}
		}
		private string ourFieldDescription;
		public string FieldDescription
		{
			get
			{
				return ourFieldDescription;
			}
		}
		/// <summary>
		/// Sets SqlDefault to an empty string and leaves FieldDescription null, unlike the
		/// two-string overload, which passes a null SqlDefault and a description.
		/// </summary>
		public FieldBinding(string theFieldName)
		{
			ourFieldName = theFieldName;
			ourSqlDefault = "";
			ourIsUpdatable = true;
			ourIsUserEditable = true;
		}
		/// <summary>
		/// Reuses the field name as the description, so FieldDescription matches FieldName here.
		/// </summary>
		public FieldBinding(string theFieldName, string theSqlDefault, bool theIsUpdatable, bool theIsUserEditable)
		{
			ourFieldName = theFieldName;
			ourSqlDefault = theSqlDefault;
			ourIsUpdatable = theIsUpdatable;
			ourIsUserEditable = theIsUserEditable;
			ourFieldDescription = theFieldName;
		}
		public FieldBinding(string theFieldName, string theSqlDefault, bool theIsUpdatable, bool theIsUserEditable, string theFieldDescription)
		{
			ourFieldName = theFieldName;
			ourSqlDefault = theSqlDefault;
			ourIsUpdatable = theIsUpdatable;
			ourIsUserEditable = theIsUserEditable;
			ourFieldDescription = theFieldDescription;
		}
		/// <summary>
		/// Binding with its description: no SQL default, updatable and user editable.
		/// </summary>
		public FieldBinding(string theFieldName, string theFieldDescription) : this(theFieldName, null, true, true, theFieldDescription)
		{
		}
	}
}
