/*
 * Property or field attribute naming the entity type its foreign key points to; the target field
 * name is filled in later.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class ParentBinding : Attribute
	{
		private System.Type ourForeignKeyEntity;
		public Type ForeignKeyEntity
		{
			get
			{
				return ourForeignKeyEntity;
			}
		}
		private string ourTargetFieldName;
		public string TargetFieldName
		{
			get
			{
				return ourTargetFieldName;
			}
		}
		public ParentBinding(System.Type theForeignKeyEntity)
		{
			ourForeignKeyEntity = theForeignKeyEntity;
		}
		
		/// <summary>
		/// Internal, so only code in this assembly can set it, and TargetFieldName stays null until
		/// it is called.
		/// </summary>
		internal void SetTargetFieldName(string theFieldName)
		{
			ourTargetFieldName = theFieldName;
		}
	}
}
