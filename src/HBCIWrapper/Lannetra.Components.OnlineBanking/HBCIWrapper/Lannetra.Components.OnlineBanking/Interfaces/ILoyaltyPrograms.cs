/*
 * Indexed COM collection of LoyaltyProgram entries. Clients read Count and fetch items one at a
 * time through GetLoyaltyProgram. Add accepts only the concrete LoyaltyProgram class, not an
 * interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("EDF22CDE-47A8-48EC-B5CB-670A12DA77A9"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILoyaltyPrograms : IBaseObjects
    {
        int Count { get; }

        void Add(LoyaltyProgram program);

        LoyaltyProgram GetLoyaltyProgram(int index);
    }
}
