/*
 * Wraps one library security function together with its Contact for COM clients. Id, Name,
 * selection state and Select pass straight through to the wrapped object.
 */
using DDBAC.Net;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("CBB28A55-9623-4B2A-9ABC-B4A7CC43CAC3")]
  [ProgId("OnlineBanking.SecurityFunction")]
  public class SecurityFunction : BaseObject, ISecurityFunction
  {
    internal Contact Contact { get; private set; }

    internal BACSecurityFunction BacSecurityFunction { get; private set; }

    internal SecurityFunction(Contact contact, BACSecurityFunction bacSecurityFunction)
    {
      Contact = contact;
      BacSecurityFunction = bacSecurityFunction;
    }

    public string Id
    {
      get { return BacSecurityFunction.Id; }
    }

    public bool IsSelectedSecurity
    {
      get { return BacSecurityFunction.IsSelected; }
    }

    public string Name
    {
      get { return BacSecurityFunction.Name; }
    }

    /// <summary>
    /// Prefers the two-step procedure's name, but only when a TAN medium is attached and that name
    /// is non-empty; otherwise falls back to Name.
    /// </summary>
    public string ShortName
    {
      get
      {
        if (BacSecurityFunction.TanMedium != null &&
            BacSecurityFunction.TwoStepProcedure != null &&
            !string.IsNullOrEmpty(BacSecurityFunction.TwoStepProcedure.Name))
          return BacSecurityFunction.TwoStepProcedure.Name;

        return BacSecurityFunction.Name;
      }
    }

    /// <summary>
    /// Empty when no TAN medium is attached, never null from this branch.
    /// </summary>
    public string MediumDescription
    {
      get
      {
        if (BacSecurityFunction.TanMedium != null)
          return BacSecurityFunction.TanMedium.DisplayString;

        return string.Empty;
      }
    }

    public void Select()
    {
      BacSecurityFunction.Select();
    }

    public override string ToString()
    {
      return Name;
    }
  }
}
