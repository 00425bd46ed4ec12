using SimpleJSON;
using UnityEngine;

namespace Interfaces {
	/// <summary>
	/// Saved data: each node is kept in PlayerPrefs as a base64 string under its name.
	/// </summary>
	public static class Database {
		// The saved node, or null when none is saved or it cannot be read.
		public static JSONNode GetNode( string name ) {
			string data = PlayerPrefs.GetString( name, string.Empty );

			if( data == string.Empty ) {
				return null;
			}

			try {
				return JSONNode.LoadFromBase64( data );
			} catch {
				return null;
			}
		}

		public static void SetNode( string name, string base64 ) {
			PlayerPrefs.SetString( name, base64 );
		}

		public static void Commit() {
			PlayerPrefs.Save();
		}
	}
}
