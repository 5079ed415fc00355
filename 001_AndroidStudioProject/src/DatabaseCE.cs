using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using CoreWlcClient.Models;

namespace CoreWlcClient
{
    /// <summary>
    /// Static helpers over a password-protected SQL Server Compact file in the app-data folder.
    /// Each method opens its own connection and closes it in finally. Errors are logged and not
    /// rethrown, so callers receive default results: an empty list, null, "", or an id of -1.
    /// </summary>
    public class DatabaseCE
    {
        public static string pathOfAppDataFolder = Utils.getPathOfAppDataFolder();
        public static string pathOfDB = pathOfAppDataFolder + System.IO.Path.DirectorySeparatorChar + WFSConstants.AGENT_DB_FILE_NAME;
        static string password = WFSConstants.DB_PASSWORD;
        /// <summary>
        /// SQL Server Compact reads Max Database Size in MB, so the file is capped at 1024 MB.
        /// </summary>
        static string dbConnection = "Data Source=|DataDirectory|\\" + pathOfDB + ";Password=" + password + ";Max Database Size=1024";


        /// <summary>
        /// Returns an already opened connection. The caller must close it.
        /// </summary>
        public static SqlCeConnection Connect()
        {
            var conn = new SqlCeConnection(dbConnection);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// null is bound as "" and every value as its ToString() text. For example, int 42 is bound
        /// as "42", so these parameters compare as text.
        /// </summary>
        private static void AddTextParameter(SqlCeCommand cmd, string name, object value)
        {
            cmd.Parameters.AddWithValue(name, value == null ? "" : value.ToString());
        }

        /// <summary>
        /// A null profileid wipes the profiles and results of every user, not just one.
        /// </summary>
        public static void cleanUpDatabase(string profileid)
        {

            removeAllProfiles(profileid);
            removeAllResults(profileid);
        }

        /// <summary>
        /// Result rows are deleted before execution rows, because the first delete finds its rows
        /// through test_profile_execution. A null profileid deletes every row of both tables.
        /// </summary>
        public static void removeAllResults(string profileid)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            try
            {
                conn = Connect();

                string queryForDelete = "delete from profile_execution_results where execution_id in (select id from test_profile_execution where wfsm_profile_id=@ProfileID)";
                if (profileid == null)
                {
                    queryForDelete = "delete from profile_execution_results";
                }
                cmd = new SqlCeCommand(queryForDelete, conn);
                if (profileid != null) AddTextParameter(cmd, "@ProfileID", profileid);
                cmd.ExecuteNonQuery();

                queryForDelete = "delete from test_profile_execution where wfsm_profile_id=@ProfileID";
                if (profileid == null)
                {
                    queryForDelete = "delete from test_profile_execution";
                }
                cmd = new SqlCeCommand(queryForDelete, conn);
                if (profileid != null) AddTextParameter(cmd, "@ProfileID", profileid);
                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("Error in method DatabaseCE.removeAllResults... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }


        /// <summary>
        /// After the profile rows go, config rows whose profile no longer exists are removed for
        /// all users, not only this one.
        /// </summary>
        public static void removeAllProfiles(string profileID)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            try
            {
                conn = Connect();

                string queryForDelete = "delete from profile_detail where user_profile_id=@ProfileID";
                if (profileID == null)
                {
                    queryForDelete = "delete from profile_detail";
                }
                cmd = new SqlCeCommand(queryForDelete, conn);
                if (profileID != null) AddTextParameter(cmd, "@ProfileID", profileID);
                cmd.ExecuteNonQuery();

                queryForDelete = "delete from profile_config_details where test_profile_id not in (select profile_id from profile_detail)";
                cmd = new SqlCeCommand(queryForDelete, conn);
                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("Error in method DatabaseCE.removeAllProfiles... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }





        /// <summary>
        /// Removes the stored profile and its config by server TP id. Execution and result rows are
        /// untouched.
        /// </summary>
        public static void RemoveProfileDetailsForTPID(string tpid)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            try
            {
                conn = Connect();

                string queryForDelete = "delete from profile_detail where profile_id=@TPID";
                cmd = new SqlCeCommand(queryForDelete, conn);
                AddTextParameter(cmd, "@TPID", tpid);
                cmd.ExecuteNonQuery();

                queryForDelete = "delete from profile_config_details where test_profile_id=@TPID";
                cmd = new SqlCeCommand(queryForDelete, conn);
                AddTextParameter(cmd, "@TPID", tpid);
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Logger.Log("Error in method DatabaseCE.RemoveProfileDetailsForTPID... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }


        /// <summary>
        /// Inserts the profile row, then one config row per scheduled-repeat entry. No transaction
        /// is used, so a failure part-way leaves the profile with only the config rows written so
        /// far. Config keys and values are stored as their ToString() text.
        /// </summary>
        public static void saveProfileTest(TestProfileModel tpm)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("insert into profile_detail (profile_id,profile_name,user_location,fqln,user_profile_id,profile_data,created_date,profile_type,show_on_ui) values("
                    + "@ProfileID,"
                    + "@ProfileName,"
                    + "@UserLocation,"
                    + "@FqlnValue,"
                    + "@UserProfileID,@ProfileData,@NewTime,@ProfileType," + tpm.ShowOnUI.ToString() + ");",
                    conn);
                AddTextParameter(cmd, "@ProfileID", tpm.ProfileID);
                AddTextParameter(cmd, "@ProfileName", tpm.ProfileName);
                AddTextParameter(cmd, "@UserLocation", tpm.UserLocation);
                AddTextParameter(cmd, "@FqlnValue", tpm.FqlnValue);
                AddTextParameter(cmd, "@UserProfileID", tpm.UserProfileID);
                AddTextParameter(cmd, "@ProfileType", tpm.ProfileType);
                // created_date is stored in UTC.
                cmd.Parameters.Add("@NewTime", System.Data.SqlDbType.DateTime).Value = System.DateTime.UtcNow;

                System.Data.Common.DbParameter param = cmd.Parameters.Add("@ProfileData", System.Data.SqlDbType.Image);
                // Stored as bytes via Utils.GetBytes; the read methods turn them back with
                // Utils.GetString.
                param.Value = Utils.GetBytes(tpm.ProfileData);
                param.SourceColumn = "profile_data";

                cmd.ExecuteNonQuery();
                Hashtable profileConfig = tpm.profileConfig;
                if (profileConfig != null && profileConfig.Count > 0 && profileConfig[WFSConstants.SCHEDULED_REPEAT] != null)
                {
                    foreach (DictionaryEntry entry in (Hashtable)profileConfig[WFSConstants.SCHEDULED_REPEAT])
                    {
                        cmd.Dispose();
                        cmd = new SqlCeCommand("insert into profile_config_details (test_profile_id,prop_type,prop_name,prop_value) values (@TestProfileID,'" + WFSConstants.SCHEDULED_REPEAT + "',@PropName,@PropValue);", conn);
                        AddTextParameter(cmd, "@TestProfileID", tpm.ProfileID);
                        AddTextParameter(cmd, "@PropName", entry.Key);
                        AddTextParameter(cmd, "@PropValue", entry.Value);
                        cmd.ExecuteNonQuery();
                    }

                }

            }
            catch (Exception e)
            {
                Logger.Log("Error in method database.saveProfileTest... " + e.Message);
                Logger.Log(e.ToString());
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }

        /**
         * This method will provide Test Profile Data by the given TP ID, which is provided by the server.
         * */
        public static TestProfileModel GetTestProfileByTestProfileID(string tpid)
        {
            // Returns null when no row matches or the row cannot be read. With several matching
            // rows, the last readable one wins. testP is set before the config is loaded, so a
            // config failure still returns the profile, without profileConfig.
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            TestProfileModel testP = null;
            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("SELECT id,user_profile_id,profile_name,user_location,profile_data,profile_id,profile_type,show_on_ui FROM profile_detail where profile_id=@TPID",
                        conn);
                AddTextParameter(cmd, "@TPID", tpid);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    try
                    {
                        TestProfileModel testProfile = new TestProfileModel();

                        testProfile.id = reader.GetInt64(0);
                        testProfile.UserProfileID = reader.GetString(1);
                        testProfile.ProfileName = reader.GetString(2);
                        testProfile.UserLocation = reader.GetString(3);
                        byte[] data = (byte[])reader["profile_data"];
                        testProfile.ProfileData = Utils.GetString(data);
                        testProfile.ProfileID = reader.GetString(5);
                        testProfile.ProfileType = reader.GetString(6);
                        testProfile.ShowOnUI = reader.GetInt32(7);
                        testP = testProfile;

 
                        // Opens a second connection while the reader on the first is still open.
                        ArrayList rowResult = GetRowDataFromSQL("select * from profile_config_details where test_profile_id=@TPID", "@TPID", tpid);
                        Hashtable wfsProfileConfig = new Hashtable();
                        if (rowResult.Count > 0)
                        {

                            // Groups config as prop_type, then prop_name, then prop_value, with
                            // trimmed strings. A repeated prop_name within one type makes Add
                            // throw and ends the config load.
                            foreach (Hashtable row in rowResult)
                            {
                                string propType = (string)row["prop_type"];
                                Hashtable sub_htable = (Hashtable)wfsProfileConfig[propType];
                                if (sub_htable == null)
                                {

                                    sub_htable = new Hashtable();
                                    wfsProfileConfig[propType] = sub_htable;
                                }

                                sub_htable.Add(row["prop_name"], row["prop_value"]);

                            }
                        }
                        testProfile.profileConfig = wfsProfileConfig;





                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetTestProfileByTestProfileID Retrving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Error.GetTestProfileByTestProfileID: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return testP;

        }


        /// <summary>
        /// Returns only rows marked show_on_ui=1 that are not scheduled repeat. profile_type and
        /// show_on_ui are not loaded into the models.
        /// </summary>
        public static ArrayList GetAllUserTestProfiles(string profileID)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            ArrayList arrayList = new ArrayList();
            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("SELECT id,user_profile_id,profile_name,user_location,profile_data,profile_id FROM profile_detail where user_profile_id=@ProfileID and show_on_ui=1 and profile_type !='" + ExecutionMode.scheduledrepeat.ToString() + "'",
                        conn);
                AddTextParameter(cmd, "@ProfileID", profileID);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    try
                    {
                        TestProfileModel testProfile = new TestProfileModel();

                        testProfile.id = reader.GetInt64(0);
                        testProfile.UserProfileID = reader.GetString(1);
                        testProfile.ProfileName = reader.GetString(2);
                        testProfile.UserLocation = reader.GetString(3);
                        byte[] data = (byte[])reader["profile_data"];
                        testProfile.ProfileData = Utils.GetString(data);
                        testProfile.ProfileID = reader.GetString(5);
                        arrayList.Add(testProfile);

                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetAllUserTestProfiles Retrving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }

                }
            }
            catch (Exception e)
            {
                Logger.Log("Error.GetAllUserTestProfiles: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return arrayList;

        }


        /// <summary>
        /// Tries up to 5 times, 500 ms apart, while no row can be read. The worst case waits 2.5 s
        /// and returns "". id is a long, so concatenating it adds only digits and a sign.
        /// </summary>
        public static string getProfileXMLByID(long id, string profileid)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;

            string result = "";
            try
            {
                conn = Connect();
                string query = "SELECT profile_data FROM profile_detail where profile_id=" + id.ToString() + " and user_profile_id=@ProfileID";

                //retrying 5 times
                for (int retryCount = 0; retryCount < 5; retryCount++)
                {
                    // The previous attempt's reader is closed before a new command runs on the
                    // same connection.
                    if (reader != null) reader.Close();
                    if (cmd != null) cmd.Dispose();
                    cmd = new SqlCeCommand(query, conn);
                    AddTextParameter(cmd, "@ProfileID", profileid);
                    reader = cmd.ExecuteReader();
                    bool executionSuccess = false;
                    while (reader.Read())
                    {
                        try
                        {
                            result = Utils.GetString((byte[])reader["profile_data"]);
                            executionSuccess = true;
                        }
                        catch (Exception e)
                        {
                            Logger.Log("Error.getProfileXMLByID Retrving record: " + e.Message);
                            Logger.Log(e.StackTrace);
                        }
                    }
                    if (executionSuccess)
                    {
                        break;
                    }
                    else
                    {
                        //wait...
                        try
                        {
                            System.Threading.Thread.Sleep(500);
                        }
                        catch (Exception) { }
                    }
                }


            }
            catch (Exception e)
            {
                Logger.Log("Error.getProfileXMLByID: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return result;

        }


        /**
	 * This method will copy a test profile from profile table to execution table
	 * So that the execution of the profile could be done from there.
	 * Mode can have 4 values "ondemand|remote", "auto", "scheduledonce"
	 * Mode will be stored in the test profile to identify which profile will be executed from 
	 * where.
	 * @param serverTPID
	 * @param mode
	 */
        public static int CopyTestProfileToExecutionTable(int serverTPID, string mode)
        {
            // Returns the new execution row id, or -1 when the insert failed.
            var testProfile = GetTestProfileByTestProfileID(serverTPID.ToString());
            var testProfileE = new TestProfileExecutionModel(testProfile);
            testProfileE.ExecutionMode = mode;
            testProfileE.ProfileStatus = "pending";
            copyTestProfileToExecutionTable(testProfileE);
            return (int)testProfileE.id;
        }


        /// <summary>
        /// Inserts a row with profile_status 'pending' and writes the new identity into
        /// executionBean.id, or -1 on failure. The ProfileStatus value on the bean is not used by
        /// the insert.
        /// </summary>
        public static void copyTestProfileToExecutionTable(TestProfileExecutionModel executionBean)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("insert into test_profile_execution(test_profile_id,profile_name,profile_status,created_date,execution_mode,fqln,location_type,wfsm_profile_id,profile_data) values("
                    + "@TestProfileID,"
                    + "@ProfileName,'pending',@CreatedDate,"
                    + "@ExecutionMode,"
                    + "@Fqln,"
                    + "@LocationType,"
                    + "@UserProfileID,@ProfileData)", conn);
                AddTextParameter(cmd, "@TestProfileID", executionBean.TestProfileID);
                AddTextParameter(cmd, "@ProfileName", executionBean.ProfileName);
                AddTextParameter(cmd, "@ExecutionMode", executionBean.ExecutionMode);
                AddTextParameter(cmd, "@Fqln", executionBean.Fqln);
                AddTextParameter(cmd, "@LocationType", executionBean.LocationType);
                AddTextParameter(cmd, "@UserProfileID", executionBean.UserProfileID);

                System.Data.Common.DbParameter param = cmd.Parameters.Add("@ProfileData", System.Data.SqlDbType.Image);
                param.Value = Utils.GetBytes(executionBean.ProfileData);
                param.SourceColumn = "profile_data";

                System.Data.Common.DbParameter paramNewTime = cmd.Parameters.Add("@CreatedDate", System.Data.SqlDbType.DateTime);
                paramNewTime.Value = System.DateTime.UtcNow;
                paramNewTime.SourceColumn = "created_date";

                cmd.ExecuteNonQuery();

                // Runs on the same connection right after the insert, so @@IDENTITY is the id just
                // created. It must run before the connection closes.
                cmd.CommandText = "SELECT @@IDENTITY";
                object insertedID = cmd.ExecuteScalar();
                executionBean.id = Convert.ToInt64(insertedID);


            }
            catch (Exception e)
            {
                Logger.Log("Error in method copyTestProfileToExecutionTable... " + e.Message);
                Logger.Log(e.StackTrace);
                executionBean.id = -1;
            }
            finally
            {

                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }

        }

        /// <summary>
        /// Updates by execution id and stamps finished_date with UTC now.
        /// </summary>
        public static void updateExecutedProfile(TestProfileExecutionModel executedProfile)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("update test_profile_execution set "
                    + "profile_status= @ProfileStatus,"
                    + "finished_date= @FinishedDate,"
                    + "latitude= @Latitude,"
                    + "longitude= @Longitude,"
                    + "result=@RESULT where id=" + executedProfile.id + "", conn);
                AddTextParameter(cmd, "@ProfileStatus", executedProfile.ProfileStatus);
                AddTextParameter(cmd, "@Latitude", executedProfile.Latitude);
                AddTextParameter(cmd, "@Longitude", executedProfile.Longitude);


                System.Data.Common.DbParameter param = cmd.Parameters.Add("@RESULT", System.Data.SqlDbType.Image);
                param.Value = Utils.GetBytes(executedProfile.Result);
                param.SourceColumn = "result";



                System.Data.Common.DbParameter paramFinishedDate = cmd.Parameters.Add("@FinishedDate", System.Data.SqlDbType.DateTime);
                paramFinishedDate.Value = System.DateTime.UtcNow;
                paramFinishedDate.SourceColumn = "finished_date";

                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("Error in method updateExecutedProfile... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {

                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }

        /// <summary>
        /// Sets the status and stamps finished_date with UTC now. The result column is left as it
        /// is.
        /// </summary>
        public static void updateExecutedProfileStatusByID(long id, string status)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("update test_profile_execution set "
                    + "profile_status= @Status,"
                    + "finished_date= @FinishedDate where id=" + id + "", conn);
                AddTextParameter(cmd, "@Status", status);

                System.Data.Common.DbParameter paramFinishedDate = cmd.Parameters.Add("@FinishedDate", System.Data.SqlDbType.DateTime);
                paramFinishedDate.Value = System.DateTime.UtcNow;
                paramFinishedDate.SourceColumn = "finished_date";

                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("Error in method updateExecutedProfileStatusByID... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {

                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }



        /// <summary>
        /// Only the execution row is deleted. Its rows in profile_execution_results are kept.
        /// </summary>
        public static void removeExecutedProfileByID(long executionID)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();

                cmd = new SqlCeCommand("delete from test_profile_execution where id=" + executionID + "", conn);

                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("Error in method DatabaseCE.removeExecutedProfileByID... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }


        public static void increaseRetryCountForExectionID(long executionID)
        {
            // GetFinishedProfiles skips rows whose retry_count has reached 10, so ten increments
            // take a row out of that list.
            executeSQL("update test_profile_execution set retry_count = (retry_count+1) where id =" + executionID);
        }

        /// <summary>
        /// A null or empty query does nothing. On failure the query text is logged along with the
        /// error.
        /// </summary>
        public static void executeSQL(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();

                cmd = new SqlCeCommand(query, conn);

                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("DatabaseCE: Error in method DatabaseCE.executeSQL... " + e.Message);
                Logger.Log("DatabaseCE: Query was: " + query);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }

        /// <summary>
        /// Returns at most 20 rows: finished or partial_finished, retry_count below 10, most
        /// recently finished first. A NULL in any cast column fails its cast, so that row is
        /// skipped with a log line.
        /// </summary>
        public static ArrayList GetFinishedProfiles(string userProfileID)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            ArrayList arrayList = new ArrayList();
            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("select TOP (20) * from test_profile_execution where  (profile_status='finished' or profile_status='partial_finished') and wfsm_profile_id=@UserProfileID and retry_count < 10 order by finished_date desc", conn);
                AddTextParameter(cmd, "@UserProfileID", userProfileID);
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    try
                    {
                        TestProfileExecutionModel executionModel = new TestProfileExecutionModel();
                        executionModel.id = Convert.ToInt64(reader["id"]);
                        executionModel.LocationType = (string)reader["location_type"];
                        executionModel.ProfileName = (string)reader["profile_name"];
                        executionModel.ProfileStatus = (string)reader["profile_status"];
                        executionModel.Latitude = (string)reader["latitude"];
                        executionModel.Longitude = (string)reader["longitude"];
                        executionModel.ExecutionMode = (string)reader["execution_mode"];
                        executionModel.CreatedDate = Convert.ToDateTime(reader["created_date"]);
                        executionModel.FinishedDate = Convert.ToDateTime(reader["finished_date"]);
                        executionModel.Fqln = (string)reader["fqln"];
                        executionModel.TestProfileID = (string)reader["test_profile_id"];
                        byte[] data = (byte[])reader["profile_data"];
                        executionModel.ProfileData = Utils.GetString(data);

                        data = (byte[])reader["result"];
                        executionModel.Result = Utils.GetString(data);
                        executionModel.UserProfileID = userProfileID;
                        arrayList.Add(executionModel);

                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetFinishedProfiles Retrving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }

                }
            }
            catch (Exception e)
            {

                Logger.Log("Error.GetFinishedProfiles: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return arrayList;

        }


        /**
         * Get Queued Test Executions in the queue, including auto and ondemand.
         * Provides IDs not TP IDs. In order to get the TP ID, another database
         * call needs to be made.
         * @return
         */
        public static ArrayList GetQueuedExecutionProfilesByExecutionMode(string executionMode, string userProfileID)
        {
            // For "ondemand", returns only the oldest pending id, so ondemand rows run first in,
            // first out. Other modes return every pending id in no set order. A null executionMode
            // ends in the catch with an empty list.
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            ArrayList arrayList = new ArrayList();
            try
            {
                conn = Connect();
                string query;
                if (executionMode.Equals("ondemand"))
                {
                    query = "select TOP (1) id from test_profile_execution where  profile_status='pending' and execution_mode=@ExecutionMode and wfsm_profile_id=@UserProfileID order by created_date asc ";
                }
                else
                {
                    query = "select id from test_profile_execution where  profile_status='pending' and execution_mode=@ExecutionMode and wfsm_profile_id=@UserProfileID";
                }
                cmd = new SqlCeCommand(query, conn);
                AddTextParameter(cmd, "@ExecutionMode", executionMode);
                AddTextParameter(cmd, "@UserProfileID", userProfileID);
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    try
                    {
                        arrayList.Add(Convert.ToInt32(reader["id"]));

                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetQueuedExecutionProfilesByExecutionMode Retrving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }

                }
            }
            catch (Exception e)
            {
                Logger.Log("Error.GetQueuedExecutionProfilesByExecutionMode: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return arrayList;

        }

        /// <summary>
        /// Limited to the user in the Profile_ID setting. A profile_id that is not numeric is
        /// logged and skipped.
        /// </summary>
        public static ArrayList GetTestProfileServerTPIDsOfType(string profileType)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            ArrayList arrayList = new ArrayList();
            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("select profile_id from profile_detail where  profile_type=@ProfileType and user_profile_id=@UserProfileID", conn);
                AddTextParameter(cmd, "@ProfileType", profileType);
                AddTextParameter(cmd, "@UserProfileID", CoreWlcClient.Properties.Settings.Default.Profile_ID);

                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    try
                    {
                        arrayList.Add(Convert.ToInt32(reader["profile_id"]));

                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetTestProfileServerTPIDsOfType Retrving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }

                }
            }
            catch (Exception e)
            {
                Logger.Log("Error.GetTestProfileServerTPIDsOfType: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return arrayList;

        }

        public static ArrayList GetRowDataFromSQL(string sqlToExeucte)
        {
            return GetRowDataFromSQL(sqlToExeucte, null, null);
        }

        /// <summary>
        /// Each row becomes a Hashtable keyed by trimmed column name, with string values trimmed.
        /// DBNull is not null, so NULL columns are kept as DBNull.Value. Rows with no columns are
        /// dropped.
        /// </summary>
        private static ArrayList GetRowDataFromSQL(string sqlToExeucte, string parameterName, object parameterValue)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            ArrayList arrayList = new ArrayList();
            try
            {
                conn = Connect();
                cmd = new SqlCeCommand(sqlToExeucte, conn);
                if (parameterName != null) AddTextParameter(cmd, parameterName, parameterValue);

                reader = cmd.ExecuteReader();

                List<string> columNames = Enumerable
                   .Range(0, reader.FieldCount)
                   .Select(i => reader.GetName(i))
                   .ToList();

                while (reader.Read())
                {

                    try
                    {
                        Hashtable row = new Hashtable();
                        for (int i = 0; i < columNames.Count; i++)
                        {
                            string name = columNames[i];
                            object val = reader[name];
                            if (name != null && val != null)
                            {
                                name = name.Trim();
                                if (val is String)
                                {

                                    string s = (string)val;
                                    s = s.Trim();
                                    row.Add(name, s);
                                }
                                else
                                {
                                    row.Add(name, val);
                                }
                            }
                        }
                        if (row.Count > 0)
                        {
                            arrayList.Add(row);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetRowDataFromSQL Retrving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Error.GetRowDataFromSQL: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return arrayList;

        }


        /// <summary>
        /// Fills tph only when the row exists and is still pending. Otherwise tph comes back
        /// unchanged.
        /// </summary>
        public static TestProfileHelper GetTestProfileDetailsForExecutionInAutoMode(TestProfileHelper tph)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("select profile_name,test_profile_id,location_type,fqln,profile_data from test_profile_execution where id=" + tph.RowId + " and profile_status='pending'", conn);
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    try
                    {

                        tph.LocationType = (string)reader["location_type"];
                        tph.ProfileName = (string)reader["profile_name"];
                        tph.FqlnValue = (string)reader["fqln"];
                        tph.TestProfileID = (string)reader["test_profile_id"];
                        byte[] data = (byte[])reader["profile_data"];
                        tph.ProfiledataXml = Utils.GetString(data);
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetTestProfileDetailsForExecutionInAutoMode Retrving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Error.GetTestProfileDetailsForExecutionInAutoMode: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return tph;

        }


        /// <summary>
        /// execution_id is a long, so placing it in the SQL text adds only digits and a sign.
        /// </summary>
        public static void SaveTestResults(string test_name, string results, string status, long execution_id)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("insert into profile_execution_results(execution_id,test_name,status,created_date,results) values("
                    + execution_id.ToString() + ","
                    + "@TestName,"
                    + "@Status,@CreatedDate,@ProfileData)", conn);
                AddTextParameter(cmd, "@TestName", test_name);
                AddTextParameter(cmd, "@Status", status);

                System.Data.Common.DbParameter param = cmd.Parameters.Add("@ProfileData", System.Data.SqlDbType.Image);
                param.Value = Utils.GetBytes(results);
                param.SourceColumn = "results";

                System.Data.Common.DbParameter paramNewTime = cmd.Parameters.Add("@CreatedDate", System.Data.SqlDbType.DateTime);
                paramNewTime.Value = System.DateTime.UtcNow;
                paramNewTime.SourceColumn = "created_date";

                cmd.ExecuteNonQuery();


            }
            catch (Exception e)
            {
                Logger.Log("Error in method SaveTestResults... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {

                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }

        public static void UpdateTestResults(long testResultID, string results, string status)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("update profile_execution_results set "
                    + "status= @Status,"
                    + "results=@ProfileData where id=" + testResultID + "", conn);
                AddTextParameter(cmd, "@Status", status);


                System.Data.Common.DbParameter param = cmd.Parameters.Add("@ProfileData", System.Data.SqlDbType.Image);
                param.Value = Utils.GetBytes(results);
                param.SourceColumn = "results";

                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Logger.Log("Error in method UpdateTestResults... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {

                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }



        /// <summary>
        /// A null status returns every result of the execution. Each entry maps test_name, status,
        /// results and id, with id given as a string.
        /// </summary>
        public static ArrayList GetAllTestResultsForExeuctionID(long execution_id, string status)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            ArrayList arrayList = new ArrayList();
            try
            {
                conn = Connect();
                string query = "select * from profile_execution_results where execution_id=" + execution_id + " and status=@Status";
                if (status == null)
                {
                    query = "select * from profile_execution_results where execution_id=" + execution_id;
                }
                cmd = new SqlCeCommand(query, conn);
                if (status != null) AddTextParameter(cmd, "@Status", status);

                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    try
                    {
                        string test_name = (string)reader["test_name"];
                        string result_status = (string)reader["status"];
                        long id = Convert.ToInt64(reader["id"]);
                        byte[] data = (byte[])reader["results"];
                        string results = Utils.GetString(data);
                        Dictionary<string, string> testResultsDictionary = new Dictionary<string, string>();
                        testResultsDictionary.Add("test_name", test_name);
                        testResultsDictionary.Add("status", result_status);
                        testResultsDictionary.Add("results", results);
                        testResultsDictionary.Add("id", id.ToString());
                        arrayList.Add(testResultsDictionary);

                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetAllTestResultsForExeuctionID Retrving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }

                }
            }
            catch (Exception e)
            {
                Logger.Log("Error.GetAllTestResultsForExeuctionID: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return arrayList;

        }

        /// <summary>
        /// A null status deletes every result of the execution.
        /// </summary>
        public static void RemoveResultsByExecutionID(long executionID, string status)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();
                string queryStr = "delete from profile_execution_results where execution_id=" + executionID;
                if (status != null)
                {
                    queryStr += " and status = @Status";
                }
                cmd = new SqlCeCommand(queryStr, conn);
                if (status != null) AddTextParameter(cmd, "@Status", status);

                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("Error in method DatabaseCE.RemoveResultsByExecutionID... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }

        /// <summary>
        /// test_profile_id is compared as text, e.g. 42 becomes '42'. Only pending rows are
        /// removed; finished rows stay.
        /// </summary>
        public static void RemovePendingExecutionFromExecution(int serverTPID)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();
                string queryStr = "delete from test_profile_execution where test_profile_id='" + serverTPID + "' and profile_status = 'pending'";

                cmd = new SqlCeCommand(queryStr, conn);

                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("Error in method DatabaseCE.RemovePendingExecutionFromExecution... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }

        public static void RemoveResultByID(long id, string status)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;

            try
            {
                conn = Connect();
                string queryStr = "delete from profile_execution_results where id=" + id;
                if (status != null)
                {
                    queryStr += " and status = @Status";
                }
                cmd = new SqlCeCommand(queryStr, conn);
                if (status != null) AddTextParameter(cmd, "@Status", status);

                cmd.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                Logger.Log("Error in method DatabaseCE.RemoveResultsByID... " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }
        }

        /// <summary>
        /// Returns at most 20 ids, oldest finished first.
        /// </summary>
        public static ArrayList GetFinishedProfileIDsByStatus(string userProfileID, String status)
        {
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            SqlCeDataReader reader = null;
            ArrayList arrayList = new ArrayList();
            try
            {
                conn = Connect();
                cmd = new SqlCeCommand("select TOP (20) * from test_profile_execution where  (profile_status=@Status) and wfsm_profile_id=@UserProfileID order by finished_date asc", conn);
                AddTextParameter(cmd, "@Status", status);
                AddTextParameter(cmd, "@UserProfileID", userProfileID);
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    try
                    {
                        long id = Convert.ToInt64(reader["id"]);
                        arrayList.Add(id);

                    }
                    catch (Exception e)
                    {
                        Logger.Log("Error.GetFinishedProfileIDsByStatus Retreving record: " + e.Message);
                        Logger.Log(e.StackTrace);
                    }

                }
            }
            catch (Exception e)
            {

                Logger.Log("Error.GetFinishedProfileIDsByStatus: " + e.Message);
                Logger.Log(e.StackTrace);
            }
            finally
            {
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
            }


            return arrayList;
        }


        /**
         * Provides a list of Scheduled Repeat Test Profiles considering that
         * current time/date is with in range.
         * @return
         */
        public static ArrayList GetServerTPIDsOfEligibleScheduledProfiles()
        {

            // A profile is eligible when it is scheduled repeat for the current user, its weekday
            // flag or "everyday" flag is "1", and its end time is still valid. Local time is used,
            // so the result depends on the day of the call; that is why the midnight rebuild runs
            // at 00:00:01.
            ArrayList arrayList = new ArrayList();



            ArrayList serverTPIDs = DatabaseCE.GetTestProfileServerTPIDsOfType(ExecutionMode.scheduledrepeat.ToString());
            if (serverTPIDs.Count > 0)
            {
                // Lower-case English weekday name used as the config key, e.g. "monday".
                string dayOfWeek = DateTime.Now.DayOfWeek.ToString().ToLower();

                for (int i = 0; i < serverTPIDs.Count; i++)
                {
                    int serverTPID = (int)serverTPIDs[i];

                    TestProfileModel tpModel = DatabaseCE.GetTestProfileByTestProfileID(serverTPID.ToString());
                    if (tpModel == null) continue;

                    Hashtable profileConfig = tpModel.profileConfig;

                    if (profileConfig != null && profileConfig.Count > 0 && profileConfig.Contains(WFSConstants.SCHEDULED_REPEAT))
                    {
                        Hashtable scheduledProfileConfig = (Hashtable)profileConfig[WFSConstants.SCHEDULED_REPEAT];
                        // A missing key is a null string, which Convert.ToInt32 turns into 0,
                        // meaning not scheduled. Non-numeric text throws out of this method, and
                        // ScheduleProfilesForToday catches it.
                        int dayOfWeekValue = (Convert.ToInt32((string)scheduledProfileConfig[dayOfWeek]));
                        int dayOfWeekEveryDayValue = (Convert.ToInt32((string)scheduledProfileConfig["everyday"]));



                        if (dayOfWeekValue == 1 || dayOfWeekEveryDayValue == 1)
                        {
                            //other checks to see if time is correct or not.. If scheduled EndTime is still passed or in near future.
                            string endTime = (string)scheduledProfileConfig["endTime"];
                            if (Utils.isEndTimeIsStillValid(DateTime.Now, Utils.GetDateTimeFromStringTime(endTime)))
                            {
                                arrayList.Add(serverTPID);
                            }
                            else
                            {
                                Logger.Log("GetServerTPIDsOfEligibleScheduledProfiles - profile (" + tpModel.ProfileName + ") end time (" + endTime + ") is expired...");
                            }

                        }
                        else
                        {
                            Logger.Log("GetServerTPIDsOfEligibleScheduledProfiles - profile (" + tpModel.ProfileName + ") day's are not matching.....");
                        }

                    }
                }
            }



            return arrayList;

        }









    }
}
