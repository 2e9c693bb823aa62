/*
 * Holds the limits one direct debit mode allows: the lead-time window for each sequence-type
 * group, whether a totals field is needed, and the allowed purpose codes.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("OnlineBanking.DirectDebitParameter")]
  [Guid("A4C49EBC-7B50-4235-A23C-173C79E6165B")]
  public class DirectDebitParameter : IDirectDebitParameter
  {
    /// <summary>
    /// The defaults of 1 and 14 days stay in force wherever GetParameter finds no value in the bank
    /// segment. TotalsFieldRequired starts false and PurposeCodes starts null.
    /// </summary>
    public DirectDebitParameter()
    {
      MinLeadTimeFnalRcur = 1;
      MaxLeadTimeFnalRcur = 14;
      MinLeadTimeFrstOoff = 1;
      MaxLeadTimeFrstOoff = 14;
    }

    public int MinLeadTimeFrstOoff { get; internal set; }

    public int MaxLeadTimeFrstOoff { get; internal set; }

    public int MinLeadTimeFnalRcur { get; internal set; }

    public int MaxLeadTimeFnalRcur { get; internal set; }

    public bool TotalsFieldRequired { get; internal set; }

    public string PurposeCodes { get; internal set; }
  }
}
