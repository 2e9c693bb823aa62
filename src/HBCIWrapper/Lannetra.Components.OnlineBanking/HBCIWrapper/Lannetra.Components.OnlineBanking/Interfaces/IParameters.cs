/*
 * COM collection of Parameter objects that can be looked up by position or by string ID. Delete
 * reports its outcome as a bool.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("DA9E7899-0C24-433D-B87C-11C6D3112433"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IParameters : IBaseObjects
    {
        int Count { get; }

        void Add(Parameter parameter);

        bool Delete(Parameter parameter);

        Parameter GetParameter(int index);

        /// <summary>
        /// COM has no overloading, so this string version takes its own vtable slot after the int
        /// version.
        /// </summary>
        Parameter GetParameter(string id);
    }
}
