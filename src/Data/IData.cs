namespace Data
{
    /// <summary>
    /// Data that GlobalData holds, one instance per type.
    /// </summary>
    public interface IData
    {
    }
}
