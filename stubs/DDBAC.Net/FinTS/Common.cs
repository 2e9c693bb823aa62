// Stand-in for the DDBAC banking component, which is not available here:
// the small data types the jobs' parameters and answers share, and the base of jobs with answers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DDBAC.Net
{
  /// <summary>A job whose answer is a list of response segments: getResponse is the first.</summary>
  public abstract class BACJob<TResponse> : BACTransactionBase, IEnumerable<TResponse>
  {
    internal readonly List<TResponse> Responses = new List<TResponse>();

    protected BACJob(BACAccount account) : base(account)
    {
    }

    public TResponse getResponse { get { return Responses.FirstOrDefault(); } }

    public IEnumerator<TResponse> GetEnumerator() { return Responses.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  /// <summary>A repeated data element group: New appends an element and returns it.</summary>
  public class BACList<T> : IEnumerable<T> where T : new()
  {
    readonly List<T> items = new List<T>();

    public T New
    {
      get
      {
        T item = new T();
        items.Add(item);
        return item;
      }
    }

    public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  public class BACAmount
  {
    public decimal? Value { get; set; }
    public string Currency { get; set; }
  }

  public class BACBalance
  {
    public decimal? AmountValue { get; internal set; }
    public string AmountCurrency { get; internal set; }
    public string DebitCreditFlag { get; internal set; }
    public System.DateTime? Date { get; internal set; }
  }

  public class BACSaldo
  {
    public decimal? Wert { get; internal set; }
    public string Waehrung { get; internal set; }
    public string SollHabenKennzeichen { get; internal set; }
    public string Datum { get; internal set; }
    public System.DateTime? DateTime { get; internal set; }
  }

  public class BACPeriod
  {
    public System.DateTime? Start_Date { get; internal set; }
    public System.DateTime? End_Date { get; internal set; }
  }

  public class BACSEPADescriptor
  {
    public string SEPADescriptor { get; set; }
  }

  public class BACStandingOrderDetails
  {
    public string Execute_FirstTimeOn { get; set; }
    public string LastScheduledDate { get; set; }
    public string TimeUnit { get; set; }
    public int? PeriodLen { get; set; }
    public int? ExecDay { get; set; }
  }
}
