/*
 * Plays a MovieTexture on the monitors, with its audio clip played through AudioManager at
 * TargetPosition. Update treats isPlaying turning from true to false as the end of the movie,
 * stops it and raises OnFinish.
 */
using UnityEngine;

public class MonitorScreenVideoDistributor : MonitorScreenDistributorDefinition
{
	public MovieTexture movieTexture;

	private AudioSource audioSource;

	public override void overridableOnPause()
	{
		movieTexture.Pause();
		// Cleared so Update does not mistake a pause for the end of the movie.
		wasPlaying = false;
		if (audioSource != null)
		{
			audioSource.Pause();
		}
	}
	
	public override void overridableOnStop()
	{
		movieTexture.Stop();
		if (audioSource != null)
		{
			audioSource.Stop();
		}
	}

	public override void overridableOnPlay()
	{
		// The audio source is created on the first play when the movie has a clip, and resumed on
		// later plays.
		if (audioSource == null && movieTexture.audioClip != null)
		{
			audioSource = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(movieTexture.audioClip, TargetPosition);
		}
		else if (audioSource != null)
		{
			audioSource.Play();
		}
		movieTexture.Play();
		movieTexture.loop = false;
	}

	public override Texture overridableGetTexture()
	{
		return this.movieTexture;
	}

	private void Update()
	{
		if (wasPlaying && !movieTexture.isPlaying)
		{
			movieTexture.Stop();

			if (OnFinish != null)
			{
				this.OnFinish();
			}
		}
		
		wasPlaying = movieTexture.isPlaying;
	}
	
	bool wasPlaying = false;
}
