/*
 * One input parameter as a COM object. Value is the only writable member. The rest describe the
 * parameter: ID, label, default value, whether it is mandatory, valid or visible, and its
 * MinLength and MaxLength bounds.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
    [Guid("C061D42C-7FC2-4AC3-A337-189FC7897E68"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IParameter : IBaseObject
    {
        string Value { get; set; }

        string DefaultValue { get; }

        string ID { get; }

        string Label { get; }

        bool IsMandatory { get; }

        bool IsValid { get; }

        bool IsVisible { get; }

        int MinLength { get; }

        int MaxLength { get; }
    }
}
