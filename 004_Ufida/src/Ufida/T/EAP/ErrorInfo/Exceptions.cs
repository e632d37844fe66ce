using System;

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
    /// A platform error; ErrorCode is the key of its text in the Account resources.
    /// </summary>
    public class PlatformException : Exception
    {
        public PlatformException(string errorCode) : base(errorCode)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }
    }

    /// <summary>
    /// A business rule refused the call; ErrorCode is the key of its text in the module's resources.
    /// </summary>
    public class BusinessException : Exception
    {
        public BusinessException(string errorCode) : base(errorCode)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }
    }
}
