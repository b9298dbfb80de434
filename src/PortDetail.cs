using System;
using System.Xml;
using Microsoft.BizTalk.ExplorerOM;

namespace BizTalk_Port_Changer
{
	public class PortDetail : IComparable
	{
        protected string PortName = null;
        protected string PortAddress = null;
        protected string PortConfig = null;
        protected string PortType = null;
        protected string PortDirection = null;
        protected string PortUsername = null;
        protected string PortPassword = null;
        protected string PortLocationName = null;
        protected int PortLocationCount = 0;

        public string Name
        {
            get { return PortName; }
            set { PortName = value; }
        }
        public string Address
        {
            get { return PortAddress; }
            set { PortAddress = value; }
        }
        public string Config
        {
            get { return PortConfig; }
            set { PortConfig = value; }
        }
        public string Type
        {
            get { return PortType; }
            set { PortType = value; }
        }
        public string Password
        {
            get { return PortPassword; }
            set { PortPassword = value; }
        }
        public string Username
        {
            get { return PortUsername; }
            set { PortUsername = value; }
        }
        public string Direction
        {
            get { return PortDirection; }
            set { PortDirection = value; }
        }
        public string LocationName
        {
            get { return PortLocationName; }
            set { PortLocationName = value; }
        }
        public int LocationCount
        {
            get { return PortLocationCount; }
            set { PortLocationCount = value; }
        }

        public PortDetail()
		{
		}
		public PortDetail(SendPort input)
		{
			PortName = input.Name;
			PortAddress = input.PrimaryTransport.Address;
			// Config holds the unescaped text for display. The credential parsing below works from
			// TransportTypeData.
			PortConfig = UnescapeXml(input.PrimaryTransport.TransportTypeData);
			PortType = input.PrimaryTransport.TransportType.Name;
            PortDirection = "Send";
            PortPassword = "";
            // Any failure while reading credentials is swallowed. Password then stays "" and
            // Username stays null, or keeps whatever was set before the failure.
            try
			{
				if (PortType=="SQL")
				{
					// Splits the raw TransportTypeData, not the unescaped Config. An escaped value
					// is therefore read as it is stored.
					string[] segments = input.PrimaryTransport.TransportTypeData.Split(';');
					for (int j=0; j<segments.Length; j++)
					{
						// The match is a case-insensitive substring match, so any segment that
						// contains "PASSWORD" counts. A later matching segment overwrites an
						// earlier one. A value that contains '=' gives more than two parts and is
						// not read.
						if (segments[j].ToUpper().IndexOf("PASSWORD")>=0)
						{
							string[] keyValue = segments[j].Split('=');
							if (keyValue.Length==2)
							{
								// Get the password for later use
								PortPassword = keyValue[1];
							}
						}
						if (segments[j].ToUpper().IndexOf("USER ID")>=0)
						{
							string[] keyValue = segments[j].Split('=');
							if (keyValue.Length==2)
							{
								// Get the username for later use
								PortUsername = keyValue[1];
							}
						}
					}	
				}
				else if (PortType=="FTP")
				{
					// Get the config, which is XML data
					string portConfig = input.PrimaryTransport.TransportTypeData;
					portConfig = UnescapeXml(portConfig);
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(portConfig);
					XmlNodeList xnl = doc.GetElementsByTagName("password");
					// If no "password" element exists, xnl[0] is null and this throws into the
					// catch. The user name is then never read, because this lookup comes first.
					PortPassword = xnl[0].InnerText;
					xnl = doc.GetElementsByTagName("userName");
					PortUsername = xnl[0].InnerText;
				}
			}
			catch(Exception)
			{
			}
		}
		public PortDetail(ReceivePort input)
		{
			PortName = input.Name;
			// A receive port with no receive locations has no primary location: its address, config
			// and type stay empty.
			PortAddress = input.PrimaryReceiveLocation?.Address;
			PortConfig = UnescapeXml(input.PrimaryReceiveLocation?.TransportTypeData ?? "");
			PortType = input.PrimaryReceiveLocation?.TransportType.Name;
            PortDirection = "Receive";
            PortPassword = "";
            // Only receive ports set this. A send port keeps the default of 0.
            PortLocationCount = input.ReceiveLocations.Count;
			try
			{
				if (PortType=="SQL")
				{
					// Same parsing rules as for send ports, applied to the primary receive
					// location only.
					string[] segments = input.PrimaryReceiveLocation.TransportTypeData.Split(';');
					for (int j=0; j<segments.Length; j++)
					{
						if (segments[j].ToUpper().IndexOf("PASSWORD")>=0)
						{
							string[] keyValue = segments[j].Split('=');
							if (keyValue.Length==2)
							{
								// Get the password for later use
								PortPassword = keyValue[1];
							}
						}
						if (segments[j].ToUpper().IndexOf("USER ID")>=0)
						{
							string[] keyValue = segments[j].Split('=');
							if (keyValue.Length==2)
							{
								// Get the username for later use
								PortUsername = keyValue[1];
							}
						}
					}	
				}
				else if (PortType=="FTP")
				{
					// Get the config, which is XML data
					string portConfig = input.PrimaryReceiveLocation.TransportTypeData;
					portConfig = UnescapeXml(portConfig);
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(portConfig);
					XmlNodeList xnl = doc.GetElementsByTagName("password");
					PortPassword = xnl[0].InnerText;
					xnl = doc.GetElementsByTagName("userName");
					PortUsername = xnl[0].InnerText;
				}
			}
			catch(Exception)
			{
			}
		}
		public static string UnescapeXml(string s)
		{
			string returnString = s;
			returnString = returnString.Replace("&apos;","'");
			returnString = returnString.Replace("&quot;","\"");
			returnString = returnString.Replace("&gt;",">");
			returnString = returnString.Replace("&lt;","<");
			// Ampersand is unescaped last, so "&amp;lt;" becomes "&lt;" and not "<". Moving this
			// earlier would decode a single escape twice.
			returnString = returnString.Replace("&amp;","&");
			return returnString;
		}

