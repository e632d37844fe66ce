using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Resources
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [DebuggerNonUserCode]
  public class Cloud
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal Cloud()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(Cloud.resourceMan, null))
        {
          ResourceManager resourceManager = new ResourceManager("Resources.Cloud", typeof (Cloud).Assembly);
          Cloud.resourceMan = resourceManager;
        }
        return Cloud.resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo Culture
    {
      get
      {
        return Cloud.resourceCulture;
      }
      set
      {
        Cloud.resourceCulture = value;
      }
    }

    public static string Cloud_AccountLocked
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_AccountLocked), Cloud.resourceCulture);
      }
    }

    public static string Cloud_AfterUpgrade
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_AfterUpgrade), Cloud.resourceCulture);
      }
    }

    public static string Cloud_DataExpired
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_DataExpired), Cloud.resourceCulture);
      }
    }

    public static string Cloud_DataFormatError
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_DataFormatError), Cloud.resourceCulture);
      }
    }

    public static string Cloud_DoubleEmail
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_DoubleEmail), Cloud.resourceCulture);
      }
    }

    public static string Cloud_DoubleMobile
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_DoubleMobile), Cloud.resourceCulture);
      }
    }

    public static string Cloud_HasJoined
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_HasJoined), Cloud.resourceCulture);
      }
    }

    public static string Cloud_IsTPlusOrg
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_IsTPlusOrg), Cloud.resourceCulture);
      }
    }

    public static string Cloud_MessageSendError
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_MessageSendError), Cloud.resourceCulture);
      }
    }

    public static string Cloud_NoAccount
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_NoAccount), Cloud.resourceCulture);
      }
    }

    public static string Cloud_NoActivated
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_NoActivated), Cloud.resourceCulture);
      }
    }

    public static string Cloud_NoAuthCode
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_NoAuthCode), Cloud.resourceCulture);
      }
    }

    public static string Cloud_NoTAccount
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_NoTAccount), Cloud.resourceCulture);
      }
    }

    public static string Cloud_NotJoinOrg
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_NotJoinOrg), Cloud.resourceCulture);
      }
    }

    public static string Cloud_NotManager
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_NotManager), Cloud.resourceCulture);
      }
    }

    public static string Cloud_NotTPlusOrg
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_NotTPlusOrg), Cloud.resourceCulture);
      }
    }

    public static string Cloud_NoTUser
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_NoTUser), Cloud.resourceCulture);
      }
    }

    public static string Cloud_OrgKeyError
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_OrgKeyError), Cloud.resourceCulture);
      }
    }

    public static string Cloud_PasswordError
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_PasswordError), Cloud.resourceCulture);
      }
    }

    public static string Cloud_RegistCodeValid
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_RegistCodeValid), Cloud.resourceCulture);
      }
    }

    public static string Cloud_RemoveCloudError
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_RemoveCloudError), Cloud.resourceCulture);
      }
    }

    public static string Cloud_UserNotActive
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_UserNotActive), Cloud.resourceCulture);
      }
    }

    public static string Cloud_WebNetError
    {
      get
      {
        return ResourceManager.GetString(nameof (Cloud_WebNetError), Cloud.resourceCulture);
      }
    }
  }
}
