/*
 * Submits SEPA direct debits over FinTS, either as one batch transaction or as one transaction per
 * order, depending on DirectDebitMode. Send checks that there are orders, fetches the bank's
 * limits through GetParameter once and keeps them in the parameter field, then validates
 * ExecutionDate against them. It then branches to the batch or per-order path. GetSegment maps
 * each mode to the bank segment for its transaction, and a missing segment means the mode is
 * unsupported. Both paths copy the shared settings and each order's mandate fields onto a SEPA
 * message, verify the scheme, execute, and mark orders Accepted on success.
 */
using DDBAC.Net;
using DDBAC.Net.FinTS;
using DDBAC.Net.FinTS.SEPA;
using System;
using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("OnlineBanking.SendDirectDebits")]
  [Guid("5A00634B-EA06-489D-A04B-BF46F8B18F64")]
  public class SendDirectDebits : ExecuteOrder, ISendDirectDebits
  {
    /// <summary>
    /// Created eagerly, so the DirectDebitOrders property is never null and callers can add orders
    /// right away.
    /// </summary>
    private DirectDebitOrders directDebitOrders = new DirectDebitOrders();
    /// <summary>
    /// Set on the first Send and only refetched while null, so later Send calls reuse it even if
    /// Account or DirectDebitMode change. VaildateExecutionDate reads it, so it must be set before
    /// that call.
    /// </summary>
    private DirectDebitParameter parameter;

    public DirectDebitOrders DirectDebitOrders
    {
      get { return directDebitOrders; }
    }

    public DirectDebitMode DirectDebitMode { get; set; }

    public string DirectDebitType { get; set; }

    public DateTime ExecutionDate { get; set; }

    public bool BreakDownMultipleBooking { get; set; }

    public string Descriptor { get; set; }

    /// <summary>
    /// True exactly when GetParameter would return a non-null object for the same account and mode.
    /// </summary>
    public bool IsModeSupported(Account account, DirectDebitMode mode)
    {
      return (GetSegment(account, mode) != null);
    }

    /// <summary>
    /// Starts from the constructor defaults and overwrites a value only where the bank segment
    /// supplies one. Returns null when the account has no segment for the mode.
    /// </summary>
    public DirectDebitParameter GetParameter(Account account, DirectDebitMode mode)
    {
      BACSegment segment = GetSegment(account, mode);
      if (segment == null)
        return null;

      DirectDebitParameter param = new DirectDebitParameter();
      switch (mode)
      {
        // Batch modes read the FRSTOOFF and FNALRCUR lead-time pairs and take the totals flag from
        // the bank when it is present.
        case DirectDebitMode.B2BMultipleMode:
          {
            SubmitPostdatedSEPAB2BMultDirDeb.Parameter bacParam = new SubmitPostdatedSEPAB2BMultDirDeb.Parameter(segment);
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Min_LeadTime_FRSTOOFF.HasValue)
              param.MinLeadTimeFrstOoff = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Min_LeadTime_FRSTOOFF.Value;
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Max_LeadTime_FRSTOOFF.HasValue)
              param.MaxLeadTimeFrstOoff = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Max_LeadTime_FRSTOOFF.Value;
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Min_LeadTime_FNALRCUR.HasValue)
              param.MinLeadTimeFnalRcur = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Min_LeadTime_FNALRCUR.Value;
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Max_LeadTime_FNALRCUR.HasValue)
              param.MaxLeadTimeFnalRcur = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Max_LeadTime_FNALRCUR.Value;
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.TotalsField_Required.HasValue)
              param.TotalsFieldRequired = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.TotalsField_Required.Value;
            param.PurposeCodes = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.AllowedPurposeCodes;
          }
          break;

        case DirectDebitMode.BaseMultipleMode:
          {
            SubmitPostdatedSEPAMultDirDeb.Parameter bacParam = new SubmitPostdatedSEPAMultDirDeb.Parameter(segment);
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Min_LeadTime_FRSTOOFF.HasValue)
              param.MinLeadTimeFrstOoff = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Min_LeadTime_FRSTOOFF.Value;
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Max_LeadTime_FRSTOOFF.HasValue)
              param.MaxLeadTimeFrstOoff = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Max_LeadTime_FRSTOOFF.Value;
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Min_LeadTime_FNALRCUR.HasValue)
              param.MinLeadTimeFnalRcur = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Min_LeadTime_FNALRCUR.Value;
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Max_LeadTime_FNALRCUR.HasValue)
              param.MaxLeadTimeFnalRcur = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.Max_LeadTime_FNALRCUR.Value;
            if (bacParam.SubmitPostdatedSEPAMultDirDeb_Param.TotalsField_Required.HasValue)
              param.TotalsFieldRequired = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.TotalsField_Required.Value;
            param.PurposeCodes = bacParam.SubmitPostdatedSEPAMultDirDeb_Param.AllowedPurposeCodes;
          }
          break;

        // Single modes put the FRST pair into the FrstOoff fields and the FNAL pair into the
        // FnalRcur fields, and always set TotalsFieldRequired to false.
        case DirectDebitMode.B2BSingleMode:
          {
            SubmitPostdatedSEPAB2BSingDirDeb.Parameter bacParam = new SubmitPostdatedSEPAB2BSingDirDeb.Parameter(segment);
            if (bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.Min_LeadTime_FRST.HasValue)
              param.MinLeadTimeFrstOoff = bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.Min_LeadTime_FRST.Value;
            if (bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.Max_LeadTime_FRST.HasValue)
              param.MaxLeadTimeFrstOoff = bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.Max_LeadTime_FRST.Value;
            if (bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.Min_LeadTime_FNAL.HasValue)
              param.MinLeadTimeFnalRcur = bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.Min_LeadTime_FNAL.Value;
            if (bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.Max_LeadTime_FNAL.HasValue)
              param.MaxLeadTimeFnalRcur = bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.Max_LeadTime_FNAL.Value;
            param.TotalsFieldRequired = false;
            param.PurposeCodes = bacParam.SubmitPostdatedSEPAB2BSingDirDeb_Param.AllowedPurposeCodes;
          }
          break;

        case DirectDebitMode.BaseSingleMode:
          {
            SubmitPostdatedSEPASingDirDeb.Parameter bacParam = new SubmitPostdatedSEPASingDirDeb.Parameter(segment);
            if (bacParam.SubmitPostdatedSEPADirDebParam.Min_LeadTime_FRST.HasValue)
              param.MinLeadTimeFrstOoff = bacParam.SubmitPostdatedSEPADirDebParam.Min_LeadTime_FRST.Value;
            if (bacParam.SubmitPostdatedSEPADirDebParam.Max_LeadTime_FRST.HasValue)
              param.MaxLeadTimeFrstOoff = bacParam.SubmitPostdatedSEPADirDebParam.Max_LeadTime_FRST.Value;
            if (bacParam.SubmitPostdatedSEPADirDebParam.Min_LeadTime_FNAL.HasValue)
              param.MinLeadTimeFnalRcur = bacParam.SubmitPostdatedSEPADirDebParam.Min_LeadTime_FNAL.Value;
            if (bacParam.SubmitPostdatedSEPADirDebParam.Max_LeadTime_FNAL.HasValue)
              param.MaxLeadTimeFnalRcur = bacParam.SubmitPostdatedSEPADirDebParam.Max_LeadTime_FNAL.Value;
            param.TotalsFieldRequired = false;
            param.PurposeCodes = bacParam.SubmitPostdatedSEPADirDebParam.AllowedPurposeCodes;
          }
          break;
      }

      return param;
    }

    /// <summary>
    /// Setup problems throw instead of returning false: an empty order list, no parameters for the
    /// mode, or an execution date outside the allowed window. The bool result comes only from bank
    /// execution.
    /// </summary>
    public bool Send(IntPtr parentWindow)
    {
      if (DirectDebitOrders.Count == 0)
        throw new Exception("Es gibt keine Lastschriften zu übertragen.");

      if (parameter == null)
      {
        parameter = GetParameter(Account, DirectDebitMode);
        if (parameter == null)
          throw new Exception("Parameter konnten nicht ermittelt werden.");
      }

      // Must come after parameter is assigned, because the validation reads its lead times.
      VaildateExecutionDate();

      // Both batch modes share one path. Every other mode value goes to the per-order path.
      if (DirectDebitMode == DirectDebitMode.B2BMultipleMode || DirectDebitMode == DirectDebitMode.BaseMultipleMode)
        return SendMultipleDirectDebitOrders(parentWindow);

      return SendSingleDirectDebitOrders(parentWindow);
    }

    /// <summary>
    /// Sends every order in one transaction, so the bank accepts or rejects them together. Either
    /// all orders end up Accepted or none does.
    /// </summary>
    private bool SendMultipleDirectDebitOrders(IntPtr parentWindow)
    {
      bool ret = false;

      BACTransactionBase bacTransaction = null;
      BACSepaMessage sepaMessage = null;
      // Only the variable for the active mode is assigned. The totals step below relies on that to
      // write the field on the right transaction.
      SubmitPostdatedSEPAB2BMultDirDeb newSepaB2BMulti = null;
      SubmitPostdatedSEPAMultDirDeb newSepaMulti = null;

      if (DirectDebitMode == DirectDebitMode.B2BMultipleMode)
      {
        newSepaB2BMulti = new SubmitPostdatedSEPAB2BMultDirDeb(Account.BacAccount);
        newSepaB2BMulti.InsertOrderingAccount(Account.BacAccount);
        // Single booking is requested exactly when BreakDownMultipleBooking is true. BtchBookg
        // below is set to the inverse, so the transaction flag and the message flag agree.
        newSepaB2BMulti.SingBooking_Desired = BreakDownMultipleBooking;
        sepaMessage = newSepaB2BMulti.SEPAPainMessage;
        bacTransaction = newSepaB2BMulti;
      }
      else
      {
        newSepaMulti = new SubmitPostdatedSEPAMultDirDeb(Account.BacAccount);
        newSepaMulti.InsertOrderingAccount(Account.BacAccount);
        newSepaMulti.SingBooking_Desired = BreakDownMultipleBooking;
        sepaMessage = newSepaMulti.SEPAPainMessage;
        bacTransaction = newSepaMulti;
      }

      // An empty or null Descriptor leaves the message's existing Descriptor untouched.
      if (!string.IsNullOrEmpty(Descriptor))
        sepaMessage.Descriptor = Descriptor;

      sepaMessage.BtchBookg = !BreakDownMultipleBooking;
      sepaMessage.FromAccount = Account.BacAccount;
      sepaMessage.DirDebType = DirectDebitType;
      sepaMessage.ExecutionDate = ExecutionDate;

      // Running sum for the totals field. For example, orders of 10.50 and 4.50 give 15.00.
      decimal amounts = 0;
      foreach (DirectDebitOrder directDebitOrder in DirectDebitOrders)
      {
        // The mandate fields are set on the SEPA order that FillSepaOrder returns for this
        // message.
        BACSepaOrder sepaOrder = directDebitOrder.FillSepaOrder(sepaMessage);
        amounts += directDebitOrder.Amount;

        // We should copy all the other values to the polymorphy object.
        sepaOrder.MandateId = directDebitOrder.MandateId;
        sepaOrder.MandateDate = directDebitOrder.MandateDate;
        sepaOrder.CreditorId = directDebitOrder.CreditorId;
        sepaOrder.AmdmntInd = directDebitOrder.AmdmntInd;
        sepaOrder.OrgnlMndtId = directDebitOrder.OrgnlMndtId;
        sepaOrder.OrgnlDbtrAcctIBAN = directDebitOrder.OrgnlDbtrAcctIban;
        sepaOrder.OrgnlDbtrAgt = directDebitOrder.OrgnlDbtrAgt;
        sepaOrder.PstlAdrCtry = directDebitOrder.PstlAdrCtry;
        sepaOrder.PstlAdrLine = directDebitOrder.PstlAdrLine;
      }

      // Control Sum
      if (parameter.TotalsFieldRequired)
      {
        // Only the transaction for the active mode is non-null, so exactly one totals field is
        // written, with the currency fixed to EUR.
        if (newSepaB2BMulti != null)
        {
          newSepaB2BMulti.TotalsField.Value = amounts;
          newSepaB2BMulti.TotalsField.Currency = "EUR";
        }
        if (newSepaMulti != null)
        {
          newSepaMulti.TotalsField.Value = amounts;
          newSepaMulti.TotalsField.Currency = "EUR";
        }
      }

      // The scheme is verified before execution, so it sees the fully filled message, including
      // the totals.
      VerifyScheme(sepaMessage);
      ret = Execute(parentWindow, bacTransaction);

      if (ret)
      {
        // Iterated as the base Order type because only the Accepted flag is needed.
        foreach (Order directDebitOrder in DirectDebitOrders)
          directDebitOrder.Accepted = true;
      }

      return ret;
    }

    /// <summary>
    /// Sends one transaction per order, in list order, and stops at the first failure. Orders
    /// before the failure stay Accepted, and the failing one and later ones do not. Example: with
    /// three orders where the second fails, only the first is Accepted and the method returns
    /// false.
    /// </summary>
    private bool SendSingleDirectDebitOrders(IntPtr parentWindow)
    {
      bool ret = false;

      foreach (DirectDebitOrder directDebitOrder in DirectDebitOrders)
      {
        // A fresh transaction and message are built for each order, so no order data carries over
        // between iterations.
        BACTransactionBase bacTransaction;
        BACSepaMessage sepaMessage;

        if (DirectDebitMode == DirectDebitMode.B2BSingleMode)
        {
          SubmitPostdatedSEPAB2BSingDirDeb newSepaB2BSingle = new SubmitPostdatedSEPAB2BSingDirDeb(Account.BacAccount);
          newSepaB2BSingle.InsertOrderingAccount(Account.BacAccount);
          sepaMessage = newSepaB2BSingle.SEPAPainMessage;
          bacTransaction = newSepaB2BSingle;
        }
        else
        {
          SubmitPostdatedSEPASingDirDeb newSepaSingle = new SubmitPostdatedSEPASingDirDeb(Account.BacAccount);
          newSepaSingle.InsertOrderingAccount(Account.BacAccount);
          sepaMessage = newSepaSingle.SEPAPainMessage;
          bacTransaction = newSepaSingle;
        }

        // Unlike the batch path, no batch-booking flag is set here.
        if (!string.IsNullOrEmpty(Descriptor))
          sepaMessage.Descriptor = Descriptor;

        sepaMessage.FromAccount = Account.BacAccount;
        sepaMessage.DirDebType = DirectDebitType;
        sepaMessage.ExecutionDate = ExecutionDate;

        BACSepaOrder sepaOrder = directDebitOrder.FillSepaOrder(sepaMessage);
        sepaOrder.MandateId = directDebitOrder.MandateId;
        sepaOrder.MandateDate = directDebitOrder.MandateDate;
        sepaOrder.CreditorId = directDebitOrder.CreditorId;
        sepaOrder.AmdmntInd = directDebitOrder.AmdmntInd;
        sepaOrder.OrgnlMndtId = directDebitOrder.OrgnlMndtId;
        sepaOrder.OrgnlDbtrAcctIBAN = directDebitOrder.OrgnlDbtrAcctIban;
        sepaOrder.OrgnlDbtrAgt = directDebitOrder.OrgnlDbtrAgt;
        sepaOrder.PstlAdrCtry = directDebitOrder.PstlAdrCtry;
        sepaOrder.PstlAdrLine = directDebitOrder.PstlAdrLine;

        VerifyScheme(sepaMessage);
        ret = Execute(parentWindow, bacTransaction);
        // The failing order is not marked Accepted, and the loop ends with ret false.
        if (!ret)
          break;

        directDebitOrder.Accepted = true;
      }

      return ret;
    }

    /// <summary>
    /// Picks the transaction's HBCI code for the mode and lets the account choose its best matching
    /// segment from the bank parameter data.
    /// </summary>
    private BACSegment GetSegment(Account account, DirectDebitMode mode)
    {
      string hbciCode = string.Empty;
      switch (mode)
      {
        case DirectDebitMode.B2BMultipleMode:
          hbciCode = SubmitPostdatedSEPAB2BMultDirDeb.Parameter.HBCICode;
          break;

        case DirectDebitMode.BaseMultipleMode:
          hbciCode = SubmitPostdatedSEPAMultDirDeb.Parameter.HBCICode;
          break;

        case DirectDebitMode.B2BSingleMode:
          hbciCode = SubmitPostdatedSEPAB2BSingDirDeb.Parameter.HBCICode;
          break;

        case DirectDebitMode.BaseSingleMode:
          hbciCode = SubmitPostdatedSEPASingDirDeb.Parameter.HBCICode;
          break;
      }

      return account.BacAccount.FindOptimalBPDSegment(hbciCode);
    }

    /// <summary>
    /// Chooses the lead-time pair by sequence type. FRST and OOFF use the FrstOoff pair, and FNAL
    /// and RCUR use the FnalRcur pair. Matching is case-sensitive, so any other spelling throws.
    /// </summary>
    private void VaildateExecutionDate()
    {
      if (string.IsNullOrEmpty(DirectDebitType))
        throw new Exception("Direct Debit type is not set.");

      int minLeadTime = 0;
      int maxLeadTime = 0;

      if (DirectDebitType.Equals("FRST") || DirectDebitType.Equals("OOFF"))
      {
        minLeadTime = parameter.MinLeadTimeFrstOoff;
        maxLeadTime = parameter.MaxLeadTimeFrstOoff;
      }
      else if (DirectDebitType.Equals("FNAL") || DirectDebitType.Equals("RCUR"))
      {
        minLeadTime = parameter.MinLeadTimeFnalRcur;
        maxLeadTime = parameter.MaxLeadTimeFnalRcur;
      }
      else
        throw new Exception("Unknown Direct Debit type: " + DirectDebitType);

      // Both bounds count whole days from today and compare dates only. Example with the defaults
      // 1 and 14: if today is the 10th, the 11th through the 24th pass, while the 10th or the 25th
      // throws.
      if (ExecutionDate.Date < DateTime.Today.AddDays(minLeadTime).Date)
        throw new Exception("Das Ausführungsdatum liegt vor dem erstmöglichen Ausführungstag");

      if (ExecutionDate.Date > DateTime.Today.AddDays(maxLeadTime).Date)
        throw new Exception("Das Ausführungsdatum liegt nach dem spätestmöglichen Ausführungstag");
    }
  }
}
