/*
 * Record of one file's version number, MD5 string and path, starting as zero and empty strings.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class FileItem
{
	public long fileVer;
	public string fileMD5;
	public string filePath;

	public FileItem(bool boolFlag)
	{
		this.fileVer = 0L;
		this.filePath = string.Empty;
		this.fileMD5 = string.Empty;
	}
}
