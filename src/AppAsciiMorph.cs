using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Cycles through a list of centered ASCII pictures, scattering the current picture into particles
/// that fly to the characters of the next one, then starts the next morph when all particles have
/// landed.
/// </summary>
public class AppAsciiMorph : SHGUIview
{
    private int currentAsciiArtID;

    public List<SHGUImorphparticle> particles;

    public List<string> AsciiArts = new List<string>();

    private bool[] usedDestinationPositions;

    private string destinationMorph = string.Empty;

    private string destinationColors = string.Empty;

    private AudioSource morphSound;

    private List<GoalPosition> goalPositions = new List<GoalPosition>();

    private bool finished = true;

    public Action OnMorphFinished;

    private string previousMorph;

    private bool cleanedUpAfterFinish;

    /// <summary>
    /// Each name is resolved to a padded, centered art string up front, so every entry is laid out
    /// in the full screen grid and can be indexed row by row.
    /// </summary>
    public AppAsciiMorph(string[] asciiArts)
    {
        for (int i = 0; i < asciiArts.Length; i++)
        {
            AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName(asciiArts[i]));
        }
        // Init must run after the list is filled because it immediately morphs to the first entry;
        // an empty list makes the modulo in NextAsciiArt divide by zero.
        Init();
    }

    public AppAsciiMorph()
    {
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("supersmall"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("hotsmall"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("Addict"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("Dark alley"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("Subway station"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("Dog"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("supersmall"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("hotsmall"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("Brain"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("cubes"));
        AsciiArts.Add(MonoBehaviourSingleton<SHGUI>.Instance.GetPaddedAndCenteredAsciiArtByName("tri"));
        Init();
    }

    private void Init()
    {
        particles = new List<SHGUImorphparticle>();
        SHGUIrect background = new SHGUIrect(0, 0, MonoBehaviourSingleton<SHGUI>.Instance.resolutionX, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY, '0', ' ', 2);
        background.PunchIn(1f);
        AddSubView(background);
        previousMorph = string.Empty;
        allowCursorDraw = false;
        // Starting at -1 makes the first NextAsciiArt pick index 0 and leave previousMorph empty,
        // so the first morph is built from whatever is on screen.
        currentAsciiArtID = -1;
        NextAsciiArt();
    }

    /// <summary>
    /// Builds the particle set from the on-screen pixels on the first morph, or from the previous
    /// art string afterwards, then pads it to the destination count and staggers start times.
    /// </summary>
    public void CreateParticlesFromCurrentView()
    {
        particles = new List<SHGUImorphparticle>();
        if (previousMorph == string.Empty)
        {
            for (int i = 0; i < MonoBehaviourSingleton<SHGUI>.Instance.resolutionX; i++)
            {
                for (int j = 0; j < MonoBehaviourSingleton<SHGUI>.Instance.resolutionY; j++)
                {
                    char pixelFront = MonoBehaviourSingleton<SHGUI>.Instance.GetPixelFront(i, j);
                    char pixelBack = MonoBehaviourSingleton<SHGUI>.Instance.GetColorFront(i, j);
                    if (pixelFront != ' ')
                    {
                        SHGUImorphparticle particle = new SHGUImorphparticle(pixelFront, i, j, 'z');
                        particle.elapsedTime = -0.5f;
                        particle.travelTime = 1.5f;
                        particles.Add(particle);
                    }
                }
            }
        }
        else
        {
            for (int k = 0; k < previousMorph.Length; k++)
            {
                if (previousMorph[k] != ' ')
                {
                    // The art string is the screen flattened row-major; with resolutionX 80, index
                    // 170 gives row 2, column 10.
                    int row = k / MonoBehaviourSingleton<SHGUI>.Instance.resolutionX;
                    int column = k - MonoBehaviourSingleton<SHGUI>.Instance.resolutionX * row;
                    SHGUImorphparticle particle = new SHGUImorphparticle(previousMorph[k], column, row, '3');
                    particle.elapsedTime = -0.5f;
                    particle.travelTime = 1f;
                    particle.GlitchOnTransition = false;
                    particle.AfterGlowTime = 0.1f;
                    particle.finalColor = '4';
                    particles.Add(particle);
                }
            }
        }
        int sourceCount = particles.Count;
        int destinationCount = CalculateDestinationParticleCount();
        // Padding only happens when there is at least one source particle, because Random.Range(0,
        // 0) has nothing to copy; surplus particles are kept as they are.
        if (sourceCount < destinationCount && sourceCount > 0)
        {
            for (int l = sourceCount; l < destinationCount; l++)
            {
                int index = UnityEngine.Random.Range(0, sourceCount);
                SHGUImorphparticle orig = particles[index];
                particles.Add(new SHGUImorphparticle(orig));
            }
        }
        sourceCount = particles.Count;
        destinationCount = CalculateDestinationParticleCount();
        // Shuffling makes the square-root stagger below start particles in random screen order
        // rather than scan order.
        particles = (from a in particles
                     orderby Guid.NewGuid()
                     select a).ToList();
        for (int m = 0; m < particles.Count; m++)
        {
            SHGUImorphparticle particle = particles[m];
            // Start delays grow with the square root of the index, so late particles bunch up:
            // index 100 waits 1.5 s, index 400 waits 3 s.
            particle.elapsedTime = (0 - 1) * Mathf.Sqrt(m) * 0.15f;
        }
    }

    private int CalculateDestinationParticleCount()
    {
        int count = 0;
        for (int i = 0; i < destinationMorph.Length; i++)
        {
            if (destinationMorph[i] != ' ')
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Collects every non-space destination cell as a goal, then gives each particle the nearest
    /// goal still free.
    /// </summary>
    public void SetupMorph()
    {
        int column = 0;
        int row = 0;
        goalPositions = new List<GoalPosition>();
        for (int i = 0; i < destinationMorph.Length; i++)
        {
            if (destinationMorph[i] != ' ')
            {
                GoalPosition goalPosition = new GoalPosition();
                goalPosition.postion = new Vector2(column, row);
                goalPosition.alreadyUsed = false;
                goalPosition.targetChar = destinationMorph[i];
                goalPositions.Add(goalPosition);
            }
            column++;
            // Wraps the column counter at resolutionX so positions match the row-major layout of
            // the art string.
            if (column >= MonoBehaviourSingleton<SHGUI>.Instance.resolutionX)
            {
                row++;
                column = 0;
            }
        }
        foreach (SHGUImorphparticle particle in particles)
        {
            Vector2 goal = FindClosestGoalPosition(particle.x, particle.y, destinationMorph, out particle.targetChar);
            particle.SetGoal((int)goal.x, (int)goal.y);
            // Every particle is marked as assigned here, so the following loop never sends
            // anything to -10,-10.
            particle.IsAlreadyAssigned = true;
        }
        foreach (SHGUImorphparticle particle in particles)
        {
            if (!particle.IsAlreadyAssigned)
            {
                particle.SetGoal(-10, -10);
            }
        }
    }

    private Vector2 FindClosestGoalPosition(int aX, int aY, string positionsString, out char targetChar)
    {
        Vector2 result = Vector2.zero;
        targetChar = ' ';
        float closestDistance = float.MaxValue;
        int closestIndex = -1;
        // Once every goal is taken, used goals become eligible again, so surplus particles stack
        // onto the nearest existing character instead of going unassigned.
        bool anyLeft = goalPositions.Any((GoalPosition p) => !p.alreadyUsed);
        for (int i = 0; i < goalPositions.Count; i++)
        {
            GoalPosition goalPosition = goalPositions[i];
            if (goalPosition.alreadyUsed && anyLeft)
            {
                continue;
            }
            Vector2 position = new Vector2(aX, aY);
            float distance = Vector2.Distance(position, goalPosition.postion);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                result = goalPosition.postion;
                targetChar = goalPosition.targetChar;
                closestIndex = i;
            }
        }
        // With no goals at all the result stays at 0,0 with a space, and no goal is marked.
        if (closestIndex != -1)
        {
            goalPositions[closestIndex].alreadyUsed = true;
        }
        return result;
    }

    private SHGUImorphparticle FindClosestUnusedParticle(int x, int y)
    {
        float closestDistance = 2.14748365E+09f;
        SHGUImorphparticle result = null;
        foreach (SHGUImorphparticle particle in particles)
        {
            if (particle.IsAlreadyAssigned)
            {
                continue;
            }
            Vector2 particlePosition = new Vector2(particle.x, particle.y);
            Vector2 target = new Vector2(x, y);
            float distance = Vector2.Distance(particlePosition, target);
            if (distance < closestDistance)
            {
                result = particle;
                closestDistance = distance;
            }
        }
        // If no unassigned particle is left, a new glitch character at the origin is returned so
        // callers always get a particle.
        if (result == null)
        {
            result = new SHGUImorphparticle(StringScrambler.GetGlitchChar(), 0, 0, 'w');
        }
        return result;
    }

    public override void Update()
    {
        base.Update();
        if (hidden)
        {
            return;
        }
        // The morph counts as finished only when every particle reports finished; with no
        // particles it is finished at once.
        finished = true;
        for (int i = 0; i < particles.Count; i++)
        {
            particles[i].Update();
            if (!particles[i].finished)
            {
                finished = false;
            }
        }
        if (finished)
        {
            // The flag keeps the callback, sounds and advance from firing more than once;
            // NextAsciiArt clears it for the new morph.
            if (!cleanedUpAfterFinish)
            {
                cleanedUpAfterFinish = true;
                if (OnMorphFinished != null)
                {
                    OnMorphFinished();
                }
                if (morphSound != null && morphSound.gameObject != null)
                {
                    // The looping morph sound gets a fade-out component instead of being cut off.
                    morphSound.gameObject.AddComponent<AudioFadeOutAndDestroy>();
                }
                MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["MorphEnd"], null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, false, false, true);
                NextAsciiArt();
            }
        }
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        for (int i = 0; i < particles.Count; i++)
        {
            particles[i].Redraw(offx, offy);
        }
    }

    private void PlayMorphStartSound()
    {
        MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance["RedTextPunch"].Play();

        MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["MorphStart"], null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, false, false, true);
        morphSound = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["Morph"], null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, false, false, true);
    }

    private void NextAsciiArt()
    {
        if (currentAsciiArtID >= 0 && currentAsciiArtID < AsciiArts.Count)
        {
            previousMorph = AsciiArts[currentAsciiArtID];
        }
        else
        {
            previousMorph = string.Empty;
        }
        // The index wraps, so the sequence loops forever.
        currentAsciiArtID = (currentAsciiArtID + 1) % AsciiArts.Count;
        destinationMorph = AsciiArts[currentAsciiArtID];
        destinationColors = AsciiArts[currentAsciiArtID];
        usedDestinationPositions = new bool[destinationMorph.Length];
        CreateParticlesFromCurrentView();
        SetupMorph();
        finished = false;
        cleanedUpAfterFinish = false;
    }
}
