namespace ZennoRix.ValueObjects
{
	class OnDemandTestJson
	{
		public long id { get; set; }
		public bool runDNS { get; set; }
		public bool runPing { get; set; }
		public bool runSpeed { get; set; }
		public bool runScan { get; set; }
		public string connectID { get; set; }
		public string testStatus { get; set; }

		/// <summary>
		/// Log text. testStatus is left out of it.
		/// </summary>
		public override string ToString()
		{
			return "id=" + id + " connectID=" + connectID + " runDNS=" + runDNS + " runPing=" + runPing
				+ " runSpeed=" + runSpeed + " runScan=" + runScan;
		}
	}
}
