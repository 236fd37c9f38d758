/*
 * Keeps a static count of live cubes and animates each cube's hover highlight and timed
 * destruction. piCyberSpaceEraser sets animateHover on a cube every frame it aims at it and calls
 * StartDestruction when it fires. Update then shrinks and flickers the cube for destructionTime
 * seconds, destroys it and decrements the static CubeCount that the level timelines wait on.
 */
using Utilities;
using Utilities.CameraEffects;
using UnityEngine;
using InControl;
using DG.Tweening;

public class piCyberSpaceDestructibleBlock : MonoBehaviour
{
    public GameObject particlesPrefab;
    private Vector3 startScale;
    public bool destructionStarted;
    public bool animateHover;
    float destructionTime = 0.35f;
    static SfxrSynth beepIn;
    static SfxrSynth beepOut;
    
    public Material animateHoverMaterial;
    private Material startMaterial;
    private Renderer r;
    public bool Highlighted;
    /// <summary>
    /// Static and shared by all blocks: each block's Start adds one, and each block's
    /// self-destruction removes one.
    /// </summary>
    public static int CubeCount = 0;
    private float timer;
    // Start is called before the first frame update
    void Start()
    {
        startScale = transform.localScale;
        CubeCount++;
        r = GetComponent<Renderer>();
        // The two synths are static, so only the first block to start builds them and all later
        // blocks reuse them.
        if (beepIn == null)
        {
            beepIn = new SfxrSynth();
            beepIn.parameters.SetSettingsString("1,.5,,.3433,,.4856,.3,.2574,,.1907,,.2816,.382,,,,,,,,,,,,,1,,,,,,");
            
            beepIn.parameters.masterVolume = 0.01f;
            beepIn.CacheMutations(5, 0.005f);
        }
        if (beepOut == null)
        {
            beepOut = new SfxrSynth();
            beepOut.parameters.SetSettingsString("3,.5,,.325,.3129,.2685,.3,.3402,,-.2141,,,,,,,,,,,,,,,,1,,,,,,");
            
            beepOut.parameters.masterVolume = 0.01f;
            beepOut.CacheMutations(5, 0.005f);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // animateHover is cleared at the end of every Update, so the highlight lasts only while
        // the eraser keeps setting it each frame; the first frame without it restores
        // startMaterial.
        if (animateHover && !Highlighted && !destructionStarted)
        {
            // The original material is captured only on the first hover, before it is replaced.
            if (startMaterial == null) startMaterial = gameObject.GetComponent<Renderer>().materials[0];
            
            r.materials[0] = animateHoverMaterial;
            r.material = animateHoverMaterial;
            Highlighted = true;
        }
        else if (!animateHover && Highlighted)
        {
            r.materials[0] = startMaterial;
            r.material = startMaterial;
            Highlighted = false;
        }
        if (destructionStarted)
        {
            timer += Time.deltaTime;
            r.material = animateHoverMaterial;
            // 0.06 plus a sine of 100 times real time, so the grey level swings between about
            // -0.94 and 1.06, repeating roughly every 0.063 seconds.
            float whiteToBlack = (0.05f + Mathf.Sin(Time.realtimeSinceStartup * 100) + 0.01f);
            r.materials[0].color = new Color(whiteToBlack, whiteToBlack, whiteToBlack, 1);
            r.material.color = new Color(whiteToBlack, whiteToBlack, whiteToBlack, 1);
            // Linear shrink: with destructionTime 0.35, a timer of 0.175 gives progress 0.5 and
            // half the starting scale; the clamp keeps the scale from going negative.
            transform.localScale = startScale * (1 - GetProgress());
            if (this.timer > this.destructionTime)
            {
                // Unity defers Destroy to the end of the frame, so transform.position is still
                // valid for spawning the particles below.
                Destroy(gameObject);
                CameraEffectsManager.Instance["RedTextPunch"].Play();
                CameraEffectsManager.Instance["TextPunch"].Play();
                beepOut.Play();
                CubeCount--;
                Instantiate(this.particlesPrefab, transform.position, Quaternion.identity);
            }
        }
        animateHover = false;
    }

    private float GetProgress() {
        return Mathf.Clamp01(this.timer / this.destructionTime);
    }

    public void StartDestruction()
    {
        beepIn.Play();
        this.timer = 0;
        this.destructionStarted = true;
        CameraEffectsManager.Instance["RedTextPunch"].Play();
        LevelFlowControl.Instance.LockPlayerLookAt(transform, true, 4);
    }
}
