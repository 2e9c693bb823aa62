/*
 * Read-only COM view of one loyalty program entry: a bank code, a name and a connection bank code,
 * each crossing COM as a BSTR string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("43FF4F3D-0C9E-4E1F-A17F-051FDC5E0E29"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILoyaltyProgram : IBaseObject
    {
        string Bankcode { get; }

        string Name { get; }

        string ConnectionBankcode { get; }
    }
}
