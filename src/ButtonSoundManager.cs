/*
 * Plays the source's own clip with PlayOneShot, so repeated presses can overlap.
 */
using UnityEngine;

public class ButtonSoundManager : MonoBehaviour
{
	public void soundPlay(AudioSource buttonSound)
    {
		buttonSound.PlayOneShot(buttonSound.clip);
	}
}
