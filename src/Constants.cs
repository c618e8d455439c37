/*
 * App-wide constants: the local settings database's file name and the offline message.
 */
namespace AlsaTor
{
    public static class Constants
    {
        public const string LOCAL_DB_NAME = "AlsaTorSettings.db3";
        public const string NoInternetText = "Pas de connexion internet";
    }
}
