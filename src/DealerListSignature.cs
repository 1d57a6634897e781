/// <summary>
/// Two dealer list kinds: tools and furniture.
/// </summary>
public enum DealerListSignature
{
    tools,
    furniture
}
