// Stand-in for Microsoft.BizTalk.ExplorerOM, whose real assembly needs a BizTalk server and its
// management database. It holds only the members that PortDetail calls, settable by a caller.
using System.Collections.Generic;

namespace Microsoft.BizTalk.ExplorerOM
{
	public class TransportType
	{
		public string Name { get; set; }
	}

	public class Transport
	{
		public string Address { get; set; }
		public string TransportTypeData { get; set; }
		public TransportType TransportType { get; set; }
	}

	public class ReceiveLocation : Transport
	{
	}

	public class SendPort
	{
		public string Name { get; set; }
		public Transport PrimaryTransport { get; set; }
	}

	public class ReceivePort
	{
		public string Name { get; set; }
		public ReceiveLocation PrimaryReceiveLocation { get; set; }
		public List<ReceiveLocation> ReceiveLocations { get; } = new List<ReceiveLocation>();
	}
}
