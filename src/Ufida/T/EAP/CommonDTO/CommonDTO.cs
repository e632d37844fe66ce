/*
 * Plain data carriers shared across services: an account's identity and version, product and patch
 * build facts, and enums for how a log entry is brought in and for status.
 */
using System;

namespace Ufida.T.EAP.CommonDTO
{
    public class AccountStruct
    {
        public Guid AccountID { get; set; }
        public string AccountNum { get; set; }
        public string AccountName { get; set; }
        public string VersionNum { get; set; }
    }

    public class ProductBuildInfo
    {
        public string ProductFlag { get; set; }
        public string VersionType { get; set; }
    }

    public class PatchBuildInfo
    {
        /// <summary>
        /// AccountManager.GetPatchVersionNum reads this value as the setup version.
        /// </summary>
        public string PatchVersion { get; set; }
    }

    /// <summary>
    /// How an operation-log entry is brought in.
    /// </summary>
    public enum BringType
    {
        User,
        Exist
    }

    public enum Status
    {
        Normal,
        FINE,
        ERROR,
        Success
    }
}
