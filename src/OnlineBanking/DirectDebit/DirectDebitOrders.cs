/*
 * Typed view over Orders for direct debits. Add takes only a DirectDebitOrder, and GetOrder casts
 * the base item back, which throws InvalidCastException if the list holds a different Order
 * subtype.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("OnlineBanking.DirectDebitOrders")]
  [Guid("B91CB03F-199E-49B0-B557-5DF2AA89F8B4")]
  public class DirectDebitOrders : Orders, IDirectDebitOrders
  {
    public void Add(DirectDebitOrder order)
    {
      base.Add(order);
    }

    public new DirectDebitOrder GetOrder(Int32 index)
    {
      return (DirectDebitOrder)base.GetOrder(index);
    }
  }
}
