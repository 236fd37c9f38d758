/*
 * Plays one music clip from the Resources "Music" folder as a GUI app that closes on Escape, Enter
 * or a mouse click. The constructor attaches a new AudioSource to the SHGUI game object, routes it
 * to the master mixer group and starts it at zero volume. OnEnter restarts the clip and has
 * AudioManager fade it up to the requested volume over the fade-in time. Kill stops and destroys
 * that source unless the app is already fading out.
 */
using UnityEngine;
using DG.Tweening;

public class AppMusic : SHGUIappbase
{	
	public AppMusic(string audioFileName, bool loop = true, float volume = 1.0f, float fadeinTime = 0f): base("audio-player", true)
	{
		text = this.AddSubView(new SHGUItext( string.Empty, 1, 1, 'w', false)) as SHGUItext;

		AudioClip clip = Resources.Load( "Music/" + audioFileName, typeof( AudioClip ) ) as AudioClip;

        audio = MonoBehaviourSingleton<SHGUI>.Instance.gameObject.AddComponent<AudioSource>();
        audio.clip = clip;
        audio.loop = loop;

        volumeFadeinTime = fadeinTime;
		audioVolume = volume;

		// Starts silent so that the fade in OnEnter sets the audible level.
		audio.volume = 0;
        audio.outputAudioMixerGroup = MonoBehaviourSingleton<AudioManager>.Instance.mixerMaster;
        audio.Play();
	}

	public override void OnEnter()
    {
        audio.Play();
        MonoBehaviourSingleton<AudioManager>.Instance.FadeInAudio(audio.gameObject, volumeFadeinTime, audioVolume);
    }

    public override void Kill()
    {
        // While fading out, returns without stopping the audio or calling base.Kill.
        if( fadingOut ){
            return;
        }

        audio.Stop();
        UnityEngine.Object.Destroy(audio);
        
        base.Kill();
    }

	public override void ReactToInputKeyboard( SHGUIinput key )
	{
        if( fadingOut ){
            return;
        }
        
        // allowInteraction lets other code keep the player open regardless of input.
        if (! allowInteraction)
        {
            return;
        }

        if( key == SHGUIinput.esc )
		{
			MonoBehaviourSingleton<SHGUI>.Instance.PopView();
		}
		
		if( key == SHGUIinput.enter )
		{
			MonoBehaviourSingleton<SHGUI>.Instance.PopView();
		}
	}
	
	public override void ReactToInputMouse( int x, int y, bool clicked, SHGUIinput scroll) 
	{
        if (fadingOut)
        {
            return;
        }

        if (!allowInteraction)
        {
            return;
        }

        lastCursorX = x;
		lastCursorY = y;
		
		if( clicked )
		{
			MonoBehaviourSingleton<SHGUI>.Instance.PopView();
		}
	}

	public override void Update()
    {
        base.Update();
	}

	public override	void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
		
        APPFRAME.Redraw(offx, offy);

        if (fade < 0.99f)
        {
            return;
        }
    }

	public bool allowInteraction = true;
    public bool FinishedPlaying;
    public float volumeFadeinTime;
	public float audioVolume = 1f;
	
    private SHGUItext text;
	private AudioSource audio;
	private GameObject audioGameObject;
	
	private int 	frameCounter;
	
	private int 	lastCursorX;
	private int		lastCursorY;
		
	private float	videoTime;
}
