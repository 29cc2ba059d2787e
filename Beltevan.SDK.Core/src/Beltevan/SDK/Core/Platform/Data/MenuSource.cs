using System;
using System.IO;
using System.Xml;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// The menus that ship with the platform (Menus/<MenuTypes>.xml, embedded): the local site start and the
	/// application server's GetMenu read them from here.
	/// </summary>
	public static class MenuSource
	{
		/// <summary>
		/// Reads the menu of the given type; false with the reason when none ships for it.
		/// </summary>
		public static bool GetMenu(MenuTypes theMenuType, out XmlDocument theMenu, out ErrorMessage theErrorMessage)
		{
			theMenu = null;
			try
			{
				using (Stream aStream = typeof(MenuSource).Assembly.GetManifestResourceStream("Beltevan.SDK.Core.Platform.Data.Menus." + theMenuType + ".xml"))
				{
					if (aStream == null)
					{
						theErrorMessage = new ErrorMessage("Nessun menu " + theMenuType);
						return false;
					}
					XmlDocument aMenu = new XmlDocument();
					aMenu.XmlResolver = null;
					aMenu.Load(aStream);
					theMenu = aMenu;
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}
	}
}
