/*
 * Builds two send ports and a receive port in memory, wraps each in a PortDetail, sorts the list
 * by port name and prints what was read. It then rewrites the SQL port's user and password and
 * reads that port again.
 */
using System;
using System.Collections.Generic;
using Microsoft.BizTalk.ExplorerOM;
using BizTalk_Port_Changer;

SendPort sql = new SendPort { Name = "SqlOut", PrimaryTransport = new Transport { Address = "SQL://db/orders", TransportTypeData = "Server=db;User ID=app;Password=secret", TransportType = new TransportType { Name = "SQL" } } };
SendPort ftp = new SendPort { Name = "FtpOut", PrimaryTransport = new Transport { Address = "ftp://files/out", TransportTypeData = "&lt;Config&gt;&lt;userName&gt;ftpuser&lt;/userName&gt;&lt;password&gt;ftppass&lt;/password&gt;&lt;/Config&gt;", TransportType = new TransportType { Name = "FTP" } } };
ReceivePort inbound = new ReceivePort { Name = "FileIn" };
inbound.ReceiveLocations.Add(new ReceiveLocation { Address = "C:\\in\\*.xml", TransportTypeData = "", TransportType = new TransportType { Name = "FILE" } });
inbound.ReceiveLocations.Add(new ReceiveLocation { Address = "C:\\in2\\*.xml", TransportTypeData = "", TransportType = new TransportType { Name = "FILE" } });
// The printed address comes from the primary location, while locations counts every entry, so this
// port shows the first path and locations=2.
inbound.PrimaryReceiveLocation = inbound.ReceiveLocations[0];

List<PortDetail> ports = new List<PortDetail> { new PortDetail(sql), new PortDetail(ftp), new PortDetail(inbound) };
ports.Sort();
foreach (PortDetail p in ports)
{
	Console.WriteLine($"{p.Name} {p.Direction} {p.Type} {p.Address} user={p.Username} password={p.Password} locations={p.LocationCount}");
}

string data = PortDetail.ChangeUsername("SQL", sql.PrimaryTransport.TransportTypeData, "newuser");
// ChangePassword is given the string ChangeUsername returned, so both edits survive, and the
// result is stored on the transport before a fresh PortDetail reads it.
sql.PrimaryTransport.TransportTypeData = PortDetail.ChangePassword("SQL", data, "newpass");
PortDetail changed = new PortDetail(sql);
Console.WriteLine($"{changed.Name} now user={changed.Username} password={changed.Password}");
