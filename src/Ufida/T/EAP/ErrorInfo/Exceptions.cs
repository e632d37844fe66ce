using System;
using System.Runtime.Serialization;

namespace Ufida.T.EAP.ErrorInfo
{
    /// <summary>
    /// The session holds no signed-in user.
    /// </summary>
    public class SessionException : Exception
    {
    }

    public class PermissionException : Exception
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A platform error; ErrorCode (its message) is the key of its text in the Account resources.
    /// Serializable, as it comes back through the service proxy.
    /// </summary>
    [Serializable]
    public class PlatformException : Exception
    {
        public PlatformException(string errorCode) : base(errorCode)
        {
        }

        protected PlatformException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public string ErrorCode
        {
            get { return Message; }
        }
    }

    /// <summary>
    /// A business rule refused the call; ErrorCode (its message) is the key of its text in the
    /// module's resources. Serializable, as it comes back through the service proxy.
    /// </summary>
    [Serializable]
    public class BusinessException : Exception
    {
        public BusinessException(string errorCode) : base(errorCode)
        {
        }

        protected BusinessException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public string ErrorCode
        {
            get { return Message; }
        }
    }
}
