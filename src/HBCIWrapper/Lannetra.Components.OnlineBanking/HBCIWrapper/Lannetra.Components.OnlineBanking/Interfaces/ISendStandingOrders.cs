/*
 * Submits the standing orders held in the StandingOrders collection through Send, after
 * SetContext. GetParameter takes an account plus the newStandingOrder flag, so the parameters
 * returned can differ by that flag for the same account.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("B9843235-E12F-4D73-B442-6444C9ABC064"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISendStandingOrders : IExecuteOrder
    {
        StandingOrderParameter GetParameter(Account account, bool newStandingOrder);

        void SetContext(IConnection connection, IAccount account);

        StandingOrders StandingOrders { get; }

        bool Send(IntPtr parentWindow);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
