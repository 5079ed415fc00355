/*
 * Strongly typed per-user settings of the client: agent identity, server and previous host,
 * profile ID and key, position, and three state flags. Each property reads and writes an entry of
 * ApplicationSettingsBase through its indexer, and the value lives in the per-user settings store.
 * Changes persist only when Save is called on the instance. Every property here is user scoped, so
 * each one can be written at run time.
 */
using System.Configuration;

namespace CoreWlcClient.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the new instance so that calls from several threads are serialized;
        /// Default always hands out this one wrapper.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        /// <summary>
        /// Each indexer key must equal its property name, because ApplicationSettingsBase looks the
        /// setting up by that name and throws if no property has it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Aagent_Name { get { return (string)this["Aagent_Name"]; } set { this["Aagent_Name"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PreviousHost { get { return (string)this["PreviousHost"]; } set { this["PreviousHost"] = value; } }

        /// <summary>
        /// Coordinates are kept as text, so the default "0.000000" stays a string and callers must
        /// parse it to get a number.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0.000000")]
        public string Latitude { get { return (string)this["Latitude"]; } set { this["Latitude"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0.000000")]
        public string Longitude { get { return (string)this["Longitude"]; } set { this["Longitude"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string AgentUniqueID { get { return (string)this["AgentUniqueID"]; } set { this["AgentUniqueID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Profile_ID { get { return (string)this["Profile_ID"]; } set { this["Profile_ID"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Profile_Key { get { return (string)this["Profile_Key"]; } set { this["Profile_Key"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ServerHost { get { return (string)this["ServerHost"]; } set { this["ServerHost"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ServerPort { get { return (string)this["ServerPort"]; } set { this["ServerPort"] = value; } }

        /// <summary>
        /// The default text "False" is converted to bool when the settings load, so a flag that was
        /// never saved reads false.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsActive { get { return (bool)this["IsActive"]; } set { this["IsActive"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsRegistered { get { return (bool)this["IsRegistered"]; } set { this["IsRegistered"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool isConnectedToServer { get { return (bool)this["isConnectedToServer"]; } set { this["isConnectedToServer"] = value; } }
    }
}
