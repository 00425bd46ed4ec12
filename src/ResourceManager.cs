/*
 * Keeps data files on disk up to date from a server and reads them back. DownloadDataFiles is a
 * coroutine that requests the pack with the stored session version, writes each returned file
 * under the data path and saves the version the server sends. LoadDataFile reads a saved file and
 * falls back to a bundled resource under datafiles/.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Resource manager.
/// </summary>
public static class ResourceManager {

	public static IEnumerator DownloadDataFiles( bool test = false, Action< bool > callback = null ) {

		// The stored version is raised to the built-in one when it sorts lower as a string, so the
		// request never reports an older session than the one the app ships with.
		if( PlayerPrefs.GetString( Config.KEY_LAST_DATAFILE_UPDATE, Config.DATAPACK_VERSION ).CompareTo( Config.DATAPACK_VERSION ) < 0 ) {
			PlayerPrefs.SetString( Config.KEY_LAST_DATAFILE_UPDATE, Config.DATAPACK_VERSION );
		}

		// The UTC timestamp makes repeated requests differ.
		string url = Config.DATAFILES_URL + "?session=" + PlayerPrefs.GetString( Config.KEY_LAST_DATAFILE_UPDATE, Config.DATAPACK_VERSION ) + "&ts=" + DateTime.UtcNow.ToString( "yyyyMMddHHmmss" );
		
			if( test ) {
				url += "&test=true";
			}

		using( WWW www = new WWW( url ) ) {
			
			yield return www;
			
			if( www.error == null ) {
				
				bool success = false;

				try {
					string data = www.text;

					if( data.Trim() != string.Empty ) {
						// Entries are split on [+] with empty ones removed. Entry 0 is the new
						// version, then come file name and content pairs. Example:
						// "v2[+]a.txt[+]A" writes file "a" with content "A" and stores v2.
						string[] files = data.Split(
							new string[] { "[+]" },
							System.StringSplitOptions.RemoveEmptyEntries
						);

						if( files.Length > 0 ) {
							Directory.CreateDirectory( Config.PATH_DATAFILES );
							for( int i = 1; i < files.Length;  ) {
								string fileName = Config.PATH_DATAFILES + Path.GetFileNameWithoutExtension( files[ i ] );
								File.WriteAllText( fileName, files[ i + 1 ].Trim() );
								i += 2;
							}

							PlayerPrefs.SetString( Config.KEY_LAST_DATAFILE_UPDATE, files[ 0 ] );
							PlayerPrefs.Save();
						}
					}

					// An empty body still counts as success; nothing is written and the stored
					// version stays.
					success = true;

				} catch {
					success = false;
				}

				if( callback != null ) {
					callback( success );
				}

			} else if( callback != null ) {
				// A network error reports false and leaves stored files untouched.
				callback( false );
			}

		}
	}



	// Load a file from data files.
	public static string LoadDataFile( string name ) {

		string content = string.Empty;

		// Any failure opening the saved file falls back to the bundled resource; null is returned
		// only when neither exists.
		try {
			using( StreamReader sr = File.OpenText( Config.PATH_DATAFILES + name ) )
				content = sr.ReadToEnd();

			return content;

		} catch {
		}

		TextAsset text = Resources.Load( "datafiles/" + name ) as TextAsset;

		if( text != null ) {
			content = text.text;

		} else {
			content = null;
		}

		return content;
	}
}
