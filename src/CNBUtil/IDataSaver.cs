/*
 * Typed key-value storage with an optional memory cache and a flush to disk.
 */
namespace CNBUtil
{
    public interface IDataSaver
    {
        void SaveToCache<T>(string key, T value, bool useCache);

        T GetValue<T>(string key, T defaultValue, bool useCache);

        void SaveAllToDisk();
    }
}
