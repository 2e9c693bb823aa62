/*
 * One selectable security function. Its identifiers and descriptions are read-only, and Select is
 * the only mutating call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("84B60628-51A1-4CDF-9749-2074B407768B"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISecurityFunction : IBaseObject
    {
        string Id { get; }

        bool IsSelectedSecurity { get; }

        string Name { get; }

        string ShortName { get; }

        string MediumDescription { get; }

        void Select();

        /// <summary>
        /// Declared so that ToString occupies a vtable slot COM clients can call.
        /// </summary>
        string ToString();
    }
}
