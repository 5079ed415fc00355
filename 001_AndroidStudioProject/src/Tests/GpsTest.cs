using System;
using System.Text;

namespace CoreWlcClient
{
    /// <summary>
    /// Reports the coordinates already stored in settings as a GPS test result. No location lookup
    /// happens here.
    /// </summary>
    public class GpsTest : WFSMTest
    {
        public override string startExecution()
        {
            StringBuilder strBild = new StringBuilder();
            strBild.Append("<Result type=\"" + WFSConstants.GPS_TEST_TYPE + "\">");
            strBild.Append("<TestID>" + helper.TestID + "</TestID>");
            // UTC in 12-hour form with AM/PM, as month/day/year hh:mm:ss tt.
            strBild.AppendLine("<CompletedTime>" + String.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", DateTime.UtcNow) + "</CompletedTime>");
           
                String latitude = Properties.Settings.Default.Latitude;
                String longitude = Properties.Settings.Default.Longitude;
                if (!String.IsNullOrEmpty(latitude) && !String.IsNullOrEmpty(longitude) && Convert.ToDouble(latitude) != 0 && Convert.ToDouble(longitude) != 0)
                {

                    strBild.Append("<Status>success</Status>");
                    strBild.Append("<Message>executed successfully</Message>");
                    strBild.Append("<DeviceGPS>");
                    strBild.Append("<Latitude>" + latitude + "</Latitude>");
                    strBild.Append("<Longitude>" + longitude + "</Longitude>");
                    strBild.Append("</DeviceGPS>");
                }
                else
                {
                    strBild.Append("<Status>failed</Status>");
                    strBild.Append("<Message>Unable to determine location, may be locations are off or device does not support location feature.</Message>");
                    strBild.Append("<DeviceGPS>");
                    strBild.Append("</DeviceGPS>");
                }

            strBild.Append("</Result>");

            // Set on both the success and the failure path.
            ExeuctionStatus = "finished";
            return strBild.ToString();
        }

        public override void parseXml(String xmlToParse)
        {
            base.parseXml(xmlToParse);
        }

        public override String toXml(Object result)
        {
            return base.toXml(result);
        }
        public override void cancelExecution()
        {
            base.cancelExecution();
        }
    }
}
