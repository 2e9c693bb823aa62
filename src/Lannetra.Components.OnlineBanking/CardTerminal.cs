/*
 * Reports the state of the default chip card reader for COM clients. InitializeReader must run
 * before the properties are read. It fills them from the default chipdrive, then opens the drive's
 * card terminal briefly to learn whether a terminal is attached and a card is inserted.
 */
namespace Lannetra.Components.OnlineBanking
{
    using System.Runtime.InteropServices;
    using DDBAC.Net.CardTerminal;
    using System;
    using DDBAC.Net;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("874E0805-CC53-47FC-BACF-4BC616446CB7")]
    [ProgId("OnlineBanking.CardTerminal")]
    public class CardTerminal : ICardTerminal
    {
        public void ShowChipcardReader(System.IntPtr parentWindow)
        {
            BACBanking.ShowChipcardReadersDialog(parentWindow);
        }

        public void InitializeReader()
        {
            Chipdrive chipdrive = Manager.GetDefaultChipdrive();
            // Without a default chipdrive, no property changes.
            if (chipdrive != null)
            {
                Name = chipdrive.Name;
                HasChipcardReader = true;
                SecureChipcardReader = chipdrive.IsClass2();
                UseSecureChipcardReader = chipdrive.UseClass2();
                Secoder = chipdrive.IsSecoder();

                IBACCardTerminal c = chipdrive.GetCardTerminal();
                if (c != null)
                {
                    // Any exception while the terminal is open is swallowed, so
                    // ChipcardTerminalAttached and ChipcardInserted keep their earlier values.
                    try
                    {
                        c.OpenCT();
                        ChipcardTerminalAttached = true;
                        ChipcardInserted = c.IsCardPresent();
                        // The open terminal's own class-2 answer overrides the value taken from
                        // the chipdrive.
                        SecureChipcardReader = c.IsClass2();
                        c.CloseCT();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public string Name { get; internal set; }

        public bool HasChipcardReader { get; internal set; }

        public bool SecureChipcardReader { get; internal set; }

        public bool UseSecureChipcardReader { get; internal set; }

        public bool Secoder { get; internal set; }

        public bool ChipcardTerminalAttached { get; internal set; }

        public bool ChipcardInserted { get; internal set; }
    }
}
