/*
 * Collection of Statement lines, read by Count and by GetItem index. Add takes the concrete
 * Statement class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("E67CB377-1D9A-4CCB-AD0B-6E9F76CE3049"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStatements : IBaseObjects
    {
        int Count { get; }

        void Add(Statement line);

        Statement GetItem(int index);
    }
}
