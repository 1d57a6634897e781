namespace Jalvafen
{
    // Saved by name in settings.truc; the "Menu" text of a level is 29 - (int)level. None = no calibration.
    public enum StandingSystemLevel
    {
        None,
        Standing,
        Seated
    }
}
