/*
 * Wraps one library TAN medium together with the Contact it was read from, and exposes its active
 * state and display text.
 */
using DDBAC.Net;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.TanMedium")]
    [Guid("3FE31488-F679-4350-80CB-1DA022B22A91")]
    public class TanMedium : BaseObject, ITanMedium
    {
        internal Contact Contact
        {
            get;
            private set;
        }

        /// <summary>
        /// Contact's TanMedien setter extracts this again to hand the library medium back to the
        /// contact.
        /// </summary>
        internal BACTanMedium BacTanMedium
        {
            get;
            private set;
        }

        internal TanMedium(Contact contact, BACTanMedium bacTanMedium)
        {
            Contact = contact;
            BacTanMedium = bacTanMedium;
        }

        public bool IsActive
        {
            get
            {
                return BacTanMedium.IsActive();
            }
        }

        public string Name
        {
            get
            {
                return BacTanMedium.DisplayString;
            }
        }

        public override string ToString()
        {
            // Returns the same text as Name, so list controls that call ToString show the display
            // string.
            return this.BacTanMedium.DisplayString;
        }
    }
}
