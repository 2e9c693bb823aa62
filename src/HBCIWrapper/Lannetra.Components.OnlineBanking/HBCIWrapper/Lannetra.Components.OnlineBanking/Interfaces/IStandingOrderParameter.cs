/*
 * Read-only limits for standing orders. Available month days and month periods are strings, and
 * minimum and maximum lead times are ints. Eight bool flags mark which order fields are
 * modifiable.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("8A498AEB-BE1B-4E3E-96B4-2C765E4DD322"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStandingOrderParameter
    {
        string MonthDaysAvailable { get; }

        int MinimumLeadTime { get; }

        int MaximumLeadTime { get; }

        string MonthPeriodsAvailable { get; }

        /// <summary>
        /// Each bool crosses COM as a VARIANT_BOOL, where true is -1 rather than 1.
        /// </summary>
        bool AmountModifiable { get; }

        bool ExecutionDayModifiable { get; }

        bool FirstScheduledDateModifiable { get; }

        bool LastScheduledDateModifiable { get; }

        bool PayeeAcctModifiable { get; }

        bool PayeeNameModifiable { get; }

        bool PurposeModifiable { get; }

        bool MonthPeriodModifiable { get; }
    }
}
