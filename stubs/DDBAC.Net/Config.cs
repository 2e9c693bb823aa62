// Stand-in for the DDBAC banking component, which is not available here:
// its settings (BACConfig), the banking entry points (BACBanking) and the trace file.
using System;
using System.IO;

namespace DDBAC.Net
{
  public enum BACDialogResults { DialogResultOK, DialogResultCancel, BankUndefined }

  public static class BACConfig
  {
    static string dataDir;

    public static bool IsTraceOn { get; set; }
    public static bool IsScraperTraceOn { get; set; }

    /// <summary>DDBAC's data folder: contact store, bank files of the simulated bank, card reader, trace file.</summary>
    public static string DataDir
    {
      get { return dataDir ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DDBAC"); }
      set { dataDir = value; }
    }

    public static string FinTSLogFileName { get { return "FinTS.log"; } }
    public static string FinTSLogFile { get { return Path.Combine(DataDir, FinTSLogFileName); } }
    public static bool FloatingOptTanWindow { get { return false; } }
    public static string OptTanExecutable { get { return string.Empty; } }
    public static bool SupportAllScrapers { get { return false; } }
    public static bool UseInternalDialogs { get { return true; } }
    public static string WebScrapingDir { get { return BACScrapers.Directory ?? Path.Combine(DataDir, "Scrapers"); } }

    /// <summary>Writes one line to the trace file while tracing is on.</summary>
    internal static void Trace(string line)
    {
      if (!IsTraceOn)
        return;
      Directory.CreateDirectory(DataDir);
      File.AppendAllText(FinTSLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + line + Environment.NewLine);
    }
  }

  public static class BACScrapers
  {
    internal static string Directory { get; private set; }
    public static string ScraperDirectory { set { Directory = value; } }
  }
}

namespace DDBAC.Net
{
  public class BACException : Exception
  {
    public BACException(string message) : base(message)
    {
      ErrorCustomerText = message;
    }

    public string ErrorCustomerText { get; private set; }
  }
}
