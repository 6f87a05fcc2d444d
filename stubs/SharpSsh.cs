// Stand-in for SharpSSH: only the members SFTP.cs calls, handing the work on to SSH.NET.
using System;
using System.IO;
using Renci.SshNet;

namespace Tamir.SharpSsh
{
}

namespace Tamir.SharpSsh.java
{
}

namespace Tamir.SharpSsh.jsch
{
	public interface UserInfo
	{
		string getPassword ();
		bool promptYesNo (string message);
	}

	public class JSch
	{
		private string m_knownHosts;
		public void setKnownHosts (string file)
		{
			m_knownHosts = file;
		}
		public Session getSession (string username, string host, int port)
		{
			return new Session (username, host, port) { m_knownHosts = m_knownHosts };
		}
	}

	public class Session
	{
		private string m_username;
		private string m_host;
		private int m_port;
		private UserInfo m_userInfo;
		internal string m_knownHosts;
		private SftpClient m_client;
		public Session (string username, string host, int port)
		{
			m_username = username;
			m_host = host;
			m_port = port;
		}
		public void setUserInfo (UserInfo userInfo)
		{
			m_userInfo = userInfo;
		}
		public void connect ()
		{
			m_client = new SftpClient (m_host, m_port, m_username, m_userInfo.getPassword ());
			m_client.HostKeyReceived += (sender, e) => e.CanTrust = known (e.HostKey) || m_userInfo.promptYesNo ("Trust " + m_host + "?");
			m_client.Connect ();
		}
		private bool known (byte[] key)
		{
			string host = m_port == 22 ? m_host : "[" + m_host + "]:" + m_port;
			return File.Exists (m_knownHosts) && Array.Exists (File.ReadAllLines (m_knownHosts), line => line.StartsWith (host + " ") && line.EndsWith (" " + Convert.ToBase64String (key)));
		}
		/// <summary>
		/// The type argument is ignored and an SFTP channel is always returned, unlike JSch, which
		/// opens a channel of the requested type.
		/// </summary>
		public Channel openChannel (string type)
		{
			return new ChannelSftp { m_client = m_client };
		}
		public void disconnect ()
		{
			m_client?.Dispose ();
		}
	}

	public class Channel
	{
		internal SftpClient m_client;
		public void connect ()
		{
			// Session.connect has started sftp.
		}
		public void disconnect ()
		{
			m_client.Disconnect ();
		}
	}

	public class ChannelSftp : Channel
	{
		public const int OVERWRITE = 0;
		public void get (string source, string destination)
		{
			using (Stream stream = File.Create (destination))
			{
				m_client.DownloadFile (source, stream);
			}
		}
		/// <summary>
		/// The mode argument is ignored and the upload always overwrites, whereas JSch also honours
		/// its resume and append modes.
		/// </summary>
		public void put (string source, string destination, int mode)
		{
			using (Stream stream = File.OpenRead (source))
			{
				m_client.UploadFile (stream, destination, true);
			}
		}
		public void mkdir (string path)
		{
			m_client.CreateDirectory (path);
		}
		public void rmdir (string path)
		{
			m_client.DeleteDirectory (path);
		}
		public void rename (string oldPath, string newPath)
		{
			m_client.RenameFile (oldPath, newPath);
		}
		public void quit ()
		{
			disconnect ();
		}
	}
}
