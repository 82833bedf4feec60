/*
 * Persists the app's settings and its saved cash calculations in a local SQLite database through
 * sqlite-net. Each database method opens its own connection with DependencyService (NewInstance)
 * and DBConnect(Constants.DBName), works on one table, and closes that connection in a finally
 * block; most of them call CreateTable first. Settings live in one AppSettings row, read as the
 * first result of Constants.GetAppSettings. Getters return a fallback value instead of throwing,
 * and setters change fields on that row and write the whole row back with Update. Calculation
 * records are Denomination rows that SaveCalcRecord creates and the remaining methods list, count
 * and delete; SaveDeno wipes all of them. Dates are written in UTC and converted to local time
 * when read.
 */
using SQLite;
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Globals;

namespace CashCalC_Plus
{

    /// <summary>
    /// Holds only static members, so callers use it without creating an instance; none of the
    /// methods shown reads instance state or anything from the ContentPage base.
    /// </summary>
    public class DATABASE : ContentPage
    {
        /// <summary>
        /// Does nothing; the class keeps no per-instance data.
        /// </summary>
        public DATABASE()
		{
		}

		/// <summary>
		/// Downloads an XML document from Constants._PublicIP and copies its countryName,
		/// regionName, city and zip elements into the settings row. The outer try turns a failed
		/// download or unparsable XML into ErrorGettingPublicIP. The inner try turns connection,
		/// query, update and missing-element failures into ErrorUpdating, and returns NoRows when
		/// there is no settings row to fill.
		/// </summary>
		public static int UpdateLocationAddress()
		{
            XmlDocument xmld = new XmlDocument();
            // With no resolver, LoadXml does not fetch any external DTDs or entities that the
            // downloaded document refers to.
            xmld.XmlResolver = null;
            try
            {
                string xmlstring = "";
                    // The async lambda has no await and blocks on .Result, so it runs to
                    // completion inside the outer task, and task.Wait() returns only after
                    // xmlstring is set. A download exception is captured in the lambda's own task
                    // instead of being thrown by Wait. xmlstring then stays empty, and LoadXml
                    // below fails into the outer catch.
                    Task task = Task.Factory.StartNew(async () =>
                    {
                        ClientCommunication cc = new ClientCommunication("", "", "");
                        // The response text leaves the task only through the captured xmlstring
                        // variable.
                        xmlstring = cc.ReadWebResponseStringAsync(Constants._PublicIP).Result;
                    });
                    task.Wait();
                
                // An empty or malformed string throws XmlException here, before any database work,
                // and is reported as ErrorGettingPublicIP.
                xmld.LoadXml(xmlstring);
                XmlNodeList xmlnodelist;
            // The holder's connection is only the starting value; the next assignment replaces it
            // with a fresh connection, and the finally block closes whatever db then holds.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                // DBConnect can return null. Every method here checks for that and returns its own
                // fallback before touching the database.
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                    db.CreateTable<AppSettings>();
                    // Only the first row of this query is read or updated, both here and in every
                    // other settings method, so any further rows are ignored.
                    List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                    if (results.Count() >= 1)
                    {

                        // GetElementsByTagName matches anywhere in the document. If a tag is
                        // absent, xmlnodelist[0] is null and reading InnerText throws, which the
                        // inner catch turns into ErrorUpdating without saving any field.
                        xmlnodelist = xmld.GetElementsByTagName("countryName");
                        results[0].SystemCountryName = xmlnodelist[0].InnerText;
                        xmlnodelist = xmld.GetElementsByTagName("regionName");
                        results[0].RegionName = xmlnodelist[0].InnerText;
                        xmlnodelist = xmld.GetElementsByTagName("city");
                        results[0].City = xmlnodelist[0].InnerText;
                        xmlnodelist = xmld.GetElementsByTagName("zip");
                        results[0].ZipCode = xmlnodelist[0].InnerText;

                        // Writes the whole row back, so the four location fields are saved
                        // together in a single Update.
                        Int32 updatedupdated = db.Update(results[0], typeof(AppSettings));
                        return Constants.Success;
                    }
                    else
                    {
                        return Constants.NoRows;
                    }
                }
                catch (Exception)
                {
                    return Constants.ErrorUpdating;
                }
                finally
                {
                    // Runs on every exit from the inner try, including the early ConnectError and
                    // NoRows returns.
                    if (db != null)
                    {
                        db.Close();
                    }
                }
            }
            catch (Exception)
            {
                return Constants.ErrorGettingPublicIP;
            }
        }
		//Get Product Expiry date
		public static DateTime GetExpiryDate()
		{
            // Returns the stored expiry in local time. No connection, no settings row, or any
            // exception all yield 1990-01-01 midnight, which is returned without conversion.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return new DateTime(1990, 1, 1, 0, 0, 0);
                }
                // CreateTable creates the AppSettings table when it is missing. The query then
                // runs on a fresh database and finds no rows instead of failing.
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return new DateTime(1990, 1, 1, 0, 0, 0);
                }

                // UpdateExpiryDate stores the value in UTC; ToLocalTime turns it back into device
                // time.
                return results[0].ProductExpiryDate.ToLocalTime();
            }
			catch(Exception)
			{
                return new DateTime(1990, 1, 1, 0, 0, 0);
			}
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
		}

        public static DateTime GoogleAdsStartFrom()
        {
            // Reads GoogleAdsFrom as written by UpdateAdv and converts it to local time, with the
            // same 1990-01-01 fallback as GetExpiryDate.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return new DateTime(1990, 1, 1, 0, 0, 0);
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return new DateTime(1990, 1, 1, 0, 0, 0);
                }

                return results[0].GoogleAdsFrom.ToLocalTime();
            }
            catch (Exception)
            {
                return new DateTime(1990, 1, 1, 0, 0, 0);
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }

        public static bool IsNewVersionAvailable()
        {
            // Returns the flag set by UpdateLatestVersionName. False also covers no connection, no
            // settings row and any exception, so false alone does not show that a check succeeded.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return false;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return false;
                }

                return results[0].IsNewVersionAvailable;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }

        public static int GetInstalledVersion()
        {
            // Returns the build number saved by UpdateInstalledVersion, or ConnectError or NoRows.
            // An exception returns 0 rather than a status constant.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return Constants.NoRows;
                }

                return results[0].installedversion;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }

        public static string NewVersionName()
        {
            // Returns the name saved by UpdateLatestVersionName, or an empty string on failure. A
            // stored null is returned as it is, unlike the location getters below, which turn null
            // into an empty string.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return "";
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return "";
                }

                return results[0].LatestVersionName;
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }

        public static bool IsCashTallyEnabled()
        {
            // Reads the flag written by UpdateCashTally; false also stands for every failure.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return false;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return false;
                }

                return results[0].CashTally;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }

        public static bool IsAmazonAdsEnabled()
        {
            // Reads the flag stored from UpdateAdv's displayAmazon argument; false also stands for
            // every failure.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return false;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return false;
                }

                return results[0].AmaZonAds;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }

        public static bool IsGoogleAdsEnabled()
        {
            // Reads the flag stored from UpdateAdv's displayGoogle argument; false also stands for
            // every failure.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return false;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return false;
                }

                return results[0].GoogleAds;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }
        //Location Add start
        public static string GetUserCountryName()
        {
            // Returns the SystemCountryName filled in by UpdateLocationAddress, not the
            // CountryName field used by GetCountryName and SaveCountryname. A null or empty value,
            // no row, and any exception all come back as an empty string, so callers only need to
            // test for empty.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return "";
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return "";
                }

                if (!string.IsNullOrEmpty(results[0].SystemCountryName))
                {
                    return results[0].SystemCountryName;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }
        public static string GetTempString()
        {
            // Returns the text saved by SaveTempDataString, or an empty string when nothing is
            // stored or the read fails.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return "";
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return "";
                }

                if (!string.IsNullOrEmpty(results[0].tempsave))
                {
                    return results[0].tempsave;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }
        public static string GetUserRegionName()
		{
            // Returns the region written by UpdateLocationAddress, with the same empty-string
            // fallback as GetUserCountryName.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return "";
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return "";
                }

                if(!string.IsNullOrEmpty(results[0].RegionName))
				{
                    return results[0].RegionName;
				}
                else
				{
                    return "";
				}
            }
			catch(Exception)
			{
                return "";
			}
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
        }
        public static string GetUserCityName()
        {
            // Returns the city written by UpdateLocationAddress, with the same empty-string
            // fallback as GetUserCountryName.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return "";
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return "";
                }

                if (!string.IsNullOrEmpty(results[0].City))
                {
                    return results[0].City;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }
        public static string GetUserZipCode()
        {
            // Returns the zip code written by UpdateLocationAddress, with the same empty-string
            // fallback as GetUserCountryName.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return "";
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return "";
                }

                if (!string.IsNullOrEmpty(results[0].ZipCode))
                {
                    return results[0].ZipCode;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }
        //Location Add end
    
		public static int UpdateLatestVersionName(string LVersion, bool IsNewVer)
		{
            // Saves the version name and new-version flag that NewVersionName and
            // IsNewVersionAvailable read. When there is no settings row, nothing is written, but
            // the method still returns Success, because the Success return sits after the try
            // block.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) >= 1)
                {

                    results[0].LatestVersionName = LVersion;
                    results[0].IsNewVersionAvailable = IsNewVer;
                    Int32 updatedupdated = db.Update(results[0], typeof(AppSettings));

                }

            }
			catch(Exception)
			{
                return Constants.ErrorUpdating;
			}
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
			// Reached both after a normal update and when the settings row was missing.
			return Constants.Success;
		}

        public static int UpdateAdv(bool displayAmazon, bool displayGoogle, DateTime DisplayGoogleFrom)
        {
            // Stores both ad flags and the Google start date on the settings row in one Update.
            // They are read back by IsAmazonAdsEnabled, IsGoogleAdsEnabled and GoogleAdsStartFrom.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) >= 1)
                {

                    results[0].AmaZonAds = displayAmazon;
                    results[0].GoogleAds = displayGoogle;
                    results[0].GoogleAdsFrom = DisplayGoogleFrom;
                    Int32 updatedupdated = db.Update(results[0], typeof(AppSettings));

                }

            }
            catch (Exception)
            {
                return Constants.ErrorUpdating;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
            return Constants.Success;
        }

        public static int UpdateInstalledVersion()
        {
            // Records the running app's build number as installedversion, which
            // GetInstalledVersion returns.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                DeviceInformation di = new DeviceInformation();
                // This conversion runs before the row check. A build value that Convert.ToInt32
                // cannot convert throws and returns ErrorUpdating even when there is no row to
                // update.
                int iver = Convert.ToInt32(di.GetAppBuild());
                if (Enumerable.Count(results) >= 1)
                {

                    results[0].installedversion = iver;
                    Int32 updatedupdated = db.Update(results[0], typeof(AppSettings));

                }

            }
            catch (Exception)
            {
                return Constants.ErrorUpdating;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
            return Constants.Success;
        }

        public static int SaveTempDataString(string data)
        {
            // Overwrites tempsave with data. Passing null stores null, which GetTempString reports
            // as an empty string.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) >= 1)
                {

                    results[0].tempsave = data;
                    db.Update(results[0], typeof(AppSettings));

                }

            }
            catch (Exception)
            {
                return Constants.ErrorUpdating;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
            return Constants.Success;
        }
        public static int UpdateCashTally(bool enabled)
		{
            // Stores the flag that IsCashTallyEnabled reads; as with the other setters, a missing
            // row still gives Success.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) >= 1)
                {

                    results[0].CashTally = enabled;
                    db.Update(results[0], typeof(AppSettings));

                }

            }
			catch(Exception)
			{
                return Constants.ErrorUpdating;
			}
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
			return Constants.Success;
		}

        //Update expiry data
        public static int UpdateExpiryDate(DateTime expirydate)
        {
            // Converts the date to UTC before saving so GetExpiryDate can turn it back into local
            // time. A date whose Kind is already Utc passes through ToUniversalTime unchanged.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) >= 1)
                {

                    results[0].ProductExpiryDate = expirydate.ToUniversalTime();
                    Int32 updatedupdated = db.Update(results[0], typeof(AppSettings));

                }

            }
            catch (Exception)
            {
                return Constants.ErrorUpdating;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
            return Constants.Success;
        }
        //Update Last Communicated on
        public static int UpdateServerCommunicated()
        {
            // Marks a successful server contact by storing the current time and resetting the
            // failure counter. UpdateServerCommunicationFailed increments that counter, so between
            // them the counter holds the number of failures since the last success.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) >= 1)
                {

                    // DaysBeforeLastServerCommunicated measures the age of this timestamp after
                    // converting it back to local time.
                    results[0].LastSerVerCommunicatedOn = System.DateTime.Now.ToUniversalTime();
                    results[0].ServerComFailureTimes = 0;
                    Int32 updatedupdated = db.Update(results[0], typeof(AppSettings));

                }

            }
            catch (Exception)
            {
                return Constants.ErrorUpdating;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
            return Constants.Success;
        }
        public static int UpdateServerCommunicationFailed()
        {
            // A read-modify-write on the row, for example 2 becomes 3. With no settings row,
            // nothing is counted and Success is returned.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) >= 1)
                {
                    results[0].ServerComFailureTimes += 1;
                    Int32 updatedupdated = db.Update(results[0], typeof(AppSettings));

                }

            }
            catch (Exception)
            {
                return Constants.ErrorUpdating;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
            return Constants.Success;
        }
        //Read Last Communicated on
        public static DateTime GetLastSerVerCommunicatedOn()
        {
            // Returns the time stored by UpdateServerCommunicated in local time, or 1990-01-01
            // when it cannot be read.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return new DateTime(1990, 1, 1, 0, 0, 0);
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return new DateTime(1990, 1, 1, 0, 0, 0);
                }

                return results[0].LastSerVerCommunicatedOn.ToLocalTime();
            }
            catch (Exception)
            {
                return new DateTime(1990, 1, 1, 0, 0, 0);
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }
        public static int GetServerComFailedTimes()
        {
            // Returns the counter kept by the two methods above. No settings row gives 0, no
            // connection gives ConnectError, and an exception gives 99.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return 0;
                }

                return results[0].ServerComFailureTimes;
            }
            catch (Exception)
            {
                return 99;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }
        public static int DaysBeforeLastServerCommunicated()
        {
            // Returns the whole days since the last successful contact. No row gives NoDatabase
            // and an exception gives 99.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
            {
                db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
                if (db == null)
                {
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return Constants.NoDatabase;
                }

                // The cast truncates toward zero. A gap of 2 days 23 hours (TotalDays about 2.96)
                // gives 2, and a stored time five hours in the future (about -0.21) gives 0.
                return (int)(DateTime.Now - results[0].LastSerVerCommunicatedOn.ToLocalTime()).TotalDays;
            }
            catch (Exception)
            {
                return 99;
            }
            finally
            {
                if (db != null)
                {
                    db.Close();
                }
            }
        }

        public static bool IsFirstRun()
		{
            // Reports a first run whenever no settings row exists, and also when the connection or
            // the query fails. It only reads; in this class, only GetCountryName and GetDeno
            // insert the row that ends the first run.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return true;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    return true;
                }
                else
				{
                    return false;
				}
            }
			catch(Exception)
			{
                return true;
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}

		}

		//Country
		public static string GetCountryName()
		{
            // Has three kinds of result: the stored CountryName; null when the row exists but
            // CountryName is null or empty; and TextHolder.Text when the connection fails, an
            // exception occurs, or the row did not exist yet.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return TextHolder.Text;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);

                if (Enumerable.Count(results) == 0)
                {
                    // Seeds the single settings row with ID 0, the first-run flag, note and coin
                    // lists in the "|" format that GetDeno parses, and the 1990-01-01 expiry.
                    // GetDeno inserts an identical row, so whichever runs first creates it.
                    db.Insert(new AppSettings { ID = 0, IsFirstRun = true, NotesDeno = "1000|500|200|100|50|20|10", CoinsDeno = "10|5|2|1", ProductExpiryDate = new DateTime(1990, 1, 1, 0, 0, 0) });
                    return TextHolder.Text;
                }

                if (!string.IsNullOrEmpty(results[0].CountryName))
				{
                    return results[0].CountryName;
				}
				else
				{
                    // An existing row with no country gives null here rather than TextHolder.Text,
                    // so callers receive two different values for "no country stored" and "read
                    // failed".
                    return null;
				}
            }
			catch(Exception)
			{
                return TextHolder.Text;
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}

		}

		/// <summary>
		/// Rejects a null or empty name with InputError before opening a connection. Otherwise the
		/// name is written to the settings row. A missing row leaves nothing saved but still
		/// returns Success. Any exception, including a failed update, returns ErrorReading.
		/// </summary>
		public static int SaveCountryname(string CName)
		{
            if(string.IsNullOrEmpty(CName))
			{
                return Constants.InputError;
			}
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>("SELECT * from 'AppSettings' WHERE CountryName=?", CName);
                results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) >= 1)
                {
                    results[0].CountryName = CName;
                    db.Update(results[0], typeof(AppSettings));
                }

            }
			catch
			{
                return Constants.ErrorReading;
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
			return Constants.Success;

		}

		public static Denomination[] GetCalcRecordList()
		{
            // Returns the Denomination rows selected by Constants.GetCalcRecords as an array.
            // Every failure and an empty result give a zero-length array, never null, so callers
            // can loop without a null check.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return new Denomination[0];
                }
                // Unlike the settings methods, this makes sure the Denomination table exists
                // before querying it.
                db.CreateTable<Denomination>();
                List<Denomination> results = db.Query<Denomination>(Constants.GetCalcRecords);
                if (Enumerable.Count(results) > 0)
                {
                    return results.ToArray();
                }
                else
                {
                    return new Denomination[0];
                }
            }
			catch(Exception)
			{
                return new Denomination[0];
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}

		}

		public static Denomination[] GetTodayRecordList()
		{
            // Returns the records that fall within the current local day, or an empty array on any
            // failure or when nothing matches.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return new Denomination[0];
                }
                db.CreateTable<Denomination>();
				// The bounds are today's local 00:00:00 and 23:59:59, converted to UTC because
				// SaveCalcRecord stores its timestamps in UTC. For example, at UTC+05:30 local
				// midnight becomes 18:30 UTC on the previous date.
				DateTime FromTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
				DateTime ToTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);

				List<Denomination> results = db.Query<Denomination>(Constants.GetCalcTodayRecords, FromTime.ToUniversalTime(), ToTime.ToUniversalTime());
                if (Enumerable.Count(results) > 0)
                {
                    return results.ToArray();
                }
                else
                {
                    return new Denomination[0];
                }
            }
			catch(Exception)
			{
                return new Denomination[0];
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}

		}

		public static int SaveDeno(int[] n, int[] c)
		{
            // Saves the note and coin lists to the settings row and then deletes every stored
            // calculation record, even when there was no settings row to update. A null or empty
            // array clears its stored list, and GetDeno then returns that list as null.
            SQLiteConnection db = DbConnectionHolder.Connection;
            // The lists are joined with "|" in the given order. For example, {100, 50, 20}
            // becomes "100|50|20". A null or empty array leaves the string null, which selects the
            // query branch below.
            string Notes = null;
            string Coins = null;
			if(n != null)
			{
				foreach (int a in n)
				{
					if (Notes == null)
					{
						Notes = a.ToString();
					}
					else
					{
						Notes = Notes + "|" + a.ToString();
					}
				}
			}
			if(c != null)
			{
				foreach (int a in c)
				{
					if (Coins == null)
					{
						Coins = a.ToString();
					}
					else
					{
						Coins = Coins + "|" + a.ToString();
					}
				}
			}

			try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
				if (Notes != null && Coins != null)
				{
					List<AppSettings> results = db.Query<AppSettings>("SELECT * from 'AppSettings' WHERE CoinsDeno=? OR NotesDeno=?", Coins, Notes);
				}
				else if(Notes == null && Coins == null)
				{
                    List<AppSettings> results = db.Query<AppSettings>("SELECT * from 'AppSettings' WHERE ID = 0");
                }
				else if(Notes != null)
				{
                    List<AppSettings> results = db.Query<AppSettings>("SELECT * from 'AppSettings' WHERE NotesDeno=?", Notes);
                }
                else if (Coins != null)
                {
                    List<AppSettings> results = db.Query<AppSettings>("SELECT * from 'AppSettings' WHERE CoinsDeno=?", Coins);
                }
                // The update targets the first settings row from Constants.GetAppSettings,
                // whichever branch ran above.
                List<AppSettings> settings = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(settings) >= 1)
                {
                    // Null lists are written as well, so saving only notes removes any stored coin
                    // list.
                    settings[0].NotesDeno = Notes;
                    settings[0].CoinsDeno = Coins;
                    db.Update(settings[0], typeof(AppSettings));
                }
                // Runs after the settings update in the same try. If the update throws, no records
                // are deleted and ErrorUpdating is returned.
                db.DeleteAll<Denomination>();
            }
			catch
			{
                return Constants.ErrorUpdating;
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
			return Constants.Success;

		}

		public static int DeleteRecord(string id)
		{
            // Deletes the calculation record with the given ID, bound as a query parameter. The
            // result is Execute's affected-row count (0 when nothing matched), so it shares the
            // int return with the ConnectError and ErrorReading codes.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return Constants.ConnectError;
                }
                // There is no CreateTable here, so a database without the Denomination table
                // throws and returns ErrorReading.
                return db.Execute("DELETE FROM [Denomination] WHERE [ID]=?", id);
            }
			catch
			{
                return Constants.ErrorReading;
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}

		}

		public static int DeleteAllDenomiations()
		{
            // Removes every calculation record and returns Success however many were removed;
            // SaveDeno runs the same deletion after saving its lists.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return Constants.ConnectError;
                }
                db.DeleteAll<Denomination>();
            }
			catch
			{
                return Constants.ErrorReading;
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
			return Constants.Success;

		}

		public static int SaveCalcRecord(string record, string title = "", long Amt = 0)
		{
            // Inserts one calculation record with an ID from GetUniqueID, both timestamps set to
            // the current UTC time, and the optional title and amount. A nonzero Insert count
            // gives Success; a zero count falls through to the final ErrorUpdating, as does any
            // exception.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return Constants.ConnectError;
                }
                db.CreateTable<Denomination>();
                // CreatedOn and LastModifiedOn come from two separate clock reads, so they can
                // differ slightly.
                int count = db.Insert(new Denomination { ID = GetUniqueID(), DenoList = record, CreatedOn = System.DateTime.Now.ToUniversalTime(), LastModifiedOn = System.DateTime.Now.ToUniversalTime(), Title = title, Amount = Amt });
                if (count != 0)
				{
                    return Constants.Success;
				}
            }
			catch(Exception)
			{
                return Constants.ErrorUpdating;
            }
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
			return Constants.ErrorUpdating;
		}

		public static int GetDeno(out int[] n, out int[] c)
		{
            // Reads the note and coin lists into n and c, creating the default settings row when
            // none exists. Both out parameters are assigned on every path, and each is null when
            // its stored list is null or empty.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    n = null;
                    c = null;
                    return Constants.ConnectError;
                }
                db.CreateTable<AppSettings>();
                List<AppSettings> results = db.Query<AppSettings>(Constants.GetAppSettings);
                if (Enumerable.Count(results) == 0)
                {
                    // On a fresh database this inserts the defaults but does not parse them.
                    // Control leaves the try and the final lines return Success with both arrays
                    // null, so only the next call returns the default lists.
                    int count = db.Insert(new AppSettings { ID = 0, IsFirstRun = true, NotesDeno = "1000|500|200|100|50|20|10", CoinsDeno = "10|5|2|1", ProductExpiryDate = new DateTime(1990, 1, 1, 0, 0, 0) });
					if (count == 0)
					{
                        n = null;
                        c = null;
                        return Constants.ErrorUpdating;
					}
                }
                else
                {
					if(!string.IsNullOrEmpty(results[0].NotesDeno))
					{
                        // ExtractDenominations parses the stored "|"-separated list into the
                        // returned array.
                        n = results[0].ExtractDenominations(results[0].NotesDeno);
					}
					else
					{
                        n = null;
					}

                    if (!string.IsNullOrEmpty(results[0].CoinsDeno))
                    {
                        c = results[0].ExtractDenominations(results[0].CoinsDeno);
                    }
                    else
                    {
                        c = null;
                    }

                    return Constants.Success;
                }
            }
			catch(Exception)
			{
                n = null;
                c = null;
                // Any exception, including one from parsing a stored list, gives InputError with
                // both arrays null.
                return Constants.InputError;
			}
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
            // Reached only after the default row was inserted with a nonzero count.
            n = null;
            c = null;
            return Constants.Success;

		}

		public static int GetDenoRecordCount()
		{
            // Counts the rows returned by Constants.GetAllCalcRecords by loading them all into a
            // list. The count shares the int return with ConnectError and InputError.
            SQLiteConnection db = DbConnectionHolder.Connection;
            try
			{
				db = DependencyService.Get<IDataBase>(DependencyFetchTarget.NewInstance).DBConnect(Constants.DBName);
				if (db == null)
				{
                    return Constants.ConnectError;
                }
                db.CreateTable<Denomination>();
                List<Denomination> results = db.Query<Denomination>(Constants.GetAllCalcRecords);
                return Enumerable.Count(results);
            }
			catch(Exception)
			{
                return Constants.InputError;
			}
			finally
			{
				if(db != null)
				{
					db.Close();
				}
			}
		}
		/// <summary>
		/// Builds an ID from the local clock: day, month, year, hour, minute, second and
		/// millisecond, each formatted with Constants.TwoDigitsFormat and joined without
		/// separators. Because the day comes first, the IDs do not sort in time order as strings.
		/// </summary>
		public static string GetUniqueID()
		{
            string UniqueNumber ="";
			// Each part reads DateTime.Now separately, so the parts can come from slightly
			// different instants. Two calls with the same clock readings return the same string.
			UniqueNumber = UniqueNumber + DateTime.Now.Day.ToString(Constants.TwoDigitsFormat);
			UniqueNumber = UniqueNumber + DateTime.Now.Month.ToString(Constants.TwoDigitsFormat);
			UniqueNumber = UniqueNumber + DateTime.Now.Year.ToString(Constants.TwoDigitsFormat);
			UniqueNumber = UniqueNumber + DateTime.Now.Hour.ToString(Constants.TwoDigitsFormat);
			UniqueNumber = UniqueNumber + DateTime.Now.Minute.ToString(Constants.TwoDigitsFormat);
			UniqueNumber = UniqueNumber + DateTime.Now.Second.ToString(Constants.TwoDigitsFormat);
			UniqueNumber = UniqueNumber + DateTime.Now.Millisecond.ToString(Constants.TwoDigitsFormat);
			// Removes every occurrence of Constants.SinglePrecission from the whole concatenated
			// string, not only from the millisecond part.
			UniqueNumber = UniqueNumber.Replace(Constants.SinglePrecission, "");
            return UniqueNumber;
		}

	}
}
