/// <summary>
/// Sends two phrases to TextManager.DisplayQuick, the last with 2f, then calls MarkEnding.
/// </summary>
public class SEG_MASTERS_SHOW : SegwayBase {

    protected override void Init () {

        
        TextManager.DisplayQuick("we'll|put|up|a show|for|your",.4f);

        TextManager.DisplayQuick("Masters" , 2f);

        MarkEnding();
    }


}
