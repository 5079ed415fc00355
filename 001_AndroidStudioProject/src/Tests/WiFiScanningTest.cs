using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using ZennoRix.Model;

namespace CoreWlcClient
{
    /// <summary>
    /// Runs the Wi-Fi scanning test and returns its outcome as a &lt;Result&gt; XML fragment.
    /// </summary>
    public class WiFiScanningTest : WFSMTest
    {
        public override string startExecution()
        {
            try
            {
                Logger.Log("");
                Logger.Log("WiFiScanningTest: Starting wifiscanning test...");

                StringBuilder sb = new StringBuilder();               
                StringBuilder outputResult = new StringBuilder();

                sb.Append("<Result type=\"WiFi Scanning\">");                
                sb.Append("<TestID>" + helper.TestID + "</TestID>");
                

                String OSVersion = Utils.getOS();

                // flags to return test exection result
                bool throwException = false;
                string failureMessage = "executed successfully";

                #region get wirless scanning results
                try
                {
                    // Takes two scans back to back, so an AP seen in only one of them still
                    // reaches the report.
                    var resultMap1 = NetshUtils.GetWirelessInfoInMap();
                    System.Collections.Generic.Dictionary<string, WirelessAPInfo> resultMap = NetshUtils.GetWirelessInfoInMap();

                    Log("WiFiScanTest: resutls with first scan are (" + resultMap1.Count().ToString() + ") and from second it is (" + resultMap.Count().ToString() + ")");

                    string[] keyResult1 = resultMap1.Keys.ToArray();
                    string[] keyResult2 = resultMap.Keys.ToArray();

                    // Union already drops duplicates, so each key appears once.
                    string[] allKeys = keyResult1.Union(keyResult2).Distinct().ToArray();


                    for (int a = 0; a < allKeys.Count(); a++)
                    {
                        string key = allKeys[a];
                        WirelessAPInfo info = null;

                        // When a key is in both scans, the second scan's entry wins.
                        if (resultMap.ContainsKey(key))
                        {
                            resultMap.TryGetValue(key, out info);
                        }
                        else
                        {
                            resultMap1.TryGetValue(key, out info);
                        }

                        if (info != null)
                        {
                            // Escaped so that '<', '&' or quotes in AP data cannot break the XML.
                            outputResult.AppendLine("<WifiScanning>" + SecurityElement.Escape(info.ToString()) + "</WifiScanning>");
                        }
                    }

                    Log("WiFiScanTest: After merging results are  " + allKeys.Count().ToString());

                }
                catch (Exception e)
                {
                    throwException = true;
                    failureMessage = e.Message;
                    Log("WiFiScanTest: Could not get wiress scanning results--> " + e.ToString());
                }
                #endregion


                // Uses UTC and a 12-hour clock with AM/PM. The quoted slashes stay '/' whatever
                // the culture.
                sb.AppendLine("<CompletedTime>" + String.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", (System.DateTime.UtcNow)) + "</CompletedTime>");
                // Success needs both no exception and at least one AP. An empty scan reports
                // failed, with the message still at its initial text.
                if (!throwException && outputResult.Length > 0)
                {
                    sb.Append("<Status>success</Status>");
                    sb.Append("<Message>executed successfully</Message>");
                    sb.Append("<WifiScanningWrapper>");
                    sb.Append(outputResult.ToString());
                    sb.Append("</WifiScanningWrapper>");
                }
                else
                {
                    sb.Append("<Status>failed</Status>");
                    sb.Append("<Message>" + failureMessage + "</Message>");
                }

                sb.Append("</Result>");

                return sb.ToString();
            }
            catch (Exception e)
            {
                Log("Can't process wiress scan test... " + e.ToString());
                // A bare throw keeps the original stack trace, and the finally block still marks
                // the test finished.
                throw;
            }
            finally
            {
                ExeuctionStatus = "finished";
            }
            
        }


        public override void cancelExecution()
        {
            base.cancelExecution();
        }

        public override void parseXml(string xmlToParse)
        {
            
            base.parseXml(xmlToParse);
        }

        public override string toXml(object result)
        {
            return base.toXml(result);
        }

        public void saveTestResult(string result)
        {

        }

        public void Log(string str)
        {
            Logger.Log(str);
        }

    }
}
