/// <summary>
/// Init adds two phrases, and the Next override clears the subtitle, unlocks the next level and
/// loads the MenuNC scene.
/// </summary>
public class SEG_THESYSTEMHASYOU : SegwayBase {

    protected override void Init () {

		AddPhrase ("CLICK");
        AddPhrase("I'm cutting;you off");

    }

	protected override void Next () 
    {
        // Because nexted is set before the exit steps, a repeated Next returns here, so the unlock
        // and load happen once.
        if (nexted)
            return;
		nexted = true;

		TextManager.THIS.ShowSubtitle( string.Empty );
		LevelSetup.UnlockNextLevel();
		LevelSetup.LoadLevel( "MenuNC" );

	}


}
