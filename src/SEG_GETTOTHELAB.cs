/// <summary>
/// Init hands one long phrase to AddPhrase and, unlike the DisplayQuick segments, never calls
/// MarkEnding.
/// </summary>
public class SEG_GETTOTHELAB : SegwayBase {

    protected override void Init() {
        AddPhrase("they|wanted|to|steal|it|they;didn't;cooperate|you will;plant;the device;in their lab|nobody;fucks;with the;system|nobody"); 
    }



}
