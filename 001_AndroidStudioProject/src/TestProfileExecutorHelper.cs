using System;
using CoreWlcClient.Models;

namespace CoreWlcClient
{
	public class TestProfileExecutorHelper
	{
		private TestProfileHelper testProfile;
		private Boolean cancelRequested;
		
		/// <summary>
		/// Null until assigned.
		/// </summary>
		public TestProfileHelper TestProfile 
		{ 
			get { return testProfile; }
			set { testProfile = value; }
		}
		/// <summary>
		/// Starts false; only callers change it, nothing here resets it.
		/// </summary>
		public Boolean CancelRequested 
		{ 
			get { return cancelRequested; }
			set { cancelRequested = value; }
		}
	}
}
