/*
 * Extension methods on FXSound turn FX.None into a no-op (or a null result) and pass every other
 * entry to SoundManager.Instance. The PlayPos overloads reduce a Transform, GameObject or
 * Component to its world position before forwarding.
 */
using UnityEngine;

namespace AS {
	public static class SoundManagerEntryExtension {

		/// <summary>
		/// Returns null for FX.None, so callers must be ready for a missing clip.
		/// </summary>
		public static AudioClip GetAudioClip(this FXSound e) {
			if ( e == FX.None ) {
				return null;
			}
			return SoundManager.Instance.GetAudioClip(e);
		}

		public static void Play(this FXSound e, float volume = 1.0f) {
			if (e == FX.None) {
				return;
			}
			SoundManager.Instance.Play(e, volume);
		}

		public static void PlayPos(this FXSound e, Vector3 pos, float volume = 1.0f) {
			if (e == FX.None)
			{
				return;
			}
			SoundManager.Instance.PlayPos(e, pos, volume);
		}

		public static void PlayPos(this FXSound e, Transform obj, float volume = 1.0f) {
			if (e == FX.None)
			{
				return;
			}
			SoundManager.Instance.PlayPos(e, obj.position, volume);
		}

		public static void PlayPos(this FXSound e, GameObject obj, float volume = 1.0f) {
			if (e == FX.None) {
				return;
			}
			SoundManager.Instance.PlayPos(e, obj.transform.position, volume);
		}

		/// <summary>
		/// A Component overload covers any script or component by using the position of the
		/// transform it is attached to.
		/// </summary>
		public static void PlayPos(this FXSound e, Component obj, float volume = 1.0f) {
			if (e == FX.None) {
				return;
			}
			SoundManager.Instance.PlayPos(e, obj.transform.position, volume);
		}

		/// <summary>
		/// The clip is looked up first and then passed to TakePlay. The pooled wrapper that comes
		/// back is null for FX.None.
		/// </summary>
		public static ObjectPoolWrapper<AudioSource> TakePlay( this FXSound entry, float volume = 1.0f, float speed = 1.0f, float delay = 0.0f, bool repeat = false ) {
			if ( entry == FX.None )
				return null;
			return SoundManager.Instance.TakePlay(SoundManager.Instance.GetAudioClip(entry), volume, speed, delay, repeat);
		}
	}

}
