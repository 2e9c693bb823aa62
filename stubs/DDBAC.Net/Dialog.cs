// Stand-in for the DDBAC banking component, which is not available here:
// the FinTS dialog with the simulated bank, its messages and status codes, and the base of every job.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DDBAC.Net
{
  public enum BACMessageStatus
  {
    Success,
    Warning,
    Error,
    ebmsRetcodeSuccess,
    ebmsRetcodeSuccessWarn,
    ebmsRetcodeSuccessWithSCARequired,
    ebmsRetcodeFailure,
    DDBAC_Error
  }

  public enum BACDialogTypes { BPD_UPP_Query }

  public class BACStatusSegmentCode
  {
    internal BACStatusSegmentCode(int code, string text)
    {
      Code = code;
      Text = text;
    }

    internal int Code { get; private set; }
    public string Text { get; private set; }

    public BACMessageStatus Severity
    {
      get { return Code >= 9000 ? BACMessageStatus.Error : Code >= 3000 ? BACMessageStatus.Warning : BACMessageStatus.Success; }
    }
  }

  /// <summary>The bank's return codes for one job.</summary>
  public class BACStatusSegment
  {
    internal BACStatusSegment(IEnumerable<BACStatusSegmentCode> codes)
    {
      StatusSegmentCodes = codes.ToList();
    }

    public IEnumerable<BACStatusSegmentCode> StatusSegmentCodes { get; private set; }

    public object FindStatusCode(int code)
    {
      return StatusSegmentCodes.FirstOrDefault(c => c.Code == code);
    }

    public BACMessageStatus GetMaxStatusSeverity()
    {
      return StatusSegmentCodes.Select(c => c.Severity).DefaultIfEmpty(BACMessageStatus.Success).Max();
    }

    public string GetStatusText()
    {
      return string.Join("\r\n", StatusSegmentCodes.Select(c => c.Code.ToString("D4") + " " + c.Text));
    }
  }

  public class BACMessageTransaction
  {
    internal BACMessageTransaction(BACStatusSegment statusSegment)
    {
      StatusSegment = statusSegment;
    }

    public BACStatusSegment StatusSegment { get; private set; }
  }

  public class BACEvaluationResult
  {
    readonly BACMessage message;

    internal BACEvaluationResult(BACMessage message)
    {
      this.message = message;
    }

    public bool Success() { return message.ResultCode < 9000; }
    public string GetCustomerErrorText() { return Success() ? string.Empty : message.ResultDisplayString; }
  }

  public class BACMessage
  {
    internal BACMessage(int code, string text, BACMessageStatus? severity = null)
      : this(new[] { new BACStatusSegmentCode(code, text) }, severity)
    {
    }

    internal BACMessage(IEnumerable<BACStatusSegmentCode> codes, BACMessageStatus? severity = null)
    {
      BACStatusSegment segment = new BACStatusSegment(codes);
      Transactions = new List<BACMessageTransaction> { new BACMessageTransaction(segment) };
      ResultCode = segment.StatusSegmentCodes.Max(c => c.Code);
      ResultDisplayString = segment.GetStatusText();
      ResultSeverity = severity ?? (ResultCode >= 9000 ? BACMessageStatus.ebmsRetcodeFailure
        : ResultCode >= 3000 ? BACMessageStatus.ebmsRetcodeSuccessWarn : BACMessageStatus.ebmsRetcodeSuccess);
      EvaluationResult = new BACEvaluationResult(this);
    }

    public int ResultCode { get; private set; }
    public BACMessageStatus ResultSeverity { get; private set; }
    public string ResultDisplayString { get; private set; }
    public List<BACMessageTransaction> Transactions { get; private set; }
    public BACEvaluationResult EvaluationResult { get; private set; }
  }

  public class BACBankNotice
  {
    internal BACBankNotice(string text)
    {
      Text = text;
    }

    public string Text { get; private set; }
  }

  /// <summary>Binary data of a bank answer.</summary>
  public class BACDataObject
  {
    readonly byte[] data;

    internal BACDataObject(byte[] data)
    {
      this.data = data;
    }

    public int GetDataLength { get { return data.Length; } }
    public void GetData(out byte[] data) { data = (byte[])this.data.Clone(); }
    public override string ToString() { return Convert.ToHexString(data); }
  }

  public static class Tools
  {
    public static byte[] HexStringToBytes(string hex)
    {
      return Convert.FromHexString(hex);
    }
  }

  /// <summary>Base of every job (FinTS business transaction). The dialog checks that the bank offers the job and the account allows it, then the job computes the bank's answer.</summary>
  public abstract class BACTransactionBase
  {
    readonly List<BACStatusSegmentCode> answers = new List<BACStatusSegmentCode>();

    protected BACTransactionBase(BACAccount account)
    {
      ExecutingAccount = account;
    }

    public BACAccount ExecutingAccount { get; private set; }
    public string ErrorMessage { get; private set; }
    public string SuccessMessage { get; private set; }
    public string WarningMessage { get; private set; }
    public BACMessage LastMessage { get; private set; }

    public void InsertOrderingAccount(BACAccount account)
    {
      ExecutingAccount = account;
    }

    public bool ContainsBankResult() { return LastMessage != null; }
    public bool WasTransactionIncomplete() { return false; }

    /// <summary>The job's UPD code, e.g. HKSAL.</summary>
    internal abstract string Code { get; }

    /// <summary>Computes the bank's answer; throws BankRefusal to refuse.</summary>
    internal abstract void Execute(SimBank bank, XElement user, XElement account);

    /// <summary>Adds a return code of the bank to the job's answer.</summary>
    internal void Answer(int code, string text)
    {
      answers.Add(new BACStatusSegmentCode(code, text));
    }

    internal BACMessage Run(SimBank bank, XElement user)
    {
      answers.Clear();
      try
      {
        XElement account = SimBank.FindAccount(user, ExecutingAccount.AccountNumber, ExecutingAccount.IBAN);
        if (bank.FindJob(SimBank.BpdCode(Code)) == null || account == null
          || !((string)account.Attribute("Jobs") ?? string.Empty).Split(';').Contains(Code))
          throw new BankRefusal(9210, "Der Geschäftsvorfall " + Code + " ist für dieses Konto nicht zugelassen.");
        Execute(bank, user, account);
        if (!answers.Any(a => a.Code < 3000))
          Answer(20, "Der Auftrag wurde ausgeführt.");
      }
      catch (BankRefusal refusal)
      {
        Answer(refusal.Code, refusal.Message);
      }
      SuccessMessage = Texts(BACMessageStatus.Success);
      WarningMessage = Texts(BACMessageStatus.Warning);
      ErrorMessage = Texts(BACMessageStatus.Error);
      LastMessage = new BACMessage(answers);
      return LastMessage;
    }

    string Texts(BACMessageStatus severity)
    {
      return string.Join("\r\n", answers.Where(a => a.Severity == severity).Select(a => a.Code.ToString("D4") + " " + a.Text));
    }
  }

  public class BACLogParser
  {
    internal string FileName { get; private set; }

    public void LoadFile(string path)
    {
      FileName = path;
    }
  }

  public class BACSimulation
  {
    public BACLogParser SimulationData { internal get; set; }
  }

  public class BACTicket
  {
    public BACSimulation Simulation { get; set; }
  }

  /// <summary>A FinTS dialog with the simulated bank; the bank's state lives in memory for the dialog.</summary>
  public class BACDialog : IDisposable
  {
    readonly BACContact contact;
    readonly IBACSecurity security;
    readonly BACTicket ticket;
    SimBank bank;
    XElement user;
    bool sent;
    readonly List<BACBankNotice> notices = new List<BACBankNotice>();

    public BACDialog(BACContact contact, object reserved, IBACSecurity security, BACTicket ticket)
    {
      this.contact = contact;
      this.security = security;
      this.ticket = ticket;
    }

    public IntPtr ParentHandle { set { } }
    public IEnumerable<BACBankNotice> BankNotices { get { return notices; } }
    public bool WasLastTransactionSuccessful { get; private set; }

    public BACMessage BeginDialog(BACDialogTypes type, string customerId, object reserved)
    {
      BACMessage message = Begin();
      BACConfig.Trace("BeginDialog " + contact.BankCode + " " + contact.UserID + ": " + message.ResultDisplayString);
      return message;
    }

    BACMessage Begin()
    {
      if (security == null)
        return new BACMessage(9942, string.IsNullOrEmpty(contact.LastRefusal) ? "PIN falsch." : contact.LastRefusal, BACMessageStatus.DDBAC_Error);
      bool simulated = ticket != null && ticket.Simulation != null && ticket.Simulation.SimulationData != null;
      // DDBAC exchanges FinTS messages with the bank's server, but this stub loads the bank as an
      // XML document. It uses the simulation file when the ticket carries one, and otherwise
      // whatever SimBank.ForBankCode gives for the contact's bank code. ExecuteOrder then answers
      // every job from that document in memory.
      bank = simulated ? SimBank.Load(ticket.Simulation.SimulationData.FileName) : SimBank.ForBankCode(contact.BankCode);
      if (bank == null)
        return new BACMessage(9800, "Die Bank " + contact.BankCode + " ist nicht erreichbar.", BACMessageStatus.DDBAC_Error);
      user = bank.FindUser(contact.UserID);
      if (user == null)
        return new BACMessage(9931, "Benutzerkennung unbekannt.");
      string notice = (string)bank.Root.Attribute("Notice");
      if (!string.IsNullOrEmpty(notice))
        notices.Add(new BACBankNotice(notice));
      return new BACMessage(20, "Dialog initialisiert.");
    }

    public BACMessage ExecuteOrder(BACTransactionBase order)
    {
      sent = false;
      WasLastTransactionSuccessful = false;
      if (bank == null || user == null)
        throw new BACException("Es besteht kein Dialog mit der Bank.");
      sent = true;
      BACMessage message = order.Run(bank, user);
      WasLastTransactionSuccessful = message.ResultCode < 9000;
      BACConfig.Trace(order.Code + " " + order.ExecutingAccount.AccountNumber + ": " + message.ResultDisplayString.Replace("\r\n", " | "));
      return message;
    }

    public bool HasMessageBeenSent() { return sent; }

    public void EndDialog(object reserved)
    {
      if (bank != null)
        BACConfig.Trace("EndDialog " + contact.BankCode + " " + contact.UserID);
      bank = null;
      user = null;
    }

    public void Dispose()
    {
    }
  }
}
