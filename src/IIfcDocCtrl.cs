namespace sysaRix
{
    /// <summary>
    /// Marks a document tab that shows an IFC model, so the panels can tell whether the active
    /// document is one of this module's.
    /// </summary>
    public interface IIfcDocCtrl
    {
    }
}
