/*
 * Read-only minimum and maximum lead times as integers. The interface fixes no unit and, unlike
 * most here, does not extend IBaseObject.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("0039840E-C02F-429C-B6B6-1A25C4678C20"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IScheduledOrderParameter
    {
        int MinimumLeadTime { get; }

        int MaximumLeadTime { get; }
    }
}
