/*
 * Keeps one SFTP connection, built on SharpSsh's JSch port, in static fields, so the whole process
 * shares one session and one channel. Connect must succeed first. It stores the credentials, loads
 * known hosts, opens an SSH session that gets its password from a private UserInfo, then opens an
 * sftp channel. Download, Upload, MakeDirectory, RemoveDirectory and Rename each forward one call
 * to that channel and rethrow any failure. Disconnect closes the layers in reverse order.
 */
using System;
using Tamir.SharpSsh;
using Tamir.SharpSsh.jsch;
using Tamir.SharpSsh.java;

namespace Cynetra.Syvania.SFTP
{
	public class SFTP
	{
		static private int m_port;
		static private string m_server;
		static private string m_username;
		static private string m_password;
		static private JSch m_jsch;
		static private MyUserInfo m_ui;
		static private Session m_session;
		static private Channel m_channel;
		static public string Version
		{
			get{
				return m_version;
			}
		}
		static private ChannelSftp m_channelSftp;
		/// <summary>
		/// Answers session prompts without user interaction: it hands back the stored password and
		/// no passphrase, accepts password and passphrase prompts, and answers no to every yes/no
		/// question.
		/// </summary>
		private class MyUserInfo : UserInfo
		{
			private string passwd;
	        public string getPassword()
			{
				return passwd;
			}
	        public void setPassword(string pwd)
			{
				passwd = pwd;
			}
	        public bool promptYesNo(string str)
			{
				return false;
			}
	        public string getPassphrase()
			{
				return null;
			}
			
	        public bool promptPassphrase(string message)
			{
				return true;
			}
			
	        public bool promptPassword(string message)
			{
				return true;
			}
			
	        public void showMessage(string message)
			{
			
			}
		}
		
		static private string m_version = "0.0.4";
		static public bool Connect (string server, int port, string username, string password)
		{
			try
			{
				m_server	= server;
				m_port		= port;
				m_username	= username;
				m_password	= password;

				m_jsch		= new JSch ();
				// Host keys are read from .ssh/known_hosts under the user's profile folder.
				m_jsch.setKnownHosts (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile) + "/.ssh/known_hosts");
				m_ui		= new MyUserInfo ();
				m_ui.setPassword (password);

				m_session = m_jsch.getSession (username, server, port);
				m_session.setUserInfo (m_ui);
				m_session.connect ();

				m_channel = m_session.openChannel ("sftp");
				m_channel.connect ();

				// Every file operation below goes through this field, so it is only set once both
				// the session and channel have connected.
				m_channelSftp = (ChannelSftp)m_channel;
				return(true);
			}

			catch (Exception)
			{
				m_session.disconnect ();
				return(false);
			}
		}

		static public void Disconnect ()
		{
			try
			{
				// The SFTP subsystem is quit before its channel, and the channel before the
				// session carrying it.
				m_channelSftp.quit ();
				m_channel.disconnect ();
				m_session.disconnect ();
			}

			catch (Exception exception)
			{
				throw exception;
			}
		}

		static public void Download (string source, string destination)
		{
			try
			{
				m_channelSftp.get (source, destination);
			}

			catch (Exception exception)
			{
				throw exception;
			}
		}

		static public void Upload (string source, string destination)
		{
			try
			{
				// OVERWRITE mode replaces any existing file at the destination.
				m_channelSftp.put (source, destination, ChannelSftp.OVERWRITE);
			}

			catch (Exception exception)
			{
				throw exception;
			}
		}

		static public void MakeDirectory (string path)
		{
			try
			{
				m_channelSftp.mkdir (path);
			}
			catch (Exception exception)
			{
				throw exception;
			}

		}
		static public void RemoveDirectory (string path)
		{
			try
			{
				m_channelSftp.rmdir (path);
			}

			catch (Exception exception)
			{
				throw exception;
			}
		}
		
		static public void Rename (string oldPath, string newPath)
		{
			try
			{
				m_channelSftp.rename (oldPath, newPath);
			}

			catch (Exception exception)
			{
				throw exception;
			}
		}
	}
}
