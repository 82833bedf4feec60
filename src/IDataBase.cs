using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(CashCalC_Plus.DataBaseConnection))]
namespace CashCalC_Plus
{
    public interface IDataBase
    {
        SQLiteConnection DBConnect(string dbName);
    }

    /// <summary>
    /// Opens (creating it if needed) the SQLite file of that name in the app's personal folder.
    /// </summary>
    public class DataBaseConnection : IDataBase
    {
        public SQLiteConnection DBConnect(string dbName)
        {
            return new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), dbName));
        }
    }
}
