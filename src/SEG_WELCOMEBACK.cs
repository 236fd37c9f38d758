/// <summary>
/// Init adds one phrase, and Next runs the same guarded exit as the other override: clear the
/// subtitle, unlock, load MenuNC.
/// </summary>
public class SEG_WELCOMEBACK : SegwayBase {

    protected override void Init () {

		AddPhrase ("WE ASKED YOU|TO LEAVE");

    }

	protected override void Next () 
    {
        if (nexted)
            return;
		nexted = true;

		TextManager.THIS.ShowSubtitle( string.Empty );
		LevelSetup.UnlockNextLevel();
		LevelSetup.LoadLevel( "MenuNC" );

	}


}
