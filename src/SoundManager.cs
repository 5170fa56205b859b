using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager instance;

	public AudioSource bgMusic;						//Background music, also muted by AdsManager during ads
	public AudioSource endOfTime;
	public float fadeTime = 1f;						//Seconds of a music fade

	void Awake() {
		instance = this;
	}

	public void PlayEndOfTime() {
		endOfTime.Play();
	}

	//Fades the music out, then stops it
	public IEnumerator TurnOffMusic() {
		while(bgMusic.volume > 0) {
			// Each frame takes deltaTime/fadeTime off: with fadeTime 1 at 60 frames a second, full
			// volume fades out in 60 frames.
			bgMusic.volume = Mathf.Max(0, bgMusic.volume - Time.deltaTime / fadeTime);
			yield return null;
		}
		bgMusic.Stop();
	}

	//Plays the music and fades it in
	public IEnumerator TurnOnMusic() {
		bgMusic.Play();
		while(bgMusic.volume < 1) {
			bgMusic.volume = Mathf.Min(1, bgMusic.volume + Time.deltaTime / fadeTime);
			yield return null;
		}
	}
}
