/*
 * Data objects of the message centre. A settings base class has three kinds: e-mail, SMS and host
 * address. A message carries a sender and its receivers. XmlInclude on the base class lets
 * XmlSerializer write and read any of the three kinds through a MessageSettings reference. Name is
 * the one field they all share.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ufida.T.EAP.MessageCenter.DTO
{
    /// <summary>
    /// A new settings type must also be listed here, or serializing it through a MessageSettings
    /// reference fails.
    /// </summary>
    [XmlInclude(typeof(EmailSettings)), XmlInclude(typeof(SMSettings)), XmlInclude(typeof(HostAddressSetting))]
    public class MessageSettings
    {
        public string Name { get; set; }
    }

    public class EmailSettings : MessageSettings
    {
        public string StmpAddress { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderPassword { get; set; }
        public string ReceiverEmailAddress { get; set; }
        public string ReceiverPassword { get; set; }
        public string Pop3Address { get; set; }
        public int SmtpPort { get; set; }
        public bool SendEmailTosForOneorMore { get; set; }
        public bool EnableSsl { get; set; }
    }

    /// <summary>
    /// An SMS account at a channel (huaxin or lanmeria).
    /// </summary>
    public class SMSettings : MessageSettings
    {
        public string ChannelName { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { get; set; }
        public string PhoneNumber { get; set; }
        public string CompanyId { get; set; }
        public string EnterpriseId { get; set; }
        public string ExtCode { get; set; }
        public string ErrorCode { get; set; }
        public int AccType { get; set; }
        public int ServiceType { get; set; }
    }

    public class HostAddressSetting : MessageSettings
    {
        public bool IsFixIP { get; set; }
        public bool IsDynDomainName { get; set; }
        public string DomainName { get; set; }
    }

    public class UFMessage
    {
        /// <summary>
        /// To has no setter, but the list itself can be changed: receivers are added to it. A new
        /// UFMessage starts with no receivers.
        /// </summary>
        private List<MessageAddress> to = new List<MessageAddress>();

        public MessageType Type { get; set; }
        public string Body { get; set; }
        public bool IsNeedReply { get; set; }
        public DateTime SendedDateTime { get; set; }
        public MessageAddress From { get; set; }

        public List<MessageAddress> To
        {
            get { return to; }
        }
    }

    public enum MessageType
    {
        SMS
    }

    public class MessageAddress
    {
        public MessageAddress(string address)
        {
            Address = address;
        }

        /// <summary>
        /// Only the constructor sets this value, so an address never changes once it is made.
        /// </summary>
        public string Address { get; private set; }
    }
}
