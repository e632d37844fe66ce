using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ufida.T.EAP.Mutex.Interface
{
    /// <summary>
    /// Registrations of the functions users work in, so that conflicting work is refused.
    /// </summary>
    public interface IMutex
    {
        List<string> GetFunctionCodes(string menuCode);
        void ClearApplyAsFunctions(string url, List<string> functions);
        void ClearMutex(string name, string code);
        void LogoutFunction(string url, string menuCode);
        void LogoutFunction(string url, string accNum, string menuCode);
        void RegisterFunction(string url, string menuCode);
        void RegisterFunction(string url, string accNum, string tag);
        void ClearApplyAsUser();
        void CheckUserFunction(string accNum);
    }

    /// <summary>
    /// Serializable, as it comes back through the service proxy.
    /// </summary>
    [Serializable]
    public class MutexException : Exception
    {
        public MutexException(string mutexMessage) : base(mutexMessage)
        {
        }

        protected MutexException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public string MutexMessage
        {
            get { return Message; }
        }
    }
}
