/*
 * Builds an identifier for the current host from the OS type, an install id and, on Windows,
 * SMBIOS motherboard data, and stores it as encrypted XML. Collect picks a platform-specific
 * collector, then sets ErrorMessage when the type or install id could not be found, keeping
 * whatever partial data was gathered. OnToXml and OnFromXml are the VspContent hooks: they write
 * only the values that are set into a Data element and encrypt it with CryptHelper, so an absent
 * attribute leaves that property at its default when read back. LoadFromDb and LoadFromService
 * both rebuild an instance through FromXml.
 */
using DevExpress.Xpo;
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using Microsoft.Win32;
using System.Linq;

namespace ObvaTo.Guardant
{
  [VspContentIdent("MachineId")]
  public sealed class VspMachineId : VspContent
  {
    /// <summary>
    /// Name of the DbSystemProperty row whose Value holds the serialized identifier read by
    /// LoadFromDb.
    /// </summary>
    public const string PropName = "Machine.Id";

    private const string FailReadRemote = "Не удалось получить сведения об идентификаторе компьютера";

    public string ErrorMessage { get; private set; } = null;

    public OsTypeEnum OsType { get; private set; } = OsTypeEnum.None;

    public string OsInstallId { get; private set; } = null;

    internal VspMachineIdMotherBoard MotherBoard { get; private set; } = null;

    /// <summary>
    /// The result keeps all defaults (OsType None, no install id, no board); a null or blank
    /// message leaves ErrorMessage null as well.
    /// </summary>
    public static VspMachineId MakeError(string errorMessage)
    {
      var obj = new VspMachineId();
      if (!errorMessage.IsNullOrWhiteSpace())
      {
        obj.ErrorMessage = errorMessage;
      }
      return obj;
    }

    /// <summary>
    /// Gives the enum's integer value, followed by "+" and the install id when one exists; for
    /// example, a type with value 2 and install id "X" gives "2+X", and a blank install id gives
    /// just "2".
    /// </summary>
    public string GetIdString()
    {
      if (OsInstallId.IsNullOrWhiteSpace())
        return ((int)OsType).ToString();
      else
        return ((int)OsType).ToString() + "+" + OsInstallId;
    }

    /// <summary>
    /// On a platform that is neither Windows nor Linux, the empty instance always gets the error
    /// message because its OsType stays None.
    /// </summary>
    public static VspMachineId Collect()
    {
      VspMachineId machineId = null;
      if (OperatingSystem.IsWindows())
      {
        machineId = CollectWindows();
      }
      else if (OperatingSystem.IsLinux())
      {
        // Inside a container the hostname is used as the install id instead of /etc/machine-id.
        machineId = VspGlobal.InContainer ? CollectLinuxInContaner() : CollectLinux();
      }
      else
      {
        machineId = new VspMachineId();
      }
      if (machineId.OsType == OsTypeEnum.None || machineId.OsInstallId.IsNullOrWhiteSpace())
      {
        machineId.ErrorMessage = "Не удалось определить идентификатор компьютера.";
      }
      return machineId;
    }

    /// <summary>
    /// There is no board data on Linux; empty strings rather than null make OnToXml still write all
    /// three board attributes.
    /// </summary>
    private static VspMachineId CollectLinux()
    {
      var machineId = new VspMachineId()
      {
        OsType = OsTypeEnum.Linux,
        OsInstallId = GetLinuxInstallId(),
        MotherBoard = new VspMachineIdMotherBoard()
        {
          Manufacturer = string.Empty,
          Name = string.Empty,
          SerialNumber = string.Empty
        }
      };
      return machineId;
    }

    private static VspMachineId CollectLinuxInContaner()
    {
      var machineId = new VspMachineId()
      {
        OsType = OsTypeEnum.LinuxInContainer,
        OsInstallId = GetLinuxInContanerInstallId(),
        MotherBoard = new VspMachineIdMotherBoard()
        {
          Manufacturer = string.Empty,
          Name = string.Empty,
          SerialNumber = string.Empty
        }
      };
      return machineId;
    }

