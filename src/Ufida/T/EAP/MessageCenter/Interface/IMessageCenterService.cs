using System;
using Ufida.T.EAP.MessageCenter.DTO;

namespace Ufida.T.EAP.MessageCenter.Interface
{
    /// <summary>
    /// Settings of the message centre (e-mail, SMS, host address) and checks of its channels.
    /// </summary>
    public interface IMessageCenterService
    {
        /// <summary>
        /// The saved settings of this type, or null.
        /// </summary>
        MessageSettings GetSettings(Type settingsType);
        int GetSmtpPortFromCfg();
        void SaveSettings(MessageSettings settings);
        void DeleteSettings(MessageSettings settings);
        bool EmailSendCheck(string server, string from, string password, int port);
        string TestSmsAcc(SMSettings settings);
        string GetEffectiveBusinessSMSCount(SMSettings settings);
        string TestSendSms(SMSettings settings, UFMessage message);
        string GetSmsHistoryUrl(string channelName, int accType);
    }
}
