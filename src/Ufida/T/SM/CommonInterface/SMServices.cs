/*
 * Three service contracts: the operation log (adding an entry, or resetting a data source's log
 * backup path), product and patch build information, and the version-type check for restoring a
 * backup.
 */
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SM.CommonInterface
{
    public interface IOperationLogService
    {
        void AddLog(BringType bringType, string module, string menuCode, string text, Status status, string objectCode, string objectName, string machineName = null);
        void ResetLogBakPathAuto(string dsName);
    }

    public interface IBuildInfo
    {
        ProductBuildInfo GetProductBuildInfo();
        PatchBuildInfo GetPatchBuildInfo();
    }

    public interface IProductPolicy
    {
        /// <summary>
        /// Whether a backup of one version type may be restored under another.
        /// </summary>
        bool CanRestore(VersionTypeEnum backupVersion, VersionTypeEnum currentVersion);
    }
}
