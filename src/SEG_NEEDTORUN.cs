/// <summary>
/// Sends two phrase strings to TextManager.DisplayQuick, each with its own numeric argument, then
/// calls MarkEnding after both.
/// </summary>
public class SEG_NEEDTORUN : SegwayBase {

    protected override void Init () {

        TextManager.DisplayQuick("need;to;run|through;the;subway|someone;there|it is;them?|" , 0.6f );

        TextManager.DisplayQuick ("Br>\"come;with;us\"" , 2.1f );

        MarkEnding();
    }


}
