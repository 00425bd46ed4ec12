/*
 * Static wrapper over MasterAudio that plays, stops and cross-fades sound groups named after
 * SoundClips members. CurrentClip holds the clip last started by Play or CrossFade, so CrossFade
 * can ignore a repeat and fade out the previous group.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Interfaces {
	public static class Sound {
		public static SoundClips CurrentClip;
		public static SoundClips TriggeredSoundClip;
		public static SoundClips AreaSoundClip;

		/// <summary>
		/// The old group fades to 0, then is stopped and set back to its earlier volume, so it
		/// plays at normal level next time; the new group rises from 0 to 1 over the same time.
		/// </summary>
		public static void CrossFade( SoundClips newClip, float time = 1f ) {
			if( CurrentClip == newClip ) {
				return;
			}

			string newSoundGroup = newClip.ToString();

			if( CurrentClip != SoundClips.None && CurrentClip != newClip ) {
				string outGroup = CurrentClip.ToString();
				// Read before the fade starts so the completion callback can restore it after
				// stopping.
				float outGroupVolume = MasterAudio.GetGroupVolume( outGroup );
			
				MasterAudio.FadeSoundGroupToVolume( outGroup, 0, time, delegate() {
					MasterAudio.StopAllOfSound( outGroup );
					MasterAudio.SetGroupVolume( outGroup, outGroupVolume );
				});
			}

			CurrentClip = newClip;

			// Zeroed before playing so the fade-in starts from silence.
			MasterAudio.SetGroupVolume( newSoundGroup, 0 );
			MasterAudio.PlaySound( newSoundGroup );
			MasterAudio.FadeSoundGroupToVolume( newSoundGroup, 1f, time );
		}

		public static void Play( SoundClips clip, bool forget = true ) {
			if( clip == SoundClips.None ) {
				return;
			}

			// This also overwrites CurrentClip, so a later CrossFade to the same clip returns at
			// once.
			CurrentClip = clip;

			if( forget ) {
				MasterAudio.PlaySoundAndForget( CurrentClip.ToString() );

			} else {
				MasterAudio.PlaySound( CurrentClip.ToString() );
			}
		}

		public static void Stop( SoundClips clip, float time = 0f ) {
			string soundGroup = clip.ToString();

			// A positive time fades the group to 0 and stops it in the callback, and its volume is
			// not restored; zero or less stops it at once.
			if( time > 0 ) {
				MasterAudio.FadeSoundGroupToVolume( soundGroup, 0, time, delegate() {
					MasterAudio.StopAllOfSound( soundGroup );
				});

			} else {
				MasterAudio.StopAllOfSound( soundGroup );
			}
		}

		public static void StopAll() {
			MasterAudio.StopEverything();
		}

		public static void SetVolume( float volume ) {
			MasterAudio.MasterVolumeLevel = volume;
		}

		/// <summary>
		/// Muting sets the bus to 0 and unmuting to 1, so an earlier bus level is not kept.
		/// </summary>
		public static void MuteChannel( string name, bool mute ) {
			if( mute ) {
				MasterAudio.SetBusVolumeByName( name, 0f );

			} else {
				MasterAudio.SetBusVolumeByName( name, 1f );
			}
		}
	}
}
