/*
 * Editable payment order as seen from COM. Name, IBAN, BIC, amount, currency, end-to-end ID,
 * purpose and purpose code are all read-write. Accepted is read-only, while State can be set. The
 * amount travels as CURRENCY, so it keeps at most four decimal places.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("D0D82A0D-FD81-4583-AE72-5E21396E94CD"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOrder : IBaseObject
    {
        string Name { get; set; }

        string Iban { get; set; }

        string Bic { get; set; }

        decimal Amount { [return: MarshalAs(UnmanagedType.Currency)] get; [param: MarshalAs(UnmanagedType.Currency)] set; }

        string Currency { get; set; }

        string EndToEndId { get; set; }

        string Purpose { get; set; }

        string PurposeCode { get; set; }

        bool Accepted { get; }

        OrderState State { get; set; }
    }
}
