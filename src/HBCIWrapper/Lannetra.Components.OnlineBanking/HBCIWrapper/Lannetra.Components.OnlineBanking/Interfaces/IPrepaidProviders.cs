/*
 * COM collection of PrepaidProvider objects, walked through Count and GetPrepaidProvider by index.
 * Add takes the concrete PrepaidProvider class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("7B2CA9FC-4A25-4D8D-9FF1-E4D09875F9B0"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPrepaidProviders : IBaseObjects
    {
        int Count { get; }

        void Add(PrepaidProvider parameter);

        PrepaidProvider GetPrepaidProvider(int index);
    }
}