    private static VspMachineId CollectWindows()
    {
      var machineId = new VspMachineId()
      {
        OsType = OsTypeEnum.Windows,
        OsInstallId = GetWindowsInstallId()
      };
      // SMBIOS.Collect may give null or no board; the null-conditional chains fall back to empty
      // strings, so each board attribute is always present.
      var smBios = SMBIOS.Collect();
      machineId.MotherBoard = new VspMachineIdMotherBoard();
      machineId.MotherBoard.Manufacturer = smBios?.Board?.ManufacturerName ?? string.Empty;
      machineId.MotherBoard.Name = smBios?.Board?.ProductName ?? string.Empty;
      machineId.MotherBoard.SerialNumber = smBios?.Board?.SerialNumber ?? string.Empty;
      return machineId;
    }

    /// <summary>
    /// Returns null when the file is missing or unreadable, is blank, or does not parse as a GUID.
    /// The hex comes from Guid.ToByteArray, whose first three groups are little-endian, so it is
    /// not the file text with the dashes removed.
    /// </summary>
    private static string GetLinuxInstallId()
    {
      try
      {
        using (var sr = new StreamReader("/etc/machine-id"))
        {
          var idString = sr.ReadToEnd();
          if (!idString.IsNullOrWhiteSpace() && Guid.TryParse(idString, out var guid))
          {
            return $"CG:{HexString.FromBytes(guid.ToByteArray()).ToUpperInvariant()}";
          }
        }
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// Only the first line is used, uppercased, when it is not blank and is shorter than 64
    /// characters. It has no "CG:" prefix, unlike the other install ids.
    /// </summary>
    private static string GetLinuxInContanerInstallId()
    {
      try
      {
        using (var sr = new StreamReader("/etc/hostname"))
        {
          var id = sr.ReadLine();
          if (!id.IsNullOrWhiteSpace() && id.Length < 64)
          {
            return id.ToUpperInvariant();
          }
        }
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// The 64-bit registry view is tried first, then the 32-bit one, and the first MachineGuid that
    /// parses wins. Any exception in either step ends the whole lookup with null.
    /// </summary>
    private static string GetWindowsInstallId()
    {
      try
      {
        using (var lmKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
        {
          using (var cryptKey = lmKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
          {
            var idString = cryptKey.GetValue("MachineGuid") as string;
            if (idString != null && Guid.TryParse(idString, out var guid))
            {
              return $"CG:{HexString.FromBytes(guid.ToByteArray()).ToUpperInvariant()}";
            }
          }
        }

        using (var lmKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
        {
          using (var cryptKey = lmKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
          {
            var idString = cryptKey.GetValue("MachineGuid") as string;
            if (idString != null && Guid.TryParse(idString, out var guid))
            {
              return $"CG:{HexString.FromBytes(guid.ToByteArray()).ToUpperInvariant()}";
            }
          }
        }
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// Returns null when there is no row or its Value is null; a Value that is not valid XML makes
    /// XElement.Parse throw.
    /// </summary>
    public static VspMachineId LoadFromDb(Session session)
    {
      var item = session.Query<DbSystemProperty>().FirstOrDefault(p => p.Name == PropName);
      if (item?.Value == null)
      {
        return null;
      }
      return FromXml<VspMachineId>(XElement.Parse(item.Value));
    }

    /// <summary>
    /// Writes ErrorMessage when it is non-null, OsType when it is not None, the install id when it
    /// is not blank, and each board field when it is non-null. The Data element's text is then
    /// encrypted into xObject's value, so the outer element carries no readable fields.
    /// </summary>
    protected override void OnToXml(XElement xObject)
    {
      var xData = new XElement("Data");
      if (ErrorMessage != null)
      {
        xData.Add(new XAttribute("ErrorMessage", ErrorMessage));
      }
      if (OsType != OsTypeEnum.None)
      {
        xData.Add(new XAttribute("OsType", ((int)OsType).ToString()));
      }
      if (!OsInstallId.IsNullOrWhiteSpace())
      {
        xData.Add(new XAttribute("OsInstallId", OsInstallId));
      }
      if (MotherBoard != null)
      {
        var xBoard = new XElement("MotherBoard");
        if (MotherBoard.SerialNumber != null)
        {
          xBoard.Add(new XAttribute("SerialNumber", MotherBoard.SerialNumber));
        }
        if (MotherBoard.Name != null)
        {
          xBoard.Add(new XAttribute("Name", MotherBoard.Name));
        }
        if (MotherBoard.Manufacturer != null)
        {
          xBoard.Add(new XAttribute("Manufacturer", MotherBoard.Manufacturer));
        }
        xData.Add(xBoard);
      }
      xObject.Value = CryptHelper.CryptStringToStringUTF8(xData.ToString(), false, false);
    }

    /// <summary>
    /// Reverses OnToXml: the same helper, with its first flag set to true, recovers the Data
    /// element. A root with any other name throws InvalidCastException, and an OsType that is not
    /// numeric makes int.Parse throw.
    /// </summary>
    protected override void OnFromXml(XElement xObject)
    {
      var xData = XElement.Parse(CryptHelper.CryptStringToStringUTF8(xObject.Value, true, false));
      if (xData.Name != "Data")
      {
        throw new InvalidCastException();
      }
      var xAttribute = xData.Attribute("ErrorMessage");
      if (xAttribute != null)
      {
        ErrorMessage = xAttribute.Value;
      }
      xAttribute = xData.Attribute("OsType");
      if (xAttribute != null)
      {
        OsType = (OsTypeEnum)int.Parse(xAttribute.Value);
      }
      xAttribute = xData.Attribute("OsInstallId");
      if (xAttribute != null)
      {
        OsInstallId = xAttribute.Value;
      }
      var xBoard = xData.Element("MotherBoard");
      if (xBoard != null)
      {
        // A MotherBoard object is created whenever the element exists, even if it has no
        // attributes.
        MotherBoard = new VspMachineIdMotherBoard();
        xAttribute = xBoard.Attribute("SerialNumber");
        if (xAttribute != null)
        {
          MotherBoard.SerialNumber = xAttribute.Value;
        }
        xAttribute = xBoard.Attribute("Name");
        if (xAttribute != null)
        {
          MotherBoard.Name = xAttribute.Value;
        }
        xAttribute = xBoard.Attribute("Manufacturer");
        if (xAttribute != null)
        {
          MotherBoard.Manufacturer = xAttribute.Value;
        }
      }
    }

    /// <summary>
    /// Sends a machine id request to the recipient with callbacks turned off. A non-Ok response
    /// code is returned as an error carrying that code, and a reply with an unexpected ident gets
    /// the fixed code 91.
    /// </summary>
    public static VspMachineId LoadFromService(IVspService client, VspMessageEndPoint sender, VspMessageEndPoint recipient, CancellationToken cancellationToken)
    {
      try
      {
        var content = new TsMachineIdRequestContent();
        var request = new VspGrpcRequest();
        request.SetSender(sender);
        request.SetRecipient(recipient);
        request.AllowCallback = false;
        request.SetData(content);
        var response = client.Request(request, cancellationToken).GetData<VspContentResponse>();
        if (response.Error != ErrorEnum.Ok)
        {
          return MakeError($"Не удалось получить сведения об идентификаторе компьютера из-за ошибки # {(int)response.Error}");
        }
        if (((VspContent)response).Ident.Id != "Response:Ts\\MachineId")
        {
          return MakeError($"Не удалось получить сведения об идентификаторе компьютера из-за ошибки # {91}");
        }
        // This cast depends on the ident check above.
        var c = (TsMachineIdResponseContent)(VspContent)response;
        if (c.XMachineId == null)
        {
          return MakeError(FailReadRemote);
        }
        return FromXml<VspMachineId>(c.XMachineId);
      }
      catch (Exception ex)
      {
        if (VspCommonHelper.IsCancelException(ex))
        {
          throw;
        }
        return MakeError(FailReadRemote);
      }
    }
  }
}
