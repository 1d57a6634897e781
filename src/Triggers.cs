// ButtonScript names the hand events, ButtonAnimator switches on the animator actions: same four values.
public enum Triggers
{
    Enter,
    Exit,
    Action,
    Nullifier,
    HandEnter = Enter,
    HandExit = Exit,
    ParticulesClick = Action,
    MakeNull = Nullifier
}
