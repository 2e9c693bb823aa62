/*
 * Extends Order with the SEPA mandate fields. SendDirectDebits copies each of these fields onto
 * the SEPA order it builds, in both its batch and its per-order paths. The class only holds data
 * and checks none of its values.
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
  [ProgId("OnlineBanking.DirectDebitOrder")]
  [Guid("105C057B-B14B-4FCB-ABC8-FE8D148110A1")]
  public class DirectDebitOrder : Order, IDirectDebitOrder
  {
    public string MandateId { get; set; }

    public DateTime MandateDate { get; set; }

    public string CreditorId { get; set; }

    public bool AmdmntInd { get; set; }

    public string OrgnlMndtId { get; set; }

    public string OrgnlDbtrAcctIban { get; set; }

    public string OrgnlDbtrAgt { get; set; }

    public string PstlAdrCtry { get; set; }

    public string PstlAdrLine { get; set; }
  }
}
