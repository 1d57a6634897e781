/// <summary>
/// surprise is an alias of surprised; both have the value 3.
/// </summary>
public enum Status
{
    idle,
    walking,
    angry,
    surprised,
    happy,
    surprise = surprised
}
