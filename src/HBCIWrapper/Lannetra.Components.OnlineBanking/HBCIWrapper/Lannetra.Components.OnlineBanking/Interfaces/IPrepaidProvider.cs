/*
 * Read-only description of one prepaid provider for COM clients. It holds a numeric provider code,
 * provider and card names, and whether a free amount may be chosen. Minimum and maximum amounts
 * are plain ints, and AvailableAmounts is a single string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("96B6D632-9523-4732-8890-345BA4CF516A"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPrepaidProvider : IBaseObject
    {
        int Provider { get; }

        string ProviderName { get; }

        string CardName { get; }

        bool AmountSelectionAllowed { get; }

        int MinPrepaidAmount { get; }

        int MaxPrepaidAmount { get; }

        string AvailableAmounts { get; }
    }
}
