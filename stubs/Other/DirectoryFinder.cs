// Stand-in for the Directory Finder package's file-system helpers: folders, files and drives of the real file system.
using System;
using System.Collections.Generic;
using System.IO;

public class DirectoryFinder
{
	public bool FindFiles;
	public string[] FoldersPathFound = new string[0];
	public string[] FoldersNameFound = new string[0];
	public string[] FilesPathFound = new string[0];
	public string[] FilesNameFound = new string[0];

	readonly string path;

	public DirectoryFinder(string path)
	{
		this.path = path;
	}

	public void Find()
	{
		List<FileSystemInfo> folders = new List<FileSystemInfo>();
		List<FileSystemInfo> files = new List<FileSystemInfo>();
		try
		{
			DirectoryInfo dir = new DirectoryInfo(path);
			folders.AddRange(dir.GetDirectories());
			if (FindFiles)
				files.AddRange(dir.GetFiles());
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is System.Security.SecurityException)
		{
		}
		Fill(folders, out FoldersPathFound, out FoldersNameFound);
		Fill(files, out FilesPathFound, out FilesNameFound);
	}

	static void Fill(List<FileSystemInfo> items, out string[] paths, out string[] names)
	{
		items.RemoveAll(i => (i.Attributes & FileAttributes.Hidden) != 0);
		items.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
		paths = new string[items.Count];
		names = new string[items.Count];
		for (int i = 0; i < items.Count; i++)
		{
			paths[i] = items[i].FullName;
			names[i] = items[i].Name;
		}
	}
}

public class LogicalVolume
{
	public string[] DrivesPath = new string[0];
	public string[] DrivesName = new string[0];

	public void Find()
	{
		List<string> paths = new List<string>();
		List<string> names = new List<string>();
		if (Path.DirectorySeparatorChar == '/')
		{
			paths.Add("/");
			names.Add("/");
		}
		foreach (DriveInfo d in DriveInfo.GetDrives())
		{
			string root = d.RootDirectory.FullName;
			bool disk = d.DriveType == DriveType.Fixed || d.DriveType == DriveType.Removable || d.DriveType == DriveType.Network || d.DriveType == DriveType.CDRom;
			if (!disk || paths.Contains(root) || !d.IsReady || !Directory.Exists(root))
				continue;
			paths.Add(root);
			names.Add(d.Name);
		}
		DrivesPath = paths.ToArray();
		DrivesName = names.ToArray();
	}
}
