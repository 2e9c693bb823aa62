// Stand-in for the DDBAC banking component, which is not available here:
// the chip card reader (Manager, Chipdrive, IBACCardTerminal), simulated by Chipdrive.xml in BACConfig.DataDir.
using System.IO;
using System.Xml.Linq;

namespace DDBAC.Net.CardTerminal
{
  public static class Manager
  {
    /// <summary>The reader from Chipdrive.xml, or null when there is none (or, with attachedOnly, when it is not attached).</summary>
    internal static XElement LoadReader(bool attachedOnly = true)
    {
      string file = Path.Combine(BACConfig.DataDir, "Chipdrive.xml");
      if (!File.Exists(file))
        return null;
      XElement reader = XElement.Load(file);
      return !attachedOnly || ((bool?)reader.Attribute("Attached") ?? true) ? reader : null;
    }

    public static Chipdrive GetDefaultChipdrive()
    {
      XElement reader = LoadReader(false);
      BACConfig.Trace(reader == null ? "Chipdrive: no reader" : "Chipdrive: reader " + (string)reader.Attribute("Name"));
      return reader == null ? null : new Chipdrive(reader);
    }
  }

  public class Chipdrive
  {
    readonly bool class2;
    readonly bool secoder;

    internal Chipdrive(XElement reader)
    {
      Name = (string)reader.Attribute("Name");
      class2 = (bool?)reader.Attribute("Class2") ?? false;
      secoder = (bool?)reader.Attribute("Secoder") ?? false;
    }

    public string Name { get; private set; }

    public bool IsClass2()
    {
      return class2;
    }

    public bool UseClass2()
    {
      return class2;
    }

    public bool IsSecoder()
    {
      return secoder;
    }

    public IBACCardTerminal GetCardTerminal()
    {
      return new BACCardTerminal();
    }
  }

  public interface IBACCardTerminal
  {
    void OpenCT();
    void CloseCT();
    bool IsCardPresent();
    bool IsClass2();
  }

  class BACCardTerminal : IBACCardTerminal
  {
    XElement reader;

    public void OpenCT()
    {
      reader = Manager.LoadReader();
      if (reader == null)
        throw new BACException("Der Chipkartenleser ist nicht angeschlossen.");
      BACConfig.Trace("Chipdrive: terminal opened, card " + (IsCardPresent() ? "present" : "absent"));
    }

    public void CloseCT()
    {
      reader = null;
    }

    public bool IsCardPresent()
    {
      return reader != null && reader.Element("GeldKarte") != null;
    }

    public bool IsClass2()
    {
      return reader != null && ((bool?)reader.Attribute("Class2") ?? false);
    }
  }
}
