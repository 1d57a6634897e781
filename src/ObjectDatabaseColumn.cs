// Column index into the rows of the ressource tab (TabReader).
public enum ObjectDatabaseColumn
{
    ID_Obj = 13
}
