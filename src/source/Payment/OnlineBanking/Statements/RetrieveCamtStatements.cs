/*
 * Fetches account movements as CAMT XML through the FinTS library's AcctMvmtsSpecifiedPeriodCamt
 * job and turns them into Statement objects or raw XML files. IsSupported, SupportCustomDate and
 * GetEarliestDate read the bank's parameter segment for that job. GetOrder builds the job and
 * stores it in the inherited order field. That has to happen before EvaluateResult or SaveToFile,
 * which cast order back and read its response. EvaluateResult decodes each booked CAMT block with
 * LoadXml, maps every Ntry element through Assign, and adds non-booked entries to a separate list
 * and to the running total. SaveToFile writes each booked block to its own file.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Globalization;

using DDBAC.Net;
using DDBAC.Net.FinTS;
using static DDBAC.Net.FinTS.AcctMvmtsSpecifiedPeriodCamt;

namespace Lannetra.Components.OnlineBanking
{
  internal class RetrieveCamtStatements : RetrieveStatementsBase
  {
    /// <summary>
    /// Returns false only when the bank parameter data has no segment for the CAMT job. A null
    /// account throws instead of returning false.
    /// </summary>
    internal override bool IsSupported(Account account)
    {
      if (account == null)
        throw new Exception("account should be passed.");

      if (account.BacAccount.FindOptimalBPDSegment(AcctMvmtsSpecifiedPeriodCamt.Parameter.HBCICode) == null)
        return false;

      return true;
    }

    /// <summary>
    /// Erlaubt die Anwendung die Daten ab eine bestimmte Startdatum zu holen.
    /// </summary>
    internal override bool SupportCustomDate(Account account)
    {
      // Unlike IsSupported, this throws when the segment is missing, so callers are expected to
      // check IsSupported first.
      BACSegment pSegment = account.BacAccount.FindOptimalBPDSegment(AcctMvmtsSpecifiedPeriodCamt.Parameter.HBCICode);

      if (pSegment == null)
        throw new Exception("Der Geschäftsvorfall Umsatzabholung über CAMT wird von Ihrer Bank nicht unterstützt.");

      AcctMvmtsSpecifiedPeriodCamt.Parameter Param = new AcctMvmtsSpecifiedPeriodCamt.Parameter(pSegment);

      // A custom start date is offered only when the bank publishes a cutoff day count.
      if (Param.AcctMvmtsSpecifiedPeriodCamt.AcctMvmtData_Cutoff.HasValue)
        return true;

      return false;
    }

    internal override DateTime GetEarliestDate(Account account)
    {
      DateTime earliest = DateTime.Today;

      /* Get the limitil indications from BPD */
      BACSegment pSegment = account.BacAccount.FindOptimalBPDSegment(AcctMvmtsSpecifiedPeriodCamt.Parameter.HBCICode);

      if (pSegment == null)
        throw new Exception("Der Geschäftsvorfall Umsatzabholung über CAMT wird von Ihrer Bank nicht unterstützt.");

      AcctMvmtsSpecifiedPeriodCamt.Parameter Param = new AcctMvmtsSpecifiedPeriodCamt.Parameter(pSegment);
      // Example: a cutoff of 90 gives today minus 90 days. Without a cutoff, today itself is
      // returned.
      if (Param.AcctMvmtsSpecifiedPeriodCamt.AcctMvmtData_Cutoff.HasValue)
        earliest = DateTime.Today.Subtract(new TimeSpan(Param.AcctMvmtsSpecifiedPeriodCamt.AcctMvmtData_Cutoff.Value, 0, 0, 0));

      return earliest;
    }

    internal override BACTransactionBase GetOrder(int idx, Account account, bool dateRange, DateTime fromDate, DateTime toDate)
    {
      /* Get the supported formats */
      BACSegment pSegment = account.BacAccount.FindOptimalBPDSegment(AcctMvmtsSpecifiedPeriodCamt.Parameter.HBCICode);

      if (pSegment == null)
        throw new Exception("Der Geschäftsvorfall Umsatzabholung über CAMT wird von Ihrer Bank nicht unterstützt.");

      AcctMvmtsSpecifiedPeriodCamt.Parameter Param = new AcctMvmtsSpecifiedPeriodCamt.Parameter(pSegment);

      // Only the first format the bank lists is requested. The others are ignored.
      string sCamtDataFormat = Param.AcctMvmtsSpecifiedPeriodCamt.Supported_Camt_DataFormats[0];

      BACTransactionBase order = new AcctMvmtsSpecifiedPeriodCamt(account.BacAccount);

      /* Eigenen Sender-Account im HBCI-Auftrag ergänzen, um die zulässigen Ausführenden-Accounts in der HIKAZ zu bestimmen. */
      order.InsertOrderingAccount(account.BacAccount);

      ((AcctMvmtsSpecifiedPeriodCamt)order).CamtDescriptors.New.CamtDescriptor = sCamtDataFormat;

      /* We should not support HAuZ, this again require investigation at BAC side. */
      ((AcctMvmtsSpecifiedPeriodCamt)order).All_Acct = false;

      // Without dateRange, neither date is set and the job's defaults apply. EndDate is set only
      // when toDate is before today, so a toDate of today or later leaves the range open-ended.
      if (dateRange)
      {
        ((AcctMvmtsSpecifiedPeriodCamt)order).StartDate = fromDate;
        if (toDate < DateTime.Today)
          ((AcctMvmtsSpecifiedPeriodCamt)order).EndDate = toDate;
      }

      // Kept in the inherited field so that EvaluateResult and SaveToFile can read the response
      // after the job has run.
      this.order = order;

      return order;
    }

    internal override bool EvaluateResult()
    {
      bool retVal = false;

      // One document is reused for every block. Each LoadXml call replaces its content, so each
      // block's Ntry nodes are fully processed before the next block is loaded.
      System.Xml.XmlDocument oCamtXML = new System.Xml.XmlDocument();
      System.Xml.XmlNamespaceManager nsmgr;

      // Reset first, so a missing response leaves HasBalanceInfo false and the method returns
      // false.
      HasBalanceInfo = false;

      AcctMvmtsSpecifiedPeriodCamt accntMvmtSpecPeriodCamt = (AcctMvmtsSpecifiedPeriodCamt)order;

      if (accntMvmtSpecPeriodCamt.getResponse != null)
      {
        HasBalanceInfo = true;
        OpeningBalanceAmount = accntMvmtSpecPeriodCamt.getResponse.BookedTrans.OpeningBalanceAmount;
        OpeningBalanceCurrencyCode = accntMvmtSpecPeriodCamt.getResponse.BookedTrans.OpeningBalanceCurrencyCode;
        OpeningBalanceDate = accntMvmtSpecPeriodCamt.getResponse.BookedTrans.OpeningBalanceDate;
        ClosingBalanceAmount = accntMvmtSpecPeriodCamt.getResponse.BookedTrans.ClosingBalanceAmount;
        // Starts at the booked closing balance and is increased below by every non-booked amount.
        TotalClosingBalanceAmount = ClosingBalanceAmount;
        ClosingBalanceCurrencyCode = accntMvmtSpecPeriodCamt.getResponse.BookedTrans.ClosingBalanceCurrencyCode;
        ClosingBalanceDate = accntMvmtSpecPeriodCamt.getResponse.BookedTrans.ClosingBalanceDate;
        StatementNumber = accntMvmtSpecPeriodCamt.getResponse.BookedTrans.StatementNumber;
        AccountIdentificationCode = accntMvmtSpecPeriodCamt.getResponse.BookedTrans.AccountIdentificationCode;
        /* Bzgl. der Iteration über die Umsatzblöcke siehe Strukturbeschr. HIKAZ im Elementbeschr. BTGS */

        foreach (AcctMvmtsSpecifiedPeriodCamt.Response.__BookedTrans_Camts camts in accntMvmtSpecPeriodCamt.getResponse.BookedTrans_Camts)
        {
          byte[] data;

          /* 2.) Die Kunden-Transaktionszusammenfassung (BTGS) beinhaltet eine Kopierkopie einer Kontonachricht. Diese Kopie entspricht der unter www.ebics.de abrufbaren CAMT.052- bzw. CAMT.053-Schemadefinition. Das innere XML-Dokument ist dabei in eine Base64-Codierung eingebettet. Die innere XML-Instanz wird ohne deklarierten Namespace übergeben, so daß es möglich ist, eine CAMT-Kontoinformationsnachricht im XML-Dokumentenformat ohne weitere Maßnahmen zu empfangen. */
          camts.BookedTrans_Camt.GetData(out data);

          // Re-parses the block and binds its root namespace to the prefix z used in all XPath
          // queries below.
          nsmgr = LoadXml(oCamtXML, data);

          // Each Ntry element becomes one Statement. It is added to the list before Assign fills
          // it.
          foreach (System.Xml.XmlNode oCamtNode in oCamtXML.SelectNodes(".//z:Ntry", nsmgr))
          {
            Statement statement = new Statement();
            Statements.Add(statement);
            Assign(statement, oCamtNode, nsmgr);
          }
        }

        // The non-booked block is optional and is parsed only when present and non-empty.
        if (accntMvmtSpecPeriodCamt.getResponse.NonbookedTrans_Camt != null && accntMvmtSpecPeriodCamt.getResponse.NonbookedTrans_Camt.GetDataLength > 0)
        {
          byte[] data;
          accntMvmtSpecPeriodCamt.getResponse.NonbookedTrans_Camt.GetData(out data);
          nsmgr = LoadXml(oCamtXML, data);
          foreach (System.Xml.XmlNode oCamtNode in oCamtXML.SelectNodes(".//z:Ntry", nsmgr))
          {
            Statement statement = new Statement();
            NonBookedStatements.Add(statement);
            Assign(statement, oCamtNode, nsmgr);
            // Amounts are already signed by Assign. Example: closing 1000.00 with non-booked
            // entries of -50.00 and +20.00 gives a total of 970.00.
            TotalClosingBalanceAmount += statement.Amount;
          }
        }

        // Returns true whenever a response exists, even if it contains no entries.
        retVal = true;
      }

      return retVal;
    }

    internal override bool SaveToFile(string storagePath)
    {
      bool retVal = false;

      AcctMvmtsSpecifiedPeriodCamt accntMvmtSpecPeriodCamt = (AcctMvmtsSpecifiedPeriodCamt)order;

      if (accntMvmtSpecPeriodCamt.getResponse != null)
      {
        /* Bzgl. der Iteration über die Umsatzblöcke siehe Strukturbeschr. HIKAZ im Elementbeschr. BTGS */
        DateTime lastEntryDate = DateTime.MinValue;
        // Counts files per booking date and restarts when the date differs from the previous
        // block's date. Example: blocks dated d1, d1, d2 get numbers 1, 2, 1.
        int seq = 0;
        foreach (AcctMvmtsSpecifiedPeriodCamt.Response.__BookedTrans_Camts camts in accntMvmtSpecPeriodCamt.getResponse.BookedTrans_Camts)
        {
          byte[] data;

          /* 2.) Die Kunden-Transaktionszusammenfassung (BTGS) beinhaltet eine Kopierkopie einer Kontonachricht. Diese Kopie entspricht der unter www.ebics.de abrufbaren CAMT.052- bzw. CAMT.053-Schemadefinition. Das innere XML-Dokument ist dabei in eine Base64-Codierung eingebettet. Die innere XML-Instanz wird ohne deklarierten Namespace übergeben, so daß es möglich ist, eine CAMT-Kontoinformationsnachricht im XML-Dokumentenformat ohne weitere Maßnahmen zu empfangen. */
          camts.BookedTrans_Camt.GetData(out data);

          DateTime entryDate = GetEntryDate(data);
          // Blocks without any Ntry, or whose first entry has no parseable booking date, are not
          // written.
          if (entryDate != DateTime.MinValue)
          {
            if (lastEntryDate.Date != entryDate.Date)
            {
              lastEntryDate = entryDate;
              seq = 0;
            }

            // Month and day are zero-padded, so month 3 becomes 03. The result is a name like
            // <IBAN>_<year>_<MM>_<dd>_CAMT_<seq>.XML.
            string fileNamePart = entryDate.Year.ToString() + "_" + entryDate.Month.ToString("D2") + "_" + entryDate.Day.ToString("D2");
            string filename = accntMvmtSpecPeriodCamt.ExecutingAccount.IBAN + "_" + fileNamePart + "_CAMT_" + (++seq).ToString() + ".XML";

            File.WriteAllBytes(System.IO.Path.Combine(storagePath, filename), data);
          }

          // Set for every block, including blocks skipped above, so the result is false only when
          // there is no response or no booked block.
          retVal = true;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Converts the raw bytes from their detected encoding to UTF-16 before parsing them as a
    /// string. It then maps z to the root element's own namespace, so the same z: XPath queries
    /// work whichever CAMT namespace the message uses.
    /// </summary>
    private System.Xml.XmlNamespaceManager LoadXml(System.Xml.XmlDocument xmlData, byte[] data)
    {
      Encoding fromEncoding = GetXmlEncoding(data);
      Encoding toEncoding = Encoding.GetEncoding("UTF-16");
      byte[] reencoded = Encoding.Convert(fromEncoding, toEncoding, data);
      string xmlString = toEncoding.GetString(reencoded);

      // Stops the document from resolving external DTDs or entities during parsing.
      xmlData.XmlResolver = null;
      xmlData.LoadXml(xmlString);

      string nsURI = xmlData.DocumentElement.NamespaceURI;
      var manager = new XmlNamespaceManager(xmlData.NameTable);
      manager.AddNamespace("z", nsURI);

      return manager;
    }

    /// <summary>
    /// Reads up to the first content node so the reader has processed the byte-order mark and XML
    /// declaration. It then returns the encoding the reader detected.
    /// </summary>
    private Encoding GetXmlEncoding(byte[] data)
    {
      using (var xmlReader = new XmlTextReader(new MemoryStream(data)))
      {
        xmlReader.XmlResolver = null;
        xmlReader.MoveToContent();
        return xmlReader.Encoding;
      }
    }

    /// <summary>
    /// Uses only the first Ntry of the block. BookgDt/Dt is preferred over BookgDt/DtTm, and
    /// MinValue is returned when neither is present or parseable. A separate document is used, so
    /// the shared one in EvaluateResult is not touched.
    /// </summary>
    private DateTime GetEntryDate(byte[] data)
    {
      DateTime entryDate = DateTime.MinValue;
      var oCamtXML = new System.Xml.XmlDocument();

      XmlNamespaceManager manager = LoadXml(oCamtXML, data);

      XmlNodeList nodeList = oCamtXML.SelectNodes(".//z:Ntry", manager);
      if (nodeList.Count > 0)
      {
        XmlNode node = nodeList.Item(0);

        string dateStr = GetNodeValue(node, "z:BookgDt/z:Dt", manager);
        if (string.IsNullOrEmpty(dateStr))
          dateStr = GetNodeValue(node, "z:BookgDt/z:DtTm", manager);
        if (!string.IsNullOrEmpty(dateStr))
          DateTime.TryParse(dateStr, out entryDate);

      }
      return entryDate;
    }

    private void Assign(Statement statement, System.Xml.XmlNode oCamtNode, XmlNamespaceManager nsmgr)
    {
      string sData = string.Empty;

      decimal nvAmt = 0;
      sData = GetNodeValue(oCamtNode, "z:Amt", nsmgr);
      // Only a decimal point is allowed, with no sign or thousands separator, because the sign
      // comes from CdtDbtInd. Example: "12.50" parses to 12.50. Unparseable text leaves Amount
      // unchanged.
      NumberStyles style = NumberStyles.AllowDecimalPoint;
      System.Globalization.CultureInfo cuInfo = new System.Globalization.CultureInfo("en-US");
      if (Decimal.TryParse(sData, style, cuInfo, out nvAmt))
        statement.Amount = nvAmt;

      System.Xml.XmlNode amountNameNode = oCamtNode.SelectSingleNode("z:Amt", nsmgr);
      if (amountNameNode != null)
      {
        statement.CurrencyCode = amountNameNode.Attributes.GetNamedItem("Ccy").InnerText;
      }

      statement.BusinessTransactionText = GetNodeValue(oCamtNode, "z:AddtlNtryInf", nsmgr);

      statement.CustomerReference = GetNodeValue(oCamtNode, ".//z:TxDtls//z:PmtInfId", nsmgr);

      // Passing true turns the placeholder values NONREF and NOTPROVIDED into an empty string.
      statement.EndToEndId = GetNodeValue(oCamtNode, ".//z:TxDtls//z:EndToEndId", nsmgr, true);
      statement.InstitutionReference = GetNodeValue(oCamtNode, "z:AcctSvcrRef", nsmgr);

      statement.MandateReference = GetNodeValue(oCamtNode, ".//z:TxDtls//z:MndtId", nsmgr, true);

      bool noDifferenOriginator = false;
      // The proprietary code is split on '+'. Example: "X+116+9310" yields BusinessTransactionCode
      // 116 and PrimaNoteNumber "9310". The first part is ignored.
      sData = GetNodeValue(oCamtNode, ".//z:TxDtls/z:BkTxCd/z:Prtry/z:Cd", nsmgr);
      if (!string.IsNullOrEmpty(sData))
      {
        string[] substrings = sData.Split('+');
        if (substrings.Length >= 3)
          statement.PrimaNoteNumber = substrings[2];
        if (substrings.Length >= 2)
        {
          int intVal = 0;
          if (Int32.TryParse(substrings[1], out intVal))
            statement.BusinessTransactionCode = intVal;
        }

        int number = statement.BusinessTransactionCode;
        // When the parsed code is one of these values, debit entries also read the counterparty
        // from the Dbtr elements instead of Cdtr.
        int[] noDifferenOriginatorList = new int[] { 108, 109, 110, 111, 159, 181, 183, 184 };
        for (int i = 0; i < noDifferenOriginatorList.Length; i++)
        {
          if (number == noDifferenOriginatorList[i])
          {
            noDifferenOriginator = true;
            break;
          }
        }
      }

      // Decides whether the Cdtr paths below are rewritten to Dbtr. Credits read the debtor side.
      // Debits are negated and read the creditor side unless their code is in the list above.
      bool checkDebitor = true;
      if (GetNodeValue(oCamtNode, "z:CdtDbtInd", nsmgr) == "DBIT")
      {
        statement.Amount = decimal.Negate(statement.Amount);
        checkDebitor = false;
      }
      if (GetNodeValue(oCamtNode, "z:CdtDbtInd", nsmgr) == "DBIT")
      {
        if (noDifferenOriginator)
          checkDebitor = true;
      }

      statement.Payee = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:Cdtr//z:Nm", nsmgr, checkDebitor, true);

      sData = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:UltmtCdtr//z:Nm", nsmgr, checkDebitor, true);

      if (!string.IsNullOrEmpty(sData))
        statement.DifferentOriginator = sData;

      // When both UltmtCdtr name and Id exist, the Id wins because it is assigned last.
      sData = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:UltmtCdtr/z:Id", nsmgr, checkDebitor, true);

      if (!string.IsNullOrEmpty(sData))
        statement.DifferentOriginator = sData;

      sData = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:Cdtr//z:PrvtId//z:Id", nsmgr, checkDebitor, true);

      if (!string.IsNullOrEmpty(sData))
        statement.CreditorId = sData;

      sData = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:CdtrAcct//z:IBAN", nsmgr, checkDebitor, true);
      if (string.IsNullOrEmpty(sData))
        sData = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:CdtrAcct/z:Id/z:Othr/z:Id", nsmgr, checkDebitor, true);

      // Values consisting only of zeros are ignored. Example: "0000000000" becomes empty after
      // Replace and is skipped.
      if (!string.IsNullOrEmpty(sData) && !string.IsNullOrEmpty(sData.Replace("0", "")))
        statement.IBAN = sData;

      // The BIC is looked up in order: BIC, then any MmbId, then Othr/Id. The same all-zero filter
      // applies.
      sData = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:CdtrAgt/z:FinInstnId/z:BIC", nsmgr, checkDebitor, true);
      if (string.IsNullOrEmpty(sData))
        sData = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:CdtrAgt/z:FinInstnId//z:MmbId", nsmgr, checkDebitor, true);
      if (string.IsNullOrEmpty(sData))
        sData = GetNodeValueDebitor(oCamtNode, ".//z:TxDtls//z:CdtrAgt/z:FinInstnId/z:Othr/z:Id", nsmgr, checkDebitor, true);
      if (!string.IsNullOrEmpty(sData) && !string.IsNullOrEmpty(sData.Replace("0", "")))
        statement.BIC = sData;

      sData = GetNodeValue(oCamtNode, "z:BookgDt/z:Dt", nsmgr);
      if (string.IsNullOrEmpty(sData))
        sData = GetNodeValue(oCamtNode, "z:BookgDt/z:DtTm", nsmgr);
      if (!string.IsNullOrEmpty(sData))
      {
        DateTime dtbuf;
        if (DateTime.TryParse(sData, out dtbuf))
          statement.EntryDate = dtbuf;
      }

      sData = GetNodeValue(oCamtNode, "z:ValDt/z:Dt", nsmgr);
      if (string.IsNullOrEmpty(sData))
        sData = GetNodeValue(oCamtNode, "z:ValDt/z:DtTm", nsmgr);
      if (!string.IsNullOrEmpty(sData))
      {
        DateTime dtbuf;
        if (DateTime.TryParse(sData, out dtbuf))
          statement.ValidityDate = dtbuf;
      }

      // Every CAMT entry is marked as SEPA, unlike the credit card statements.
      statement.ContainsSepa = true;

      System.Xml.XmlNodeList sepaPurpose = oCamtNode.SelectNodes(".//z:TxDtls/z:RmtInf/z:Ustrd", nsmgr);
      foreach (System.Xml.XmlNode node in sepaPurpose)
      {
        sData = node.InnerText;
        // Unstructured remittance lines are joined with newlines, skipping NONREF and "---"
        // placeholders.
        if (!string.IsNullOrEmpty(sData) && (sData != "NONREF") && (sData != "---"))
        {
          if (!string.IsNullOrEmpty(statement.SepaPurpose))
            statement.SepaPurpose += "\n";
          statement.SepaPurpose += sData;
        }
      }

      // Fallback purpose is the entry text plus the customer reference. Example: "Transfer" and
      // "ABC" give "Transfer ABC".
      if (string.IsNullOrEmpty(statement.SepaPurpose))
      {
        statement.SepaPurpose = statement.BusinessTransactionText;
        if (!string.IsNullOrEmpty(statement.SepaPurpose))
          statement.SepaPurpose += " ";
        if (!string.IsNullOrEmpty(statement.CustomerReference) && (statement.CustomerReference != "NONREF"))
          statement.SepaPurpose += statement.CustomerReference;
      }
    }

    private string GetNodeValueDebitor(System.Xml.XmlNode oCamtNode, string xpath, System.Xml.XmlNamespaceManager nsmgr, bool useDebitor, bool ignoreDefault = false)
    {
      // Every "Cdtr" in the path is replaced, including inside UltmtCdtr and CdtrAcct. Example:
      // ".//z:TxDtls//z:CdtrAcct//z:IBAN" becomes ".//z:TxDtls//z:DbtrAcct//z:IBAN".
      string xpathInternal = useDebitor ? xpath.Replace("Cdtr", "Dbtr") : xpath;

      return GetNodeValue(oCamtNode, xpathInternal, nsmgr, ignoreDefault);
    }

    /// <summary>
    /// Uses only the first match. Returns an empty string when the node is missing or is not an
    /// element, and, with ignoreDefault, when its text is NONREF or NOTPROVIDED.
    /// </summary>
    private string GetNodeValue(System.Xml.XmlNode oCamtNode, string xpath, System.Xml.XmlNamespaceManager nsmgr, bool ignoreDefault = false)
    {
      string outValue = string.Empty;
      System.Xml.XmlNode node = oCamtNode.SelectSingleNode(xpath, nsmgr);
      if ((node != null) && (node.NodeType == System.Xml.XmlNodeType.Element))
      {
        System.Xml.XmlElement nodeElement = (System.Xml.XmlElement)node;
        if (!ignoreDefault || ((nodeElement.InnerText != "NONREF") && (nodeElement.InnerText != "NOTPROVIDED")))
          outValue = nodeElement.InnerText;
      }
      return outValue;
    }
  }
}
