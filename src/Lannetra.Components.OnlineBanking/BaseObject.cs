/*
 * Empty base for COM-visible wrapper objects; the internal constructor keeps direct creation
 * inside this assembly.
 */
namespace Lannetra.Components.OnlineBanking
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OnlineBanking.BaseObject")]
    [Guid("BB258242-9ECE-46F3-A6C2-EB650D7A055D")]
    public class BaseObject : IBaseObject
    {
        internal BaseObject() : base() { }
    }
}
