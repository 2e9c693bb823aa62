/*
 * Standing-order counterpart of the scheduled-order retrieval. Call SetContext, optionally assign
 * Descriptor, then call Retrieve with a window handle. Read the StandingOrders collection along
 * with HasMessageBeenSent, the messages and ResultCode.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("5D8BCAA4-807E-473F-A8E1-44F0BB66EB6D"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRetrieveStandingOrders : IExecuteOrder
    {
        void SetContext(IConnection connection, IAccount account);

        string Descriptor { get; set; }

        StandingOrders StandingOrders { get; }

        bool Retrieve(IntPtr parentWindow);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
