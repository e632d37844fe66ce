using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Resources
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [DebuggerNonUserCode]
  public class MessageCenter
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal MessageCenter()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(MessageCenter.resourceMan, null))
        {
          ResourceManager resourceManager = new ResourceManager("Resources.MessageCenter", typeof (MessageCenter).Assembly);
          MessageCenter.resourceMan = resourceManager;
        }
        return MessageCenter.resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo Culture
    {
      get
      {
        return MessageCenter.resourceCulture;
      }
      set
      {
        MessageCenter.resourceCulture = value;
      }
    }

    public static string msgcenter0067
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0067), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0068
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0068), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0086
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0086), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0087
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0087), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0134
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0134), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0135
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0135), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0136
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0136), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0137
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0137), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0141
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0141), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0142
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0142), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0143
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0143), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0144
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0144), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0145
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0145), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0146
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0146), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0154
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0154), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0155
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0155), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0156
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0156), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0157
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0157), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0158
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0158), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0160
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0160), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0161
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0161), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0162
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0162), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0183
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0183), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0185
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0185), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0186
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0186), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0250
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0250), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0264
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0264), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0265
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0265), MessageCenter.resourceCulture);
      }
    }

    public static string msgcenter0267
    {
      get
      {
        return ResourceManager.GetString(nameof (msgcenter0267), MessageCenter.resourceCulture);
      }
    }
  }
}
