/*
 * Keeps the first AudioLoader object alive across scene loads and destroys any later duplicate on
 * Awake.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioLoader : MonoBehaviour
{

	static AudioLoader _self;

	void Awake()
	{
		if(_self != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		else
		{
			_self = this;
		}

		DontDestroyOnLoad(gameObject);
	}
}
