/*
 * Collection of SecurityFunction objects, read by Count and by index. IsTanMediumSupported checks
 * a medium class and medium ID passed as two strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("CD6ED29C-A745-49C9-8F86-5019AE6FE5F7"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISecurityFunctions : IBaseObjects
    {
        int Count { get; }

        void Add(SecurityFunction parameter);

        SecurityFunction GetSecurityFunction(int index);

        bool IsTanMediumSupported(string mediumClass, string mediumId);
    }
}
