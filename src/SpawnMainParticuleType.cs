// Index into GameSystemScript.MainParticule.
public enum SpawnMainParticuleType
{
    ButtonActive = 9
}
