using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// The security medium type, such as PIN/TAN medium (HBCI) and KeyFile (DK).
	/// </summary>
	[Guid("01BDA943-B272-4CE1-B999-6FE717401BD0"), ComVisible(true)]
	public enum SecurityMediaType
	{
		/// <summary>
		/// The connection is not open.
		/// </summary>
		InvalidConnection = 0,

		/// <summary>
		/// The media is the PIN/TAN medium
		/// </summary>
		PinTanConnection = 1,

		/// <summary>
		/// The media is the Chip-Card.
		/// </summary>
		ChipCardConnection = 2,

		/// <summary>
		/// The media is the KeyFile.
		/// </summary>
		KeyFileConnection = 3,

		/// <summary>
		/// This media type indicates, that the connection is used by Web-Scraping.
		/// </summary>
		WebScrapingConnection = 4
	}
}
