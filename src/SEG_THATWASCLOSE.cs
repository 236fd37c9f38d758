/// <summary>
/// Passes one long phrase string, which mixes '|' and ';' separators, to DisplayQuick, then calls
/// MarkEnding.
/// </summary>
public class SEG_THATWASCLOSE : SegwayBase {

    protected override void Init () {
        
        TextManager.DisplayQuick("open the trunk|take the suitcase|it's the|device|deliver;to the;bar|wait|for|your|contact|wait;for;her",.4f );

        MarkEnding();
    }


}
