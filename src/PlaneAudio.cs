using UnityEngine;

/// <summary>
/// Engine sound of an airport plane: init picks the clip by the model's engine count and loops it
/// at the sound volume when sound is on.
/// </summary>
public class PlaneAudio : MonoBehaviour
{
	public void init(int model)
	{
		Global gl = SceneLoader.gl;
		AudioSource audio = gameObject.AddComponent<AudioSource>();
		audio.clip = Resources.Load<AudioClip>("Sound/Airplane/engine_" + gl.PlaneInfo[model].engine_num);
		audio.loop = true;
		audio.volume = gl.SoundVolume;
		if (gl.SoundOn == 1)
		{
			audio.Play();
		}
	}
}
