/*
 * Central audio player. It holds separate AudioSources for general effects, fireball, combo, brick
 * breaks, transitions, explosions and music. Every play method assigns a clip to one of these
 * sources and calls Play, so a new sound on the same source cuts off the one before. Music changes
 * go through playMusic on musicPlayer. Volumes come from the UI sliders: ValueChanged applies them
 * directly, and the fade methods tween the music volume through changeValue.
 */
using UnityEngine;

/// <summary>
/// This attribute requires an AudioSource on the object, which Start fetches as the general effects
/// source.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class Sound_Manager : MonoBehaviour {

	public AudioSource audioSource;
	public AudioSource fireball;
	public AudioSource musicPlayer;
	public AudioSource comboPlayer;
	public AudioSource brickBreak;
	public AudioSource faceTransitionSource;
	public AudioSource explosionSource;

	/// <summary>
	/// Holds the four sources whose volume follows the SFX slider. The explosion, transition and
	/// music sources are not in it. It is filled in Start, so ValueChanged relies on Start having
	/// run.
	/// </summary>
	AudioSource[] sfxPlayers = new AudioSource[4];


	[SerializeField] private AudioClip forestMusic;
	[SerializeField] private AudioClip skyMusic;

	[SerializeField] private AudioClip Explosion;
	[SerializeField] private AudioClip desertMusic;
	[SerializeField] private AudioClip spaceMusic;
	[SerializeField] private AudioClip menuMusic;
	[SerializeField] private AudioClip forestNightMusic;
	[SerializeField] private AudioClip desertNightMusic;
	[SerializeField] private AudioClip skyDawnMusic;
	[SerializeField] private AudioClip spaceTerrorMusic;

	[SerializeField] private AudioClip paddleSound;
	[SerializeField] private AudioClip powerUpSound;
	[SerializeField] private AudioClip comboSound;
	[SerializeField] private AudioClip transitionsound;
	[SerializeField] private AudioClip lightningSound;
	[SerializeField] private AudioClip spawnSound;
	[SerializeField] private AudioClip launchSound;
	[SerializeField] private AudioClip fireBallSound;
	[SerializeField] private AudioClip transitionInSound;
	[SerializeField] private AudioClip transitionOutSound;
	[SerializeField] private AudioClip powerDownSound;
	[SerializeField] private AudioClip wallBounceSFX;
	[SerializeField] private AudioClip pauseCountdown;
	[SerializeField] private AudioClip pauseSFX;
	[SerializeField] private AudioClip deathSoundFX;
	[SerializeField] private AudioClip menuButton;
	[SerializeField] private AudioClip treasureChestSFX;
	[SerializeField] private AudioClip gameOverSFX;
	[SerializeField] private AudioClip tickingSFX;

	/// <summary>
	/// Index layout, as read by the methods below. Entries 0–3 are plain brick hits and 12–15 are
	/// brick hits in Space levels. Entries 4–7 are two-hit brick hits and 8–11 are two-hit brick
	/// breaks. The array therefore needs at least 16 clips.
	/// </summary>
	[SerializeField] private AudioClip[] sounds;


	void Start () {
		audioSource = GetComponent<AudioSource> ();
		sfxPlayers[0] = audioSource;
		sfxPlayers[1] = fireball;
		sfxPlayers[2] = comboPlayer;
		sfxPlayers[3] = brickBreak;
	}

	public void playBlockHitSound ()
	{
		// The sound set is chosen by the current level's name; any name containing Space uses the
		// 12–15 set.
		if (PhaseLevelHandler.instance.currentLevel.Contains("Space"))
		{
			// A combo streak of 1, 2 or 3 picks the first, second or third clip of the set, and a
			// streak of 4 or more picks the fourth. A streak below 1 leaves the clip unchanged, so
			// brickBreak replays whatever it last held.
			if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 1) 
			{
				brickBreak.clip = sounds [12];
			} 
			else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 2) 
			{
				brickBreak.clip = sounds [13];
			} 
			else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 3) 
			{
				brickBreak.clip = sounds [14];
			}
			else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak >= 4) 
			{
				brickBreak.clip = sounds [15];
			}
		}
		else
		{
			if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 1) 
			{
				brickBreak.clip = sounds [0];
			} 
			else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 2) 
			{
				brickBreak.clip = sounds [1];
			} 
			else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 3) 
			{
				brickBreak.clip = sounds [2];
			}
			else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak >= 4) 
			{
				brickBreak.clip = sounds [3];
			}
		}
		
		brickBreak.Play ();
	}

	public void playBlock2HitSound ()
	{
		if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 1) 
		{
			brickBreak.clip = sounds [4];
		} 
		else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 2) 
		{
			brickBreak.clip = sounds [5];
		} 
		else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 3) 
		{
			brickBreak.clip = sounds [6];
		}
		else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak >= 4) 
		{
			brickBreak.clip = sounds [7];
		}
		brickBreak.Play ();
	}

	public void playBlock2HitBreakSound ()
	{
		if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 1) 
		{
			brickBreak.clip = sounds [8];
		} 
		else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 2) 
		{
			brickBreak.clip = sounds [9];
		} 
		else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak == 3) 
		{
			brickBreak.clip = sounds [10];
		}
		else if (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboStreak >= 4) 
		{
			brickBreak.clip = sounds [11];
		}
		brickBreak.Play ();
	}

	public void playExplosion ()
	{
		explosionSource.clip = Explosion;
		explosionSource.Play ();
	}

	/// <summary>
	/// Replaces the clip and restarts from the beginning, even when the same track is already
	/// playing.
	/// </summary>
	void playMusic (AudioClip musicToPlay)
	{
		musicPlayer.clip = musicToPlay;
		musicPlayer.Play ();
	}

	public void playPaddleSound ()
	{
		audioSource.clip = paddleSound;
		audioSource.Play ();
	}

	public void playDropSound ()
	{
		audioSource.clip = powerUpSound;
		audioSource.Play ();
	}

	public void playTransitionSound ()
	{
		faceTransitionSource.clip = transitionsound;
		faceTransitionSource.Play ();
	}

	

	public void playLightningSound ()
	{
		audioSource.clip = lightningSound;
		audioSource.Play ();
	}

	public void playSpawnSound ()
	{
		audioSource.clip = spawnSound;
		audioSource.Play ();
	}

	public void playLaunchSound ()
	{
		audioSource.clip = launchSound;
		audioSource.Play ();
	}

	public void playFireball ()
	{
		fireball.clip = fireBallSound;
		fireball.Play ();
	}

	public void PlayGameOverSFX ()
	{
		audioSource.clip = gameOverSFX;
		audioSource.Play ();
	}

	public void playComboSound ()
	{
		// Pitch rises with the ball's combo multiplier. For example, a multiplier of 3 gives 0.9 +
		// 0.3 = 1.2.
		comboPlayer.pitch = 0.9f + (Game_Manager_Script.instance.Ball.GetComponent<Ball_Behaviour> ().comboMultiplier / 10.0f);
		comboPlayer.clip = comboSound;
		comboPlayer.Play ();
	}

	public void playTransitionIn ()
	{
		faceTransitionSource.clip = transitionInSound;
		faceTransitionSource.Play ();
	}

	public void playTransitionOut ()
	{
		faceTransitionSource.clip = transitionOutSound;
		faceTransitionSource.Play ();
	}

	public void playTreasureChestSFX ()
	{
		// This shares brickBreak with the brick sounds, so a chest sound and a brick sound
		// interrupt each other.
		brickBreak.clip = treasureChestSFX;
		brickBreak.Play ();
	}

	public void PlayMenuButton ()
	{
		audioSource.clip = menuButton;
		audioSource.Play ();
	}

	public void playWallBounce ()
	{
		audioSource.clip = wallBounceSFX;
		audioSource.Play ();
	}

	public void playPauseSFX ()
	{
		audioSource.clip = pauseSFX;
		audioSource.Play ();
	}

	public void playCountDown ()
	{
		// The countdown uses comboPlayer, so it and the combo sound cut each other off.
		comboPlayer.clip = pauseCountdown;
		comboPlayer.Play ();
	}

	public void playDeath ()
	{
		audioSource.clip = deathSoundFX;
		audioSource.Play ();
	}

	public void playSky ()
	{
		playMusic (skyMusic);
	}



	public void playForest ()
	{
		
		playMusic (forestMusic);

	}

	public void playDesert ()
	{
		
		playMusic (desertMusic);
		
	}

	public void playSkyDawn ()
	{
		playMusic (skyDawnMusic);

	}
	public void playForestNight ()
	{
		playMusic (forestNightMusic);

	}
	public void playDesertNight ()
	{
		playMusic (desertNightMusic);

	}
	public void playSpace ()
	{
		playMusic (spaceMusic);
	}

	public void playSpaceTerror ()
	{
		playMusic (spaceTerrorMusic);
	}

	public void playMenu ()
	{
		playMusic (menuMusic);
	}

	public void fadeIn ()
	{
		musicPlayer.volume = 0f;
		// Music volume starts at 0 and rises linearly over 1 second to the music slider's value.
		// Because the tween ignores timescale, it still runs while the game is paused. Each step
		// calls changeValue by name.
		iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", Game_Manager_Script.instance.UI_Mngr_Script.MusicVol.GetComponent<UnityEngine.UI.Slider>().value, "time", 1f, "easetype", "linear", "onupdate", "changeValue", "ignoretimescale", true));
	}

	/// <summary>
	/// This receives each intermediate volume from the iTween fades, which call it by name.
	/// </summary>
	void changeValue (float volume)
	{
		musicPlayer.volume = volume;
	}

	public void ValueChanged ()
	{
		// Music takes its level from the music slider, and the four effect sources take theirs
		// from the SFX slider.
		musicPlayer.volume = Game_Manager_Script.instance.UI_Mngr_Script.MusicVol.GetComponent<UnityEngine.UI.Slider>().value;

		for (int i = 0; i < sfxPlayers.Length; i++)
		{
			sfxPlayers[i].volume = Game_Manager_Script.instance.UI_Mngr_Script.SFXVol.GetComponent<UnityEngine.UI.Slider>().value;
		}
	}

	public void fadeOut ()
	{
		// Fades the music linearly over 1 second from the slider's level down to silence.
		iTween.ValueTo (gameObject, iTween.Hash ("from", Game_Manager_Script.instance.UI_Mngr_Script.MusicVol.GetComponent<UnityEngine.UI.Slider>().value, "to", 0, "time", 1, "easetype", "linear", "onupdate", "changeValue", "ignoretimescale", true));
	}

	public void fadeOut (float newVolume)
	{
		// Like fadeOut, but it stops at newVolume instead of 0, for example to lower the music
		// without silencing it.
		iTween.ValueTo (gameObject, iTween.Hash ("from", Game_Manager_Script.instance.UI_Mngr_Script.MusicVol.GetComponent<UnityEngine.UI.Slider>().value, "to", newVolume, "time", 1, "easetype", "linear", "onupdate", "changeValue", "ignoretimescale", true));
	}
}
