/*
 * Keeps the single Settings row in SQLite. The constructor opens the file and blocks until the
 * table exists. GetFirstItemAsync reads the row, or null when none is saved, and SaveItemAsync
 * inserts or replaces it.
 */
using System.Threading.Tasks;
using AlsaTor.Models;
using SQLite;

namespace AlsaTor.Data
{
    public class SettingsDatabaseControler
    {
        readonly SQLiteAsyncConnection database;

        public SettingsDatabaseControler(string dbPath)
        {
            database = new SQLiteAsyncConnection(dbPath);
            database.CreateTableAsync<Settings>().Wait();
        }

        public Task<Settings> GetFirstItemAsync()
        {
            return database.Table<Settings>().FirstOrDefaultAsync();
        }

        // Settings.Id stays 0, so saving again replaces the one row.
        public Task<int> SaveItemAsync(Settings item)
        {
            return database.InsertOrReplaceAsync(item);
        }
    }
}
