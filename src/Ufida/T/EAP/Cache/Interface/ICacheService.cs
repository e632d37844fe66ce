/*
 * A cache service that stores and reads objects by key, each under a DataType category.
 */
namespace Ufida.T.EAP.Cache.Interface
{
    public interface ICacheService
    {
        void Set(string key, object value, DataType type);
        object Get(string key, DataType type);
    }

    public enum DataType
    {
        Default = 0,
        AccountBackup = 4
    }
}
