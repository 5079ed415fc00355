namespace CoreWlcClient
{
    public enum ServiceCommands
    {
        /// <summary>
        /// The values count up from 128, so StartManualTest is 135. Inserting a member renumbers
        /// every member after it.
        /// </summary>
        Enter_UI = 128,
        Email_Us,
        Signout,
        Refresh_Config,
        CanStartManualTest,
        StopManualTest,
        ReloadUI,
        StartManualTest
    }

    public enum ExecutionMode
    {
        auto,
        ondemand,
        scheduledrepeat
    }
}
