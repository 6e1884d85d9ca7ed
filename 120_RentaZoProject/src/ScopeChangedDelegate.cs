namespace RentaZo.Project
{
    /// <summary>Raised by ScopeSelectionControl when the chosen scope changes.</summary>
    public delegate void ScopeChangedDelegate(Scope scope);
}
