/*
 * Exposes a contact's capability flags and account-management dialogs to COM by forwarding every
 * member to Contact.Actions of the held library contact. Contact has only an internal setter and
 * is filled by the Contact.Actions property, which hands out a new Actions object on each read. An
 * instance created any other way holds null and throws NullReferenceException on first use. Each
 * dialog method takes the parent window handle and returns the library's bool result unchanged.
 */
using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [ClassInterface(ClassInterfaceType.None), ProgId("OnlineBanking.Actions")]
    [Guid("6A3DBD29-A191-44C1-BD91-DF8D6FD296BB")]
    public class Actions : IActions
    {
        /// <summary>
        /// The library contact whose Actions object answers every member. Reads happen at call
        /// time, so the flags follow changes made to that contact.
        /// </summary>
        internal BAContactBase Contact { get; set; }

        public bool SepaSupported
        {
            get
            {
                // All flag properties below are pass-throughs: the library computes them on each
                // read and nothing is stored here.
                return Contact.Actions.SepaSupported;
            }
        }

        public bool TanMediumSupported
        {
            get
            {
                return Contact.Actions.TanMediumSupported;
            }
        }

        public bool CanActivateTanList
        {
            get
            {
                return Contact.Actions.CanActivateTanList;
            }
        }

        public bool CanChangeConnection
        {
            get
            {
                return Contact.Actions.CanChangeConnection;
            }
        }

        public bool CanChangeHbciVersion
        {
            get
            {
                return Contact.Actions.CanChangeHbciVersion;
            }
        }

        public bool CanChangeKeys
        {
            get
            {
                return Contact.Actions.CanChangeKeys;
            }
        }

        public bool CanChangePin
        {
            get
            {
                return Contact.Actions.CanChangePin;
            }
        }

        public bool CanChangeTanMethod
        {
            get
            {
                return Contact.Actions.CanChangeTanMethod;
            }
        }

        public bool CanGenerateIniLetter
        {
            get
            {
                return Contact.Actions.CanGenerateIniLetter;
            }
        }

        public bool CanLockKeys
        {
            get
            {
                return Contact.Actions.CanLockKeys;
            }
        }

        public bool CanLockPin
        {
            get
            {
                return Contact.Actions.CanLockPin;
            }
        }

        public bool CanLockTanList
        {
            get
            {
                return Contact.Actions.CanLockTanList;
            }
        }

        public bool CanRequestTanList
        {
            get
            {
                return Contact.Actions.CanRequestTanList;
            }
        }

        public bool CanSelectTanMedium
        {
            get
            {
                return Contact.Actions.CanSelectTanMedium;
            }
        }

        public bool CanShowTanList
        {
            get
            {
                return Contact.Actions.CanShowTanList;
            }
        }

        public bool CanUnlockPin
        {
            get
            {
                return Contact.Actions.CanUnlockPin;
            }
        }

        public bool CanUpdateBankKeys
        {
            get
            {
                return Contact.Actions.CanUpdateBankKeys;
            }
        }

        public bool CanUpgradeKeys
        {
            get
            {
                return Contact.Actions.CanUpgradeKeys;
            }
        }

        public bool CanUseSecoder
        {
            get
            {
                return Contact.Actions.CanUseSecoder;
            }
        }

        public bool IsPinOnlyNumeric
        {
            get
            {
                return Contact.Actions.IsPinOnlyNumeric;
            }
        }

        public bool IsPinTan
        {
            get
            {
                return Contact.Actions.IsPinTan;
            }
        }

        public bool IsTanBankSignature
        {
            get
            {
                return Contact.Actions.IsTanBankSignature;
            }
        }

        public bool IsWebScraping
        {
            get
            {
                return Contact.Actions.IsWebScraping;
            }
        }

        public bool MustUpdateContact
        {
            get
            {
                return Contact.Actions.MustUpdateContact;
            }
        }

        public bool NeedSynchronisation
        {
            get
            {
                return Contact.Actions.NeedSynchronisation;
            }
        }

        /// <summary>
        /// MinPinLength and MaxPinLength feed GetPinRequirements, which picks one of its two texts
        /// by comparing them.
        /// </summary>
        public int MinPinLength
        {
            get
            {
                return Contact.Actions.MinPinLength;
            }
        }

        public int MaxPinLength
        {
            get
            {
                return Contact.Actions.MaxPinLength;
            }
        }

        public string GetPinRequirements()
        {
            // The range text is always formatted first, with {0} as the minimum and {1} as the
            // maximum. Template text comes from an embedded resource and is empty when that
            // resource is absent.
            string minMaxPin = string.Format(Utilities.GetResourceFile("CONTACTWIZARD_MINMAXPIN.txt"), MinPinLength, MaxPinLength);

            // Equal bounds switch to the single-length text. Min 6 and max 6 yield the exact
            // template filled with 6, while min 5 and max 10 keep the range text filled with 5 and
            // 10.
            if (MinPinLength == MaxPinLength)
            {
                minMaxPin = string.Format(Utilities.GetResourceFile("CONTACTWIZARD_EXACTPIN.txt"), MinPinLength);
            }

            return minMaxPin;
        }

        public bool UnlockPin(IntPtr parentWindow)
        {
            return Contact.Actions.UnlockPin(parentWindow);
        }

        public bool ChangePin(IntPtr parentWindow)
        {
            // Supplies the PIN already stored on the library contact, unlike ChangePassphrase,
            // which passes the caller's old and new values.
            return Contact.Actions.ChangePin(parentWindow, Contact.Pin);
        }

        public bool ChangePassphrase(IntPtr parentWindow, string pin, string newPin)
        {
            // Calls the same library ChangePin as ChangePin above, but through the overload that
            // takes explicit old and new PIN strings.
            return Contact.Actions.ChangePin(parentWindow, pin, newPin);
        }

        public bool LockPin(IntPtr parentWindow)
        {
            return Contact.Actions.LockPin(parentWindow);
        }

        public bool ShowTanList(IntPtr parentWindow)
        {
            return Contact.Actions.ShowTanList(parentWindow);
        }

        public bool SelectTanMedium(IntPtr parentWindow)
        {
            return Contact.Actions.SelectTanMedium(parentWindow);
        }

        public bool RequestTanList(IntPtr parentWindow)
        {
            return Contact.Actions.RequestTanList(parentWindow);
        }

        public bool LockTanList(IntPtr parentWindow)
        {
            return Contact.Actions.LockTanList(parentWindow);
        }

        public bool EditTanMediumList(IntPtr parentWindow)
        {
            return Contact.Actions.EditTanMediumList(parentWindow);
        }

        public bool ChangeTanMethod(IntPtr parentWindow)
        {
            // The COM name ChangeTanMethod maps onto the library's security procedure selection.
            return Contact.Actions.SelectSecurityProcedure(parentWindow);
        }

        public bool ActivateTanList(IntPtr parentWindow)
        {
            return Contact.Actions.ActivateTanList(parentWindow);
        }

        /// <summary>
        /// DDV specific operation only
        /// </summary>
        public bool SelectKeyfile(IntPtr parentWindow)
        {
            return Contact.Actions.SelectKeyfile(parentWindow);
        }

        public bool LockKeys(IntPtr parentWindow)
        {
            return Contact.Actions.LockKeys(parentWindow);
        }

        public bool GenerateIniLetter(IntPtr parentWindow)
        {
            return Contact.Actions.GenerateIniLetter(parentWindow);
        }

        public bool ChangeUserId(IntPtr parentWindow)
        {
            return Contact.Actions.ChangeUserId(parentWindow);
        }

        public bool ChangeKeys(IntPtr parentWindow)
        {
            return Contact.Actions.ChangeKeys(parentWindow);
        }
    }
}
