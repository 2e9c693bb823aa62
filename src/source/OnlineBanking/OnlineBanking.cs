using System.Runtime.InteropServices;

#region Assembly attributes

[assembly: ComVisible(false)]

#endregion
