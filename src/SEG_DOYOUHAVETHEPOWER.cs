/// <summary>
/// Passes two phrase strings to TextManager.DisplayQuick in order, then calls MarkEnding.
/// </summary>
public class SEG_DOYOUHAVETHEPOWER : SegwayBase {

    protected override void Init () {
        TextManager.DisplayQuick("Do|you|have|the|power|to" , 0.3f);
		TextManager.DisplayQuick ("stop" , 0.7f);

        MarkEnding();
    }


}
