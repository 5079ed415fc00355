using System;
using System.Text;


namespace CoreWlcClient
{
    /// <summary>
    /// Beacon scanning test, which is not supported on Windows.
    /// </summary>
    public class BeaconTest : WFSMTest
    {
        public BeaconTest() : base()
        {
        
        }

		/// <summary>
		/// Always reports a failed result with isSupported false. Nothing is scanned, and the
		/// status is marked finished before returning.
		/// </summary>
		public override string startExecution()
		{
            StringBuilder sb = new StringBuilder();
            sb.Append("<Result type=\"" + WFSConstants.BEACON_TEST_TYPE + "\">");
            sb.Append("<TestID>" + this.helper.TestID + "</TestID>");
            sb.Append("<Status>failed</Status>");
            sb.Append("<isSupported>false</isSupported>");
            // The '/' here is unquoted, so the current culture's date separator is used. hh with
            // tt gives a 12-hour UTC time.
            sb.AppendLine("<CompletedTime>" + System.DateTime.UtcNow.ToString("MM/dd/yyyy hh:mm:ss tt") + "</CompletedTime>");
            sb.Append("<Message>Windows does not yet support beacon scanning.</Message>");
            sb.Append("</Result>");
            ExeuctionStatus = "finished";
            return sb.ToString();
        }

		/// <summary>
		/// Method to cancele the currently running execution
		/// </summary>
		public override void cancelExecution()
		{
		}

        /// <summary>
        /// Parses the XML. No XML for this test.
        /// </summary>
        /// <param name="xmlToParse"></param>
        public override void parseXml(string xmlToParse)
        {
            
        }

        /// <summary>
        /// Generates XML for the given results.
        /// </summary>
        /// <returns></returns>
        public override string toXml(object result)
        {
            // Empty because this test has no XML beyond the result built in startExecution.
            return "";
        }



	}
}
