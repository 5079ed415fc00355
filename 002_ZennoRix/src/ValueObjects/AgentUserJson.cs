namespace ZennoRix.ValueObjects
{
	/// <summary>
	/// Shape of a JSON reply. The data member may be null, which is why ToString uses the
	/// null-conditional operator.
	/// </summary>
	class AgentUserJson
	{
		public bool success { get; set; }
		public AgentUserData data { get; set; }

		public override string ToString()
		{
			return "success= " + success + " data=" + data?.ToString();
		}
	}

	class AgentUserData
	{
		public string uniqueID { get; set; }
		public string email { get; set; }
		public string name { get; set; }

		public override string ToString()
		{
			return "uniqueID=" + uniqueID + " email=" + email + " name=" + name;
		}
	}
}
