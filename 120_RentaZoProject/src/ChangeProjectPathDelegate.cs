namespace RentaZo.Project
{
    /// <summary>Asks for the folder of a new local copy; returns the chosen path, or null when cancelled.</summary>
    public delegate string ChangeProjectPathDelegate();
}
