/*
 * xUnit tests pinning down how PortDetail reads name, address, type, direction, config,
 * credentials and location count, rewrites SQL credentials, escapes XML and sorts by name, and
 * which odd inputs leave credentials unread or data unchanged. Send always sets the address to
 * "addr", so each test varies only name, type and transport data.
 */
using System;
using System.Collections.Generic;
using Microsoft.BizTalk.ExplorerOM;
using Xunit;

namespace BizTalk_Port_Changer
{
	public class PortDetailTests
	{
		/// <summary>
		/// The change tests expect the trailing semicolon to survive, so a rewrite touches one
		/// value and leaves the rest of the string as it was.
		/// </summary>
		const string Sql = "Server=db;User ID=app;Password=secret;";
		const string Ftp = "&lt;Config&gt;&lt;userName&gt;ftpuser&lt;/userName&gt;&lt;password&gt;ftppass&lt;/password&gt;&lt;/Config&gt;";

		static SendPort Send(string name, string type, string data)
		{
			return new SendPort { Name = name, PrimaryTransport = new Transport { Address = "addr", TransportTypeData = data, TransportType = new TransportType { Name = type } } };
		}

		[Fact]
		public void ReadsSqlSendPort()
		{
			// The server value holds an escaped ampersand; Config is expected back unescaped while
			// user and password are still split out of it.
			PortDetail p = new PortDetail(Send("Out", "SQL", "Server=a&amp;b;User ID=app;Password=pw"));
			Assert.Equal("Out", p.Name);
			Assert.Equal("addr", p.Address);
			Assert.Equal("SQL", p.Type);
			Assert.Equal("Send", p.Direction);
			Assert.Equal("Server=a&b;User ID=app;Password=pw", p.Config);
			Assert.Equal("app", p.Username);
			Assert.Equal("pw", p.Password);
			Assert.Equal(0, p.LocationCount);
		}

		[Fact]
		public void ReadsFtpSendPort()
		{
			PortDetail p = new PortDetail(Send("Ftp", "FTP", Ftp));
			Assert.Equal("ftpuser", p.Username);
			Assert.Equal("ftppass", p.Password);
		}

		[Fact]
		public void ReadsReceivePort()
		{
			ReceiveLocation primary = new ReceiveLocation { Address = "in", TransportTypeData = Sql, TransportType = new TransportType { Name = "SQL" } };
			ReceivePort port = new ReceivePort { Name = "In", PrimaryReceiveLocation = primary };
			port.ReceiveLocations.Add(primary);
			// A blank second location still counts toward the total of 2, but address and
			// credentials come from the primary one.
			port.ReceiveLocations.Add(new ReceiveLocation());
			PortDetail p = new PortDetail(port);
			Assert.Equal("Receive", p.Direction);
			Assert.Equal("in", p.Address);
			Assert.Equal(2, p.LocationCount);
			Assert.Equal("app", p.Username);
			Assert.Equal("secret", p.Password);

			PortDetail empty = new PortDetail(new ReceivePort { Name = "Empty" });
			Assert.Equal("Empty", empty.Name);
			Assert.Equal("Receive", empty.Direction);
			Assert.Equal(0, empty.LocationCount);
		}

		[Fact]
		public void ChangesUsername()
		{
			Assert.Equal("Server=db;User ID=new;Password=secret;", PortDetail.ChangeUsername("SQL", Sql, "new"));
		}

		[Fact]
		public void ChangesPassword()
		{
			Assert.Equal("Server=db;User ID=app;Password=new;", PortDetail.ChangePassword("SQL", Sql, "new"));
		}

		[Fact]
		public void EscapesAndUnescapesXml()
		{
			string escaped = PortDetail.EscapeXml("<a b=\"x\">'&'</a>");
			Assert.Equal("&lt;a b=&quot;x&quot;&gt;&apos;&amp;&apos;&lt;/a&gt;", escaped);
			Assert.Equal("<a b=\"x\">'&'</a>", PortDetail.UnescapeXml(escaped));
			// Unescaping runs once, so an escaped ampersand before "lt;" yields the entity text,
			// not a bracket.
			Assert.Equal("&lt;", PortDetail.UnescapeXml("&amp;lt;"));
		}

		[Fact]
		public void SortsByName()
		{
			List<PortDetail> ports = new List<PortDetail> { new PortDetail { Name = "b" }, new PortDetail { Name = "c" }, new PortDetail { Name = "a" } };
			ports.Sort();
			Assert.Equal(new[] { "a", "b", "c" }, ports.ConvertAll(p => p.Name));
			// CompareTo takes an object and casts it, so comparing with a string throws.
			Assert.Throws<InvalidCastException>(() => ports[0].CompareTo("a"));
		}

		[Fact]
		public void FtpConfigWithoutPasswordLeavesCredentialsUnread()
		{
			PortDetail p = new PortDetail(Send("Ftp", "FTP", "<Config><userName>u</userName></Config>"));
			// With no password element, Password is empty but Username stays null, so callers meet
			// two different empty states.
			Assert.Equal("", p.Password);
			Assert.Null(p.Username);
		}

		[Fact]
		public void SqlValueContainingEqualsIsNotReadOrChanged()
		{
			string data = "User ID=a=b;Password=p=q";
			PortDetail p = new PortDetail(Send("Out", "SQL", data));
			Assert.Null(p.Username);
			Assert.Equal("", p.Password);
			// A value holding an equals sign is not matched, so both change methods return the
			// data exactly as given.
			Assert.Equal(data, PortDetail.ChangeUsername("SQL", data, "new"));
			Assert.Equal(data, PortDetail.ChangePassword("SQL", data, "new"));
		}

		[Fact]
		public void NonSqlDataComesBackUnchanged()
		{
			// Only the SQL type is rewritten; other types get their data back even when it looks
			// like a SQL connection string.
			Assert.Equal(Sql, PortDetail.ChangeUsername("FTP", Sql, "new"));
			Assert.Equal(Sql, PortDetail.ChangePassword("FTP", Sql, "new"));
		}
	}
}
