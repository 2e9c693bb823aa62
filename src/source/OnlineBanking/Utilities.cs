using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Lannetra.Components.OnlineBanking
{
    internal class Utilities
    {
        internal static string GetResourceFile(string filename)
        {
            string retVal = string.Empty;

            // Resource names carry the assembly's namespace and folder. For example,
            // "PIN_TEXT.txt" resolves to
            // "Lannetra.Components.OnlineBanking.Resource.PIN_TEXT.txt".
            string fullFilename = "Lannetra.Components.OnlineBanking.Resource." + filename;

            var res = Assembly.GetExecutingAssembly().GetManifestResourceStream(fullFilename);

            // A missing resource yields an empty string, not an exception.
            if (res != null)
            {
                using (var sr = new StreamReader(res))
                {
                    retVal = sr.ReadToEnd();
                }
            }

            return retVal;
        }

        internal static DateTime ParseStringToDate(string date)
        {
            try
            {
                // Anything not in exact yyyyMMdd form yields DateTime.MinValue. Null throws
                // ArgumentNullException, which is not caught here.
                return DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return DateTime.MinValue;
            }
        }

        internal static byte[] StringToByteArray(string hex)
        {
            // Two hex digits per byte, so "0AFF" gives 0x0A and 0xFF. An odd length throws
            // ArgumentOutOfRangeException on the last pair, and a non-hex digit throws
            // FormatException.
            return Enumerable.Range(0, hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();
        }

		/// <summary>
		/// Zerlegt den Verwendungszweck des Umsatzes in Zeilen.
		/// </summary>
		/// <param name="purposeRaw">Der Verwendungszweck, der zerlegt werden soll</param>
		/// <param name="purposeLineSizeMax">Die maximale Länge der Zeichenketten (wird nicht ausgewertet)</param>
		/// <returns>eine Liste der zerlegten Zeichenketten</returns>
		public static List<string> PurposeSplit(string purposeRaw, int purposeLineSizeMax)
		{
			// Returns lines in their original order, upper-cased with the current culture. For
			// example, "ab\rcd" gives "AB" and "CD". Null or an empty string gives an empty list.
			var list = new List<string>();

			if (purposeRaw == null)
			{
				return list;
			}

			// Zeilenfortschaltungszeichen werden durch Leerzeichen ersetzt.
			purposeRaw = purposeRaw.Trim().ToUpper().Replace("\n", " ");

			// Die Source
			var sr = new StringReader(purposeRaw);
			string sourceLine = null;

			// Die Puffer, der umverpackt werden soll.
			var buffer = new List<string>();

			// Die Verarbeitung der Source. Hier habe ich die Schleife mit der Abfrage des I/O verbunden,
			// da der TextReader keine Property zur Feststellung des Endes der Verbindung hat
			while ((sourceLine = sr.ReadLine()) != null)
			{
				// Ist der Wert != null, dann wird er in den Puffer eingeordnet.
				// Aber von oben. Das ist später wichtig!
				buffer.Insert(0, sourceLine);
			}

			// Die Puffer müssen umgepackt werden.
			bool leadingSpaceIsWanted = true;    // Auf True, da bei unserem Algorithmus ein führender Blank
												 // weggenommen wird. Es sei denn, er wird benötigt --> das notieren
												 // wir im Flag leadingSpaceIsWanted.
			foreach (string sTemp in buffer)    // Hier wird der Puffer umgepackt.
			{
				// Wir müssen ab hier prüfen, ob sich ein Leerzeichen am Anfang befindet.
				if (!leadingSpaceIsWanted || (leadingSpaceIsWanted && sTemp.Length > 0))
				{
					leadingSpaceIsWanted = false;
					list.Insert(0, sTemp);
				}
			}

			// The double reversal restores source order while empty lines at the end are dropped.
			return list;
		}
	}
}
