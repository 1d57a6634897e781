/// <summary>
/// Adds no members to CharacterAnimator; it is only a distinct type.
/// </summary>
public class BerthaAnimator : CharacterAnimator
{
}
