/*
 * COM collection of SecurityFunction objects over BaseObjects. The indexer and GetSecurityFunction
 * cast stored items back, and IsTanMediumSupported returns false for every input.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("532C83BA-3039-4254-B9B0-519EE90CB998")]
  [ProgId("OnlineBanking.SecurityFunctions")]
  public class SecurityFunctions : BaseObjects, ISecurityFunctions
  {
    /// <summary>
    /// Internal, so only code in this assembly creates the collection.
    /// </summary>
    internal SecurityFunctions()
    {
    }

    /// <summary>
    /// The setter accepts any SecurityFunction, and the getter's cast relies on every stored item
    /// being one.
    /// </summary>
    public SecurityFunction this[int index]
    {
      get { return ((SecurityFunction)GetBaseObjects[index]); }
      set { GetBaseObjects[index] = value; }
    }

    public void Add(SecurityFunction securityFunction)
    {
      base.Add(securityFunction);
    }

    public SecurityFunction GetSecurityFunction(Int32 index)
    {
      return (SecurityFunction)GetItem(index);
    }

    public bool IsTanMediumSupported(string mediumClass, string mediumId)
    {
      return false;
    }
  }
}
