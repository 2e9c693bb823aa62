/*
 * Exposes one prepaid-load provider from the bank's parameter data to COM clients as read-only
 * values. Only Assign, which is internal, sets the properties, copying each field of a parameter
 * record.
 */
using System;
using System.Runtime.InteropServices;
using static DDBAC.Net.FinTS.PrepaidLoad.Parameter;

namespace Lannetra.Components.OnlineBanking
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("CCEAE6D1-E355-4525-802B-52F5C17752DC")]
  [ProgId("OnlineBanking.PrepaidProvider")]
  public class PrepaidProvider : BaseObject, IPrepaidProvider
  {
    public Int32 Provider { get; private set; }
    public string ProviderName { get; private set; }
    public string CardName { get; private set; }
    public bool AmountSelectionAllowed { get; private set; }
    public Int32 MinPrepaidAmount { get; private set; }
    public Int32 MaxPrepaidAmount { get; private set; }
    public string AvailableAmounts { get; private set; }

    /// <summary>
    /// Missing numeric values become 0 and a missing flag becomes false, so a MaxPrepaidAmount of 0
    /// cannot tell an absent value from a sent zero. String fields are copied unchanged.
    /// </summary>
    internal void Assign(__PrepaidLoad_Param aProvider)
    {
      Provider = aProvider.Provider.HasValue ? aProvider.Provider.Value : 0;
      ProviderName = aProvider.ProviderName;
      CardName = aProvider.CardName;
      AmountSelectionAllowed = aProvider.AmountSelectionAllowed.HasValue ? aProvider.AmountSelectionAllowed.Value : false;
      MinPrepaidAmount = aProvider.MinPrepaidAmount.HasValue ? aProvider.MinPrepaidAmount.Value : 0;
      MaxPrepaidAmount = aProvider.MaxPrepaidAmount.HasValue ? aProvider.MaxPrepaidAmount.Value : 0;
      AvailableAmounts = aProvider.AvailableAmounts;
    }
  }
}
