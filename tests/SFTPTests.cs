/*
 * xUnit tests drive the static SFTP class against a server on port 2222 and expect the sftptest
 * home directory to be reachable through the local file system as well.
 */
using System;
using System.IO;
using Cynetra.Syvania.SFTP;
using Xunit;

public class SFTPTests
{
	private static void Connect ()
	{
		Assert.True (SFTP.Connect ("localhost", 2222, "sftptest", "sftptest"));
	}

	[Fact]
	public void ConnectFailsOnUnknownHostKey ()
	{
		// The stub's known-hosts lookup matches the host text, so an entry saved for localhost
		// does not cover 127.0.0.1.
		Assert.False (SFTP.Connect ("127.0.0.1", 2222, "sftptest", "sftptest"));
	}

	[Fact]
	public void FilesAndDirectories ()
	{
		Connect ();
		// The second, shorter upload must truncate the first, since the download later has to read
		// exactly "short".
		File.WriteAllText ("up.txt", "a longer text");
		SFTP.Upload ("up.txt", "up.txt");
		File.WriteAllText ("up.txt", "short");
		SFTP.Upload ("up.txt", "up.txt");
		SFTP.MakeDirectory ("moved");
		Assert.ThrowsAny<Exception> (() => SFTP.MakeDirectory ("moved"));
		SFTP.Rename ("up.txt", "moved/up.txt");
		Assert.ThrowsAny<Exception> (() => SFTP.RemoveDirectory ("moved"));
		SFTP.Download ("moved/up.txt", "down.txt");
		Assert.Equal ("short", File.ReadAllText ("down.txt"));
		// The directory is emptied locally, because the earlier RemoveDirectory call shows that a
		// non-empty directory can't be removed.
		File.Delete ("/home/sftptest/moved/up.txt");
		SFTP.RemoveDirectory ("moved");
		Assert.False (Directory.Exists ("/home/sftptest/moved"));
		Assert.ThrowsAny<Exception> (() => SFTP.Download ("up.txt", "down.txt"));
		SFTP.Disconnect ();
	}

	[Fact]
	public void DisconnectThenConnectAgain ()
	{
		Connect ();
		SFTP.Disconnect ();
		Assert.ThrowsAny<Exception> (() => SFTP.MakeDirectory ("gone"));
		Connect ();
		SFTP.Disconnect ();
	}
}
