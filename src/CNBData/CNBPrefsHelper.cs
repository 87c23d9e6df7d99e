/*
 * Singleton front for a PlayPrefsSaver held as an IDataSaver. Every read and write passes true as
 * the saver's last argument, and SaveToDisk forwards to SaveAllToDisk.
 */
using CNBUtil;

namespace CNBData
{
    public class CNBPrefsHelper : Singleton<CNBPrefsHelper>
    {
        private IDataSaver mDataSaver;

        public CNBPrefsHelper()
        {
            mDataSaver = new PlayPrefsSaver();
        }

        public void SaveValue<T>(string key, T value)
        {
            mDataSaver.SaveToCache<T>(key, value, true);
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            return mDataSaver.GetValue<T>(key, defaultValue, true);
        }

        public void SaveToDisk()
        {
            mDataSaver.SaveAllToDisk();
        }
    }
}
