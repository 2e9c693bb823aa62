/*
 * Retrieves scheduled orders for the account given to SetContext. Descriptor is the only writable
 * setting and can be assigned before Retrieve. Results are read from the ScheduledOrders
 * collection and the status getters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("917EE182-B884-4C58-A482-10EF020DC19E"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRetrieveScheduledOrders : IExecuteOrder
    {
        void SetContext(IConnection connection, IAccount account);

        string Descriptor { get; set; }

        ScheduledOrders ScheduledOrders { get; }

        bool Retrieve(IntPtr parentWindow);

        bool HasMessageBeenSent { get; }

        string ResultMessages { get; }

        string WarningMessage { get; }

        string ErrorMessage { get; }

        int ResultCode { get; }
    }
}
