using System;

namespace CoreWlcClient
{
    /// <summary>
    /// Base for all tests: every virtual member is a no-op default, so a subclass that overrides
    /// nothing runs nothing and reports empty strings.
    /// </summary>
    public class WFSMTest
    {
        /// <summary>
        /// stores all the info related to the Test
        /// </summary>
        public WFSMTestHelper helper;

        /// <summary>
        /// by the time a test is executed, whatever comes need to be updated in this propert
        /// </summary>
        public string resultXML{get;set;}
        private string exeuctionStatus;
        /// <summary>
        /// Set and read as-is with no check, so null or any string is accepted.
        /// </summary>
        public string ExeuctionStatus
        {
            get { return exeuctionStatus; }
            set { exeuctionStatus = value; }
        }

        /// <summary>
        /// call to this will start execution of the test
        /// </summary>
        public virtual String startExecution()
        {
            // The default returns an empty string rather than null.
            return "";
        }
        /// <summary>
        /// Cancel the test
        /// </summary>
        public virtual void cancelExecution()
        {
        }

        /// <summary>
        /// parse the XML and set the params for the tests 
        /// </summary>
        /// <param name="xmlToParse"></param>
        public virtual void parseXml(String xmlToParse)
        {
           
        }

        /// <summary>
        /// convert the test result to a xml format
        /// </summary>
        /// <param name="result">which needs to be conveted in xml</param>
        /// <returns>converted XML</returns>
        public virtual String toXml(Object result)
        {
            return "";
        }

      
    }
}
