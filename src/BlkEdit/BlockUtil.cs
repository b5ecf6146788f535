/*
 * Lists block files kept in the app's persistent data directory, appending the full path of each
 * file with the block format extension to the caller's list and sorting it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using BlkEdit;
using Uzu;


namespace BlkEdit
{
	public static class BlockUtil
	{
		/// <summary>
		/// ユーザーデータのルートのパス
		/// </summary>
		public static string UserFileRootPath
		{
			get
			{
				return Application.persistentDataPath;
			}
		}
		
		public static void GetUserBlockFilePaths(List<string> paths)
		{
			string rootPath = UserFileRootPath;
			
			DirectoryInfo di = new DirectoryInfo(rootPath);
			
			FileInfo[] fis = di.GetFiles("*." + BlockFormat.Extension);
			
			for(int i = 0; i < fis.Length; i++)
			{
				paths.Add(fis[i].FullName);
			}
			
			//ソートして渡す
			paths.Sort();
		}
	}
	
}
