/*
 * Editor file helpers: one derives the project folder name from the Assets path, and the other
 * copies a folder tree into one flat folder, skipping Unity .meta files.
 */
using System.IO;
using System.Linq;
using UnityEngine;

namespace Sytavio.Module.Editor
{
	public static class FileUtils
	{
		public static string GetProjectName()
		{
			// dataPath ends with the Assets folder, so the segment before it is the project
			// folder: ".../Games/Demo/Assets" gives "Demo".
			string[] s = Application.dataPath.Split( '/' );
			string projectName = s[s.Length - 2];
			return projectName;
		}

		public static void CopyDirectoryExcludingMetaFiles( string sourceFolder, string destinationPath )
		{
			if ( !Directory.Exists( destinationPath ) )
			{
				Directory.CreateDirectory( destinationPath );
			}

			var filesToCopy = Directory.EnumerateFiles( sourceFolder, "*", SearchOption.AllDirectories )
				.Where( x => !Path.GetExtension( x ).Equals( ".meta", System.StringComparison.OrdinalIgnoreCase ) );

			foreach ( string file in filesToCopy )
			{
				// Only the file name is kept, so subfolders are flattened and files with the same
				// name overwrite each other, with the later one enumerated winning.
				File.Copy( file, Path.Combine( destinationPath, Path.GetFileName( file ) ), true );
			}
		}
	}
}