		public static string EscapeXml(string s)
		{
			string returnString = s;
			// Ampersand is escaped first, so the "&" inside the entities added below is not
			// escaped again. For example, "<" becomes "&lt;" and not "&amp;lt;".
			returnString = returnString.Replace("&", "&amp;");
			returnString = returnString.Replace("'", "&apos;");
			returnString = returnString.Replace("\"", "&quot;");
			returnString = returnString.Replace(">", "&gt;");
			returnString = returnString.Replace("<", "&lt;");
			return returnString;
		}
		
		/// <summary>
		/// Only "SQL" data is rewritten. Any other type is returned unchanged. Every segment
		/// containing "USER ID" with exactly one '=' gets the new value, and its key text keeps its
		/// original case and spacing.
		/// </summary>
		public static string ChangeUsername(string PortType, string TransportTypeData, string newUsername)
		{
			try
			{
				if (PortType=="SQL")
				{
					// Get us an array for split
					string[] segments = TransportTypeData.Split(';');
					// Find the username section
					for (int j=0; j<segments.Length; j++)
					{
						// Find username
						if (segments[j].ToUpper().IndexOf("USER ID")>=0)
						{
							// Split THIS one so that we can replace the right hand side
							string[] keyValue = segments[j].Split('=');
							// Make sure there is something on the right hand side
							if (keyValue.Length==2)
							{
								// Replace it with what we were given
								segments[j] = keyValue[0] + "=" + newUsername;
							}
						}
					}
					// Need to join it back together again
					TransportTypeData = String.Join(";", segments);
				} // end of SQL Adapter
				// Rejoining with ';' keeps empty segments, so a trailing ';' in the input
				// survives.
				return TransportTypeData;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Same rules as ChangeUsername, matched on "PASSWORD". A stored password that contains '='
		/// is left as it is.
		/// </summary>
		public static string ChangePassword(string PortType, string TransportTypeData, string newPassword)
		{
			try
			{
				// Make sure this is a SQL Adapter
				if (PortType=="SQL")
				{
					// Get us an array for split
					string[] segments = TransportTypeData.Split(';');
					// Find the password section
					for (int j=0; j<segments.Length; j++)
					{
						// Find password 
						if (segments[j].ToUpper().IndexOf("PASSWORD")>=0)
						{
							// Split THIS one so that we can replace the right hand side
							string[] keyValue = segments[j].Split('=');
							// Make sure there is something on the right hand side
							if (keyValue.Length==2)
							{
								// Replace it with what we were given
								segments[j] = keyValue[0] + "=" + newPassword;
							}
						}
					}
					// Need to join it back together again
					TransportTypeData = String.Join(";", segments);
				} // end of SQL Adapter
				return TransportTypeData;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Throws if obj is not a PortDetail or if Name is null. Ordering uses the
		/// culture-sensitive string comparison on Name.
		/// </summary>
		public int CompareTo( Object obj )
		{
			PortDetail rhs = ( PortDetail ) obj;
			int res = this.Name.CompareTo( rhs.Name );
			if ( res == 0 )
			{
                res = Name.CompareTo(rhs.Name);
			}
			return res;
		}
	}
}
