using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    /// <summary>
    /// Every member forwards to the static CTBase, so all instances share one reader state. Values
    /// are read fresh on each access.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.CardTerminal")]
    [Guid("C92A96E2-C2E8-49AA-946F-7A0AD9E6C21E")]
    public class CardTerminal : ICardTerminal
    {
        #region Public Interface

        /// <summary>
        /// Shows the card reader dialog.
        /// </summary>
        public void ShowChipcardReader(IntPtr parentWindow)
        {
            CTBase.ShowChipcardReader(parentWindow);
        }

        /// <summary>
        /// Initializes the card reader.
        /// </summary>
        public void InitializeReader()
        {
            // Acts on the shared reader state, so its effect is seen through every CardTerminal
            // instance.
            CTBase.InitializeReader();
        }

        /// <summary>
        /// Get the name of the card reader, if any.
        /// </summary>
        public string Name
        {
            get
            {
                return CTBase.Name;
            }
        }

        /// <summary>
        /// Specifies if a card reader is connected.
        /// </summary>
        public bool HasChipcardReader
        {
            get
            {
                // Separate library flag from ChipcardTerminalAttached. The two are read
                // independently and can be checked separately.
                return CTBase.HasChipcardReader;
            }
        }

        /// <summary>
        /// Returns true if the card reader is secured (has additional PIN for card access).
        /// </summary>
        public bool SecureChipcardReader
        {
            get
            {
                return CTBase.SecureChipcardReader;
            }
        }

        /// <summary>
        /// Returns true if card reader access should be blocked.
        /// </summary>
        public bool UseSecureChipcardReader
        {
            get
            {
                return CTBase.UseSecureChipcardReader;
            }
        }

        /// <summary>
        /// Returns true if a chip card generator is used.
        /// </summary>
        public bool Secoder
        {
            get
            {
                return CTBase.Secoder;
            }
        }

        /// <summary>
        /// Specifies if the chipcard terminal (Kartenleser) is connected.
        /// </summary>
        public bool ChipcardTerminalAttached
        {
            get
            {
                return CTBase.ChipcardTerminalAttached;
            }
        }

        /// <summary>
        /// Specifies if a chipcard is inserted.
        /// </summary>
        public bool ChipcardInserted
        {
            get
            {
                // Read again on every access, so the value can change between two reads as a card
                // is inserted or removed.
                return CTBase.ChipcardInserted;
            }
        }

        #endregion
    }
}
